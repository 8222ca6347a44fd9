// Stand-in for Unity UI controls (engine not available here): Selectable, Button, Toggle, ToggleGroup, Slider and
// Scrollbar. They react to the pointer and select events that ExecuteEvents sends (UIInput feeds them): a Button
// invokes onClick only when active, enabled and interactable (parent CanvasGroups included); value changes fire
// onValueChanged, the *WithoutNotify setters do not. Nothing is drawn and the transition is only a setting.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock : IEquatable<ColorBlock>
    {
        [SerializeField] Color m_NormalColor, m_HighlightedColor, m_PressedColor, m_SelectedColor, m_DisabledColor;
        [SerializeField] float m_ColorMultiplier, m_FadeDuration;

        public Color normalColor { get => m_NormalColor; set => m_NormalColor = value; }
        public Color highlightedColor { get => m_HighlightedColor; set => m_HighlightedColor = value; }
        public Color pressedColor { get => m_PressedColor; set => m_PressedColor = value; }
        public Color selectedColor { get => m_SelectedColor; set => m_SelectedColor = value; }
        public Color disabledColor { get => m_DisabledColor; set => m_DisabledColor = value; }
        public float colorMultiplier { get => m_ColorMultiplier; set => m_ColorMultiplier = value; }
        public float fadeDuration { get => m_FadeDuration; set => m_FadeDuration = value; }

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            m_NormalColor = new Color32(255, 255, 255, 255),
            m_HighlightedColor = new Color32(245, 245, 245, 255),
            m_PressedColor = new Color32(200, 200, 200, 255),
            m_SelectedColor = new Color32(245, 245, 245, 255),
            m_DisabledColor = new Color32(200, 200, 200, 128),
            m_ColorMultiplier = 1f,
            m_FadeDuration = 0.1f,
        };

        public bool Equals(ColorBlock o) => normalColor == o.normalColor && highlightedColor == o.highlightedColor && pressedColor == o.pressedColor
            && selectedColor == o.selectedColor && disabledColor == o.disabledColor && colorMultiplier == o.colorMultiplier && fadeDuration == o.fadeDuration;
        public override bool Equals(object obj) => obj is ColorBlock o && Equals(o);
        public override int GetHashCode() => normalColor.GetHashCode();
        public static bool operator ==(ColorBlock a, ColorBlock b) => a.Equals(b);
        public static bool operator !=(ColorBlock a, ColorBlock b) => !a.Equals(b);
    }

    [Serializable]
    public struct Navigation
    {
        [Flags]
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

        [SerializeField] Mode m_Mode;
        /// <summary>
        /// Only the downward explicit link exists in this stub. Unity's Navigation also has
        /// selectOnUp, selectOnLeft, selectOnRight and wrapAround, with FindSelectableOnUp, OnLeft
        /// and OnRight to match.
        /// </summary>
        [SerializeField] Selectable m_SelectOnDown;

        public Mode mode { get => m_Mode; set => m_Mode = value; }
        public Selectable selectOnDown { get => m_SelectOnDown; set => m_SelectOnDown = value; }
        public static Navigation defaultNavigation => new Navigation { m_Mode = Mode.Automatic };
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        [SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] Transition m_Transition = Transition.ColorTint;
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;

        public static Selectable[] allSelectablesArray => Engine.FindObjects(typeof(Selectable), false).Cast<Selectable>().Where(s => s.isActiveAndEnabled).ToArray();

        public Navigation navigation { get => m_Navigation; set => m_Navigation = value; }
        public Transition transition { get => m_Transition; set => m_Transition = value; }
        public ColorBlock colors { get => m_Colors; set => m_Colors = value; }
        public Image image { get => m_TargetGraphic as Image; set => m_TargetGraphic = value; }

        public bool interactable
        {
            get => m_Interactable;
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                var es = EventSystem.current;
                if (!value && es != null && es.currentSelectedGameObject == gameObject && !es.alreadySelecting) es.SetSelectedGameObject(null);
            }
        }

        /// <summary>Interactable itself and not switched off by an enabled CanvasGroup above it.</summary>
        public virtual bool IsInteractable() => m_Interactable && CanvasGroup.Allows(gameObject, g => g.interactable);

        protected override void Awake()
        {
            base.Awake();
            if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
        }

        public virtual void Select()
        {
            var es = EventSystem.current;
            if (es == null || es.alreadySelecting) return;
            es.SetSelectedGameObject(gameObject);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            var es = EventSystem.current;
            if (IsInteractable() && m_Navigation.mode != Navigation.Mode.None && es != null) es.SetSelectedGameObject(gameObject, eventData);
        }
        /// <summary>
        /// These handlers do nothing in this stub, so hover, release, select and deselect change no
        /// state. Unity's Selectable records pointer-inside, pointer-down and selected state here
        /// and plays the color, sprite or animation transition.
        /// </summary>
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }

        // ---- navigation: explicit links, or the nearest selectable in the direction ----
        public Selectable FindSelectable(Vector3 dir)
        {
            dir = dir.normalized;
            var rt = transform as RectTransform;
            // The search starts from this rect's center. Unity starts from the point on this
            // rect's edge in the search direction, so close neighbours can score differently here.
            Vector3 from = rt != null ? rt.TransformPoint(rt.rect.center) : transform.position;
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            foreach (var s in allSelectablesArray)
            {
                if (s == this || !s.IsInteractable() || s.navigation.mode == Navigation.Mode.None) continue;
                var srt = s.transform as RectTransform;
                Vector3 to = srt != null ? srt.TransformPoint(srt.rect.center) : s.transform.position;
                var v = to - from;
                float dot = Vector3.Dot(dir, v);
                if (dot <= 0) continue;
                float score = dot / v.sqrMagnitude;
                if (score > bestScore) { bestScore = score; best = s; }
            }
            return best;
        }

        Selectable Find(Navigation.Mode axis, Selectable explicitTarget, Vector3 localDir)
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit) return explicitTarget;
            if ((m_Navigation.mode & axis) != 0) return FindSelectable(transform.rotation * localDir);
            return null;
        }
        public virtual Selectable FindSelectableOnDown() => Find(Navigation.Mode.Vertical, m_Navigation.selectOnDown, Vector3.down);
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }

        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] ToggleGroup m_Group;
        [SerializeField] bool m_IsOn;

        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                if (m_Group != null && IsActive())
                {
                    m_Group.RegisterToggle(this);
                    if (m_IsOn) m_Group.NotifyToggleOn(this);
                }
            }
        }

        public bool isOn { get => m_IsOn; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        bool GroupActive => m_Group != null && m_Group.isActiveAndEnabled && IsActive();

        void Set(bool value, bool sendCallback)
        {
            // In a group that may not be switched off, the last toggle on stays on.
            if (!value && GroupActive && !m_Group.allowSwitchOff && !m_Group.AnyOtherToggleOn(this)) value = true;
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_IsOn && GroupActive) m_Group.NotifyToggleOn(this, sendCallback);
            PlayEffect();
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        void PlayEffect()
        {
            // Fading is always instant in this stub, which has no toggleTransition. Unity's Toggle
            // fades over 0.1 s unless its toggleTransition is None.
            if (graphic != null) graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, 0f, true);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_Group != null) m_Group.RegisterToggle(this);
            if (m_IsOn && GroupActive) m_Group.NotifyToggleOn(this);
            PlayEffect();
        }

        protected override void OnDisable()
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
            base.OnDisable();
        }

        void InternalToggle()
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            InternalToggle();
        }

        public virtual void OnSubmit(BaseEventData eventData) => InternalToggle();
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        [NonSerialized] readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }

        protected override void Start()
        {
            EnsureValidState();
            base.Start();
        }

        public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
        public void UnregisterToggle(Toggle toggle) => m_Toggles.Remove(toggle);

        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            // A toggle that is not yet in the group is added here. Unity's ToggleGroup throws an
            // ArgumentException for a toggle that is not registered with it.
            if (!m_Toggles.Contains(toggle)) RegisterToggle(toggle);
            foreach (var t in m_Toggles.ToList())
            {
                if (t == toggle || !t) continue;
                if (sendCallback) t.isOn = false;
                else t.SetIsOnWithoutNotify(false);
            }
        }

        internal bool AnyOtherToggleOn(Toggle except) => m_Toggles.Any(t => t && t != except && t.isOn);

        public void EnsureValidState()
        {
            m_Toggles.RemoveAll(t => !t);
            if (!m_AllowSwitchOff && !AnyTogglesOn() && m_Toggles.Count > 0) m_Toggles[0].isOn = true;
            var on = ActiveToggles().ToList();
            for (int i = 1; i < on.Count; i++) on[i].isOn = false;
        }

        public bool AnyTogglesOn() => m_Toggles.Any(t => t && t.isOn);
        public IEnumerable<Toggle> ActiveToggles() => m_Toggles.Where(t => t && t.isOn).ToList();
    }

    /// <summary>
    /// In this stub the slider reacts to no pointer dragging, no clicks on its track and no move
    /// keys, so only the value setters change it. Unity's Slider sets its value from the pointer
    /// and from navigation input.
    /// </summary>
    public class Slider : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] RectTransform m_FillRect;
        [SerializeField] RectTransform m_HandleRect;
        [SerializeField] Direction m_Direction = Direction.LeftToRight;
        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public RectTransform handleRect { get => m_HandleRect; set { m_HandleRect = value; UpdateVisuals(); } }
        public Direction direction { get => m_Direction; set { m_Direction = value; UpdateVisuals(); } }
        public float minValue { get => m_MinValue; set { if (m_MinValue == value) return; m_MinValue = value; Set(m_Value); UpdateVisuals(); } }
        public float maxValue { get => m_MaxValue; set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value); UpdateVisuals(); } }
        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public virtual float value { get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; set => Set(value); }
        public float normalizedValue
        {
            get => Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value);
            set => this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value);
        }

        public virtual void SetValueWithoutNotify(float input) => Set(input, false);

        float ClampValue(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            return m_WholeNumbers ? Mathf.Round(v) : v;
        }

        protected virtual void Set(float input, bool sendCallback = true)
        {
            float newValue = ClampValue(input);
            if (m_Value == newValue) return;
            m_Value = newValue;
            UpdateVisuals();
            if (sendCallback) m_OnValueChanged.Invoke(newValue);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Set(m_Value, false);
            UpdateVisuals();
        }

        // The fill and handle anchors follow the value along the slider's axis.
        void UpdateVisuals()
        {
            int axis = m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft ? 0 : 1;
            bool reverse = m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom;
            float n = normalizedValue;
            if (m_FillRect != null)
            {
                var img = m_FillRect.GetComponent<Image>();
                if (img != null && img.type == Image.Type.Filled) img.fillAmount = n;
                else
                {
                    Vector2 min = Vector2.zero, max = Vector2.one;
                    if (reverse) min[axis] = 1 - n; else max[axis] = n;
                    m_FillRect.anchorMin = min; m_FillRect.anchorMax = max;
                }
            }
            if (m_HandleRect != null)
            {
                Vector2 min = Vector2.zero, max = Vector2.one;
                min[axis] = max[axis] = reverse ? 1 - n : n;
                m_HandleRect.anchorMin = min; m_HandleRect.anchorMax = max;
            }
        }
    }

    public class Scrollbar : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] RectTransform m_HandleRect;
        [SerializeField] Direction m_Direction = Direction.LeftToRight;
        [SerializeField] float m_Value;
        [SerializeField] float m_Size = 0.2f;
        [SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();

        public RectTransform handleRect { get => m_HandleRect; set => m_HandleRect = value; }
        public Direction direction { get => m_Direction; set => m_Direction = value; }
        public float size { get => m_Size; set => m_Size = Mathf.Clamp01(value); }
        public ScrollEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public float value { get => m_Value; set => Set(value); }

        public virtual void SetValueWithoutNotify(float input) => Set(input, false);

        /// <summary>
        /// The handle is never placed or sized from value and size in this stub, and dragging and
        /// numberOfSteps are absent. Unity's Scrollbar moves and resizes the handle on every
        /// change.
        /// </summary>
        void Set(float input, bool sendCallback = true)
        {
            float old = value;
            m_Value = Mathf.Clamp01(input);
            if (old == value) return;
            if (sendCallback) m_OnValueChanged.Invoke(value);
        }
    }
}
