/*
 * Binds an editor panel of input fields and toggles to a TimerComponentCode instance and copies
 * values both ways. Opening the panel through ToggleOpeningConfigPart fills every control from the
 * component. While that fill runs, configOpenChecked is false, so any OnComponentValueChange call
 * made during it returns without writing. After the fill, each OnComponentValueChange writes every
 * control back into the component in one pass. Delete and duplicate requests go to
 * PropertiesCode.Instance, acting on the currently selected object.
 */
using System;
using UnityEngine;
using TMPro;
using DG.Tweening;
using Newtonsoft.Json;
using System.Globalization;

public class TimerComponentCodeUi : MonoBehaviour, IComponentCodeUI
{
    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; }
    [field: SerializeField] public GameObject configPartObject { get; set; }
    [field: SerializeField] public ComponentArrow arrowController { get; set; }

    public TogglePartComponent enableToggle;
    public TMP_InputField eventToEnableFiled;
    public TMP_InputField eventToDisableeFiled;
    public TMP_InputField timeInSecondsFiled;
    public TMP_InputField eventToAddSecondsFiled;
    public TMP_InputField addSecondsAmountFiled;
    public TMP_InputField eventToReduceSecondsFiled;
    public TMP_InputField reduceSecondsAmountFiled;
    public TMP_InputField onTimerOverEventFiled;
    
    public TogglePartComponent autoPlay;
    public TogglePartComponent isLoop;
    public TMP_InputField delayBeforeStart;
    
    public TogglePartComponent showOnUI;
    public TMP_InputField onTimerStartEventFiled;
    public TMP_InputField eventToPlayEventFiled;
    
    
    public void OnComponentValueChange()
    {
        // This drops writes until the panel has been filled from the component; without it,
        // half-filled controls would overwrite component values with stale or empty text.
        if (!configOpenChecked)
            return;
        
        var theOtherRelatedCodeComponent = relatedCodeComponent as TimerComponentCode;
        
        // The assignments run in order inside one try, so a parse failure partway stops the rest
        // while earlier ones stay applied. For example, text "abc" in the add-seconds amount keeps
        // the new timeInSeconds and event ids above it but skips every field after it.
        try
        {
            theOtherRelatedCodeComponent.isOn = enableToggle.isOn;
            theOtherRelatedCodeComponent.eventToEnable = HomeBuilder.InputFieldToEvent(eventToEnableFiled);
            theOtherRelatedCodeComponent.eventToDisable = HomeBuilder.InputFieldToEvent(eventToDisableeFiled);
            // These int fields parse with the current culture, whereas the float delay below uses
            // InvariantCulture. That way "1.5" round-trips with the ToString at the panel fill on
            // any locale.
            theOtherRelatedCodeComponent.timeInSeconds = int.Parse(timeInSecondsFiled.text);
            theOtherRelatedCodeComponent.eventToAddSecond = HomeBuilder.InputFieldToEvent(eventToAddSecondsFiled);
            theOtherRelatedCodeComponent.AddSecondAmountEvent = int.Parse(addSecondsAmountFiled.text);
            theOtherRelatedCodeComponent.eventToReduceSecond = HomeBuilder.InputFieldToEvent(eventToReduceSecondsFiled);
            theOtherRelatedCodeComponent.ReduceSecondAmountEvent = int.Parse(reduceSecondsAmountFiled.text);
            theOtherRelatedCodeComponent.OnTimerOverEvent = HomeBuilder.InputFieldToEvent(onTimerOverEventFiled);

            theOtherRelatedCodeComponent.autoPlay = autoPlay.isOn;
            theOtherRelatedCodeComponent.isLoop = isLoop.isOn;
            theOtherRelatedCodeComponent.delayBeforeStart = float.Parse(delayBeforeStart.text, CultureInfo.InvariantCulture);
            
            theOtherRelatedCodeComponent.showOnUi = showOnUI.isOn;
            theOtherRelatedCodeComponent.OnTimerStartEvent = HomeBuilder.InputFieldToEvent(onTimerStartEventFiled);
            theOtherRelatedCodeComponent.eventToPlay = HomeBuilder.InputFieldToEvent(eventToPlayEventFiled);
        }
        catch (Exception e)
        {
            // The exception is only logged, so the component keeps whatever was assigned before
            // the throw and the panel still shows the rejected text.
            Debug.Log(e);
        }
    }
    
    /// <summary>
    /// Starts false so nothing is written back before the first fill has completed.
    /// </summary>
    private bool configOpenChecked = false;
    public void OnComponentConfigPartOpen()
    {
        // Reset on every open, so refilling on a reopen is guarded as well as the first fill.
        configOpenChecked = false;
        var theOtherRelatedCodeComponent = relatedCodeComponent as TimerComponentCode;

        // An event field is only overwritten when the stored event is valid; otherwise it keeps
        // whatever text it already had, such as from an earlier open.
        if (HomeBuilder.EventIsValied(theOtherRelatedCodeComponent.eventToEnable))
        {
            eventToEnableFiled.text = theOtherRelatedCodeComponent.eventToEnable.id;
        }

        if (HomeBuilder.EventIsValied(theOtherRelatedCodeComponent.eventToDisable))
        {
            eventToDisableeFiled.text = theOtherRelatedCodeComponent.eventToDisable.id;
        }

        if (theOtherRelatedCodeComponent.isOn)
        {
            enableToggle.SetOn();
        } else {
            enableToggle.SetOff();
        }

        // Numeric and toggle values are always written, unlike the event ids.
        timeInSecondsFiled.text = theOtherRelatedCodeComponent.timeInSeconds.ToString();
        
        if (HomeBuilder.EventIsValied(theOtherRelatedCodeComponent.eventToAddSecond))
        {
            eventToAddSecondsFiled.text = theOtherRelatedCodeComponent.eventToAddSecond.id;
        }

        addSecondsAmountFiled.text = theOtherRelatedCodeComponent.AddSecondAmountEvent.ToString();

        if (HomeBuilder.EventIsValied(theOtherRelatedCodeComponent.eventToReduceSecond))
        {
            eventToReduceSecondsFiled.text = theOtherRelatedCodeComponent.eventToReduceSecond.id;
        }
    
        reduceSecondsAmountFiled.text = theOtherRelatedCodeComponent.ReduceSecondAmountEvent.ToString();
        
        if (HomeBuilder.EventIsValied(theOtherRelatedCodeComponent.OnTimerOverEvent))
        {
            onTimerOverEventFiled.text = theOtherRelatedCodeComponent.OnTimerOverEvent.id;
        }
        
        autoPlay.SetOnOrOff(theOtherRelatedCodeComponent.autoPlay);
        isLoop.SetOnOrOff(theOtherRelatedCodeComponent.isLoop);

        delayBeforeStart.text = theOtherRelatedCodeComponent.delayBeforeStart.ToString(CultureInfo.InvariantCulture);
        showOnUI.SetOnOrOff(theOtherRelatedCodeComponent.showOnUi);

        if (HomeBuilder.EventIsValied(theOtherRelatedCodeComponent.OnTimerStartEvent))
        {
            onTimerStartEventFiled.text = theOtherRelatedCodeComponent.OnTimerStartEvent.id;
        }

        if (HomeBuilder.EventIsValied(theOtherRelatedCodeComponent.eventToPlay))
        {
            eventToPlayEventFiled.text = theOtherRelatedCodeComponent.eventToPlay.id;
        }

        
        // Only now do control changes start flowing back into the component.
        configOpenChecked = true;
    }
    public void ToggleOpeningConfigPart()
    {
        // IsOpen is flipped first, so the panel and arrow follow the new state, and the fill runs
        // only when opening.
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);
        
        if(IsOpen)
            OnComponentConfigPartOpen();
    }
    
    public void DeleteThisComponent()
    {
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);
        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }
    public void DuplicateThisComponent()
    {
        // Only the type and a reference are handed over here; the duplicate itself is made later
        // by PropertiesCode.
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(ComponentType, relatedCodeComponent);
    }
    public void SetInitialValues()
    {
        UpdateFieldName();
    }

    void UpdateFieldName()
    {
        if (!string.IsNullOrEmpty(relatedCodeComponent.customName))
        {
            nameFiled.text = relatedCodeComponent.customName;
        }
        else
        {
            // The fallback name joins the component type and its order, e.g. type Timer with
            // orderName 2 gives "Timer#2".
            nameFiled.text = relatedCodeComponent.ComponentType.ToString() +"#"+relatedCodeComponent.orderName;
        }
    }
    public void OnOpenDo() {}
}
