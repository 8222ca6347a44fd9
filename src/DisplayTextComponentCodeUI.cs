/*
 * Editor panel that mirrors one DisplayTextComponentCode. Opening the panel copies the component's
 * isOn flag, three event ids and main text into the toggle and input fields, and each later
 * OnComponentValueChange call writes the field contents back. The configOpenChecked flag links the
 * two directions: it is false while the fields are being filled, so write-backs wait until the
 * panel is fully loaded. Delete and duplicate requests go through PropertiesCode, and the shown
 * name comes from the related component.
 */
using System;
using TMPro;
using UnityEngine;

public class DisplayTextComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; }
    [field: SerializeField] public GameObject configPartObject { get; set; }
    [field: SerializeField] public ComponentArrow arrowController { get; set; }

    public TogglePartComponent enableToggle;

    public TMP_InputField eventToEnableFiled;

    public TMP_InputField eventToDisableFiled;

    public TMP_InputField eventToToggleFiled;

    public TMP_InputField mainText;


    private bool configOpenChecked;

    public void OnComponentValueChange()
    {
        // Returns early while the panel is loading or a previous write-back is still running,
        // since configOpenChecked is cleared during both.
        if (configOpenChecked == false)
            return;
        configOpenChecked = false;
        // If relatedCodeComponent is not a DisplayTextComponentCode, codeThis is null and the
        // first assignment throws. The catch logs it, and the flag is still restored below.
        DisplayTextComponentCode codeThis = relatedCodeComponent as DisplayTextComponentCode;
        try
        {
            codeThis.isOn = enableToggle.isOn;
            codeThis.eventToEnable = HomeBuilder.InputFieldToEvent(eventToEnableFiled, "");
            codeThis.eventToDisable = HomeBuilder.InputFieldToEvent(eventToDisableFiled, "");
            codeThis.eventToToggle = HomeBuilder.InputFieldToEvent(eventToToggleFiled, "");
            codeThis.mainText = mainText.text;
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }

        configOpenChecked = true;
    }

    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;

        DisplayTextComponentCode codeThis = relatedCodeComponent as DisplayTextComponentCode;

        // A null event leaves the matching field's earlier text in place.
        if (codeThis.eventToEnable != null)
            eventToEnableFiled.text = codeThis.eventToEnable.id;
        if (codeThis.eventToDisable != null)
            eventToDisableFiled.text = codeThis.eventToDisable.id;
        if (codeThis.eventToToggle != null)
            eventToToggleFiled.text = codeThis.eventToToggle.id;
        enableToggle.SetOnOrOff(codeThis.isOn);
        mainText.text = codeThis.mainText;


        configOpenChecked = true;
    }

    public void ToggleOpeningConfigPart()
    {
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);
        if (IsOpen)
            OnComponentConfigPartOpen();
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

    private void UpdateFieldName()
    {
        if (string.IsNullOrEmpty(relatedCodeComponent.customName) == false)
        {
            nameFiled.text = relatedCodeComponent.customName;
        }
        else
        {
            // With no custom name the label is the component type plus orderName, e.g. a type
            // printing as Foo with orderName 2 gives Foo#2.
            nameFiled.text = relatedCodeComponent.ComponentType.ToString() + "#" + relatedCodeComponent.orderName;
        }
    }
    public void OnOpenDo()
    {
        
    }
}
