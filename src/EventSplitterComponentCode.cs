/*
 * Component that fans one trigger event out. When an incoming event matches singleEvent and isOn
 * is set, every entry of eventsList is added to the land's list through
 * LandCode.AddNewEventToList. Incoming events matching enableEvent or disableEvent switch isOn.
 * Start removes the component again if the land's limit for its type is reached. The save string
 * and LoadValuesFromStringData share a '{'-separated layout, with the list joined by '['.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventSplitterComponentCode : MonoBehaviour, IComponentCode
{
    //for each event on this list, when any event happens 
    //"if statement"
    public EventComponent singleEvent;


    //"if isOn" with event so first we need "when" event
    public List<EventComponent> eventsList = new List<EventComponent>();

    //enable event will make isOn true
    public EventComponent enableEvent;
    //disable event will make isOn false
    public EventComponent disableEvent;

    /// <summary>
    /// Starts on, so a fresh splitter fires until a disable event arrives.
    /// </summary>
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
            var builderCreatedModel = GetComponent<BuilderCreatedModel>();
            if (builderCreatedModel.attachedComponents.Contains(this))
            {
                builderCreatedModel.attachedComponents.Remove(this);
            }
            // Removes the component in the same frame, after it was taken out of
            // attachedComponents so the model no longer lists it.
            DestroyImmediate(this);
        }
    }

    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        var thisCode = icomComponentCode as EventSplitterComponentCode;

        singleEvent = HomeBuilder.DuplicateEventFromSource(thisCode.singleEvent);
        isOn = thisCode.isOn;
        enableEvent = HomeBuilder.DuplicateEventFromSource(thisCode.enableEvent);
        disableEvent = HomeBuilder.DuplicateEventFromSource(thisCode.disableEvent);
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

        // A trigger that is not valid returns before the enable and disable checks too, so isOn
        // stays fixed until singleEvent is set.
        if (HomeBuilder.EventIsValied(singleEvent) == false)
        {
            return;
        }

        if (HomeBuilder.EventIsMatch(eventToRise, singleEvent))
        {
            if (isOn)
            {
                // Entries go to AddNewEventToList in list order as they are, without
                // EventIsValied. An event listed twice is added twice.
                for (int i = 0; i < eventsList.Count; i++)
                {
                    landCode.AddNewEventToList(eventsList[i]);
                }
            }
        }

        // Checked after the trigger, so one event matching both singleEvent and disableEvent fans
        // out once and then turns the splitter off.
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

        // Trigger, enable and disable come first, then the fanned-out events; null fields are
        // added as they are.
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

        // Layout is prefix{single{e1[e2[{isOn{enable{disable{. LoadValuesFromStringData reads
        // these as data[0] to data[5], so both must change together.
        result += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, gameObject) + "{";

        result += HomeBuilder.EventToString(singleEvent) + "{";

        for (int i = 0; i < eventsList.Count; i++)
        {
            result += HomeBuilder.EventToString(eventsList[i]) + "[";
        }
        result += "{";

        result += isOn.ToString() + "{";
        result += HomeBuilder.EventToString(enableEvent) + "{";
        result += HomeBuilder.EventToString(disableEvent) + "{";

        return result;
    }


    //load values from string data
    //data is like what we return from ReturnValuesStringToSaveData
    public void LoadValuesFromStringData(string[] data)
    {
        // Any failure, such as a missing index or a bad bool, is swallowed. Fields parsed before
        // it keep their new values, and later ones keep their old.
        try
        {
            //CUSTOM STUFF

            //index 0 is componentcode prefix which was: string result = HomeBuilder.ReturnStringTypeOfComponentInformationData(this, gameObject) + "{";
            singleEvent = HomeBuilder.StringToEvent(data[1]);
            //index 2 is our value of events list here tho we need to create every event data saved
            string[] allEvents = data[2].Split('[');

            // e1[e2[ splits into e1, e2 and a trailing empty string; empty or single-space pieces
            // are skipped, so an empty list adds nothing.
            for (int i = 0; i < allEvents.Length; i++)
            {
                if (allEvents[i] == "" || allEvents[i] == " ")
                {
                    continue;
                }
                eventsList.Add(HomeBuilder.StringToEvent(allEvents[i]));
            }

            isOn = bool.Parse(data[3]);
            enableEvent = HomeBuilder.StringToEvent(data[4]);
            disableEvent = HomeBuilder.StringToEvent(data[5]);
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
