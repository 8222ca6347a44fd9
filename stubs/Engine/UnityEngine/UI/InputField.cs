// Stand-in for Unity UI's legacy InputField (engine not available here): holds its text; setting it truncates to
// the character limit, shows it on the text component (masked for passwords) and fires onValueChanged when it
// changes. Selecting it through the EventSystem focuses it; losing focus fires onEndEdit. Typed characters (fed
// by UIInput) are checked against the content type as Unity's validation does. Nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>The per-character validation shared by InputField and TMP_InputField.</summary>
    internal static class TextValidation
    {
        internal enum Kind { None, Digit, Integer, Decimal, Alphanumeric, Name, EmailAddress }

        const string EmailSpecial = "!#$%&'*+-/=?^_`{|}~";

        /// <summary>The character to insert at pos, or '\0' to refuse it.</summary>
        internal static char Validate(Kind kind, string text, int pos, char ch)
        {
            switch (kind)
            {
                case Kind.None: return ch;
                case Kind.Digit: return ch >= '0' && ch <= '9' ? ch : '\0';
                case Kind.Integer:
                case Kind.Decimal:
                    if (ch >= '0' && ch <= '9') return pos == 0 && text.StartsWith("-") ? '\0' : ch;
                    if (ch == '-') return pos == 0 && !text.Contains('-') ? ch : '\0';
                    if (kind == Kind.Decimal && (ch == '.' || ch == ',')) return !text.Contains('.') && !text.Contains(',') && !(pos == 0 && text.StartsWith("-")) ? ch : '\0';
                    return '\0';
                case Kind.Alphanumeric: return char.IsLetterOrDigit(ch) && ch < 128 ? ch : '\0';
                case Kind.Name:
                    {
                        char prev = pos > 0 ? text[pos - 1] : ' ';
                        if (char.IsLetter(ch)) return prev == ' ' ? char.ToUpperInvariant(ch) : char.ToLowerInvariant(ch);
                        if (ch == '\'') return prev != ' ' && prev != '\'' && !text.Contains('\'') ? ch : '\0';
                        if (ch == ' ') return pos > 0 && prev != ' ' && prev != '\'' ? ch : '\0';
                        return '\0';
                    }
                case Kind.EmailAddress:
                    if (char.IsLetterOrDigit(ch) && ch < 128) return ch;
                    if (ch == '@') return text.Contains('@') ? '\0' : ch;
                    if (EmailSpecial.IndexOf(ch) >= 0) return ch;
                    if (ch == '.') { char prev = pos > 0 ? text[pos - 1] : ' '; return prev != ' ' && prev != '.' ? ch : '\0'; }
                    return '\0';
            }
            return ch;
        }

        /// <summary>Typing with all text selected (as on focus): the first accepted character replaces it, each next one
        /// is appended to the field's text as it then is (a listener may have changed it); refused characters change
        /// nothing; an empty input deletes the text.</summary>
        internal static void Type(string input, Kind kind, int limit, bool multiLine, Func<string> get, Action<string> set)
        {
            if (string.IsNullOrEmpty(input)) { set(""); return; }
            bool replaced = false;
            foreach (char c in input)
            {
                if ((c == '\n' || c == '\r') && !multiLine) continue;
                string current = replaced ? get() : "";
                char v = Validate(kind, current, current.Length, c);
                if (v == '\0' || (limit > 0 && current.Length >= limit)) continue;
                set(current + v);
                replaced = true;
            }
        }
    }

    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler, IUpdateSelectedHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class EndEditEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] ContentType m_ContentType = ContentType.Standard;
        [SerializeField] InputType m_InputType = InputType.Standard;
        [SerializeField] char m_AsteriskChar = '*';
        [SerializeField] LineType m_LineType = LineType.SingleLine;
        [SerializeField] CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] SubmitEvent m_OnSubmit = new SubmitEvent();
        [SerializeField] EndEditEvent m_OnDidEndEdit = new EndEditEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] Color m_CaretColor = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        [SerializeField] bool m_CustomCaretColor;
        [SerializeField] Color m_SelectionColor = new Color(168f / 255f, 206f / 255f, 255f / 255f, 192f / 255f);
        [SerializeField] protected string m_Text = "";
        [SerializeField] float m_CaretBlinkRate = 0.85f;
        [SerializeField] int m_CaretWidth = 1;
        [SerializeField] bool m_ReadOnly;
        [SerializeField] bool m_ShouldActivateOnSelect = true;
        [NonSerialized] bool m_HasFocus;
        [NonSerialized] int m_CaretPosition, m_SelectAnchor;

        public string text { get => m_Text; set => SetText(value, true); }
        public void SetTextWithoutNotify(string input) => SetText(input, false);
        public bool isFocused => m_HasFocus;
        public Text textComponent { get => m_TextComponent; set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get => m_Placeholder; set { m_Placeholder = value; UpdateLabel(); } }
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
                    case ContentType.Pin: m_LineType = LineType.SingleLine; m_InputType = InputType.Password; m_CharacterValidation = CharacterValidation.Integer; break;
                }
                UpdateLabel();
            }
        }
        public InputType inputType { get => m_InputType; set { m_InputType = value; m_ContentType = ContentType.Custom; UpdateLabel(); } }
        public LineType lineType { get => m_LineType; set { m_LineType = value; if (value != LineType.SingleLine && m_ContentType != ContentType.Standard && m_ContentType != ContentType.Autocorrected) m_ContentType = ContentType.Custom; } }
        public bool multiLine => m_LineType != LineType.SingleLine;
        public CharacterValidation characterValidation { get => m_CharacterValidation; set { m_CharacterValidation = value; m_ContentType = ContentType.Custom; } }
        public int characterLimit { get => m_CharacterLimit; set => m_CharacterLimit = Math.Max(0, value); }
        public char asteriskChar { get => m_AsteriskChar; set { m_AsteriskChar = value; UpdateLabel(); } }
        public bool readOnly { get => m_ReadOnly; set => m_ReadOnly = value; }
        public bool shouldActivateOnSelect { get => m_ShouldActivateOnSelect; set => m_ShouldActivateOnSelect = value; }
        public SubmitEvent onSubmit { get => m_OnSubmit; set => m_OnSubmit = value; }
        public EndEditEvent onEndEdit { get => m_OnDidEndEdit; set => m_OnDidEndEdit = value; }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public Color caretColor { get => m_CaretColor; set => m_CaretColor = value; }
        public bool customCaretColor { get => m_CustomCaretColor; set => m_CustomCaretColor = value; }
        public Color selectionColor { get => m_SelectionColor; set => m_SelectionColor = value; }
        public float caretBlinkRate { get => m_CaretBlinkRate; set => m_CaretBlinkRate = value; }
        public int caretWidth { get => m_CaretWidth; set => m_CaretWidth = value; }
        public int caretPosition { get => m_CaretPosition; set { m_CaretPosition = m_SelectAnchor = Mathf.Clamp(value, 0, m_Text.Length); } }
        public int selectionAnchorPosition { get => m_SelectAnchor; set => m_SelectAnchor = Mathf.Clamp(value, 0, m_Text.Length); }
        public int selectionFocusPosition { get => m_CaretPosition; set => m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); }

        internal TextValidation.Kind ValidationKind => m_CharacterValidation switch
        {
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
            m_CaretPosition = m_SelectAnchor = m_Text.Length;
            UpdateLabel();
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }

        void UpdateLabel()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = m_InputType == InputType.Password ? new string(m_AsteriskChar, m_Text.Length) : m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        public void ForceLabelUpdate() => UpdateLabel();
        public void MoveTextEnd(bool shift) { m_CaretPosition = m_Text.Length; if (!shift) m_SelectAnchor = m_CaretPosition; }
        public void MoveTextStart(bool shift) { m_CaretPosition = 0; if (!shift) m_SelectAnchor = 0; }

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

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            var es = EventSystem.current;
            if (es != null && es.currentSelectedGameObject != gameObject && !es.alreadySelecting) es.SetSelectedGameObject(gameObject);
            if (m_HasFocus) return;
            m_HasFocus = true;
            m_SelectAnchor = 0;
            m_CaretPosition = m_Text.Length;
        }

        public void DeactivateInputField()
        {
            if (!m_HasFocus) return;
            m_HasFocus = false;
            m_CaretPosition = m_SelectAnchor = m_Text.Length;
            m_OnDidEndEdit.Invoke(m_Text);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            if (m_ShouldActivateOnSelect) ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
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

        public virtual void OnUpdateSelected(BaseEventData eventData) { }

        // ---- fed by UIInput ----
        internal bool TypeText(string input)
        {
            if (!m_HasFocus || m_ReadOnly) return false;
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
}
