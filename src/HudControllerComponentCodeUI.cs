/*
 * Inspector panel for the HUD controller component, with two fields holding the enable and disable
 * event ids. Opening the configuration copies the component's event ids into the fields, then sets
 * configOpenChecked so later edits are written back. Delete and duplicate are passed to
 * PropertiesCode for the selected object.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class HudControllerComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    public TMP_InputField enableEventField;
    public TMP_InputField disableEventField;
    /// <summary>
    /// Stays false while the fields are being filled from the component, so writes are blocked
    /// until they are filled.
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
        // Any value-change callback raised while the fields are being filled returns here, instead
        // of writing partly filled values back.
        if (!configOpenChecked)
            return;
        HudControllerComponentCode targetComponent = relatedCodeComponent as HudControllerComponentCode;
        try
        {
            // Both fields are reread on every change. An exception is only logged, so if the
            // second line throws, eventToEnable keeps its new value.
            targetComponent.eventToEnable = HomeBuilder.InputFieldToEvent(enableEventField, "");
            targetComponent.eventToDisable = HomeBuilder.InputFieldToEvent(disableEventField, "");
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;
        HudControllerComponentCode targetComponent = relatedCodeComponent as HudControllerComponentCode;

        // A null event leaves the field's text as it was.
        if (targetComponent.eventToEnable != null)
        {
            enableEventField.text = targetComponent.eventToEnable.id;
        }

        if (targetComponent.eventToDisable != null)
        {
            disableEventField.text = targetComponent.eventToDisable.id;
        }

        // The layout is reset after the field contents change.
        PropertiesCode.Instance.ResetLayouts();
        configOpenChecked = true;
    }

    public void ToggleOpeningConfigPart()
    {
        // Opening refills the fields from the component; closing only hides them.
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
    /// Shows the custom name if one is set; otherwise the type name, "#" and orderName, e.g.
    /// orderName "2" gives "&lt;type&gt;#2".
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
