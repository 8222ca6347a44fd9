/*
 * Edits a PlayerSettingsComponentCode through six input fields, one per event. Opening the config
 * section copies the event ids into the fields and then resets the properties layouts. Each change
 * callback parses all six fields back into events. configOpenChecked is false while the fields are
 * being filled, so those callbacks do nothing during loading.
 */
using System;
using TMPro;
using UnityEngine;

public class PlayerSettingsComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    public TMP_InputField enableCollideEventField;
    public TMP_InputField disableCollideEventField;
    public TMP_InputField enableVisibilityEventField;
    public TMP_InputField disableVisibilityEventField;
    public TMP_InputField enableFirstPersonEventField;
    public TMP_InputField disableFirstPersonEventField;
    

    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; }
    [field: SerializeField] public GameObject configPartObject { get; set; }
    [field: SerializeField] public ComponentArrow arrowController { get; set; }

    /// <summary>
    /// True only after OnComponentConfigPartOpen has finished filling the fields.
    /// </summary>
    private bool configOpenChecked;
    
    public void OnComponentValueChange()
    {
        if (!configOpenChecked)
        {
            return;
        }
        
        PlayerSettingsComponentCode playerSettingsComponentCode = relatedCodeComponent as PlayerSettingsComponentCode;
        // All six events are rewritten on every change. An exception partway through leaves the
        // earlier ones updated and is only logged.
        try
        {
            playerSettingsComponentCode.eventToEnableCollide = HomeBuilder.InputFieldToEvent(enableCollideEventField, "");
            playerSettingsComponentCode.eventToDisableCollide = HomeBuilder.InputFieldToEvent(disableCollideEventField, "");
            playerSettingsComponentCode.eventToEnableVisibility = HomeBuilder.InputFieldToEvent(enableVisibilityEventField, "");
            playerSettingsComponentCode.eventToDisableVisibility = HomeBuilder.InputFieldToEvent(disableVisibilityEventField, "");
            playerSettingsComponentCode.eventToEnableFirstPerson = HomeBuilder.InputFieldToEvent(enableFirstPersonEventField, "");
            playerSettingsComponentCode.eventToDisableFirstPerson = HomeBuilder.InputFieldToEvent(disableFirstPersonEventField, "");

        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }
    
    public void OnComponentConfigPartOpen()
    {
        // Cleared so that callbacks raised by the text assignments below return early.
        configOpenChecked = false;

        PlayerSettingsComponentCode playerSettingsComponentCode = relatedCodeComponent as PlayerSettingsComponentCode;
        // A null event leaves the field's existing text in place.
        if(playerSettingsComponentCode.eventToEnableCollide != null) enableCollideEventField.text = playerSettingsComponentCode.eventToEnableCollide.id;
        if(playerSettingsComponentCode.eventToDisableCollide != null) disableCollideEventField.text = playerSettingsComponentCode.eventToDisableCollide.id;
        if(playerSettingsComponentCode.eventToEnableVisibility != null) enableVisibilityEventField.text = playerSettingsComponentCode.eventToEnableVisibility.id;
        if(playerSettingsComponentCode.eventToDisableVisibility != null) disableVisibilityEventField.text = playerSettingsComponentCode.eventToDisableVisibility.id;
        if(playerSettingsComponentCode.eventToEnableFirstPerson != null) enableFirstPersonEventField.text = playerSettingsComponentCode.eventToEnableFirstPerson.id;
        if(playerSettingsComponentCode.eventToDisableFirstPerson != null) disableFirstPersonEventField.text = playerSettingsComponentCode.eventToDisableFirstPerson.id;
        
        // Layouts are reset after the fields are filled and before the guard is restored.
        PropertiesCode.Instance.ResetLayouts();
        configOpenChecked = true;
    }
    /// <summary>
    /// Opening reloads the fields; closing only hides the section and arrow.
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
    /// Removes the component from the selected object, then rebuilds the attached component UI
    /// list.
    /// </summary>
    public void DeleteThisComponent()
    {
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);
        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }

    public void DuplicateThisComponent()
    {
        // Only records the type and component for a later duplication.
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(ComponentType, relatedCodeComponent);
    }

    public void SetInitialValues()
    {
        UpdateFieldName();
    }
    /// <summary>
    /// Uses the custom name if set, otherwise the type name, "#" and orderName.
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
