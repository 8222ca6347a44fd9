/*
 * Moves a template's settings between its editor input widgets and one flat string.
 * ReturnMyFullData writes seven sections in a fixed order: texts, floats, ints, toggles,
 * dropdowns, colors and events. It ends each value with '<' and each section with '>', and
 * AssignDataToFields splits that same string back and fills the widgets by position. The string
 * holds no names, only positions, so both methods depend on the lists keeping the same order and
 * lengths between saving and loading.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TemplateOnUiRefs : MonoBehaviour
{
    public string myTemplateName;
    //text fields
    public List<TMP_InputField> textInputs = new List<TMP_InputField>();
    public List<TMP_InputField> floatInputs = new List<TMP_InputField>();
    public List<TMP_InputField> intInputs = new List<TMP_InputField>();
    public List<TogglePartComponent> toggleInputs = new List<TogglePartComponent>();
    public List<TMP_Dropdown> dropDownInputs = new List<TMP_Dropdown>();
    //for image and text color change
    public List<ColorPickerBringer> colorsInputs = new List<ColorPickerBringer>();
    public ColorPickerBringer changingColorPicker;
    //for adding the events
    public List<TMP_InputField> eventFields = new List<TMP_InputField>();
    /// <summary>
    /// Splitting on '&gt;' gives the seven sections plus a trailing empty entry, and splitting a
    /// section on '&lt;' gives its values plus a trailing empty entry, which the blank check skips.
    /// Example: "A&lt;B&lt;&gt;1.5&lt;&gt;&gt;&gt;&gt;&gt;&gt;" gives texts ["A","B",""] and floats
    /// ["1.5",""], so textInputs[0] and [1] get A and B, and floatInputs[0] gets 1.5.
    /// </summary>
    public void AssignDataToFields(string data)
    {
        string[] mainSplit = data.Split('>');
        // for adding back subtitles
        string[] subTitles = mainSplit[0].Split('<');
        for (int i = 0; i < subTitles.Length; i++)
        {
            // A blank or single-space value leaves that widget's current content as it is, but the
            // index still advances, so later values stay on their own widgets.
            if (subTitles[i] != "" && subTitles[i] != " ")
            {
                textInputs[i].text = subTitles[i];
            }
        }
        // for adding back floats
        string[] forFloats = mainSplit[1].Split('<');
        for (int i = 0; i < forFloats.Length; i++)
        {
            if (forFloats[i] != "" && forFloats[i] != " ")
            {
                floatInputs[i].text = forFloats[i];
            }
        }
        // for adding back ints
        string[] forInts = mainSplit[2].Split('<');
        for (int i = 0; i < forInts.Length; i++)
        {
            if (forInts[i] != "" && forInts[i] != " ")
            {
                intInputs[i].text = forInts[i];
            }
        }
        // for adding back booleans
        string[] forBooleans = mainSplit[3].Split('<');
        for (int i = 0; i < forBooleans.Length; i++)
        {
            if (forBooleans[i] != "" && forBooleans[i] != " ")
            {
                // Toggle values come from bool.ToString, so they read True or False, which
                // bool.Parse accepts.
                toggleInputs[i].SetOnOrOff(bool.Parse(forBooleans[i]));
            }
        }
        // for adding back drop down selections
        string[] forSelections = mainSplit[4].Split('<');
        for (int i = 0; i < forSelections.Length; i++)
        {
            if (forSelections[i] != "" && forSelections[i] != " ")
            {
                // The stored dropdown value is the option index written by ReturnMyFullData, so
                // the dropdown must list its options in the same order as when the data was saved.
                dropDownInputs[i].value = int.Parse(forSelections[i]);
            }
        }
        // for adding back colors
        string[] forColors = mainSplit[5].Split('<');
        for (int i = 0; i < forColors.Length; i++)
        {
            if (forColors[i] != "" && forColors[i] != " ")
            {
                colorsInputs[i].AssignColor(HomeBuilder.ConvertStringToColor(forColors[i]));
            }
        }
        // for adding back events
        string[] forEvents = mainSplit[6].Split('<');
        for (int i = 0; i < forEvents.Length; i++)
        {
            if (forEvents[i] != "" && forEvents[i] != " ")
            {
                eventFields[i].text = forEvents[i];
            }
        }
    }
    /// <summary>
    /// Builds the string that AssignDataToFields and the TemplatePlayer coroutines read. Every
    /// section gets its closing '&gt;' even when its list is empty, so the section positions never
    /// shift.
    /// </summary>
    public string ReturnMyFullData()
    {
        string data = "";
        for (int i = 0; i < textInputs.Count; i++)
        {
            // '<' and '>' are removed from free text because they are the value and section
            // separators; leaving them in would split one value into several.
            data += textInputs[i].text.Replace("<", "").Replace(">", "") + "<";
        }
        data += ">";
        for (int i = 0; i < floatInputs.Count; i++)
        {
            data += floatInputs[i].text.ToString(CultureInfo.InvariantCulture) + "<";
        }
        data += ">";
        for (int i = 0; i < intInputs.Count; i++)
        {
            data += intInputs[i].text + "<";
        }
        data += ">";
        for (int i = 0; i < toggleInputs.Count; i++)
        {
            data += toggleInputs[i].isOn.ToString() + "<";
        }
        data += ">";
        for (int i = 0; i < dropDownInputs.Count; i++)
        {
            data += dropDownInputs[i].value.ToString() + "<";
        }
        data += ">";
        for (int i = 0; i < colorsInputs.Count; i++)
        {
            data += HomeBuilder.ConvertColorToString(colorsInputs[i].ReturnColor()) + "<";
        }
        data += ">";
        for (int i = 0; i < eventFields.Count; i++)
        {
            data += eventFields[i].text.Replace("<", "").Replace(">", "") + "<";
        }
        data += ">";
        return data;
    }
}
