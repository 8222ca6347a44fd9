/*
 * When an incoming event matches singleEvent, assigns newTag through the object's
 * DefaultComponentCode and then calls SetTargets again on every look-at and follow component on
 * the land. Start finds the owning LandCode among the parents and removes this component when
 * HasReachedAllBiggerLimitComponentOnLand returns true for its type. Duplication copies the event
 * and the tag, and both are saved as '{'-separated text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TagChangerComponentCode : MonoBehaviour, IComponentCode
{

    public EventComponent singleEvent;

    public string newTag="";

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

    public  void Start()
    {
        if(landCode==null)
        {

            for (Transform t = transform.parent; t != null && landCode==null; t = t.parent)
            {
                landCode=t.GetComponent<LandCode>();
            }
        }

        // When the check returns true, the component leaves the model's attachedComponents before
        // DestroyImmediate, so that list does not keep a destroyed component.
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
        TagChangerComponentCode s =  icomComponentCode as TagChangerComponentCode;

        singleEvent=HomeBuilder.DuplicateEventFromSource(s.singleEvent);

        newTag=s.newTag;
    }

    public void HandleEvent(EventComponent eventToRise)
    {

        if(landCode==null)
        {

            for (Transform t = transform.parent; t != null && landCode==null; t = t.parent)
            {
                landCode=t.GetComponent<LandCode>();
            }
        }

        if(HomeBuilder.EventIsMatch(eventToRise,singleEvent))
        {
            ChangeTag();
        }
    }

    public void OnPlayerEnterTheLand()
    {
        //nothing
    }

    public void OnDestroy()
    {
     //nothing
    }

    public List<EventComponent> MyEvents()
    {
        return new List<EventComponent>(){singleEvent};
    }

    public string ReturnValuesStringToSaveData()
    {
        string returnString="";

        //return all information with '{' as delimitor
        // 1 will be the base information

        returnString+=HomeBuilder.ReturnStringTypeOfComponentInformationData(this,this.gameObject);
        returnString+="{";

        returnString+=HomeBuilder.EventToString(singleEvent);
        returnString+="{";

        // The tag is written as raw text after the event, making it the third part that is read
        // back as data[2]; a newTag of Player gives 'base{event{Player{'.
        returnString+=newTag;
        returnString+="{";

        return returnString;
    }

    public void LoadValuesFromStringData(string[] data)
    {
        singleEvent=HomeBuilder.StringToEvent(data[1]);
        newTag=data[2];
    }

    #endregion

    #region COMPONENT METHODS

    /// <summary>
    /// Resolves landCode itself because ChangeTag is public and may be called before HandleEvent or
    /// Start has set it.
    /// </summary>
    public void ChangeTag()
    {

        if(landCode==null)
        {

            for (Transform t = transform.parent; t != null && landCode==null; t = t.parent)
            {
                landCode=t.GetComponent<LandCode>();
            }
        }

        GetComponent<DefaultComponentCode>().tag=newTag;


        //reassign lookAt and follow components

        //look ats
        for (int i = 0; i < landCode.BuildedObjects.Count; i++)
        {
            if(landCode.BuildedObjects[i].GetComponent<LookAtComponentCode>())
            {

            landCode.BuildedObjects[i].GetComponent<LookAtComponentCode>().SetTargets();

             
            }
        }

        //follows
        for (int i = 0; i < landCode.BuildedObjects.Count; i++)
        {
            if(landCode.BuildedObjects[i].GetComponent<FollowComponentCode>())
            {

                landCode.BuildedObjects[i].GetComponent<FollowComponentCode>().SetTargets();

            }
        }
    }

    #endregion

    public void  SetInitialValuesForObject(){

    }
    public void  LoadObjectBackToInitialValues(){

    }


}
