/*
 * Editor row for a reset component: it connects an input field to the component's event, opens and
 * closes its settings section, and sends delete and duplicate requests to PropertiesCode. The row
 * is created by PropertiesCode.ReAssignAttachedComponentUiObjects, which sets relatedCodeComponent
 * before calling SetInitialValues.
 */
using UnityEngine;
using TMPro;

public class ResetComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    public TMP_InputField eventToReset;
    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; }
    [field: SerializeField] public GameObject configPartObject { get; set; }
    [field: SerializeField] public ComponentArrow arrowController { get; set; }

    bool configOpenChecked = true;
    public void OnComponentValueChange()
    {
        configOpenChecked = false;
        (relatedCodeComponent as ResetComponentCode).eventToReset = HomeBuilder.InputFieldToEvent(eventToReset,"");
        configOpenChecked = true;
    }

    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;
        ResetComponentCode resetComponentCodeRef = (relatedCodeComponent as ResetComponentCode);
        // The field is filled from the event's id only when an event exists, so a row without an
        // event keeps the field's current text.
        if (resetComponentCodeRef.eventToReset != null)
        {
            eventToReset.text = resetComponentCodeRef.eventToReset.id;

        }
        configOpenChecked = true;
    }

    /// <summary>
    /// Opening the section also refreshes the field from the component, while closing it leaves the
    /// field unchanged.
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
        // Removing the component and then rebuilding all rows also destroys this row.
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);
        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }
    public void DuplicateThisComponent()
    {
        // Only stores this component as the duplication source; the copy is made later by
        // DuplicateStoredComponentCode through ApplyDuplication.
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(ComponentType, relatedCodeComponent);

    }
    public void SetInitialValues()
    {
        UpdateFieldName();
    }

    /// <summary>
    /// Shows the custom name if one is set, otherwise the type name, "#" and orderName; with
    /// orderName "2" that is the enum name followed by "#2".
    /// </summary>
    void UpdateFieldName()
    {
        if (!string.IsNullOrEmpty(relatedCodeComponent.customName))
        {
            nameFiled.text = relatedCodeComponent.customName;
            return;
        }
        nameFiled.text = relatedCodeComponent.ComponentType.ToString()+"#"+relatedCodeComponent.orderName;

    }
    public void OnOpenDo()
    {

    }
}
