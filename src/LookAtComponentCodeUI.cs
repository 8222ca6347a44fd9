/*
 * Editor panel for a look-at component. Opening the panel copies the component's settings into
 * toggles, input fields and a target dropdown, and each later value change writes every field back
 * to the component. The tag field is shown only when the dropdown selects tag mode, and layouts
 * are refreshed when that changes. Buttons delete the component or queue it for duplication, and
 * the name field shows the custom name or a generated one.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Globalization;

public class LookAtComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    [field: SerializeField]
    public TMPro.TMP_InputField nameFiled { get; set; }
    [field: SerializeField]
    public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField]
    public ComponentType ComponentType { get; set; }
    [field: SerializeField]
    public bool IsOpen { get; set; }
    [field: SerializeField]
    public GameObject configPartObject { get; set; }
    [field: SerializeField]
    public ComponentArrow arrowController { get; set; }

    /// <summary>
    /// Stays false while the fields are being filled in, so any change callback during that filling
    /// returns early instead of writing half-set values back.
    /// </summary>
    bool configOpenChecked=false;

    public TogglePartComponent enableToggle;

    public TMPro.TMP_InputField eventToEnableFiled;
    public TMPro.TMP_InputField eventToDisableeFiled;

    public TMPro.TMP_Dropdown targetDp;

    public TogglePartComponent freezXToggle;
    public TogglePartComponent freezYToggle;
    public TogglePartComponent freezZToggle;
    public TMPro.TMP_InputField speedField;
    public TMPro.TMP_InputField targetTagField;

    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;
        var tempComponent = relatedCodeComponent as LookAtComponentCode;
        //---------------Do component configs
        if(HomeBuilder.EventIsValied(tempComponent.eventToEnable))
        {
            // An event field is filled only for a valid event; otherwise it keeps whatever text it
            // had.
            eventToEnableFiled.text = tempComponent.eventToEnable.id;
        }
        if (HomeBuilder.EventIsValied(tempComponent.eventToDisable))
        {
            eventToDisableeFiled.text = tempComponent.eventToDisable.id;
        }

        if (tempComponent.isOn)
        {
            enableToggle.SetOn();
        }
        else
        {
            enableToggle.SetOff();
        }
        if (tempComponent.freezX)
        {
            freezXToggle.SetOn();
        }
        else
        {
            freezXToggle.SetOff();
        }
        if (tempComponent.freezY)
        {
            freezYToggle.SetOn();
        }
        else
        {
            freezYToggle.SetOff();
        }
        if (tempComponent.freezZ)
        {
            freezZToggle.SetOn();
        }
        else
        {
            freezZToggle.SetOff();
        }
        speedField.text = tempComponent.speed.ToString(CultureInfo.InvariantCulture);

        targetTagField.text = tempComponent.targetTag;
        // The dropdown index equals the target mode, so index 1 is the tag mode that reveals the
        // tag field's parent row.
        targetDp.value = tempComponent.targetValue;
        targetTagField.gameObject.transform.parent.gameObject.SetActive(targetDp.value == 1);

        PropertiesCode.Instance.ResetLayouts();
        // Set only after every field is filled and the layouts are reset.
        configOpenChecked = true;
    }
    public void OnComponentValueChange()
    {
        if (!configOpenChecked)
        {
            return;
        }
        // Writes the fields back in order. If float.Parse throws on speed text such as "abc" or an
        // empty field, isOn, the events, the target mode and the freeze flags are already stored.
        // Speed, tag and the tag row's visibility stay unchanged, and the exception is only
        // logged.
        var tempComponent = relatedCodeComponent as LookAtComponentCode;
        //add event to enable of component
        try
        {
            tempComponent.isOn = enableToggle.isOn;

            //here events are added
            tempComponent.eventToEnable = HomeBuilder.InputFieldToEvent(eventToEnableFiled, "");
            tempComponent.eventToDisable = HomeBuilder.InputFieldToEvent(eventToDisableeFiled, "");

            // Layouts are reset only when the mode actually changes.
            if (tempComponent.targetValue!=targetDp.value)
            {
                tempComponent.targetValue = targetDp.value;
                PropertiesCode.Instance.ResetLayouts();
            }

            tempComponent.freezX = freezXToggle.isOn;
            tempComponent.freezY = freezYToggle.isOn;
            tempComponent.freezZ = freezZToggle.isOn;
            tempComponent.speed = float.Parse(speedField.text, CultureInfo.InvariantCulture);

            tempComponent.targetTag = targetTagField.text;
            targetTagField.gameObject.transform.parent.gameObject.SetActive(targetDp.value == 1);
        }
        catch (Exception e)
        { Debug.Log(e); }
    }
    /// <summary>
    /// The fields are refreshed from the component only on opening; closing just hides the panel
    /// and flips the arrow.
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
    }
    /// <summary>
    /// Removes the component from the selected object, then rebuilds the attached-component UI
    /// objects.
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
    /// With no custom name, this shows the component type and the order name joined by '#', for
    /// example the type name followed by "#3" for order name 3.
    /// </summary>
    void UpdateFieldName()
    {
        if (string.IsNullOrEmpty(relatedCodeComponent.customName))
        {
            nameFiled.text = relatedCodeComponent.ComponentType.ToString() + "#" + relatedCodeComponent.orderName;
        }
        else
        {
            nameFiled.text = relatedCodeComponent.customName;
        }
    }
    public void OnOpenDo()
    {
    }
}
