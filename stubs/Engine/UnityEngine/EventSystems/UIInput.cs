// Part of the engine stand-in, not a Unity API: the host and tests feed the UI here, the way a user's pointer and
// keyboard would reach it through Unity's input module. A click sends pointer down, up and click through
// ExecuteEvents, so each control's own guards apply (a Button fires only when active and interactable).
using TMPro;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class UIInput
    {
        /// <summary>The current EventSystem; one is added (as Unity's editor adds one with the first Canvas) if the scene has none.</summary>
        public static EventSystem EnsureEventSystem()
        {
            var es = EventSystem.current;
            if (es == null) es = new GameObject("EventSystem").AddComponent<EventSystem>();
            return es;
        }

        /// <summary>False when the pointer cannot reach the object: inactive, under a disabled Canvas, or under a CanvasGroup that does not block raycasts.</summary>
        public static bool CanReach(GameObject target)
        {
            if (target == null || !target.activeInHierarchy) return false;
            if (!CanvasGroup.Allows(target, g => g.blocksRaycasts)) return false;
            for (var t = target.transform; t != null; t = t.parent)
                foreach (var c in t.GetComponents<Canvas>()) if (!c.enabled) return false;
            return true;
        }

        /// <summary>Moves the pointer over the object (null: off the UI), sending exit and enter events.</summary>
        public static void Hover(GameObject target)
        {
            var es = EnsureEventSystem();
            if (target != null && !CanReach(target)) target = null;
            var old = es.pointerOver;
            if (old == target) return;
            var data = NewPointer(es, target);
            if (old != null) ExecuteEvents.ExecuteHierarchy(old, data, ExecuteEvents.pointerExitHandler);
            es.pointerOver = target;
            data.pointerEnter = target;
            if (target != null) ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerEnterHandler);
        }

        /// <summary>A left click on the object: false when the pointer cannot reach it.</summary>
        public static bool Click(GameObject target)
        {
            if (!CanReach(target)) return false;
            var es = EnsureEventSystem();
            Hover(target);
            var data = NewPointer(es, target);

            // Pressing somewhere else than the selected object deselects it (an input field ends its edit).
            var selectable = ExecuteEvents.GetEventHandler<ISelectHandler>(target);
            if (selectable != es.currentSelectedGameObject) es.SetSelectedGameObject(null, data);

            data.eligibleForClick = true;
            data.pressPosition = data.position;
            data.pointerPressRaycast = data.pointerCurrentRaycast;
            var pressed = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            if (pressed == null) pressed = clickHandler;
            data.pointerPress = pressed;
            data.rawPointerPress = target;
            data.clickTime = Time.unscaledTime;
            data.clickCount = 1;

            if (pressed != null) ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);
            if (pressed != null && pressed == ExecuteEvents.GetEventHandler<IPointerClickHandler>(target))
            {
                data.pointerClick = pressed;
                ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerClickHandler);
            }
            data.eligibleForClick = false;
            data.pointerPress = null;
            return true;
        }

        public static bool Click(Component target) => target != null && Click(target.gameObject);

        /// <summary>Selects the object through the EventSystem (deselecting the previous one).</summary>
        public static void Select(GameObject target) => EnsureEventSystem().SetSelectedGameObject(target);

        public static void Deselect() => EnsureEventSystem().SetSelectedGameObject(null);

        /// <summary>Selects the field and types the text as a user would: the field selects all its text on focus, so
        /// the typed characters replace it; each accepted character fires onValueChanged. Characters the content type
        /// refuses and those beyond the character limit are dropped. False if the field cannot take input.</summary>
        public static bool Type(TMP_InputField field, string text)
        {
            if (field == null) return false;
            if (EnsureEventSystem().currentSelectedGameObject != field.gameObject) Select(field.gameObject);
            if (!field.isFocused) field.ActivateInputField();
            return field.TypeText(text ?? "");
        }

        /// <summary>Presses Return in the field: onSubmit, then the edit ends (onEndEdit). The field stays selected.</summary>
        public static bool Submit(TMP_InputField field)
        {
            if (field == null) return false;
            if (EnsureEventSystem().currentSelectedGameObject != field.gameObject) Select(field.gameObject);
            return field.SubmitText();
        }

        /// <summary>Opens the dropdown with a click and picks the option at index, as clicking its item does.</summary>
        public static bool Choose(TMP_Dropdown dropdown, int index)
        {
            if (dropdown == null || !Click(dropdown.gameObject)) return false;
            return dropdown.ChooseItem(index);
        }

        static PointerEventData NewPointer(EventSystem es, GameObject target)
        {
            var pos = target != null ? (Vector2)target.transform.position : (Vector2)Input.mousePosition;
            return new PointerEventData(es)
            {
                button = PointerEventData.InputButton.Left,
                position = pos,
                pointerId = -1,
                pointerEnter = es.pointerOver,
                pointerCurrentRaycast = new RaycastResult { gameObject = target, screenPosition = pos },
            };
        }
    }
}
