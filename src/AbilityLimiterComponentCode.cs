/*
 * Holds four ability limits (jump, run, moving, rotating), each paired with an event, and writes
 * the paired limit onto the object's land when a matching event is handled. On Start it finds its
 * land and removes itself from the model if the land reports that this component type has reached
 * its limit. The limits and events are duplicated from another instance, saved as '{'-terminated
 * fields and loaded back in the same order: limit, then event, for jump, run, moving and rotating.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class AbilityLimiterComponentCode : MonoBehaviour,IComponentCode
{
    public string customName {get;set;}
    public string orderName {get;set;}
    public string id { get; set;}

    public int jumpAbilityLimit;
    public ComponentType ComponentType {get; set;}
    public LandCode landCode{get;set;}
    public int runAbilityLimit;
    public int movingAbilityLimit;
    public int rotatingAbilityLimit;

    public EventComponent jumpAbilityEvent;
    public EventComponent runAbilityEvent;
    public EventComponent movingAbilityEvent;
    public EventComponent rotatingAbilityEvent;

    public void Start()
    {
        if (landCode == null)
        {
            // The land is looked up from the game object only when none was assigned before Start;
            // the limit check below needs it.
            landCode = LandCode.GetLandForComponents(this.gameObject);
        }
        // When the land reports the limit reached for this type on this model, the component is
        // taken out of the model's attachedComponents list first, so the list keeps no destroyed
        // entry, and then destroys itself at once.
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(this.ComponentType, this.GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel builderCreatedModel = this.GetComponent<BuilderCreatedModel>();
            if (builderCreatedModel.attachedComponents.Contains(this))
            {
                builderCreatedModel.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);
        }
    }

    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        AbilityLimiterComponentCode otherSourceOfCopy = icomComponentCode as AbilityLimiterComponentCode;
        
        this.jumpAbilityLimit = otherSourceOfCopy.jumpAbilityLimit;
        this.jumpAbilityEvent = HomeBuilder.DuplicateEventFromSource(otherSourceOfCopy.jumpAbilityEvent);
        this.runAbilityLimit = otherSourceOfCopy.runAbilityLimit;
        this.runAbilityEvent = HomeBuilder.DuplicateEventFromSource(otherSourceOfCopy.runAbilityEvent);
        this.movingAbilityLimit = otherSourceOfCopy.movingAbilityLimit;
        this.movingAbilityEvent = HomeBuilder.DuplicateEventFromSource(otherSourceOfCopy.movingAbilityEvent);
        this.rotatingAbilityLimit = otherSourceOfCopy.rotatingAbilityLimit;
        this.rotatingAbilityEvent = HomeBuilder.DuplicateEventFromSource(otherSourceOfCopy.rotatingAbilityEvent);
    }


    /// <summary>
    /// The four checks are independent, so an event matching several slots applies all of those
    /// limits to the land, and an event matching none changes nothing.
    /// </summary>
    public void HandleEvent(EventComponent eventToRise)
    {
        if (HomeBuilder.EventIsMatch(eventToRise, this.jumpAbilityEvent))
        {
            landCode.jumpAbilityLimit = this.jumpAbilityLimit;
        }
        if (HomeBuilder.EventIsMatch(eventToRise, this.runAbilityEvent))
        {
            landCode.runAbilityLimit = this.runAbilityLimit;
        }
        if (HomeBuilder.EventIsMatch(eventToRise, this.movingAbilityEvent))
        {
            landCode.moveAbilityLimit = this.movingAbilityLimit;
        }
        if (HomeBuilder.EventIsMatch(eventToRise, this.rotatingAbilityEvent))
        {
            landCode.rotateAbilityLimit = this.rotatingAbilityLimit;
        }
    }

    public void OnPlayerEnterTheLand()
    {

    }
    public void OnDestroy()
    {
        
    }

    /// <summary>
    /// The order is jump, run, moving, rotating, and entries are null for events that were never
    /// set.
    /// </summary>
    public List<EventComponent> MyEvents()
    {
        return new List<EventComponent>(){jumpAbilityEvent, runAbilityEvent, movingAbilityEvent, rotatingAbilityEvent};
    }
    public string ReturnValuesStringToSaveData()
    {
        // The result is the component header followed by eight fields, each ending in '{':
        // header{jump{jumpEvent{run{runEvent{moving{movingEvent{rotating{rotatingEvent{.
        // LoadValuesFromStringData reads this same order from index 1, so limits sit at 1, 3, 5, 7
        // and events at 2, 4, 6, 8.
        string toReturn = "";

        toReturn = toReturn + HomeBuilder.ReturnStringTypeOfComponentInformationData(this, this.gameObject) + "{";
        toReturn = toReturn + this.jumpAbilityLimit.ToString() + "{";
        toReturn = toReturn + HomeBuilder.EventToString(this.jumpAbilityEvent) + "{";
        toReturn = toReturn + this.runAbilityLimit.ToString() + "{";
        toReturn = toReturn + HomeBuilder.EventToString(this.runAbilityEvent) + "{";
        toReturn = toReturn + this.movingAbilityLimit.ToString() + "{";
        toReturn = toReturn + HomeBuilder.EventToString(this.movingAbilityEvent) + "{";
        toReturn = toReturn + this.rotatingAbilityLimit.ToString() + "{";
        toReturn = toReturn + HomeBuilder.EventToString(this.rotatingAbilityEvent) + "{";
        return toReturn;
    }

    public void LoadValuesFromStringData(string[] data)
    {
        // Indexes 1 to 4 are required; a missing or non-numeric entry throws to the caller.
        this.jumpAbilityLimit = int.Parse(data[1]);
        this.jumpAbilityEvent = HomeBuilder.StringToEvent(data[2]);
        this.runAbilityLimit = int.Parse(data[3]);
        this.runAbilityEvent = HomeBuilder.StringToEvent(data[4]);
        
        // The moving and rotating fields are optional and any exception is swallowed. For example,
        // with only 5 entries (indexes 0 to 4), data[5] throws at once and all four moving and
        // rotating values keep what they held before.
        try
        {
            this.movingAbilityLimit = int.Parse(data[5]);
            this.movingAbilityEvent = HomeBuilder.StringToEvent(data[6]);
            this.rotatingAbilityLimit = int.Parse(data[7]);
            this.rotatingAbilityEvent = HomeBuilder.StringToEvent(data[8]);
        }
        catch (System.Exception){}
    }


    public void SetInitialValuesForObject()
    {

    }

    public void LoadObjectBackToInitialValues()
    {

    }
} 
