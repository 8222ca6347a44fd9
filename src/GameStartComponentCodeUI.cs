/*
 * Properties-panel editor for a GameStartComponentCode. Opening the config part copies the
 * component's two event ids and autoStart into the input fields and toggle, and later value
 * changes copy them back. The configOpenChecked flag stays off while the fields are being filled,
 * so OnComponentValueChange ignores that phase. The event-to-start field's container is hidden
 * whenever autoStart is on.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameStartComponentCodeUI : MonoBehaviour,IComponentCodeUI
{
    

    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
    
    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; }
    [field: SerializeField] public GameObject configPartObject { get; set; }
    [field: SerializeField] public ComponentArrow arrowController { get; set; }
    public TogglePartComponent autoStartToggle;
    public TMP_InputField eventToStartGameField;
    public TMP_InputField onGameStartedField;
    /// <summary>
    /// False from the start of OnComponentConfigPartOpen until every field is filled; until then,
    /// value changes are not written to the component.
    /// </summary>
    private bool configOpenChecked;
    public void OnComponentValueChange()
    {
        if (!configOpenChecked) return;
        
        // Assumes relatedCodeComponent is a GameStartComponentCode.
        var componentCode = relatedCodeComponent as GameStartComponentCode;

        // Compared before autoStart is overwritten below, so field visibility and layout refresh
        // only when the toggle really changed.
        if (componentCode.autoStart != autoStartToggle.isOn)
        {
            eventToStartGameField.transform.parent.gameObject.SetActive(!autoStartToggle.isOn);
            PropertiesCode.Instance.ResetLayouts();
        }
        
        // Both events are rebuilt from the field texts on every change, not only the field that
        // changed.
        componentCode.eventToStart = HomeBuilder.InputFieldToEvent(eventToStartGameField, "");
        componentCode.onGameStartedEvent = HomeBuilder.InputFieldToEvent(onGameStartedField, "");

        componentCode.autoStart = autoStartToggle.isOn;

    }

    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;
        
        var componentCode = relatedCodeComponent as GameStartComponentCode;
        if (componentCode.eventToStart != null)
        {
            eventToStartGameField.text = componentCode.eventToStart.id;
        
        }

        if (componentCode.onGameStartedEvent != null)
        {
            onGameStartedField.text = componentCode.onGameStartedEvent.id;
        }

        autoStartToggle.SetOnOrOff(componentCode.autoStart);
        eventToStartGameField.transform.parent.gameObject.SetActive(!componentCode.autoStart);
        configOpenChecked = true;
        PropertiesCode.Instance.ResetLayouts();
    }
    

    public void ToggleOpeningConfigPart()
    {
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);

        // The fields are refreshed each time the part opens, not when it closes.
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
    private void UpdateFieldName()
    {
        // Falls back to the component type and order; for example, orderName "2" shows as the type
        // name followed by "#2".
        if (!string.IsNullOrEmpty(relatedCodeComponent.customName))
        {
            this.nameFiled.text = relatedCodeComponent.customName;
        }
        else
        {
            this.nameFiled.text =  relatedCodeComponent.ComponentType + "#" + relatedCodeComponent.orderName;
        }
    }
    
    public void OnOpenDo()
    {
        
    }
}
