/*
 * Edits a PlayerAnimationComponentCode. Opening the config section copies its events, loop flag
 * and clip index into the fields, and each change callback writes all of them back.
 * configOpenChecked stays false while the fields are filled, so those callbacks do nothing until
 * loading is done.
 */
using System;
using TMPro;
using UnityEngine;

public class PlayerAnimationComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    private bool configOpenChecked;
    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; }
    [field: SerializeField] public GameObject configPartObject { get; set; }
    [field: SerializeField] public ComponentArrow arrowController { get; set; }

    public TMP_InputField playEvent;
    public TMP_InputField stopEvent;
    public TMP_InputField onFinishEvent;
    public TogglePartComponent loopToggle;
    public TMP_Dropdown clipsDropDown;


    public void OnComponentValueChange()
    {
        if (!configOpenChecked)
        {
            return;
        }
        
        PlayerAnimationComponentCode _componentCode = relatedCodeComponent as PlayerAnimationComponentCode;
        // The dropdown's position is stored as clipIndex; the component adds 1 when it plays.
        _componentCode.clipIndex = clipsDropDown.value;
        _componentCode.eventToPlay = HomeBuilder.InputFieldToEvent(playEvent, "");
        _componentCode.eventToStop = HomeBuilder.InputFieldToEvent(stopEvent, "");
        _componentCode.onFinishEvent = HomeBuilder.InputFieldToEvent(onFinishEvent, "");
        _componentCode.isLoop = loopToggle.isOn;
    }
    
    public void OnComponentConfigPartOpen()
    {
        // Cleared so that callbacks raised by filling the fields below do not write back partial
        // values.
        configOpenChecked = false;
        Builder.Instance.DisableGizmoTransform();
        
        PlayerAnimationComponentCode _componentCode = relatedCodeComponent as PlayerAnimationComponentCode;
        // A null event leaves the field's previous text in place.
        if(_componentCode.eventToPlay != null) playEvent.text = _componentCode.eventToPlay.id;
        if(_componentCode.eventToStop != null) stopEvent.text = _componentCode.eventToStop.id;
        if(_componentCode.onFinishEvent != null) onFinishEvent.text = _componentCode.onFinishEvent.id;
        
        loopToggle.SetOnOrOff(_componentCode.isLoop);

        clipsDropDown.value = _componentCode.clipIndex;
        configOpenChecked = true;
    }
    /// <summary>
    /// Opening reloads the fields from the component; closing only hides the section and arrow.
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
        // Removes the component from the selected object, then rebuilds the attached component UI
        // list.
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
    /// Shows the custom name when set, otherwise the type name, "#" and orderName.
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
