/*
 * Inspector panel for InputButtonComponentCode. It holds a toggle for isOn, fields for the enable,
 * disable and toggle event ids, a dropdown for the key, and key-down and key-up event fields.
 * Opening fills the controls from the component, then sets configOpenChecked. After that, any
 * change copies every control back to the component at once.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class InputButtononComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    public TogglePartComponent enableToggle;
    public TMP_InputField eventToEnableFiled;
    public TMP_InputField eventToDisableFiled;
    public TMP_InputField eventToToggleFiled;
    public TMP_Dropdown keySelection;
    public TMP_InputField keyDownEvent;
    public TMP_InputField keyUpEvent;
    /// <summary>
    /// Stays false while the controls are being filled, so their change callbacks don't write back.
    /// </summary>
    private bool configOpenChecked = false;

    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; }
    [field: SerializeField] public GameObject configPartObject { get; set; }
    [field: SerializeField] public ComponentArrow arrowController { get; set; }

    public void OnComponentValueChange()
    {
        if (!configOpenChecked)
            return;
        // The seven values are written in order. An exception stops at the failing line and keeps
        // earlier writes. Example: if keyDownEvent throws, isOn, the three events and keySelection
        // are updated, but keyUpEvent is not.
        InputButtonComponentCode targetComponent = relatedCodeComponent as InputButtonComponentCode;
        try
        {
            targetComponent.isOn = enableToggle.isOn;
            targetComponent.eventToEnable = HomeBuilder.InputFieldToEvent(eventToEnableFiled, "");
            targetComponent.eventToDisable = HomeBuilder.InputFieldToEvent(eventToDisableFiled, "");
            targetComponent.eventToToggle = HomeBuilder.InputFieldToEvent(eventToToggleFiled, "");
            // The stored value is the option index, so reordering the dropdown options changes
            // which key existing components refer to.
            targetComponent.keySelection = keySelection.value;
            targetComponent.keyDownEvent = HomeBuilder.InputFieldToEvent(keyDownEvent, "");
            targetComponent.keyUpEvent = HomeBuilder.InputFieldToEvent(keyUpEvent, "");
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;
        InputButtonComponentCode targetComponent = relatedCodeComponent as InputButtonComponentCode;

        if (targetComponent.eventToEnable != null)
        {
            eventToEnableFiled.text = targetComponent.eventToEnable.id;
        }

        if (targetComponent.eventToDisable != null)
        {
            eventToDisableFiled.text = targetComponent.eventToDisable.id;
        }

        if (targetComponent.eventToToggle != null)
        {
            eventToToggleFiled.text = targetComponent.eventToToggle.id;
        }

        // The flag is still false here, so changes raised by filling the toggle and dropdown are
        // ignored; it is set only after every control is filled.
        enableToggle.SetOnOrOff(targetComponent.isOn);

        if (targetComponent.keyDownEvent != null)
        {
            keyDownEvent.text = targetComponent.keyDownEvent.id;
        }

        if (targetComponent.keyUpEvent != null)
        {
            keyUpEvent.text = targetComponent.keyUpEvent.id;
        }

        keySelection.value = targetComponent.keySelection;
        configOpenChecked = true;
    }

    public void ToggleOpeningConfigPart()
    {
        // Opening refills the controls from the component; closing only hides them.
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);
        if (IsOpen) OnComponentConfigPartOpen();
    }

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
    /// Custom name if one is set; otherwise the type name, "#" and orderName.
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

    public void OnOpenDo()
    {
    }
}
