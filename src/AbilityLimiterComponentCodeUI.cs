/*
 * Editor panel for an AbilityLimiterComponentCode. Opening it fills four dropdowns and four event
 * input fields from the component, and later value changes write them back. configOpenChecked
 * blocks that write-back while OnComponentConfigPartOpen sets the fields, because setting a TMP
 * field's value can fire the change callback. Delete and duplicate requests are passed to
 * PropertiesCode.Instance.
 */
using System;
using TMPro;
using UnityEngine;

 
public class AbilityLimiterComponentCodeUI: MonoBehaviour,IComponentCodeUI
{
    [field:SerializeField]    public TMP_InputField nameFiled { get; set; }
    [field:SerializeField]    public IComponentCode relatedCodeComponent { get; set; }
    [field:SerializeField]    public ComponentType ComponentType { get; set; }
    [field:SerializeField]    public bool IsOpen { get; set; }
    [field:SerializeField]    public GameObject configPartObject { get; set; }
    [field:SerializeField]    public ComponentArrow arrowController { get; set; }
    private bool configOpenChecked = false;

    public TMP_Dropdown jumpLimitDp;
    public TMP_InputField jumpLimitEvent;
    public TMP_Dropdown runningLimitDp;
    public TMP_InputField runningLimitEvent;
    public TMP_Dropdown movingLimitDp;
    public TMP_InputField movingLimitEvent;
    public TMP_Dropdown rotatingLimitDp;
    public TMP_InputField rotatingLimitEvent;


    //-------------------------Default methods ------------------------
    public void OnComponentValueChange()
    {
        // Changes are ignored until the panel has been filled from the component, since before
        // that the fields would overwrite the component with stale values.
        if (!configOpenChecked)
        {
            return;
        }

        AbilityLimiterComponentCode component = this.relatedCodeComponent as AbilityLimiterComponentCode;
        try
        {
            component.jumpAbilityEvent = HomeBuilder.InputFieldToEvent(this.jumpLimitEvent, "");
            // The dropdown index is stored as the limit itself, so option 0 gives limit 0 and
            // option 2 gives limit 2; the dropdown options must be listed in that order.
            component.jumpAbilityLimit = this.jumpLimitDp.value;
            component.runAbilityEvent = HomeBuilder.InputFieldToEvent(this.runningLimitEvent, "");
            component.runAbilityLimit = this.runningLimitDp.value;
            component.movingAbilityEvent = HomeBuilder.InputFieldToEvent(this.movingLimitEvent, "");
            component.movingAbilityLimit = this.movingLimitDp.value;
            component.rotatingAbilityEvent = HomeBuilder.InputFieldToEvent(this.rotatingLimitEvent, "");
            component.rotatingAbilityLimit = this.rotatingLimitDp.value;
        }
        catch (Exception ex1)
        {
            Debug.Log(ex1);
        }
    }

    public void OnComponentConfigPartOpen()
    {
        // The gate is cleared first because the assignments below can trigger
        // OnComponentValueChange.
        configOpenChecked = false;
        AbilityLimiterComponentCode component=this.relatedCodeComponent as AbilityLimiterComponentCode;
        // An event field is overwritten only when the component has that event, so a null event
        // leaves the field's earlier text in place.
        if (component.jumpAbilityEvent != null)  this.jumpLimitEvent.text = component.jumpAbilityEvent.id;
        this.jumpLimitDp.value = component.jumpAbilityLimit;
        if (component.runAbilityEvent!=null)  this.runningLimitEvent.text = component.runAbilityEvent.id;
        this.runningLimitDp.value = component.runAbilityLimit;
        if (component.movingAbilityEvent!=null) this.movingLimitEvent.text = component.movingAbilityEvent.id;
        this.movingLimitDp.value = component.movingAbilityLimit;
        if (component.rotatingAbilityEvent!=null) this.rotatingLimitEvent.text = component.rotatingAbilityEvent.id;
        this.rotatingLimitDp.value = component.rotatingAbilityLimit;

        configOpenChecked = true;
    }

    public void ToggleOpeningConfigPart()
    {
        // Opening refills the fields from the component, while closing only hides the panel and
        // arrow.
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);

        if(IsOpen)
        OnComponentConfigPartOpen();
    }

    public void DeleteThisComponent()
    {
        // After the component is removed, the UI objects for the attached components are rebuilt.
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
            // The fallback label is the component type and orderName joined by '#', such as type
            // followed by "#3" for order 3.
            this.nameFiled.text = this.relatedCodeComponent.ComponentType +"#"+relatedCodeComponent.orderName;
        }
    }

    public void OnOpenDo(){}
}
