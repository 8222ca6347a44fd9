/*
 * Removes its model from the land and destroys it when a matching event arrives. It stores one
 * EventComponent, HandleEvent compares incoming events against it, and DestroyGO unregisters the
 * model before a delayed destroy. On Start it removes itself once the land's limit for its type is
 * reached, and it saves and loads the event as one string part.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using RLD;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityEngine.Events;
using Mirror;
using Piglet;
using StarterAssets;
using TMPro;
using UnityEngine.Networking;

public class DestroyComponentCode : MonoBehaviour, IComponentCode
{
    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    public LandCode landCode { get; set; }
    public EventComponent singleEvent;
    public void Start()
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(this.gameObject);
        }
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            var model = this.GetComponent<BuilderCreatedModel>();
            if (model.attachedComponents.Contains(this))
            {
                model.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);
        }
    }

    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        // The source must be a DestroyComponentCode; its event is passed through
        // HomeBuilder.DuplicateEventFromSource.
        DestroyComponentCode dCC = icomComponentCode as DestroyComponentCode;
        singleEvent = HomeBuilder.DuplicateEventFromSource(dCC.singleEvent);
    }

    public void HandleEvent(EventComponent eventToRise)
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(this.gameObject);
        }
        // Only an event that HomeBuilder.EventIsMatch matches against singleEvent destroys the
        // object.
        if (HomeBuilder.EventIsMatch(eventToRise, this.singleEvent))
        {
            DestroyGO();
        }
    }
    public void OnPlayerEnterTheLand()
    {

    }
    public void OnDestroy()
    {

    }
    //RETURN ALL EVENTS ON THIS COMPONENT
    public List<EventComponent> MyEvents()
    {
        // The list holds the one stored event, which is null until one is set or loaded.
        return new List<EventComponent>() { this.singleEvent };
    }

    #region SAVING AND LOADING
    public string ReturnValuesStringToSaveData()
    {
        string str = ""; ;
        //component type
        str = str + HomeBuilder.ReturnStringTypeOfComponentInformationData(this,this.gameObject) + HomeBuilder.partSepratingChar;

        // Saved as the type part followed by the event string, each ending with the separator.
        // LoadValuesFromStringData reads the event back from index 1.
        str = str + HomeBuilder.EventToString(this.singleEvent) + HomeBuilder.partSepratingChar;
        return str;
    }

    public void LoadValuesFromStringData(string[] data)
    {
        singleEvent = HomeBuilder.StringToEvent(data[1]);
    }
    #endregion
    public void DestroyGO()
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(this.gameObject);
        }
        // The model is taken out of the land's BuildedObjects at once, while the GameObject itself
        // is destroyed half a second later.
        landCode.BuildedObjects.Remove(this.gameObject.GetComponent<BuilderCreatedModel>());
        Destroy(this.gameObject,0.5f);
    }

    public void SetInitialValuesForObject()
    {

    }

    public void LoadObjectBackToInitialValues()
    {

    }
}
