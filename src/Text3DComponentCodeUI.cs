/*
 * Binds a settings panel of input fields, a dropdown, sliders and a colour picker to a
 * Text3DComponentCode. Opening the panel copies the component's values into the widgets while
 * configOpenChecked is false, so change callbacks fired by those assignments return early. After
 * that, value-change callbacks write widget values back and regenerate the text, and
 * transform-field edits are parsed and pushed through UpdateTransformValues. Any colour picker
 * held in activeColorPicker is destroyed when the panel closes, is disabled or is destroyed.
 * Delete and duplicate requests go to PropertiesCode.
 */
using System;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Text3DComponentCodeUI : MonoBehaviour, IComponentCodeUI, IColorPicker
{


    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; }
    [field: SerializeField] public GameObject configPartObject { get; set; }
    [field: SerializeField] public ComponentArrow arrowController { get; set; }

   
    public TogglePartComponent enabledToggle;
    public TMP_InputField eventToEnable;
    public TMP_InputField eventToDisable;
    public TMP_InputField eventToToggleFiled;
    public TMP_InputField mainText;
    public TMP_Dropdown fontStyle;
    public ColorPickerBringer textColor;
    public Slider metalic;
    public Slider smoothness;
    public TMP_InputField posXfiled;
    public TMP_InputField posYfiled;
    public TMP_InputField posZfiled;
    public TMP_InputField rotXfiled;
    public TMP_InputField rotYfiled;
    public TMP_InputField rotZfiled;
    public TMP_InputField scaleXfiled;
    public TMP_InputField scaleYfiled;
    public TMP_InputField scaleZfiled;

    
    /// <summary>
    /// Colour picker instance currently tied to this panel, if any; it is destroyed when the panel
    /// is toggled closed, disabled or destroyed.
    /// </summary>
    public GameObject activeColorPicker { get; set; }





    /// <summary>
    /// Stays false while OnComponentConfigPartOpen fills the widgets, so OnComponentValueChange and
    /// OnTransformChange ignore the change callbacks those assignments trigger instead of writing
    /// half-loaded values back; it is set true as the last step of opening.
    /// </summary>
    bool configOpenChecked = false;

    public void OnComponentValueChange()
    {

        if (!configOpenChecked)
            return;

        Text3DComponentCode component = relatedCodeComponent as Text3DComponentCode;
        // Cleared during the write so that the transform text assignments below, which may raise
        // the fields' change callbacks, do not re-enter OnTransformChange.
        configOpenChecked = false;

        try
        {
            component.isOn = enabledToggle.isOn;
            component.eventToEnable = HomeBuilder.InputFieldToEvent(eventToEnable, "");
            component.eventToDisable =HomeBuilder.InputFieldToEvent(eventToDisable, "");
            component.eventToToggle = HomeBuilder.InputFieldToEvent(eventToToggleFiled, "");
            component.mainText = mainText.text;
            component.fontStyle = fontStyle.value;
            component.textColor = HomeBuilder.ConvertColorToString(textColor.ReturnColor());
            component.metalic = metalic.value;
            component.smoothness = smoothness.value;
         

            // In this path the component's pos, rot and scale are the source and the fields are
            // only refreshed. Invariant culture keeps the text in the form SaveValuesToComponent
            // parses, e.g. 1.5 shows as "1.5" and not "1,5" on comma-decimal locales.
            posXfiled.text = component.pos.x.ToString(CultureInfo.InvariantCulture);
            posYfiled.text = component.pos.y.ToString(CultureInfo.InvariantCulture);
            posZfiled.text = component.pos.z.ToString(CultureInfo.InvariantCulture);

            rotXfiled.text = component.rot.x.ToString(CultureInfo.InvariantCulture);
            rotYfiled.text = component.rot.y.ToString(CultureInfo.InvariantCulture);
            rotZfiled.text = component.rot.z.ToString(CultureInfo.InvariantCulture);

            scaleXfiled.text = component.scale.x.ToString(CultureInfo.InvariantCulture);
            scaleYfiled.text = component.scale.y.ToString(CultureInfo.InvariantCulture);
            scaleZfiled.text = component.scale.z.ToString(CultureInfo.InvariantCulture);
        }
        catch(Exception e)
        {
            // Only logged: the guard is still restored and GenerateText still runs, so any
            // assignments made before the throwing one stay applied to the component.
            Debug.Log(e);
        }
        configOpenChecked = true;
        component.GenerateText();
    }

    /// <summary>
    /// Each vector is replaced only when all three of its fields parse. With scale fields "2",
    /// "abc", "1" the scale stays unchanged while position and rotation are still checked on their
    /// own. NumberStyles.Float allows no thousands separator, so "1,5" fails to parse.
    /// </summary>
    void SaveValuesToComponent()
    {
        Text3DComponentCode component = relatedCodeComponent as Text3DComponentCode;

        if (float.TryParse(scaleXfiled.text, NumberStyles.Float, CultureInfo.InvariantCulture, out float resultX)
          && float.TryParse(scaleYfiled.text, NumberStyles.Float, CultureInfo.InvariantCulture, out float resultY)
          && float.TryParse(scaleZfiled.text, NumberStyles.Float, CultureInfo.InvariantCulture, out float resultZ))
        {
            component.scale = new Vector3(resultX, resultY, resultZ);
        }


        if (float.TryParse(posXfiled.text, NumberStyles.Float, CultureInfo.InvariantCulture, out float resultpX)
         && float.TryParse(posYfiled.text, NumberStyles.Float, CultureInfo.InvariantCulture, out float resultpY)
         && float.TryParse(posZfiled.text, NumberStyles.Float, CultureInfo.InvariantCulture, out float resultpZ))
        {
            component.pos = new Vector3(resultpX, resultpY, resultpZ);
        }


        if (float.TryParse(rotXfiled.text, NumberStyles.Float, CultureInfo.InvariantCulture, out float resultrX)
         && float.TryParse(rotYfiled.text, NumberStyles.Float, CultureInfo.InvariantCulture, out float resultrY)
         && float.TryParse(rotZfiled.text, NumberStyles.Float, CultureInfo.InvariantCulture, out float resultrZ))
        {
            component.rot = new Vector3(resultrX, resultrY, resultrZ);
        }
    }

    /// <summary>
    /// Parsing must come before UpdateTransformValues so the component holds the new vectors when
    /// it applies them.
    /// </summary>
    public void OnTransformChange()
    {
        if (!configOpenChecked)
            return;

        Text3DComponentCode component = relatedCodeComponent as Text3DComponentCode;
        SaveValuesToComponent();
        component.UpdateTransformValues();
    }


    /// <summary>
    /// Event fields are written only when the component has that event, so a null event leaves
    /// whatever text the field already held.
    /// </summary>
    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;
        Builder.Instance.DisableGizmoTransform();

        Text3DComponentCode component = relatedCodeComponent as Text3DComponentCode;
        enabledToggle.SetOnOrOff(component.isOn);
        if (component.eventToEnable != null)
            eventToEnable.text = component.eventToEnable.id;
        if (component.eventToDisable != null)
            eventToDisable.text = component.eventToDisable.id;
        if (component.eventToToggle != null)
            eventToToggleFiled.text = component.eventToToggle.id;
        mainText.text = component.mainText;
        fontStyle.value = component.fontStyle;
        textColor.AssignColor(HomeBuilder.ConvertStringToColor(component.textColor));
        metalic.value = component.metalic;
        smoothness.value = component.smoothness;
      
        posXfiled.text = component.pos.x.ToString(CultureInfo.InvariantCulture);
        posYfiled.text = component.pos.y.ToString(CultureInfo.InvariantCulture);
        posZfiled.text = component.pos.z.ToString(CultureInfo.InvariantCulture);

        rotXfiled.text = component.rot.x.ToString(CultureInfo.InvariantCulture);
        rotYfiled.text = component.rot.y.ToString(CultureInfo.InvariantCulture);
        rotZfiled.text = component.rot.z.ToString(CultureInfo.InvariantCulture);

        scaleXfiled.text = component.scale.x.ToString(CultureInfo.InvariantCulture);
        scaleYfiled.text = component.scale.y.ToString(CultureInfo.InvariantCulture);
        scaleZfiled.text = component.scale.z.ToString(CultureInfo.InvariantCulture);
        // Re-enabled last so that none of the assignments above wrote back to the component
        // through the change callbacks.
        configOpenChecked = true;
    }

    /// <summary>
    /// Flips IsOpen and shows or hides the panel and arrow to match. Opening reloads every widget
    /// from the component, and closing destroys the active colour picker.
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
                Destroy(activeColorPicker.gameObject);
        }
    }
    /// <summary>
    /// The component is removed from the selected object before the UI objects are reassigned.
    /// </summary>
    public void DeleteThisComponent()
    {
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);
        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }

    public void DuplicateThisComponent()
    {
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(ComponentType, relatedCodeComponent);
    }

    public void SetInitialValues()
    {
        UpdateFieldName();
    }
    /// <summary>
    /// A non-empty custom name wins; otherwise the label is the component type name, "#", then
    /// orderName, so a type named X with orderName "2" shows "X#2".
    /// </summary>
    void UpdateFieldName()
    {
        if (!string.IsNullOrEmpty(relatedCodeComponent.customName))
            nameFiled.text = relatedCodeComponent.customName;
        else
            nameFiled.text = relatedCodeComponent.ComponentType.ToString() + "#" + relatedCodeComponent.orderName;
    }



    /// <summary>
    /// Unity's implicit bool test on the object is false once it has been destroyed, so OnDisable
    /// followed by OnDestroy does not destroy the picker twice.
    /// </summary>
    void OnDestroy()
    {
        if (activeColorPicker)
            Destroy(activeColorPicker.gameObject);
    }

    /// <summary>
    /// Disabling the panel also removes its colour picker, so a picker does not remain on screen
    /// after this panel is disabled.
    /// </summary>
    void OnDisable()
    {
        if (activeColorPicker)
            Destroy(activeColorPicker.gameObject);
    }

    public void OnOpenDo()
    {

    }

}
