/*
 * Edits a PlanarTextComponentCode through a panel of input fields, toggles, dropdowns and a color
 * picker. Opening the config section copies the component's values into the widgets, and widget
 * callbacks then write them back. OnComponentValueChange handles text and style and regenerates
 * the text, while OnTransformChange parses the position and rotation fields and applies the
 * transform. The configOpenChecked flag stays false while widgets are being filled, so the
 * callbacks raised by that filling do nothing. Any open color picker is destroyed when the section
 * closes or this object is disabled or destroyed.
 */
using System;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlanarTextComponentCodeUI : MonoBehaviour, IComponentCodeUI, IColorPicker
{
    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; }
    [field: SerializeField] public GameObject configPartObject { get; set; }
    [field: SerializeField] public ComponentArrow arrowController { get; set; }
    
    // Attributes of the component
    public TogglePartComponent enabledToggle;
    public TMP_InputField eventToEnable;
    public TMP_InputField eventToDisable;
    public TMP_InputField eventToToggleFiled;
    public TMP_InputField mainText;
    public ColorPickerBringer textColor;
    public TMP_Dropdown font;
    public TMP_Dropdown alignment;
    public TogglePartComponent bold;
    public TogglePartComponent italic;
    public TogglePartComponent underline;
    public TMP_InputField scaleField;
    public TMP_InputField posXfiled;
    public TMP_InputField posYfiled;
    public TMP_InputField posZfiled;
    public TMP_InputField rotXfiled;
    public TMP_InputField rotYfiled;
    public TMP_InputField rotZfiled;

    /// <summary>
    /// Guard for the change callbacks. It is true only after OnComponentConfigPartOpen has filled
    /// the widgets, and it is briefly cleared while OnComponentValueChange rewrites fields.
    /// </summary>
    private bool configOpenChecked;
    
    public void OnComponentValueChange()
    {
        if (!configOpenChecked)
        {
            return;
        }
        
        PlanarTextComponentCode planarTextComponentCode = relatedCodeComponent as PlanarTextComponentCode;

        // Cleared during the write-back so that any change callback fired by the field text
        // assignments below returns early instead of re-entering.
        configOpenChecked = false;
        try
        {
            planarTextComponentCode.isOn = enabledToggle.isOn;
            planarTextComponentCode.eventToEnable = HomeBuilder.InputFieldToEvent(eventToEnable, "");
            planarTextComponentCode.eventToDisable = HomeBuilder.InputFieldToEvent(eventToDisable, "");
            planarTextComponentCode.eventToToggle = HomeBuilder.InputFieldToEvent(eventToToggleFiled, "");
            planarTextComponentCode.mainText = mainText.text;
            planarTextComponentCode.textColor = HomeBuilder.ConvertColorToString(textColor.ReturnColor());
            planarTextComponentCode.fontStyle = font.value;
            planarTextComponentCode.alignment = alignment.value;
            planarTextComponentCode.bold = bold.isOn;
            planarTextComponentCode.italic = italic.isOn;
            planarTextComponentCode.underline = underline.isOn;
            // float.Parse with the invariant culture throws on text such as "1,5" or an empty
            // field. The catch then logs it and skips the remaining lines, so the position and
            // rotation fields are not refreshed, but the flag is still restored and GenerateText
            // still runs.
            planarTextComponentCode.scale = float.Parse(scaleField.text, CultureInfo.InvariantCulture);
            
            // The position and rotation fields are refreshed here from the component's stored
            // values; edits to them reach the component only through OnTransformChange.
            posXfiled.text = planarTextComponentCode.pos.x.ToString(CultureInfo.InvariantCulture);
            posYfiled.text = planarTextComponentCode.pos.y.ToString(CultureInfo.InvariantCulture);
            posZfiled.text = planarTextComponentCode.pos.z.ToString(CultureInfo.InvariantCulture);
            rotXfiled.text = planarTextComponentCode.rot.x.ToString(CultureInfo.InvariantCulture);
            rotYfiled.text = planarTextComponentCode.rot.y.ToString(CultureInfo.InvariantCulture);
            rotZfiled.text = planarTextComponentCode.rot.z.ToString(CultureInfo.InvariantCulture);
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
        configOpenChecked = true;
        // Runs after the flag is restored, so the text is rebuilt even when a parse above failed.
        planarTextComponentCode.GenerateText();
    }

    /// <summary>
    /// Each vector is replaced only when all three of its fields parse; e.g. X "1.5", Y "2", Z
    /// "abc" leaves pos unchanged while rotation may still update. NumberStyles.Float with the
    /// invariant culture accepts "-2.5" or "1e3" but not a comma decimal separator.
    /// </summary>
    private void SaveValuesToComponent()
    {
        PlanarTextComponentCode planarTextComponentCode = relatedCodeComponent as PlanarTextComponentCode;

        // Position
        if (float.TryParse(posXfiled.text, NumberStyles.Float, CultureInfo.InvariantCulture, out float X) &&
            float.TryParse(posYfiled.text, NumberStyles.Float, CultureInfo.InvariantCulture, out float Y) &&
            float.TryParse(posZfiled.text, NumberStyles.Float, CultureInfo.InvariantCulture, out float Z))
        {
            planarTextComponentCode.pos = new Vector3(X, Y, Z);
        }

        // Rotation
        if (float.TryParse(rotXfiled.text, NumberStyles.Float, CultureInfo.InvariantCulture, out float rotX) &&
            float.TryParse(rotYfiled.text, NumberStyles.Float, CultureInfo.InvariantCulture, out float rotY) &&
            float.TryParse(rotZfiled.text, NumberStyles.Float, CultureInfo.InvariantCulture, out float rotZ))
        {
            planarTextComponentCode.rot = new Vector3(rotX, rotY, rotZ);
        }
    }
    
    public void OnTransformChange()
    {
        if (!configOpenChecked)
        {
            return;
        }

        PlanarTextComponentCode planarTextComponentCode = relatedCodeComponent as PlanarTextComponentCode;
        // Parsed values are stored first so that UpdateTransformValues works from the new pos and
        // rot.
        SaveValuesToComponent();
        planarTextComponentCode.UpdateTransformValues();
    }

    public void OnComponentConfigPartOpen()
    {
        // Cleared before filling the widgets so their change callbacks do not write half-loaded
        // values back into the component.
        configOpenChecked = false;
        Builder.Instance.DisableGizmoTransform();

        PlanarTextComponentCode planarTextComponentCode = relatedCodeComponent as PlanarTextComponentCode;
        enabledToggle.SetOnOrOff(planarTextComponentCode.isOn);
        
        // When an event is null the field keeps whatever text it already had.
        if(planarTextComponentCode.eventToEnable != null) eventToEnable.text = planarTextComponentCode.eventToEnable.id;
        if(planarTextComponentCode.eventToDisable != null) eventToDisable.text = planarTextComponentCode.eventToDisable.id;
        if(planarTextComponentCode.eventToToggle != null) eventToToggleFiled.text = planarTextComponentCode.eventToToggle.id;
        mainText.text = planarTextComponentCode.mainText;
        textColor.AssignColor(HomeBuilder.ConvertStringToColor(planarTextComponentCode.textColor));
        font.value = planarTextComponentCode.fontStyle;
        alignment.value = planarTextComponentCode.alignment;
        bold.SetOnOrOff(planarTextComponentCode.bold);
        italic.SetOnOrOff(planarTextComponentCode.italic);
        underline.SetOnOrOff(planarTextComponentCode.underline);
        // Numbers are written with the invariant culture so the same text parses back in
        // OnComponentValueChange and SaveValuesToComponent.
        scaleField.text = planarTextComponentCode.scale.ToString(CultureInfo.InvariantCulture);
            
        posXfiled.text = planarTextComponentCode.pos.x.ToString(CultureInfo.InvariantCulture);
        posYfiled.text = planarTextComponentCode.pos.y.ToString(CultureInfo.InvariantCulture);
        posZfiled.text = planarTextComponentCode.pos.z.ToString(CultureInfo.InvariantCulture);
        rotXfiled.text = planarTextComponentCode.rot.x.ToString(CultureInfo.InvariantCulture);
        rotYfiled.text = planarTextComponentCode.rot.y.ToString(CultureInfo.InvariantCulture);
        rotZfiled.text = planarTextComponentCode.rot.z.ToString(CultureInfo.InvariantCulture);

        // Set last, once every widget matches the component.
        configOpenChecked = true;
    }
    /// <summary>
    /// Flips the section's visibility and arrow. Opening reloads all widgets from the component;
    /// closing destroys any color picker still shown.
    /// </summary>
    public void ToggleOpeningConfigPart()
    {
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);

        if (IsOpen)
        {
            OnComponentConfigPartOpen();
        }
        else
        {
            if (activeColorPicker)
            {
                Destroy(activeColorPicker);
            }
        }
    }
    /// <summary>
    /// The color picker object currently shown for this panel, if any. It is destroyed on close,
    /// disable and destroy.
    /// </summary>
    public GameObject activeColorPicker { get; set; }

    /// <summary>
    /// Removes the component from the selected object first, then rebuilds the list of component UI
    /// objects to match.
    /// </summary>
    public void DeleteThisComponent()
    {
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);
        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }

    public void DuplicateThisComponent()
    {
        // Only records the type and component; the copy itself is not made here.
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(ComponentType, relatedCodeComponent);
    }

    public void SetInitialValues()
    {
        UpdateFieldName();
    }
    /// <summary>
    /// Shows the custom name when set. Otherwise it shows the component type name, "#" and
    /// orderName, so an orderName of "3" gives the type name followed by "#3".
    /// </summary>
    private void UpdateFieldName()
    {
        if (!String.IsNullOrEmpty(relatedCodeComponent.customName))
        {
            nameFiled.text = relatedCodeComponent.customName;
        }
        else
        {
            nameFiled.text = relatedCodeComponent.ComponentType.ToString() + "#" + relatedCodeComponent.orderName;
        }
    }
    private void OnDestroy()
    {
        if (activeColorPicker)
        {
            Destroy(activeColorPicker);
        }
    }

    /// <summary>
    /// Disabling the panel also removes the color picker, so it does not remain once the panel is
    /// hidden.
    /// </summary>
    private void OnDisable()
    {
        if (activeColorPicker)
        {
            Destroy(activeColorPicker);
        }
    }

    public void OnOpenDo()
    {
    }
}
