using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Merges events: whenever any event in eventsList is raised, singleEvent is queued on the land.
/// </summary>
public class EventMergerComponentCode : MonoBehaviour, IComponentCode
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

    public bool isOn = true;


    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    public LandCode landCode { get; set; }

    public void Start()
    {
        // Resolved lazily because landCode may be assigned before Start or not at all.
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
            DestroyImmediate(this);
        }
    }

    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        // The source must be the same type; a different type makes thisCode null and the first
        // access throws.
        var thisCode = icomComponentCode as EventMergerComponentCode;

        singleEvent = HomeBuilder.DuplicateEventFromSource(thisCode.singleEvent);
        isOn = thisCode.isOn;
        enableEvent = HomeBuilder.DuplicateEventFromSource(thisCode.enableEvent);
        disableEvent = HomeBuilder.DuplicateEventFromSource(thisCode.disableEvent);
        // Appends rather than replaces, so an instance that already holds events ends up with both
        // sets.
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

        if (isOn)
        {
            // One raised event matching several list entries queues singleEvent once per match.
            for (int i = 0; i < eventsList.Count; i++)
            {
                if (HomeBuilder.EventIsMatch(eventToRise, eventsList[i]))
                {
                    // An invalid singleEvent is never queued, though enable and disable below
                    // still apply.
                    if (HomeBuilder.EventIsValied(singleEvent) == true)
                    {
                        //make a event on the land then takes it to the actual event when comes to land on update
                        landCode.AddNewEventToList(singleEvent);
                    }
                }
            }
        }

        // Toggles run after dispatch, so an event that both merges and disables still merges this
        // time.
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

        // Null events are added too; callers receive every slot, not just set ones.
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

        // Fields are separated by '{' and list entries by '['; the order must match
        // LoadValuesFromStringData indices.
        result += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, gameObject) + "{";

        result += HomeBuilder.EventToString(singleEvent) + "{";

        for (int i = 0; i < eventsList.Count; i++)
        {
            result += HomeBuilder.EventToString(eventsList[i]) + "[";
        }
        // Closes the list field; with an empty list this gives an empty field, e.g.
        // "prefix{single{{True{en{dis{".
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
        // A malformed or short record stops loading where it fails; earlier fields keep their
        // loaded values.
        try
        {
            //CUSTOM STUFF

            //index 0 is componentcode prefix which was: string result = HomeBuilder.ReturnStringTypeOfComponentInformationData(this, gameObject) + "{";
            singleEvent = HomeBuilder.StringToEvent(data[1]);
            //index 2 is our value of events list here tho we need to create every event data saved
            string[] allEvents = data[2].Split('[');

            for (int i = 0; i < allEvents.Length; i++)
            {
                // Skips the empty piece after the trailing '[' and any empty list.
                if (allEvents[i] == "" || allEvents[i] == " ")
                {
                    continue;
                }
                eventsList.Add(HomeBuilder.StringToEvent(allEvents[i]));
            }

            // Index 3 must match the position written by ReturnValuesStringToSaveData.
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
