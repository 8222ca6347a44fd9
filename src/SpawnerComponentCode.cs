/*
 * When an incoming event matches eventToSpawn, clones the GameObject it sits on into the land's
 * object container and then passes onSpawnEvent to the land. Start finds the owning LandCode by
 * walking up the parent chain. It removes this component again when
 * HasReachedAllBiggerLimitComponentOnLand returns true for its ComponentType. Duplication copies
 * the two events, and they are saved and loaded as '{'-separated text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpawnerComponentCode : MonoBehaviour, IComponentCode
{

    public EventComponent eventToSpawn;
    public EventComponent onSpawnEvent;

    public string customName
    {
        get;set;
    }

    public string orderName
    {
        get;set;
    }

    public string id
    {
        get;set;
    }

    public ComponentType ComponentType
    {
        get;set;
    }

    public LandCode landCode
    {
        get;set;
    }
    #region INTERFACE

    /// <summary>
    /// Runs once the component is live. When the land check returns true, the component first
    /// leaves the model's attachedComponents list and is then destroyed with DestroyImmediate, so
    /// that list is not left holding a destroyed entry.
    /// </summary>
    public  void Start()
    {
        if(landCode==null)
        {

            for (Transform t = transform.parent; t != null && landCode==null; t = t.parent)
            {
                landCode=t.GetComponent<LandCode>();
            }
        }

        if(landCode.HasReachedAllBiggerLimitComponentOnLand(this.ComponentType,this.GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel model = this.GetComponent<BuilderCreatedModel>();
            if(model.attachedComponents.Contains(this))
            {
                model.attachedComponents.Remove(this);
            }
            GameObject.DestroyImmediate(this);
        }
    }

    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        SpawnerComponentCode s =  icomComponentCode as SpawnerComponentCode;

        eventToSpawn=HomeBuilder.DuplicateEventFromSource(s.eventToSpawn);
        onSpawnEvent=HomeBuilder.DuplicateEventFromSource(s.onSpawnEvent);
    }

    public void HandleEvent(EventComponent eventToRise)
    {

        // Repeats Start's parent walk so landCode is set even if an event arrives before Start has
        // run; SpawnGo needs it for the parent container and the object list.
        if(landCode==null)
        {

            for (Transform t = transform.parent; t != null && landCode==null; t = t.parent)
            {
                landCode=t.GetComponent<LandCode>();
            }
        }

        if(HomeBuilder.EventIsMatch(eventToRise,eventToSpawn))
        {
            //spawn once
            SpawnGo();
        }
    }

    public void OnPlayerEnterTheLand()
    {
        //nothing
    }

    public void OnDestroy()
    {

    }

    public List<EventComponent> MyEvents()
    {
        return new List<EventComponent>(){eventToSpawn,onSpawnEvent};
    }

    public string ReturnValuesStringToSaveData()
    {
        string returnString="";

        //return all information with '{' as delimitor
        // 1 will be the base information

        //2 the eventToSpawn

        //3 the onSpawnEvent

        returnString+=HomeBuilder.ReturnStringTypeOfComponentInformationData(this,this.gameObject);
        // Each part is followed by '{', so the saved text ends with a delimiter; for example base
        // information B with events E1 and E2 gives 'B{E1{E2{'.
        returnString+="{";

        returnString+=HomeBuilder.EventToString(eventToSpawn);
        returnString+="{";
        returnString+=HomeBuilder.EventToString(onSpawnEvent);
        returnString+="{";

        return returnString;
    }

    /// <summary>
    /// Reads the parts in the order ReturnValuesStringToSaveData writes them: index 0 is the base
    /// information, 1 is eventToSpawn and 2 is onSpawnEvent.
    /// </summary>
    public void LoadValuesFromStringData(string[] data)
    {
        eventToSpawn=HomeBuilder.StringToEvent(data[1]);
        onSpawnEvent=HomeBuilder.StringToEvent(data[2]);
    }

    #endregion

    #region COMPONENT METHODS

    public void SpawnGo()
    {
        GameObject a = GameObject.Instantiate(gameObject);

        // The clone carries its own copy of this spawner; removing it keeps the spawned object
        // from reacting to eventToSpawn and spawning again. Destroy takes effect at the end of the
        // frame.
        if(a.GetComponent<SpawnerComponentCode>())
        {
            Destroy(a.GetComponent<SpawnerComponentCode>());

        }

        a.transform.SetParent(landCode.landObjectsParent.transform);

        a.transform.position=gameObject.transform.position;

        if(a.GetComponent<MeshRenderer>())
        {
            a.GetComponent<MeshRenderer>().enabled=true;
        }

        a.SetActive(true);

        // Registration comes before onSpawnEvent is queued, so the spawned object is already in
        // BuildedObjects when AddNewEventToList is called.
        landCode.BuildedObjects.Add(a.GetComponent<BuilderCreatedModel>());

        landCode.AddNewEventToList(onSpawnEvent);

    }

    #endregion

    public void  SetInitialValuesForObject(){

    }
    public void  LoadObjectBackToInitialValues(){

    }


}
