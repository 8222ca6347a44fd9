/*
 * Sets per-land limits for jump, run, skate and jetpack when matching builder events are raised.
 * The limits and their events are saved and restored as a delimited string. Start removes the
 * component if the land has already reached its limit for this component type. HandleEvent copies
 * the configured limit into the matching LandCode field, so the land keeps whichever value was
 * applied last.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using UnityEngine;
using Timer = System.Timers.Timer;

public class NftLimiterComponentCode : MonoBehaviour, IComponentCode
{
    public int jumpNftLimit = 0;
    public EventComponent jumpNftEvent;
    public int runNftLimit = 0;
    public EventComponent runNftEvent;
    public int skateNftLimit = 0;
    public EventComponent skateNftEvent;
    public int jetPackNftLimit = 0;
    public EventComponent jetPackNftEvent;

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

        // When the land already holds the allowed count of this type, the component leaves the
        // model's list and destroys itself at once.
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(this.ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel builderCreatedModel =GetComponent<BuilderCreatedModel>();
            if (builderCreatedModel.attachedComponents.Contains(this))
            {
                builderCreatedModel.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);
        }
    }
    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        // Events are assigned through DuplicateEventFromSource, and limits are copied directly. A
        // source of another type makes nbc null, so the first read throws.
        NftLimiterComponentCode nbc = icomComponentCode as NftLimiterComponentCode;

        this.jumpNftLimit = nbc.jumpNftLimit;
        this.jumpNftEvent = HomeBuilder.DuplicateEventFromSource(nbc.jumpNftEvent);
       
        this.runNftLimit = nbc.runNftLimit;
        this.runNftEvent = HomeBuilder.DuplicateEventFromSource(nbc.runNftEvent);
       
        this.skateNftLimit = nbc.skateNftLimit;
        this.skateNftEvent = HomeBuilder.DuplicateEventFromSource(nbc.skateNftEvent);
       
        this.jetPackNftLimit = nbc.jetPackNftLimit;
        this.jetPackNftEvent = HomeBuilder.DuplicateEventFromSource(nbc.jetPackNftEvent);
    }
    public void HandleEvent(EventComponent eventToRise)
    {
        // The land is looked up here as well, in case it was not set before this call.
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(gameObject);
        }

        // Each check is independent, so an event mapped to several slots applies all of their
        // limits in one call.
        if (HomeBuilder.EventIsMatch(eventToRise, jumpNftEvent))
        {
            landCode.jumpNftLimit = jumpNftLimit;
        }
        if (HomeBuilder.EventIsMatch(eventToRise, runNftEvent))
        {
            landCode.runNftLimit = runNftLimit;
        }
        if (HomeBuilder.EventIsMatch(eventToRise, skateNftEvent))
        {
            landCode.skateNftLimit = skateNftLimit;
        }
        if (HomeBuilder.EventIsMatch(eventToRise, jetPackNftEvent))
        {
            landCode.jetPackNftLimit = jetPackNftLimit;
        }
    }
    public void OnPlayerEnterTheLand()
    {
    }
    public void OnDestroy()
    {
    }

    public List<EventComponent> MyEvents()
    {
        // The list is returned in the order jump, run, skate, jetpack; unset events appear as null
        // entries.
        return new List<EventComponent> { jumpNftEvent, runNftEvent, skateNftEvent,jetPackNftEvent};
    }

    public string ReturnValuesStringToSaveData()
    {
        // For each of jump, run, skate and jetpack, the limit is written before its event, each
        // prefixed by '{', matching the indices LoadValuesFromStringData reads.
        return HomeBuilder.ReturnStringTypeOfComponentInformationData(this, gameObject)
            + "{" + jumpNftLimit
            + "{" + HomeBuilder.EventToString(jumpNftEvent)
            + "{" + runNftLimit
            + "{" + HomeBuilder.EventToString(runNftEvent)
            + "{" + skateNftLimit
            + "{" + HomeBuilder.EventToString(skateNftEvent)
            + "{" + jetPackNftLimit
            + "{" + HomeBuilder.EventToString(jetPackNftEvent) + "{";
    }

    public void LoadValuesFromStringData(string[] data)
    {
        // Indices 1 to 6 are required: a missing or non-numeric entry throws out of this method.
        jumpNftLimit = int.Parse(data[1]);
        jumpNftEvent = HomeBuilder.StringToEvent(data[2]);
        runNftLimit = int.Parse(data[3]);
        runNftEvent = HomeBuilder.StringToEvent(data[4]);
        skateNftLimit = int.Parse(data[5]);
        skateNftEvent = HomeBuilder.StringToEvent(data[6]);
        // The jetpack entries are optional. If data has fewer than nine entries or parsing fails,
        // the exception is swallowed and the old values stay; a limit that parsed stays set even
        // if the event read then fails.
        try
        {
            jetPackNftLimit = int.Parse(data[7]);
            jetPackNftEvent = HomeBuilder.StringToEvent(data[8]);
        }
        catch (Exception) { }
    }

    public void SetInitialValuesForObject()
    {
    }

    public void LoadObjectBackToInitialValues()
    {
    }
}
