/*
 * Removes characters that are not allowed from a TMP input field after every edit. Start
 * subscribes ValidateInput to onValueChanged. ValidateInput picks the allowed set from two flags,
 * trims leading spaces, deletes everything else and writes the result back. The validating flag
 * stops the call from re-entering itself, because writing text raises onValueChanged again.
 */
using System;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InputFieldValidation : MonoBehaviour
{
    private TMP_InputField inputField;
    public bool allowSlash = false;
    public bool allowSpace = false;

    private bool validating = false;

    private void Start()
    {
        inputField = GetComponent<TMP_InputField>();
        inputField.onValueChanged.AddListener(ValidateInput);
    }

    private void ValidateInput(string input)
    {
        if (validating)
        {
            return;
        }

        validating = true;
        // Neither flag allows only letters and digits. Slash alone adds / : . = + , ! ? and -.
        // Space alone adds space. Both together add all of these plus the double quote.
        string forbiddenCharsPattern = "[^a-zA-Z0-9]";
        if (allowSlash && !allowSpace)
        {
            forbiddenCharsPattern = "[^a-zA-Z0-9/:.=+,!?-]";
        }
        else if (!allowSlash && allowSpace)
        {
            forbiddenCharsPattern = "[^a-zA-Z0-9 ]";
        }
        else if (allowSlash && allowSpace)
        {
            forbiddenCharsPattern = "[^a-zA-Z0-9 /:.=+,!?\"-]";
        }

        // Leading spaces are always removed. Example: with only allowSpace, "  a-b c" becomes "a-b
        // c" and then "ab c".
        if (!String.IsNullOrEmpty(input) && input[0] == ' ')
        {
            input = input.TrimStart(' ');
        }

        string sanitizedInput = Regex.Replace(input, forbiddenCharsPattern, "");
        inputField.text = sanitizedInput;
        validating = false;
    }
}
