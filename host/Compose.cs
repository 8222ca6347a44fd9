// The host's tools for composing scenes and prefabs in code, as Unity's editor would lay them out: objects,
// UI controls with the children their code reads, serialized fields (also private ones) and inspector-wired calls.
using System;
using System.Reflection;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Every helper here composes objects as the editor would: UI objects get a RectTransform
    /// first, and calls passed as UnityActions go through Wire, so calls bound to a
    /// UnityEngine.Object become persistent listeners.
    /// </summary>
    public static class Compose
    {
        public static GameObject Object(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            // Passing false keeps the new object's default local position, rotation and scale
            // under the parent instead of adjusting them to keep its world pose.
            if (parent != null) go.transform.SetParent(parent, false);
            // A new GameObject starts active; deactivating it here keeps the behaviours added to
            // it afterwards from waking until something activates it.
            if (!active) go.SetActive(false);
            return go;
        }

        /// <summary>
        /// A null parent passes through ?. as a null Transform, so the object becomes a scene root.
        /// </summary>
        public static GameObject Object(string name, GameObject parent, bool active = true) => Object(name, parent?.transform, active);

        /// <summary>Adds a component and sets the given serialized fields (private ones too) by name.</summary>
        public static T Add<T>(this GameObject go, params (string field, object value)[] fields) where T : Component
        {
            // An existing component of type T is reused, so a second Add on the same object sets
            // fields on that component instead of adding another; Scenes relies on this when it
            // adds a CanvasGroup to objects that may already have one.
            var c = go.GetComponent<T>() ?? go.AddComponent<T>();
            foreach (var (field, value) in fields) Set(c, field, value);
            return c;
        }

        /// <summary>Sets a field or property by name, as the inspector sets a serialized field.</summary>
        public static void Set(object target, string name, object value)
        {
            // DeclaredOnly makes each lookup see only the members declared on that exact type, so
            // the loop climbs from the runtime type through its bases; this is how private fields
            // of a base class are reached.
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                // The second name is the field an auto-property keeps its value in, so a property
                // with no setter can still be set by its plain name.
                var f = t.GetField(name, flags) ?? t.GetField("<" + name + ">k__BackingField", flags);
                if (f != null) { f.SetValue(target, value); return; }
                var p = t.GetProperty(name, flags);
                // At each level a field wins over a property, and a property without a setter is
                // passed over so that the search continues into the base type.
                if (p != null && p.CanWrite) { p.SetValue(target, value); return; }
            }
            // If no type in the chain has a match, this throws, so a misspelled name fails when
            // the scene is composed.
            throw new MissingFieldException(target.GetType().Name, name);
        }

        /// <summary>
        /// Reads only fields and auto-property backing fields, not other properties; the cast
        /// throws InvalidCastException when the stored value is not a T.
        /// </summary>
        public static T Get<T>(object target, string name)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                var f = t.GetField(name, flags) ?? t.GetField("<" + name + ">k__BackingField", flags);
                if (f != null) return (T)f.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        // ---- UI ----
        public static GameObject Ui(string name, Transform parent, bool active = true)
        {
            var go = Object(name, parent, active);
            // AddComponent<RectTransform> replaces the plain Transform, and the UI components
            // added next lay themselves out in that RectTransform.
            go.AddComponent<RectTransform>();
            return go;
        }

        public static Canvas Canvas(string name, Transform parent = null)
        {
            var go = Ui(name, parent);
            var canvas = go.AddComponent<Canvas>();
            go.AddComponent<CanvasGroup>();
            return canvas;
        }

        public static TextMeshProUGUI Text(string name, Transform parent, string text = "", bool active = true)
        {
            var t = Ui(name, parent, active).AddComponent<TextMeshProUGUI>();
            t.text = text;
            return t;
        }

        public static Image Image(string name, Transform parent, bool active = true) => Ui(name, parent, active).AddComponent<Image>();

        public static RawImage RawImage(string name, Transform parent, bool active = true) => Ui(name, parent, active).AddComponent<RawImage>();

        /// <summary>A button with its label as child 0, the layout the game's code reads (GetChild(0) text).</summary>
        public static Button Button(string name, Transform parent, string label = "", UnityAction onClick = null, bool active = true)
        {
            var go = Ui(name, parent, active);
            go.AddComponent<Image>();
            var b = go.AddComponent<Button>();
            // The label is the first child created, so it is child 0; children a caller adds
            // later, such as badges or previews, come after it, which is what Scenes' Label relies
            // on when it reads GetChild(0).
            Text("Text", go.transform, label);
            if (onClick != null) Wire(b.onClick, onClick);
            return b;
        }

        public static TMP_InputField Input(string name, Transform parent, string text = "", bool active = true)
        {
            var go = Ui(name, parent, active);
            go.AddComponent<Image>();
            var field = go.AddComponent<TMP_InputField>();
            field.placeholder = Text("Placeholder", go.transform);
            field.textComponent = Text("Text", go.transform);
            field.text = text;
            return field;
        }

        public static TMP_Dropdown Dropdown(string name, Transform parent, bool active = true)
        {
            var go = Ui(name, parent, active);
            go.AddComponent<Image>();
            var d = go.AddComponent<TMP_Dropdown>();
            d.captionText = Text("Label", go.transform);
            return d;
        }

        public static Slider Slider(string name, Transform parent, float min = 0, float max = 1, float value = 0, bool active = true)
        {
            var s = Ui(name, parent, active).AddComponent<Slider>();
            s.minValue = min; s.maxValue = max; s.SetValueWithoutNotify(value);
            return s;
        }

        public static Toggle Toggle(string name, Transform parent, bool isOn = false, bool active = true)
        {
            var t = Ui(name, parent, active).AddComponent<Toggle>();
            t.SetIsOnWithoutNotify(isOn);
            return t;
        }

        /// <summary>
        /// Wires a call as the inspector does: when the target is a UnityEngine.Object the call is persistent and
        /// Instantiate points copies at the copy's target; other calls stay plain listeners.
        /// </summary>
        public static void Wire(UnityEvent e, UnityAction call)
        {
            if (call.Target is UnityEngine.Object) UnityEventTools.AddPersistentListener(e, call);
            else e.AddListener(call);
        }

        public static void Wire<T>(UnityEvent<T> e, UnityAction<T> call)
        {
            if (call.Target is UnityEngine.Object) UnityEventTools.AddPersistentListener(e, call);
            else e.AddListener(call);
        }
    }
}
