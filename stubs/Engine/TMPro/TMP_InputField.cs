// Stand-in for TextMesh Pro's TMP_InputField and TMP_Dropdown (package not available here). The input field holds
// its text: setting it truncates to the character limit, shows it on the text component (masked for passwords)
// and fires onValueChanged when it changes (SetTextWithoutNotify does not). Selection through the EventSystem
// fires onSelect and focuses it; deselection ends the edit (onEndEdit) and fires onDeselect. Typed characters
// (fed by UIInput) are validated by content type. The dropdown holds its options and value and shows the chosen
// option on its caption. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Of the input events, this stub handles only pointer clicks, submit and selection; drag and
    /// scroll events, which TextMesh Pro's field also handles, reach no code here.
    /// </summary>
    public class TMP_InputField : Selectable, IPointerClickHandler, ISubmitHandler, IUpdateSelectedHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Digit, Integer, Decimal, Alphanumeric, Name, Regex, EmailAddress, CustomValidator }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class SelectionEvent : UnityEvent<string> { }

        [SerializeField] protected TMP_Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] protected Scrollbar m_VerticalScrollbar;
        [SerializeField] ContentType m_ContentType = ContentType.Standard;
        [SerializeField] InputType m_InputType = InputType.Standard;
        [SerializeField] char m_AsteriskChar = '*';
        [SerializeField] LineType m_LineType = LineType.SingleLine;
        [SerializeField] CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] SubmitEvent m_OnSubmit = new SubmitEvent();
        [SerializeField] SelectionEvent m_OnSelect = new SelectionEvent();
        [SerializeField] SelectionEvent m_OnDeselect = new SelectionEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] protected string m_Text = "";
        [SerializeField] bool m_RichText = true;
        [SerializeField] float m_GlobalPointSize = 14f;
        [SerializeField] TMP_FontAsset m_GlobalFontAsset;
        [SerializeField] bool m_ShouldActivateOnSelect = true;
        [NonSerialized] bool m_HasFocus;

        public string text { get => m_Text; set => SetText(value, true); }
        public void SetTextWithoutNotify(string input) => SetText(input, false);
        public bool isFocused => m_HasFocus;
        public TMP_Text textComponent { get => m_TextComponent; set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get => m_Placeholder; set { m_Placeholder = value; UpdateLabel(); } }
        public Scrollbar verticalScrollbar { get => m_VerticalScrollbar; set => m_VerticalScrollbar = value; }
        public ContentType contentType
        {
            get => m_ContentType;
            set
            {
                m_ContentType = value;
                switch (value)
                {
                    case ContentType.Standard: m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.None; break;
                    case ContentType.Autocorrected: m_InputType = InputType.AutoCorrect; m_CharacterValidation = CharacterValidation.None; break;
                    case ContentType.IntegerNumber: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.Integer; break;
                    case ContentType.DecimalNumber: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.Decimal; break;
                    case ContentType.Alphanumeric: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.Alphanumeric; break;
                    case ContentType.Name: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.Name; break;
                    case ContentType.EmailAddress: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.EmailAddress; break;
                    case ContentType.Password: m_LineType = LineType.SingleLine; m_InputType = InputType.Password; m_CharacterValidation = CharacterValidation.None; break;
                    case ContentType.Pin: m_LineType = LineType.SingleLine; m_InputType = InputType.Password; m_CharacterValidation = CharacterValidation.Digit; break;
                }
            }
        }
        public bool multiLine => m_LineType != LineType.SingleLine;
        public bool richText { get => m_RichText; set { m_RichText = value; if (m_TextComponent != null) m_TextComponent.richText = value; } }
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public SubmitEvent onSubmit { get => m_OnSubmit; set => m_OnSubmit = value; }
        public SelectionEvent onSelect { get => m_OnSelect; set => m_OnSelect = value; }
        public SelectionEvent onDeselect { get => m_OnDeselect; set => m_OnDeselect = value; }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public float pointSize
        {
            get => m_GlobalPointSize;
            set { m_GlobalPointSize = Mathf.Max(0, value); SetGlobalPointSize(m_GlobalPointSize); }
        }
        public TMP_FontAsset fontAsset
        {
            get => m_GlobalFontAsset;
            set { m_GlobalFontAsset = value; SetGlobalFontAsset(value); }
        }

        public void SetGlobalPointSize(float pointSize)
        {
            if (m_Placeholder is TMP_Text p) p.fontSize = pointSize;
            if (m_TextComponent != null) m_TextComponent.fontSize = pointSize;
        }

        public void SetGlobalFontAsset(TMP_FontAsset fontAsset)
        {
            if (fontAsset == null) return;
            if (m_Placeholder is TMP_Text p) p.font = fontAsset;
            if (m_TextComponent != null) m_TextComponent.font = fontAsset;
        }

        /// <summary>
        /// Regex and CustomValidator both map to None, so such fields take any character in this
        /// stub, whereas TextMesh Pro checks input against the field's regex or custom validator.
        /// </summary>
        internal TextValidation.Kind ValidationKind => m_CharacterValidation switch
        {
            CharacterValidation.Digit => TextValidation.Kind.Digit,
            CharacterValidation.Integer => TextValidation.Kind.Integer,
            CharacterValidation.Decimal => TextValidation.Kind.Decimal,
            CharacterValidation.Alphanumeric => TextValidation.Kind.Alphanumeric,
            CharacterValidation.Name => TextValidation.Kind.Name,
            CharacterValidation.EmailAddress => TextValidation.Kind.EmailAddress,
            _ => TextValidation.Kind.None,
        };

        void SetText(string value, bool sendCallback)
        {
            value ??= "";
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
            if (m_Text == value) return;
            m_Text = value;
            UpdateLabel();
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }

        void UpdateLabel()
        {
            if (m_TextComponent != null) // shown text, then TMP's zero-width space (U+200B) for the caret
                m_TextComponent.text = (m_InputType == InputType.Password ? new string(m_AsteriskChar, m_Text.Length) : m_Text) + "\u200B";
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        public void ForceLabelUpdate() => UpdateLabel();

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateLabel();
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }

        /// <summary>Focuses the field: selects it in the EventSystem if it is not selected yet.</summary>
        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            var es = EventSystem.current;
            if (es != null && es.currentSelectedGameObject != gameObject && !es.alreadySelecting) es.SetSelectedGameObject(gameObject);
            if (m_HasFocus) return;
            // Focus is taken at once here; TextMesh Pro's field only marks itself for activation
            // and becomes focused on its next LateUpdate, so isFocused turns true a frame later
            // there.
            m_HasFocus = true;
        }

        /// <summary>Ends the edit: fires onEndEdit if the field had focus.</summary>
        public void DeactivateInputField(bool clearSelection = false)
        {
            if (!m_HasFocus) return;
            m_HasFocus = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            m_OnSelect.Invoke(m_Text);
            if (m_ShouldActivateOnSelect) ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
            m_OnDeselect.Invoke(m_Text);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            ActivateInputField();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            if (!m_HasFocus) ActivateInputField();
        }

        /// <summary>
        /// This is empty in this stub, while TextMesh Pro reads keyboard events here; in this stub,
        /// typing reaches the field only through TypeText and SubmitText, which UIInput calls.
        /// </summary>
        public virtual void OnUpdateSelected(BaseEventData eventData) { }

        // ---- fed by UIInput ----
        internal bool TypeText(string input)
        {
            if (!m_HasFocus) return false;
            TextValidation.Type(input, ValidationKind, m_CharacterLimit, m_LineType == LineType.MultiLineNewline, () => m_Text, s => { if (m_HasFocus) SetText(s, true); });
            return true;
        }

        internal bool SubmitText()
        {
            if (!m_HasFocus) ActivateInputField();
            if (!m_HasFocus) return false;
            m_OnSubmit.Invoke(m_Text);
            DeactivateInputField();
            return true;
        }
    }

    public class TMP_Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            [SerializeField] Sprite m_Image;
            [SerializeField] Color m_Color = Color.white;

            public string text { get => m_Text; set => m_Text = value; }
            public Sprite image { get => m_Image; set => m_Image = value; }
            public Color color { get => m_Color; set => m_Color = value; }

            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
            public OptionData(Sprite image) { m_Image = image; }
            public OptionData(string text, Sprite image) { m_Text = text; m_Image = image; }
            public OptionData(string text, Sprite image, Color color) { m_Text = text; m_Image = image; m_Color = color; }
        }

        [Serializable]
        public class OptionDataList
        {
            [SerializeField] List<OptionData> m_Options = new List<OptionData>();
            public List<OptionData> options { get => m_Options; set => m_Options = value; }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] RectTransform m_Template;
        [SerializeField] TMP_Text m_CaptionText;
        [SerializeField] Image m_CaptionImage;
        [SerializeField] Graphic m_Placeholder;
        [SerializeField] int m_Value;
        [SerializeField] OptionDataList m_Options = new OptionDataList();
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();
        [NonSerialized] bool m_Expanded;

        public RectTransform template { get => m_Template; set { m_Template = value; RefreshShownValue(); } }
        public TMP_Text captionText { get => m_CaptionText; set { m_CaptionText = value; RefreshShownValue(); } }
        public Graphic placeholder { get => m_Placeholder; set { m_Placeholder = value; RefreshShownValue(); } }
        public List<OptionData> options { get => m_Options.options; set { m_Options.options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public bool IsExpanded => m_Expanded;

        public int value { get => m_Value; set => SetValue(value, true); }
        public void SetValueWithoutNotify(int input) => SetValue(input, false);

        // A value out of range is clamped; with no options nothing changes.
        void SetValue(int input, bool sendCallback)
        {
            if (options.Count == 0) return;
            input = Mathf.Clamp(input, m_Placeholder != null ? -1 : 0, options.Count - 1);
            if (input == m_Value) return;
            m_Value = input;
            RefreshShownValue();
            if (sendCallback) m_OnValueChanged.Invoke(m_Value);
        }

        protected override void Awake()
        {
            base.Awake();
            if (m_CaptionImage != null) m_CaptionImage.enabled = m_CaptionImage.sprite != null;
            if (m_Template != null) m_Template.gameObject.SetActive(false);
        }

        protected override void Start()
        {
            base.Start();
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            var data = options.Count > 0 && m_Value >= 0 ? options[Mathf.Clamp(m_Value, 0, options.Count - 1)] : new OptionData();
            if (m_CaptionText != null) m_CaptionText.text = data.text ?? "";
            if (m_CaptionImage != null)
            {
                m_CaptionImage.sprite = data.image;
                m_CaptionImage.enabled = data.image != null;
            }
            if (m_Placeholder != null) m_Placeholder.enabled = options.Count == 0 || m_Value == -1;
        }

        public void AddOptions(List<OptionData> options) { this.options.AddRange(options); RefreshShownValue(); }
        public void AddOptions(List<string> options) { foreach (var o in options) this.options.Add(new OptionData(o)); RefreshShownValue(); }
        public void AddOptions(List<Sprite> options) { foreach (var o in options) this.options.Add(new OptionData(o)); RefreshShownValue(); }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = m_Placeholder != null ? -1 : 0;
            RefreshShownValue();
        }

        /// <summary>Opens the list (nothing is drawn; IsExpanded reports it).</summary>
        public void Show()
        {
            // Only the flag changes: no list items or blocker are built from the template, so a
            // click elsewhere does not close the list as in TextMesh Pro; Hide, OnCancel,
            // OnDisable or ChooseItem does.
            if (!IsActive() || !IsInteractable() || m_Expanded) return;
            m_Expanded = true;
        }

        /// <summary>
        /// This closes the list at once, whereas TextMesh Pro fades the list out before destroying
        /// it.
        /// </summary>
        public void Hide() => m_Expanded = false;

        protected override void OnDisable()
        {
            m_Expanded = false;
            base.OnDisable();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Show();
        }

        public virtual void OnSubmit(BaseEventData eventData) => Show();
        public virtual void OnCancel(BaseEventData eventData) => Hide();

        /// <summary>Picks an option in the open list, as clicking its item does.</summary>
        internal bool ChooseItem(int index)
        {
            if (!m_Expanded || index < 0 || index >= options.Count) return false;
            value = index;
            Hide();
            return true;
        }
    }
}
