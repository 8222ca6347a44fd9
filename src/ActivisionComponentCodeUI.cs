/*
 * Editor panel for an ActivisionComponentCode, with an on/off toggle and three event fields for
 * enable, disable and toggle. Opening the panel copies the component's values into the UI and
 * applies isOn to the object being edited. Later changes write back to the component and apply
 * isOn again, so the edited object shows its state straight away. configOpenChecked blocks
 * write-back during the first fill, and deleting calls EnableMySourceOnDestroy before the
 * component is removed.
 */
using System;
using TMPro;
using UnityEngine;

 
public class ActivisionComponentCodeUI: MonoBehaviour,IComponentCodeUI
{
    [field:SerializeField]    public TMP_InputField nameFiled { get; set; }
    [field:SerializeField]    public IComponentCode relatedCodeComponent { get; set; }
    [field:SerializeField] public ComponentType ComponentType { get; set; }
    [field:SerializeField]    public bool IsOpen { get; set; }
    [field:SerializeField]    public GameObject configPartObject { get; set; }
    [field:SerializeField]    public ComponentArrow arrowController { get; set; }

    public TogglePartComponent enableToggle;
    public TMP_InputField eventToEnableFiled;
    public TMP_InputField eventToDisableFiled;
    public TMP_InputField eventToToggleFiled;

    private bool configOpenChecked = false;
    //-------------------------Default methods ------------------------
    public void OnComponentValueChange()
    {
        // Changes that fire while OnComponentConfigPartOpen is still filling the fields are
        // skipped here.
        if (!configOpenChecked)
        {
            return;
        }
        ActivisionComponentCode component = this.relatedCodeComponent as ActivisionComponentCode;
        try
        {
            component.isOn = enableToggle.isOn;
            // The active state goes to Builder.Instance.currentEditingObject, so toggling shows or
            // hides the edited object at once.
            Builder.Instance.currentEditingObject.SetActive(component.isOn);

            component.eventToEnable = HomeBuilder.InputFieldToEvent(this.eventToEnableFiled, "");
            component.eventToDisable = HomeBuilder.InputFieldToEvent(this.eventToDisableFiled, "");
            component.eventToToggle = HomeBuilder.InputFieldToEvent(this.eventToToggleFiled, "");
        }
        catch (Exception ex1)
        {
            // Any failure is only logged; fields assigned before it keep their new values.
            Debug.Log(ex1);
        }
    }

    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;
        ActivisionComponentCode component = this.relatedCodeComponent as ActivisionComponentCode;
        if (component.eventToEnable != null) this.eventToEnableFiled.text = component.eventToEnable.id;
        if (component.eventToDisable != null) this.eventToDisableFiled.text = component.eventToDisable.id;
        if (component.eventToToggle != null) this.eventToToggleFiled.text = component.eventToToggle.id;
        // The toggle is set while the gate is closed, so this set does not write back into the
        // component.
        enableToggle.SetOnOrOff(component.isOn);
        Builder.Instance.currentEditingObject.SetActive(component.isOn);
        
        configOpenChecked = true;
    }

    public void ToggleOpeningConfigPart()
    {
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);

        if(IsOpen)
        OnComponentConfigPartOpen();
    }

    public void DeleteThisComponent()
    {
        (this.relatedCodeComponent as ActivisionComponentCode).EnableMySourceOnDestroy();
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(this.relatedCodeComponent);
        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }
    public void DuplicateThisComponent()
    {
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(ComponentType,this.relatedCodeComponent);
    }
    public void SetInitialValues()
    {
        UpdateFieldName();
    }

    private void UpdateFieldName()
    {
        if (!string.IsNullOrEmpty(this.relatedCodeComponent.customName))
        {
            this.nameFiled.text =relatedCodeComponent.customName;
        }
        else
        {
            this.nameFiled.text = this.relatedCodeComponent.ComponentType +"#"+relatedCodeComponent.orderName;
        }
    }

    public void OnOpenDo(){}
}
