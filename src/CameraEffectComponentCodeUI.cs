/*
 * Drives the editor panel for the camera effect component, which has no settings. It shows the
 * panel name, toggles the config part and its arrow, and forwards delete and duplicate requests to
 * PropertiesCode. The configOpenChecked flag is set when the panel opens, though no field is read
 * or written.
 */
using TMPro;
using UnityEngine;
using static HomeBuilder;

public class CameraEffectComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    #region IComponentCodeUI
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
    //this ui doesnt have any values to edit
    bool configOpenChecked = false;

    public void OnComponentValueChange()
    {
        // Edits are ignored until the panel has been opened once.
        if (!configOpenChecked)
        {
            return;
        }
        var comp = relatedCodeComponent as CameraEffectComponentCode;
    }
    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;

        var comp = relatedCodeComponent as CameraEffectComponentCode;
        
        configOpenChecked = true;
    }
    public void ToggleOpeningConfigPart()
    {
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);
        // Closing only hides the part; there is no preview or picker to clean up.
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
    /// Update the name of the field
    /// </summary>
    private void UpdateFieldName()
    {
        // Without a custom name, the label is the type name, '#', and orderName.
        if (!string.IsNullOrEmpty(relatedCodeComponent.customName))
        {
            nameFiled.text = relatedCodeComponent.customName;
        }
        else
        {
            nameFiled.text = relatedCodeComponent.ComponentType.ToString() + "#" + relatedCodeComponent.orderName;
        }
    }
    #endregion

    public void OnOpenDo()
    {
        
    }
}
