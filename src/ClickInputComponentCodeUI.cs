/*
 * Binds an editor panel's controls to a ClickInputComponentCode in both directions. Opening the
 * config part through ToggleOpeningConfigPart loads the component's values into the controls while
 * writes are blocked, and afterwards each control change copies every control back through
 * OnComponentValueChange. Deleting and duplicating go through PropertiesCode's singleton and the
 * currently selected object.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// Editor panel for a ClickInputComponentCode: an on/off state, enable, disable and toggle events,
/// the event a click sends, the text shown while aiming at the object and the distance level
/// (the dropdown's index; 0 means any distance).
/// </summary>
public class ClickInputComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; }
    [field: SerializeField] public GameObject configPartObject { get; set; }
    [field: SerializeField] public ComponentArrow arrowController { get; set; }

    public TogglePartComponent enableToggle;
    public TMP_InputField onClickSendEventFiled;
    public TMP_InputField descriptionNameFiled;
    public TMP_Dropdown distanceNeedDp;
    public TMP_InputField eventToEnableFiled;
    public TMP_InputField eventToDisableFiled;
    public TMP_InputField eventToToggleFiled;

    /// <summary>
    /// Starts false, so change callbacks raised before the panel is first opened write nothing to
    /// the component.
    /// </summary>
    private bool configOpenChecked = false;

    public void OnComponentValueChange()
    {
        // Blocks writes while OnComponentConfigPartOpen loads values into the controls.
        if (!configOpenChecked)
        {
            return;
        }
        ClickInputComponentCode component = relatedCodeComponent as ClickInputComponentCode;
        component.isOn = enableToggle.isOn;
        // All seven values are written on any single change, so one edit also rewrites the other
        // fields from their controls' current text; event fields are converted with an empty
        // default.
        component.onClickSendEvent = HomeBuilder.InputFieldToEvent(onClickSendEventFiled, "");
        component.descriptionName = descriptionNameFiled.text;
        // The dropdown index is stored as is, so the option order fixes which level each choice
        // saves.
        component.distanceNeed = distanceNeedDp.value;
        component.eventToEnable = HomeBuilder.InputFieldToEvent(eventToEnableFiled, "");
        component.eventToDisable = HomeBuilder.InputFieldToEvent(eventToDisableFiled, "");
        component.eventToToggle = HomeBuilder.InputFieldToEvent(eventToToggleFiled, "");
    }

    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;
        ClickInputComponentCode component = relatedCodeComponent as ClickInputComponentCode;
        enableToggle.SetOnOrOff(component.isOn);
        // A null event skips the assignment and leaves whatever text the field already holds.
        if (component.onClickSendEvent != null) onClickSendEventFiled.text = component.onClickSendEvent.id;
        descriptionNameFiled.text = component.descriptionName;
        distanceNeedDp.value = component.distanceNeed;
        if (component.eventToEnable != null) eventToEnableFiled.text = component.eventToEnable.id;
        if (component.eventToDisable != null) eventToDisableFiled.text = component.eventToDisable.id;
        if (component.eventToToggle != null) eventToToggleFiled.text = component.eventToToggle.id;
        // Set only after every control is filled, since filling them can raise change callbacks
        // that would otherwise write half-loaded values back.
        configOpenChecked = true;
    }

    public void ToggleOpeningConfigPart()
    {
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);
        // Values are reloaded only when opening; closing leaves the component as last written.
        if (IsOpen)
        {
            OnComponentConfigPartOpen();
        }
    }

    public void DeleteThisComponent()
    {
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);
        // Runs after removal, so the reassignment sees the attached components without this one.
        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }

    public void DuplicateThisComponent()
    {
        // Only records the type and source; the copy is made later by PropertiesCode.
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(ComponentType, relatedCodeComponent);
    }

    public void SetInitialValues()
    {
        // Without a custom name the label is the type plus its order, e.g. "ClickInput#2".
        nameFiled.text = string.IsNullOrEmpty(relatedCodeComponent.customName)
            ? relatedCodeComponent.ComponentType + "#" + relatedCodeComponent.orderName
            : relatedCodeComponent.customName;
    }

    public void OnOpenDo() { }
}
