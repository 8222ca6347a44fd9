/*
 * A builder component that switches the shared HUD object on or off when a raised event matches
 * one of its two bindings. It also saves, loads and duplicates those bindings. Start destroys the
 * component when the land's limit for this component type is reached. HandleEvent finds the land
 * if needed, then checks the raised event against both bindings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HudControllerComponentCode : MonoBehaviour, IComponentCode
{
    public EventComponent eventToEnable;
    public EventComponent eventToDisable;
    public string customName
    {
        get;
        set;
    }

    public string orderName
    {
        get;
        set;
    }

    public string id
    {
        get;
        set;
    }

    public ComponentType ComponentType
    {
        get;
        set;
    }

    public LandCode landCode
    {
        get;
        set;
    }

    public void Start()
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(this.gameObject);
        }
        // Over the limit, the component is removed from the model's attachedComponents before
        // DestroyImmediate, so the model keeps no reference to a destroyed component.
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(this.ComponentType,this.GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel relatedModel = this.GetComponent<BuilderCreatedModel>();
            if (relatedModel.attachedComponents.Contains(this))
            {
                relatedModel.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);
        }
    }

    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        // The source must be a HudControllerComponentCode; otherwise the cast gives null and the
        // next line throws.
        HudControllerComponentCode sourceToCopy = icomComponentCode as HudControllerComponentCode;
        eventToEnable = HomeBuilder.DuplicateEventFromSource(sourceToCopy.eventToEnable);
        eventToDisable = HomeBuilder.DuplicateEventFromSource(sourceToCopy.eventToDisable);
    }

    public void HandleEvent(EventComponent eventToRise)
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(this.gameObject);
        }

        // The two checks are independent: an event matching both bindings turns the HUD on and
        // then off, so it ends off.
        if (HomeBuilder.EventIsMatch(eventToRise, eventToEnable))
        {
            SetHUDActivation(true);
        }

        if (HomeBuilder.EventIsMatch(eventToRise, eventToDisable))
        {
            SetHUDActivation(false);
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
        return new List<EventComponent>
        {
            eventToEnable,
            eventToDisable
        };
    }

    /// <summary>
    /// The format is type information, enable event and disable event, each followed by "{".
    /// Loading expects the split pieces with the type at index 0 and the events at 1 and 2.
    /// </summary>
    public string ReturnValuesStringToSaveData()
    {
        string toReturn = "";
        toReturn += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, this.gameObject) + "{";

        toReturn += HomeBuilder.EventToString(eventToEnable) + "{";
        toReturn += HomeBuilder.EventToString(eventToDisable) + "{";


        return toReturn;
    }

    public void LoadValuesFromStringData(string[] data)
    {
        //0 is the type
        try
        {
            eventToEnable = HomeBuilder.StringToEvent(data[1]);
            eventToDisable = HomeBuilder.StringToEvent(data[2]);
        }
        catch (Exception e)
        {
            // The exception is written to the console and rethrown, so the loader still sees the
            // failure.
            Console.WriteLine(e);
            throw;
        }
    }

    private void SetHUDActivation(bool isOn)
    {
        // On mobile platforms the HUD is never toggled.
        if (Application.isMobilePlatform) return;
        ReferenceManager.Instance.hudObject.SetActive(isOn);
    }

    public void SetInitialValuesForObject()
    {

    }

    public void LoadObjectBackToInitialValues()
    {

    }
}
