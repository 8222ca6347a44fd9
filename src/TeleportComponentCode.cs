/*
 * When an incoming event matches startTeleport, asks PlayerFeaturesManager to move the player to
 * pos with rotation rot and passes onTeleportEnd along. Start finds the owning LandCode among the
 * parents and removes this component when HasReachedAllBiggerLimitComponentOnLand returns true for
 * its type. Duplication copies both events and both vectors, and all four are saved as
 * '{'-separated text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class TeleportComponentCode : MonoBehaviour, IComponentCode
{

    public EventComponent startTeleport;
    public EventComponent onTeleportEnd;

    public Vector3 pos;
    public Vector3 rot;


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

        // When the check returns true, the component is taken out of the model's
        // attachedComponents before DestroyImmediate.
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
        TeleportComponentCode s =  icomComponentCode as TeleportComponentCode;

        startTeleport=HomeBuilder.DuplicateEventFromSource(s.startTeleport);
        onTeleportEnd=HomeBuilder.DuplicateEventFromSource(s.onTeleportEnd);

        // Vector3 is a value type, so later edits to the source do not move the duplicate's
        // teleport point.
        pos=s.pos;
        rot=s.rot;
    }

    public void HandleEvent(EventComponent eventToRise)
    {
        // No LandCode is needed here; the target position and rotation are read from the stored
        // fields as they are when the event arrives.
        if(HomeBuilder.EventIsMatch(eventToRise,startTeleport))
        {

            PlayerFeaturesManager.Instance.TeleportToPosForLandGame(pos,rot,onTeleportEnd);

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
        return new List<EventComponent>(){startTeleport,onTeleportEnd};
    }

    public string ReturnValuesStringToSaveData()
    {
        string returnString="";

        //return all information with '{' as delimitor
        // 1 will be the base information

        //2 the startTeleport

        //3 the onTeleportEnd

        returnString+=HomeBuilder.ReturnStringTypeOfComponentInformationData(this,this.gameObject);
        returnString+="{";

        returnString+=HomeBuilder.EventToString(startTeleport);
        returnString+="{";
        returnString+=HomeBuilder.EventToString(onTeleportEnd);
        returnString+="{";

        // Vectors are rounded by HomeBuilder.RoundVector and written with the invariant culture,
        // so the decimal separator is always '.' and cannot clash with the ',' between components;
        // a rounded pos of (1.5, 0, -2) is written as "(1.5,0,-2){".
        Vector3 v=HomeBuilder.RoundVector(pos,3);

        string _x=v.x.ToString(CultureInfo.InvariantCulture);
        string _y=v.y.ToString(CultureInfo.InvariantCulture);
        string _z=v.z.ToString(CultureInfo.InvariantCulture);

        returnString+="("+_x+","+
        _y+","+
        _z+"){";

        Vector3 b=HomeBuilder.RoundVector(rot,3);

        string x=b.x.ToString(CultureInfo.InvariantCulture);
        string y=b.y.ToString(CultureInfo.InvariantCulture);
        string z=b.z.ToString(CultureInfo.InvariantCulture);

        returnString+="("+x+","+
        y+","+
        z+"){";
        return returnString;
    }

    /// <summary>
    /// Reads the layout that ReturnValuesStringToSaveData writes: data[0] is the base information,
    /// data[1] startTeleport, data[2] onTeleportEnd, data[3] pos and data[4] rot.
    /// </summary>
    public void LoadValuesFromStringData(string[] data)
    {
        startTeleport=HomeBuilder.StringToEvent(data[1]);
        onTeleportEnd=HomeBuilder.StringToEvent(data[2]);
        pos=HomeBuilder.ConvertStringToVector3(data[3]);
        rot=HomeBuilder.ConvertStringToVector3(data[4]);
    }

    #endregion

    #region COMPONENT METHODS

    #endregion

    public void  SetInitialValuesForObject(){

    }
    public void  LoadObjectBackToInitialValues(){

    }


}
