/*
 * When one of this component's trigger events arrives, it raises a configured list of events one
 * at a time, waiting each entry's delay, by adding them to the land's event list. HandleEvent
 * sends each incoming event to one of four fields: the trigger restarts the chain coroutine, the
 * stop event ends it, and the enable and disable events set isOn. runType picks the pattern: 0
 * runs forward once, 1 loops forward, 2 runs forward then backward once, and 3 loops forward and
 * backward. ReturnValuesStringToSaveData and LoadValuesFromStringData write and read the same
 * '{'-separated field order.
 */
using Mirror;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using static HomeBuilder;

public class ChainEventComponentCode : MonoBehaviour, IComponentCode
{

    /// <summary>
    /// Incoming event that starts or restarts the chain, but only while isOn is true.
    /// </summary>
    public EventComponent singleEvent;
    /// <summary>
    /// List order is firing order, and each entry's delay is waited before its event is raised.
    /// </summary>
    public List<ChainEventConfig> chainEventConfigs = new List<ChainEventConfig>();
    /// <summary>
    /// Values 0 to 3 select a pattern in RunChainEvent; any other value makes the coroutine end
    /// without raising anything.
    /// </summary>
    public int runType;
    public EventComponent stopEvent;
    public bool isOn = true;
    public EventComponent enableEvent;
    public EventComponent disableEvent;

