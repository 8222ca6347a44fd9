/*
 * Changes how other players appear to the local player, and which camera it uses, when land events
 * match. Each of six event fields maps to one setter call with true or false. The collide and
 * visibility setters find every PlayerMovments object, including inactive ones, skip the local
 * player, and switch collision ignoring between objects on layer 31. The first-person setter swaps
 * the local player's follow and fps cameras. On destroy the collide and visibility settings are
 * switched back off, and the six events are saved as "{"-separated text.
 */
using System;
using System.Collections.Generic;
using StarterAssets;
using UnityEngine;

public class PlayerSettingsComponentCode : MonoBehaviour, IComponentCode
{
    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    public LandCode landCode { get; set; }
    
    public EventComponent eventToEnableCollide;
    public EventComponent eventToDisableCollide;
    public EventComponent eventToEnableVisibility;
    public EventComponent eventToDisableVisibility;
    
    public EventComponent eventToEnableFirstPerson;
    public EventComponent eventToDisableFirstPerson;

    public bool isFirstPerson;

    public void Start()
    {
        // We should set the land every where we need it because we don't know where the component will load first (LandCode will be null) 
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(gameObject);
        }

        // Over the land's limit, the component removes itself from the model's list and destroys
        // itself.
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel buil = GetComponent<BuilderCreatedModel>();
            if (buil.attachedComponents.Contains(this))
            {
                buil.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);
        }
        
    }

    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        PlayerSettingsComponentCode componentCode = icomComponentCode as PlayerSettingsComponentCode;

        eventToEnableCollide = HomeBuilder.DuplicateEventFromSource(componentCode.eventToEnableCollide);
        eventToDisableCollide = HomeBuilder.DuplicateEventFromSource(componentCode.eventToDisableCollide);
        eventToEnableVisibility = HomeBuilder.DuplicateEventFromSource(componentCode.eventToEnableVisibility);
        eventToDisableVisibility = HomeBuilder.DuplicateEventFromSource(componentCode.eventToDisableVisibility);
        
        eventToEnableFirstPerson = HomeBuilder.DuplicateEventFromSource(componentCode.eventToEnableFirstPerson);
        eventToDisableFirstPerson = HomeBuilder.DuplicateEventFromSource(componentCode.eventToDisableFirstPerson);
    }

    public void HandleEvent(EventComponent eventToRise)
    {
        // landCode is resolved here too because SetActiveColliders writes to it.
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(gameObject);
        }
        // The checks are independent, so one event can trigger several setters. When an event
        // matches both an enable and a disable event, the disable runs last and wins.
        if (HomeBuilder.EventIsMatch(eventToRise, eventToEnableCollide))
        {
            SetPlayersCollide(true);
        }
        
        if (HomeBuilder.EventIsMatch(eventToRise, eventToDisableCollide))
        {
            SetPlayersCollide(false);
        }
        if (HomeBuilder.EventIsMatch(eventToRise, eventToEnableVisibility))
        {
            SetPlayersVisibility(true);
        }
        
        if (HomeBuilder.EventIsMatch(eventToRise, eventToDisableVisibility))
        {
            SetPlayersVisibility(false);
        }
        
        if (HomeBuilder.EventIsMatch(eventToRise, eventToEnableFirstPerson))
        {
            SetCameraFirstPerson(true);
        }
        
        if (HomeBuilder.EventIsMatch(eventToRise, eventToDisableFirstPerson))
        {
            SetCameraFirstPerson(false);
        }
        
    }
    
    public List<EventComponent> MyEvents()
    {
        return new List<EventComponent>()
        {
            eventToEnableCollide,
            eventToDisableCollide,
            eventToEnableVisibility,
            eventToDisableVisibility,
            eventToEnableFirstPerson,
            eventToDisableFirstPerson
        };
    }
    
    public void OnPlayerEnterTheLand()
    {
        
    }

    public void OnDestroy()
    {
        // Destroying the component re-enables other players' colliders, shows them again and
        // clears layer 31 collision ignoring, whatever state the events left.
        SetPlayersCollide(false);
        SetPlayersVisibility(false);
    }

    public string ReturnValuesStringToSaveData()
    {
        // Each event is followed by "{". LoadValuesFromStringData reads them in the same order
        // from data[1] to data[6].
        return "" + HomeBuilder.ReturnStringTypeOfComponentInformationData(this,gameObject) + "{"
               + HomeBuilder.EventToString(eventToEnableCollide) + "{"
               + HomeBuilder.EventToString(eventToDisableCollide) + "{"
               + HomeBuilder.EventToString(eventToEnableVisibility) + "{"
               + HomeBuilder.EventToString(eventToDisableVisibility) + "{"
               + HomeBuilder.EventToString(eventToEnableFirstPerson) + "{"
               + HomeBuilder.EventToString(eventToDisableFirstPerson) + "{";
    }

    public void LoadValuesFromStringData(string[] data)
    {
        try
        {
            eventToEnableCollide = HomeBuilder.StringToEvent(data[1]);
            eventToDisableCollide = HomeBuilder.StringToEvent(data[2]);
            eventToEnableVisibility = HomeBuilder.StringToEvent(data[3]);
            eventToDisableVisibility = HomeBuilder.StringToEvent(data[4]);
            eventToEnableFirstPerson = HomeBuilder.StringToEvent(data[5]);
            eventToDisableFirstPerson = HomeBuilder.StringToEvent(data[6]);
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
            // The exception is written to the console and rethrown, so a data array with fewer
            // than seven entries still fails the load.
            throw;
        }
    }
    
    /// <summary>
    /// With isOn true, the colliders of every other player, including those on inactive children,
    /// are disabled and collisions between layer 31 objects are ignored. With false, both are
    /// restored.
    /// </summary>
    public void SetPlayersCollide(bool isOn)
    {
        PlayerMovments[] PlayerMovments = FindObjectsOfType<PlayerMovments>(true);
        if (isOn)
        {
            foreach (PlayerMovments item in PlayerMovments)
            {
                if(item == ReferenceManager.Instance.playerMovments) continue;
                SetActiveColliders(item.gameObject, false);
            }
            PlayerFeaturesManager.Instance.SetLayerIgnoreCollision(31,31,true);
        }
        else
        {
            foreach (PlayerMovments item in PlayerMovments)
            {
                if(item == ReferenceManager.Instance.playerMovments) continue;
                SetActiveColliders(item.gameObject, true);
            }
            PlayerFeaturesManager.Instance.SetLayerIgnoreCollision(31,31,false);
        }
    }
    private void SetActiveColliders(GameObject obj, bool isActive)
    {
        // The land flag is set once per other player found; when there are none it keeps its
        // previous value.
        landCode.enablePlayersColliders = isActive;
        Collider[] meshes = obj.GetComponentsInChildren<Collider>(true);
        foreach (Collider mesh in meshes)
        {
            mesh.enabled = isActive;
        }
    }
    /// <summary>
    /// With isOn true every other player's object is deactivated and layer 31 collisions are
    /// ignored; false reactivates them and stops ignoring. Both setters change this same layer
    /// setting, so a later call to either one overrides what the other set.
    /// </summary>
    public void SetPlayersVisibility(bool isOn)
    {
        PlayerMovments[] PlayerMovmentsList = FindObjectsOfType<PlayerMovments>(true);
        if (isOn)
        {
            foreach (PlayerMovments item in PlayerMovmentsList)
            {
                if(item == ReferenceManager.Instance.playerMovments) continue;
                item.gameObject.SetActive(false);
            }
            PlayerFeaturesManager.Instance.SetLayerIgnoreCollision(31,31,true);
        }  
        else
        {
            foreach (PlayerMovments item in PlayerMovmentsList)
            {
                if(item == ReferenceManager.Instance.playerMovments) continue;
                item.gameObject.SetActive(true);
            }
            PlayerFeaturesManager.Instance.SetLayerIgnoreCollision(31,31,false);

        }
    }

    /// <summary>
    /// Switches the local player's follow and fps cameras. The mode is recorded both in
    /// isFirstPerson and in the player's isFps.
    /// </summary>
    public void SetCameraFirstPerson(bool isOn)
    {
        if (isOn)
        {
            isFirstPerson = true;
            ReferenceManager.Instance.playerMovments.GetComponent<PlayerMovments>().followCamera.gameObject.SetActive(false);
            ReferenceManager.Instance.playerMovments.GetComponent<PlayerMovments>().fpsCamera.gameObject.SetActive(true);
            ReferenceManager.Instance.playerMovments.isFps = true;
        }
        else
        {
            
            isFirstPerson = false;
            ReferenceManager.Instance.playerMovments.GetComponent<PlayerMovments>().followCamera.gameObject.SetActive(true);
            ReferenceManager.Instance.playerMovments.GetComponent<PlayerMovments>().fpsCamera.gameObject.SetActive(false);
            ReferenceManager.Instance.playerMovments.isFps = false;
        }
    }
    public void SetInitialValuesForObject()
    {
    }

    public void LoadObjectBackToInitialValues()
    {
    }
}
