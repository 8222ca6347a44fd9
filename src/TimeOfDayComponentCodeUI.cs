/*
 * Settings panel for a TimeOfDayComponentCode. Opening fills the two event fields and the dropdown
 * from the component while configOpenChecked is false, so the change callbacks those assignments
 * fire do not write back. Later edits write the event fields and dropdown index straight into the
 * component. Delete and duplicate requests go to PropertiesCode, and the name label shows the
 * custom name or the type name and order.
 */
using System;
using TMPro;
using UnityEngine;

public class TimeOfDayComponentCodeUI : MonoBehaviour, IComponentCodeUI
{


    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; }
    [field: SerializeField] public GameObject configPartObject { get; set; }
    [field: SerializeField] public ComponentArrow arrowController { get; set; }


    public TMP_InputField eventToChangeTimeOfDay;
    public TMP_Dropdown timeOfDaySelected;
    public TMP_InputField eventToResetTimeOfDay;

    /// <summary>
    /// False while the widgets are being filled, so OnComponentValueChange returns early for
    /// callbacks raised by those assignments.
    /// </summary>
    bool configOpenChecked = false;

    public void OnComponentValueChange()
    {
        if (!configOpenChecked)
            return;

        TimeOfDayComponentCode component = relatedCodeComponent as TimeOfDayComponentCode;

        try
        {

            component.eventToChangeTimeOfDay = HomeBuilder.InputFieldToEvent(eventToChangeTimeOfDay, "");
            // The dropdown index is stored unchanged, so option order must follow the 0–4 mapping
            // in TimeOfDayComponentCode.HandleEvent.
            component.timeOfDayNum = timeOfDaySelected.value;
            component.resetToDefaultTimeOfDay = HomeBuilder.InputFieldToEvent(eventToResetTimeOfDay, "");


        }
        catch (Exception e)
        {
            // Only logged; assignments made before the failing one stay on the component.
            Debug.Log(e);
        }
    }

    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;

        TimeOfDayComponentCode component = relatedCodeComponent as TimeOfDayComponentCode;

        if (component.eventToChangeTimeOfDay != null)
            eventToChangeTimeOfDay.text = component.eventToChangeTimeOfDay.id;
        if (component.resetToDefaultTimeOfDay != null)
            eventToResetTimeOfDay.text = component.resetToDefaultTimeOfDay.id;
        // Setting the dropdown value may raise its change callback, which the still-false guard
        // ignores.
        timeOfDaySelected.value = component.timeOfDayNum;
        configOpenChecked = true;
    }

    /// <summary>
    /// Opening reloads the widgets from the component; closing only hides the panel and arrow.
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
    /// A non-empty custom name wins; otherwise the label is the component type name, "#" and
    /// orderName.
    /// </summary>
    void UpdateFieldName()
    {
        if (!string.IsNullOrEmpty(relatedCodeComponent.customName))
            nameFiled.text = relatedCodeComponent.customName;
        else
            nameFiled.text = relatedCodeComponent.ComponentType.ToString() + "#" + relatedCodeComponent.orderName;
    }




    public void OnOpenDo()
    {

    }
}
