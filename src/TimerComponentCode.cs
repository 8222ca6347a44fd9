/*
 * A countdown timer component driven by land events. eventToPlay, or autoPlay when the player
 * enters the land, starts the StartTimer coroutine. After delayBeforeStart it shows the shared UI
 * timer, marks the timer as running and raises OnTimerStartEvent on the land. Update counts
 * runningTime down each frame, writes hh:mm:ss to the shared UI text and calls FinishTimer at
 * zero. FinishTimer raises OnTimerOverEvent, resets and restarts when isLoop is set. Other events
 * enable or disable the timer or add or subtract seconds, and all settings round-trip through a
 * "{"-separated string.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;

public class TimerComponentCode : MonoBehaviour, IComponentCode
{
    public bool isOn = true;
    public EventComponent eventToEnable;
    public EventComponent eventToDisable;
    /// <summary>
    /// Starting value copied into runningTime at the beginning of each run.
    /// </summary>
    public int timeInSeconds = 10;
    public EventComponent eventToAddSecond;
    /// <summary>
    /// Whole seconds added to runningTime when eventToAddSecond matches; ReduceSecondAmountEvent
    /// subtracts in the same way.
    /// </summary>
    public int AddSecondAmountEvent;
    public EventComponent eventToReduceSecond;
    public int ReduceSecondAmountEvent;
    public EventComponent OnTimerOverEvent;
    /// <summary>
    /// Controls whether the shared ReferenceManager timer object is shown and its text updated.
    /// </summary>
    public bool showOnUi = true;

    public bool autoPlay; 
    public bool isLoop;
    /// <summary>
    /// Seconds StartTimer waits after loading runningTime and before counting starts.
    /// </summary>
    public float delayBeforeStart;

    public EventComponent OnTimerStartEvent;
    public EventComponent eventToPlay;


    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    public LandCode landCode { get; set; }

    [Space]
    public float runningTime;
    /// <summary>
    /// True only from the end of the start delay until the next FullReset; Update counts down only
    /// while it is set.
    /// </summary>
    public bool startedRunning;
    /// <summary>
    /// Handle to the most recent StartTimer coroutine, so that a new start or a reset can stop a
    /// pending one.
    /// </summary>
    Coroutine startTimerIE;

    public void Start()
    {
        if (landCode == null)
        {
            Transform checkingMotherObject = transform.parent;
            while (checkingMotherObject != null && landCode == null)
            {
                landCode = checkingMotherObject.GetComponent<LandCode>();
                checkingMotherObject = checkingMotherObject.parent;
            }
        }

        // If the land's limit for this type is reached, the component is detached from the model's
        // list and destroyed at once.
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(this.ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel buildModel = GetComponent<BuilderCreatedModel>();
            if (buildModel.attachedComponents.Contains(this))
            {
                buildModel.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);
        }

    }

    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        TimerComponentCode component = icomComponentCode as TimerComponentCode;
        isOn = component.isOn;
        eventToEnable = HomeBuilder.DuplicateEventFromSource(component.eventToEnable);
        eventToDisable = HomeBuilder.DuplicateEventFromSource(component.eventToDisable);
        timeInSeconds = component.timeInSeconds;
        eventToAddSecond = HomeBuilder.DuplicateEventFromSource(component.eventToAddSecond);
        AddSecondAmountEvent = component.AddSecondAmountEvent;
        eventToReduceSecond = HomeBuilder.DuplicateEventFromSource(component.eventToReduceSecond);
        ReduceSecondAmountEvent = component.ReduceSecondAmountEvent;
        OnTimerOverEvent = HomeBuilder.DuplicateEventFromSource(component.OnTimerOverEvent);
        // Runtime state, runningTime and startedRunning, is copied along with the settings.
        runningTime = component.runningTime;
        startedRunning = component.startedRunning;
        autoPlay = component.autoPlay;
        isLoop = component.isLoop;
        delayBeforeStart = component.delayBeforeStart;
        showOnUi = component.showOnUi;
        OnTimerStartEvent = HomeBuilder.DuplicateEventFromSource(component.OnTimerStartEvent);
        eventToPlay = HomeBuilder.DuplicateEventFromSource(component. eventToPlay);
    }

    private void Update()
    {
        if (startedRunning)
        {
            runningTime -= Time.deltaTime;
            if (showOnUi)
            {
                // The cast truncates, so 3725.4 becomes 3725: hour 3725/3600 = 1, minute (3725 %
                // 3600)/60 = 2, second 3725 % 60 = 5, shown as "01:02:05".
                int hour = (int)runningTime / 3600;
                int minute = ((int)runningTime % 3600) / 60;
                int second = (int)runningTime % 60;
                string timeText = string.Format("{0:00}:{1:00}:{2:00}", hour, minute, second);
                ReferenceManager.Instance.builderTimerText.text = timeText;
            }
            // FullReset inside FinishTimer clears startedRunning, so the finish runs once per run
            // even if runningTime goes well below zero.
            if (runningTime <= 0)
            {
              
                    FinishTimer();
            }
        }
    }


    /// <summary>
    /// Does nothing while the timer is off or already counting. runningTime is loaded before the
    /// delay, so add or reduce events during the delay carry into the run. Changes made while idle
    /// are overwritten on the next start.
    /// </summary>
    public IEnumerator StartTimer()
    {
        if (isOn && !startedRunning)
        {
            runningTime = timeInSeconds;
            yield return new WaitForSeconds(delayBeforeStart);
            // The shared object is hidden rather than left as it was when showOnUi is false.
            ReferenceManager.Instance.builderTimerObject.SetActive(showOnUi);
            startedRunning = true;
            landCode.AddNewEventToList(OnTimerStartEvent);
        }
    }

    /// <summary>
    /// The over event is raised before the reset. FullReset stops the previous coroutine handle,
    /// and only then is a new one started for looping, so the restart is not cancelled.
    /// </summary>
    public void FinishTimer()
    {
        landCode.AddNewEventToList(OnTimerOverEvent);
        FullReset();
        if (isLoop)
            startTimerIE = StartCoroutine(StartTimer());
    }



    public void OnPlayerEnterTheLand()
    {
        if (autoPlay)
        {
            // A pending start is stopped first so two start delays cannot both finish and load
            // runningTime.
            if (startTimerIE != null)
                StopCoroutine(startTimerIE);
            startTimerIE = StartCoroutine(StartTimer());
        }
    }

    public void OnDestroy()
    {
        // Hides the shared timer display when this component is destroyed.
        FullReset();
    }

    private void OnDisable()
    {
        // Disabling the object stops the countdown and hides the shared display in the same way as
        // destruction.
        FullReset();
    }

    /// <summary>
    /// Clears the countdown, hides the shared UI timer and stops any pending start. isOn is left as
    /// it is, so a later play can start again.
    /// </summary>
    public void FullReset()
    {
        runningTime = 0;
        startedRunning = false;
        ReferenceManager.Instance.builderTimerObject.SetActive(false);
        if (startTimerIE != null)
            StopCoroutine(startTimerIE);
    }



    public void HandleEvent(EventComponent eventToRise)
    {
       // Inactive objects ignore events; Unity also refuses to start a coroutine on an inactive
       // GameObject, which the play branch below would attempt.
       if(!gameObject.activeInHierarchy)
            return;

        if (landCode == null)
        {
            Transform checkingMotherObject = transform.parent;
            while (checkingMotherObject != null && landCode == null)
            {
                landCode = checkingMotherObject.GetComponent<LandCode>();
                checkingMotherObject = checkingMotherObject.parent;
            }
        }
        // Each check is independent and runs in order: enable, disable, add, reduce, play. An
        // event matching both disable and play resets, and then StartTimer does nothing because
        // isOn is false.
        if (HomeBuilder.EventIsMatch(eventToRise, eventToEnable))
        {
            isOn = true;
        }
        if (HomeBuilder.EventIsMatch(eventToRise, eventToDisable))
        {
            isOn = false;
            FullReset();
        }
        if (HomeBuilder.EventIsMatch(eventToRise, eventToAddSecond))
        {
            // Applied even when no run is active; such a change is overwritten when the next run
            // loads timeInSeconds.
            runningTime += AddSecondAmountEvent;
        }
        if (HomeBuilder.EventIsMatch(eventToRise, eventToReduceSecond))
        {
            runningTime -= ReduceSecondAmountEvent;
        }
        if (HomeBuilder.EventIsMatch(eventToRise, eventToPlay))
        {
            if (startTimerIE != null)
                StopCoroutine(startTimerIE);
            startTimerIE = StartCoroutine(StartTimer());
        }
    }

    public List<EventComponent> MyEvents()
    {
        // All seven event slots, null ones included.
        List<EventComponent> events = new List<EventComponent>() { eventToEnable, eventToDisable, eventToAddSecond , eventToReduceSecond, OnTimerOverEvent, OnTimerStartEvent , eventToPlay};
        return events;
    }

    /// <summary>
    /// Writes the header followed by fifteen values in the order LoadValuesFromStringData reads
    /// them at indices 1 to 15. Bools are written as "True"/"False", which bool.Parse accepts, and
    /// delayBeforeStart uses invariant culture to match its parse.
    /// </summary>
    public string ReturnValuesStringToSaveData()
    {
        string savingComponent = "";
        savingComponent += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, this.gameObject) + "{";
        savingComponent += isOn + "{";
        savingComponent += HomeBuilder.EventToString(eventToEnable) + "{";
        savingComponent += HomeBuilder.EventToString(eventToDisable) + "{";
        savingComponent += timeInSeconds + "{";
        savingComponent += HomeBuilder.EventToString(eventToAddSecond) + "{";
        savingComponent += AddSecondAmountEvent + "{";
        savingComponent += HomeBuilder.EventToString(eventToReduceSecond) + "{";
        savingComponent += ReduceSecondAmountEvent + "{";
        savingComponent += HomeBuilder.EventToString(OnTimerOverEvent) + "{";
        savingComponent += HomeBuilder.EventToString(OnTimerStartEvent) + "{";
        savingComponent += HomeBuilder.EventToString(eventToPlay) + "{";
        savingComponent += autoPlay + "{";
        savingComponent += isLoop + "{";
        savingComponent += showOnUi + "{";
        savingComponent += delayBeforeStart.ToString(CultureInfo.InvariantCulture) + "{";
        return savingComponent;
    }


    public void LoadValuesFromStringData(string[] data)
    {
        // A short array or any failed parse throws, and the exception is swallowed. Fields before
        // the failure keep their loaded values and later ones keep their previous values. data[0]
        // is not read here.
        try
        {

           isOn = bool.Parse ( data[1] );
            eventToEnable = HomeBuilder.StringToEvent( data[2] );
            eventToDisable = HomeBuilder.StringToEvent( data[3] );
            timeInSeconds = int.Parse ( data[4] );
            eventToAddSecond = HomeBuilder.StringToEvent ( data[5] );
            AddSecondAmountEvent = int.Parse ( data[6] );
            eventToReduceSecond = HomeBuilder.StringToEvent(data[7]);
            ReduceSecondAmountEvent = int.Parse ( data[8] );
            OnTimerOverEvent = HomeBuilder.StringToEvent ( data[9] );
            OnTimerStartEvent = HomeBuilder.StringToEvent ( data[10] );
            eventToPlay = HomeBuilder.StringToEvent ( data[11] );
            autoPlay = bool.Parse ( data[12] );
            isLoop = bool.Parse ( data[13] );
            showOnUi = bool.Parse ( data[14] );
            delayBeforeStart = float.Parse ( data[15], CultureInfo.InvariantCulture );

        }
        catch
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
