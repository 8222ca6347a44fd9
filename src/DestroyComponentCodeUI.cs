/*
 * Edits the event that triggers a DestroyComponentCode through one input field. Opening the panel
 * shows the stored event's id while configOpenChecked is cleared. Later edits are turned into an
 * event by HomeBuilder.InputFieldToEvent and stored on the component.
 */
using System;
using System.Resources;
using RLD;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityEngine.Events;
using Mirror;
using Piglet;
using StarterAssets;
using TMPro;
using UnityEngine.Networking;

public class DestroyComponentCodeUI : MonoBehaviour,IComponentCodeUI
{
    public TMP_InputField singleEventField;
    [field: SerializeField]
    public TMP_InputField nameFiled { get; set; }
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

    bool configOpenChecked = false;
    public void OnComponentValueChange()
    {
        if(configOpenChecked==false)
        {
            return;
        }
        DestroyComponentCode componentCode = relatedCodeComponent as DestroyComponentCode;

        // If the conversion throws, the exception is logged and the component keeps its previous
        // event.
        try
        { 
            componentCode.singleEvent = HomeBuilder.InputFieldToEvent(this.singleEventField, "");
        }
        catch(Exception e)
        {
            Debug.Log(e);
        }
    }
    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;
        DestroyComponentCode componentCode = relatedCodeComponent as DestroyComponentCode;
        
        // With no stored event, the field keeps whatever text it already had.
        if (componentCode.singleEvent != null)
        {
            singleEventField.text = componentCode.singleEvent.id;
        }
        PropertiesCode.Instance.ResetLayouts();
        configOpenChecked = true;
    }
    public void ToggleOpeningConfigPart()
    {
        IsOpen = !IsOpen;
        // The panel is shown before it is filled, the reverse of the order used by
        // DefaultComponentUI.
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);
        if (IsOpen==true)
        {
            OnComponentConfigPartOpen();
        }
    }
    public void DeleteThisComponent()
    {
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);
        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }
    public void DuplicateThisComponent()
    {
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(this.ComponentType, this.relatedCodeComponent);
    }
    public void SetInitialValues()
    {
        UpdateFieldName();
    }
    void UpdateFieldName()
    {
        if (string.IsNullOrEmpty(relatedCodeComponent.customName) == false)
        {
            nameFiled.text = relatedCodeComponent.customName;
        }
        else
        {
            // Without a custom name, the label is the component type's name, then '#', then
            // orderName; for example, orderName 3 gives the type name followed by #3.
            nameFiled.text = (relatedCodeComponent.ComponentType.ToString() + "#" + relatedCodeComponent.orderName);
        }
    }

    public void OnOpenDo()
    {

    }

}
