// Stand-in for Unity UI's legacy InputField (engine not available here), and the per-character validation that
// TMP_InputField applies to typed text (fed by UIInput) as Unity's does.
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

    /// <summary>The game only finds a legacy InputField to focus it on Tab; the host composes TMP_InputFields.</summary>
    public class InputField : Selectable, IPointerClickHandler
    {
        public bool isFocused { get; private set; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            isFocused = true;
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            isFocused = false;
            base.OnDeselect(eventData);
        }
    }
}
