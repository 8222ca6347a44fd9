/*
 * Configuration panel for a GrabComponentCode. When opened, it copies the ids of the grab and
 * release events into two input fields; after that, every edit is turned into new events on the
 * component. The configOpenChecked flag keeps edits from being applied before the first open and
 * while the fields are being filled. Naming, deletion and duplication are passed on to the shared
 * builder and properties singletons.
 */
using System;
using TMPro;
using UnityEngine;

public class GrabComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    public TMP_InputField grab;
    public TMP_InputField release;
 
    bool configOpenChecked = false;
#region Component setup

    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; }
    [field: SerializeField] public GameObject configPartObject { get; set; }
    [field: SerializeField] public ComponentArrow arrowController { get; set; }
 

    public void OnComponentValueChange()
    {
        // This handler leaves the flag set. Each change rebuilds both events from the current
        // field texts, not only the edited one.
        if(!configOpenChecked)
        {
            return;
        }


        // The cast throws if the related component is not a GrabComponentCode, and that happens
        // outside the try block.
        GrabComponentCode deactivateCodeComponent = (GrabComponentCode)relatedCodeComponent;
        try
        {
            deactivateCodeComponent.grab = HomeBuilder.InputFieldToEvent(grab, "");
            deactivateCodeComponent.release = HomeBuilder.InputFieldToEvent(release, "");

        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;

        GrabComponentCode deactivateCodeComponent = (GrabComponentCode)relatedCodeComponent;
        // A null event leaves its field text as it was.
        if(deactivateCodeComponent.grab != null)
        {
            grab.text = deactivateCodeComponent.grab.id;
        }
        if(deactivateCodeComponent.release != null)
        {
            release.text = deactivateCodeComponent.release.id;
        }
        configOpenChecked = true;
    }
    public void ToggleOpeningConfigPart()
    {
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);
        if(IsOpen)
        {
            OnComponentConfigPartOpen();
        }
    }
    public void DeleteThisComponent()
    {
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(this.relatedCodeComponent);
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
        if(!string.IsNullOrEmpty(this.relatedCodeComponent.customName))
        {
            this.nameFiled.text = this.relatedCodeComponent.customName;
            return;
        }
        // Falls back to the type and orderName joined by '#' when no custom name is set.
        this.nameFiled.text = this.relatedCodeComponent.ComponentType.ToString() + "#" + this.relatedCodeComponent.orderName;
    }

    public void OnOpenDo()
    {
    }
    #endregion
}
