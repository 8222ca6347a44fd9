/*
 * Component that, when its trigger event arrives while isOn is set, adds up to amountToRandomize
 * distinct, randomly chosen valid events from eventsList to its land through
 * LandCode.AddNewEventToList. HandleEvent also switches isOn when the incoming event matches
 * enableEvent or disableEvent. Duplication copies every field through HomeBuilder. The save string
 * and LoadValuesFromStringData share a '{'-separated layout whose indices must stay in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventRandomizerComponentCode : MonoBehaviour, IComponentCode
{
    //for each event on this list, when any event happens 
    //"if statement"
    public EventComponent singleEvent;

    /// <summary>
    /// How many events one trigger adds. The UI clamps it between 0 and the count of valid events,
    /// and HandleEvent stops at the valid count anyway.
    /// </summary>
    public int amountToRandomize;


    //"if isOn" with event so first we need "when" event
    public List<EventComponent> eventsList = new List<EventComponent>();

    //enable event will make isOn true
    public EventComponent enableEvent;

    //disable event will make isOn false
    public EventComponent disableEvent;

    public bool isOn = true;


    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    public LandCode landCode { get; set; }

    public void Start()
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(gameObject);
        }
        //the share for numbers
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            // Reached when the land's limit for this type is hit. The component leaves
            // attachedComponents first, so the model holds no reference to a destroyed component.
            var builderCreatedModel = GetComponent<BuilderCreatedModel>();
            if (builderCreatedModel.attachedComponents.Contains(this))
            {
                builderCreatedModel.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);
        }
    }

    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        var thisCode = icomComponentCode as EventRandomizerComponentCode;

        singleEvent = HomeBuilder.DuplicateEventFromSource(thisCode.singleEvent);
        isOn = thisCode.isOn;
        enableEvent = HomeBuilder.DuplicateEventFromSource(thisCode.enableEvent);
        disableEvent = HomeBuilder.DuplicateEventFromSource(thisCode.disableEvent);

        amountToRandomize = thisCode.amountToRandomize;

        for (int i = 0; i < thisCode.eventsList.Count; i++)
        {
            eventsList.Add(HomeBuilder.DuplicateEventFromSource(thisCode.eventsList[i]));
        }
    }


    public void HandleEvent(EventComponent eventToRise)
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(gameObject);
        }

        // An empty list or a zero amount returns here, before the enable and disable checks, so
        // isOn cannot change in those states.
        if (eventsList.Count == 0)
        {
            return;
        }
        if (amountToRandomize == 0)
        {
            return;
        }

        if (HomeBuilder.EventIsMatch(eventToRise, singleEvent) && isOn)
        {
            List<EventComponent> validEvents = new List<EventComponent>();

            for (int i = 0; i < eventsList.Count; i++)
            {
                if (HomeBuilder.EventIsValied(eventsList[i]) == true)
                {
                    validEvents.Add(eventsList[i]);
                }
            }

            if (validEvents.Count == 0)
            {
                return;
            }

            // Drawing without replacement: with 3 valid events and amountToRandomize 2,
            // Random.Range(0, 3) picks one, which is added and removed, then Random.Range(0, 2)
            // picks from the other two. With amountToRandomize 5, the loop stops after 3 when
            // validEvents runs out.
            for (int k = 0; k < amountToRandomize && validEvents.Count > 0; k++)
            {
                int random = UnityEngine.Random.Range(0, validEvents.Count);
                landCode.AddNewEventToList(validEvents[random]);

                validEvents.RemoveAt(random);
            }
        }

        // Checked after the trigger, so an event that is both trigger and disable still fires once
        // before turning the component off.
        if (HomeBuilder.EventIsMatch(eventToRise, enableEvent))
        {
            isOn = true;
        }
        if (HomeBuilder.EventIsMatch(eventToRise, disableEvent))
        {
            isOn = false;
        }
    }

    public void OnPlayerEnterTheLand()
    {

    }

    public void OnDestroy()
    {

    }

    //this event from events list are those events that are listening too
    public List<EventComponent> MyEvents()
    {
        List<EventComponent> eventsOfThis = new List<EventComponent>();

        eventsOfThis.Add(singleEvent);
        eventsOfThis.Add(enableEvent);
        eventsOfThis.Add(disableEvent);

        for (int i = 0; i < eventsList.Count; i++)
        {
            eventsOfThis.Add(eventsList[i]);
        }


        return eventsOfThis;
    }

    /// //////////////////////////EVENT_TRANSCRIBER

    public string ReturnValuesStringToSaveData()
    {
        string result = "";

        // Layout is prefix{single{e1[e2[{amount{isOn{enable{disable{. LoadValuesFromStringData
        // reads these pieces as data[0] to data[6].
        result += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, gameObject) + "{";

        result += HomeBuilder.EventToString(singleEvent) + "{";

        for (int i = 0; i < eventsList.Count; i++)
        {
            result += HomeBuilder.EventToString(eventsList[i]) + "[";
        }
        result += "{";

        result += amountToRandomize.ToString() + "{";
        result += isOn.ToString() + "{";
        result += HomeBuilder.EventToString(enableEvent) + "{";
        result += HomeBuilder.EventToString(disableEvent) + "{";

        return result;
    }


    //load values from string data
    //data is like what we return from ReturnValuesStringToSaveData
    public void LoadValuesFromStringData(string[] data)
    {
        //CUSTOM STUFF

        //index 0 is componentcode prefix which was: string result = HomeBuilder.ReturnStringTypeOfComponentInformationData(this, gameObject) + "{";
        singleEvent = HomeBuilder.StringToEvent(data[1]);
        //index 2 is our value of events list here tho we need to create every event data saved
        string[] allEvents = data[2].Split('[');

        // e1[e2[ splits on '[' into e1, e2 and a trailing empty string, which is skipped. An empty
        // list gives a single empty string and adds nothing.
        for (int i = 0; i < allEvents.Length; i++)
        {
            if (allEvents[i] == "" || allEvents[i] == " ")
            {
                continue;
            }
            eventsList.Add(HomeBuilder.StringToEvent(allEvents[i]));
        }

        // This parse sits outside the try, so a non-numeric amount throws out of the method after
        // singleEvent and eventsList are already filled. The later fields are covered by the try.
        amountToRandomize = int.Parse(data[3]);
        try
        {
            isOn = bool.Parse(data[4]);
            enableEvent = HomeBuilder.StringToEvent(data[5]);
            disableEvent = HomeBuilder.StringToEvent(data[6]);
        }
        catch (Exception e)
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