    /// <summary>
    /// Handle to the last started chain coroutine, kept so StopChainEvent can cancel it before a
    /// restart.
    /// </summary>
    private Coroutine cec;

    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    public LandCode landCode { get; set; }
    // Start is called before the first frame update
    public void Start()
    {
        // landCode may already have been assigned before Start; it is only looked up from the game
        // object when it is still null.
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(gameObject);
        }
        // When the land's limit for this component type is reached, the component unlinks itself
        // from the model's attached list and is destroyed at once, so the model no longer refers
        // to it.
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel bcm = GetComponent<BuilderCreatedModel>();
            if (bcm.attachedComponents.Contains(this))
            {
                bcm.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);
        }
    }

    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        // The source is cast without a check, so it must be a ChainEventComponentCode. The four
        // trigger fields are duplicated, but chain entries copy the eventComponent reference as it
        // is, and they are appended to the existing list rather than replacing it.
        ChainEventComponentCode cecc = icomComponentCode as ChainEventComponentCode;
        isOn = cecc.isOn;
        enableEvent = DuplicateEventFromSource(cecc.enableEvent);
        disableEvent = DuplicateEventFromSource(cecc.disableEvent);
        singleEvent = DuplicateEventFromSource(cecc.singleEvent);
        stopEvent = DuplicateEventFromSource(cecc.stopEvent);
        runType = cecc.runType;
        for (int i = 0; i < cecc.chainEventConfigs.Count; i++)
        {
            ChainEventConfig cec = new ChainEventConfig();
            cec.eventComponent = cecc.chainEventConfigs[i].eventComponent;
            cec.timeDelay = cecc.chainEventConfigs[i].timeDelay;
            chainEventConfigs.Add(cec);
        }
    }

    /// <summary>
    /// The four checks are independent, so one event that matches several fields applies each in
    /// order. For example, an event set as both trigger and stop starts the chain and then stops it
    /// at once. Disable also cancels a running chain, while enable only sets isOn and starts
    /// nothing.
    /// </summary>
    public void HandleEvent(EventComponent eventToRise)
    {
        if (EventIsMatch(eventToRise, singleEvent) && isOn)
        {
            StopChainEvent();
            cec = StartCoroutine(RunChainEvent());
        }
        if (EventIsMatch(eventToRise, stopEvent))
        {
            StopChainEvent();
        }
        if (EventIsMatch(eventToRise, enableEvent))
        {
            isOn = true;
        }
        if (EventIsMatch(eventToRise, disableEvent))
        {
            StopChainEvent();
            isOn = false;
        }
    }

    public IEnumerator RunChainEvent()
    {
        // Resolved here as well because the coroutine can start before Start has set landCode.
        if(landCode == null)
        {
            landCode = LandCode.GetLandForComponents(this.gameObject);
        }
        switch (runType)
        {
            // Example with delays [1, 0, 2]: wait 1 s and raise entry 0, wait 0.1 s (clamped) and
            // raise entry 1, then wait 2 s and raise entry 2.
            case 0:
                for (int i = 0; i < chainEventConfigs.Count; i++)
                {
                    yield return new WaitForSeconds(ConvertDelayToNotZero(chainEventConfigs[i].timeDelay));
                    landCode.AddNewEventToList(chainEventConfigs[i].eventComponent);
                }
                yield break;
            case 1:
                // Without this guard an empty list would spin in while(true) without ever yielding
                // and freeze the frame.
                if (chainEventConfigs.Count == 0)
                {
                    yield break;
                }
                while (true)
                {
                    for (int i = 0; i < chainEventConfigs.Count; i++)
                    {
                        yield return new WaitForSeconds(ConvertDelayToNotZero(chainEventConfigs[i].timeDelay));
                        landCode.AddNewEventToList(chainEventConfigs[i].eventComponent);
                    }
                }
            // For entries A, B, C this raises A, B, C, C, B, A. The last entry fires twice in a
            // row, and each backward step waits its own delay again.
            case 2:
                for (int i = 0; i < chainEventConfigs.Count; i++)
                {
                    yield return new WaitForSeconds(ConvertDelayToNotZero(chainEventConfigs[i].timeDelay));
                    landCode.AddNewEventToList(chainEventConfigs[i].eventComponent);
                }
                for (int i = chainEventConfigs.Count - 1; i >= 0; i--)
                {
                    yield return new WaitForSeconds(ConvertDelayToNotZero(chainEventConfigs[i].timeDelay));
                    landCode.AddNewEventToList(chainEventConfigs[i].eventComponent);
                }
                yield break;
            // Loops the forward-then-backward pass, so both ends repeat: A, B, C, C, B, A, A, B,
            // C, and so on, until StopChainEvent or destruction.
            case 3:
                if (chainEventConfigs.Count == 0)
                {
                    yield break;
                }
                while (true)
                {
                    for (int i = 0; i < chainEventConfigs.Count; i++)
                    {
                        yield return new WaitForSeconds(ConvertDelayToNotZero(chainEventConfigs[i].timeDelay));
                        landCode.AddNewEventToList(chainEventConfigs[i].eventComponent);
                    }
                    for (int i = chainEventConfigs.Count - 1; i >= 0; i--)
                    {
                        yield return new WaitForSeconds(ConvertDelayToNotZero(chainEventConfigs[i].timeDelay));
                        landCode.AddNewEventToList(chainEventConfigs[i].eventComponent);
                    }
                }
        }
        yield break;
    }

    /// <summary>
    /// Any delay under 0.1, including zero or a negative value, becomes 0.1, so the looping modes
    /// always wait between events. For example, 0 gives 0.1 and 0.25 stays 0.25.
    /// </summary>
    public float ConvertDelayToNotZero(float val)
    {
        if (val < 0.1)
        {
            return 0.1f;
        }
        return val;
    }

    /// <summary>
    /// Only the last started coroutine is cancelled; the handle is not cleared afterwards.
    /// </summary>
    public void StopChainEvent()
    {
        if (cec != null)
        {
            StopCoroutine(cec);
        }
    }

    public void OnPlayerEnterTheLand()
    {

    }
    public void OnDestroy()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Returns the four fixed fields first, then each chain entry's event. Unset fields are added
    /// as they are.
    /// </summary>
    public List<EventComponent> MyEvents()
    {
        List<EventComponent> currentAllEventsList = new List<EventComponent>();
        currentAllEventsList.Add(singleEvent);
        currentAllEventsList.Add(stopEvent);
        currentAllEventsList.Add(enableEvent);
        currentAllEventsList.Add(disableEvent);
        for (int i = 0; i < chainEventConfigs.Count; i++)
        {
            currentAllEventsList.Add(chainEventConfigs[i].eventComponent);
        }
        return currentAllEventsList;
    }

    /// <summary>
    /// Layout: header{single{stop{runType{entries{isOn{enable{disable{, where each entry is written
    /// as event[delay[]. A 1.5 s entry becomes "E[1.5[]", and the invariant culture keeps '.' as
    /// the decimal mark so the load can parse it back.
    /// </summary>
    public string ReturnValuesStringToSaveData()
    {
        string dataToReturn = "";
        dataToReturn += ReturnStringTypeOfComponentInformationData(this, gameObject) + "{";
        dataToReturn += EventToString(singleEvent) + "{";
        dataToReturn += EventToString(stopEvent) + "{";
        dataToReturn += runType.ToString() + "{";
        for (int i = 0; i < chainEventConfigs.Count; i++)
        {
            dataToReturn += EventToString(chainEventConfigs[i].eventComponent) + "[";
            dataToReturn += chainEventConfigs[i].timeDelay.ToString(CultureInfo.InvariantCulture) + "[";
            dataToReturn += "]";
        }
        dataToReturn += "{";
        dataToReturn += isOn.ToString() + "{";
        dataToReturn += EventToString(enableEvent) + "{";
        dataToReturn += EventToString(disableEvent) + "{";
        return dataToReturn;
    }
    /// <summary>
    /// data[0], the header, is not read. Indices 1 to 7 follow the save order, so data must already
    /// be split on '{'.
    /// </summary>
    public void LoadValuesFromStringData(string[] data)
    {
        try
        {
            singleEvent = StringToEvent(data[1]);
            stopEvent = StringToEvent(data[2]);
            runType = Int32.Parse(data[3]);
            // Splitting "E[1.5[]F[2[]" on ']' gives "E[1.5[", "F[2[" and a trailing empty piece,
            // which the check below skips.
            string[] allConfigsString = data[4].Split(']');
            for (int i = 0; i < allConfigsString.Length; i++)
            {
                if (allConfigsString[i] != "" && allConfigsString[i] != " ")
                {
                    // Splitting on '[' gives the event text at index 0 and the delay at index 1.
                    string[] splitsByWhatToDo = allConfigsString[i].Split('[');
                    ChainEventConfig cfg = new ChainEventConfig();
                    cfg.eventComponent = StringToEvent(splitsByWhatToDo[0]);
                    cfg.timeDelay = float.Parse(splitsByWhatToDo[1], CultureInfo.InvariantCulture);
                    chainEventConfigs.Add(cfg);
                }
            }

            // Any exception ends loading silently: fields assigned before the failure keep their
            // new values and the rest stay unchanged.
            isOn = Boolean.Parse(data[5]);
            enableEvent = StringToEvent(data[6]);
            disableEvent = StringToEvent(data[7]);
        }
        catch (Exception)
        {
        }
    }

    public void SetInitialValuesForObject()
    {
    }

    public void LoadObjectBackToInitialValues()
    {
    }
}

/// <summary>
/// One step of the chain, with a default delay of one second.
/// </summary>
[Serializable]
public class ChainEventConfig
{
    public EventComponent eventComponent;
    public float timeDelay = 1f;
}
