using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using System.Linq;
using UnityEngine.Networking;
using UnityEngine;
using TMPro;
using Newtonsoft.Json;

/// <summary>
/// Shows or hides the object's MeshRenderers and switches the tag between "Untagged" and "Player"
/// to control whether the player can pass through.
/// </summary>
[System.Serializable]
public class VisibilityComponentCode : MonoBehaviour, IComponentCode
{

    //Data private memebers
    //Interface members
    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    public LandCode landCode { get; set; }
    //End data private members



    public EventComponent eventToEnable = null;     //Event for let this component to become active
    public EventComponent eventToDisable = null;    //Event for let this component to become inactive
    public EventComponent eventToToggle = null;     //Event for let this component to become inactive or active at this moment of the execution
    [HideInInspector]
    public bool isOn = true;  //State of activeness


    #region COMPONENT_METHODS

    //Start name chain called when this game object with its components are builded
    //This method will start for the special case scenarios. Like in this case for the animate component. That when the visibility component is over-passing the limit that the animator has
    public void Start()
    {
        if (landCode == null) //Search the landcode in parent its components in all its parents
        {
            // Walks upward and stops at the first ancestor that has a LandCode.
            for(Transform parent = transform.parent; parent != null && landCode == null; parent = parent.parent)
            {
                landCode = parent.GetComponent<LandCode>();
            }
        }
        // Before the component is destroyed, it is removed from the model's attachedComponents, so
        // that list never holds a destroyed reference. The return stops any further work in Start.
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel builderComponent = GetComponent<BuilderCreatedModel>();
            if (builderComponent.attachedComponents.Contains(this))
                builderComponent.attachedComponents.Remove(this);

            DestroyImmediate(this);
            return;
        }
    }

    //This method is called when one of this type of component is added in the map and we want to clone the components code of the original component to this. This method instantiate then this same functionality in this cloned component
    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        //Convert the interface component in the original component code type
        VisibilityComponentCode visibilityComponentCode = icomComponentCode as VisibilityComponentCode;
        
        //Set values of the original component in this new
        isOn = visibilityComponentCode.isOn;
        // Each event is copied rather than shared, so changing the clone's events leaves the
        // source unchanged.
        eventToEnable = HomeBuilder.DuplicateEventFromSource(visibilityComponentCode.eventToEnable);
        eventToDisable = HomeBuilder.DuplicateEventFromSource(visibilityComponentCode.eventToDisable);
        eventToToggle = HomeBuilder.DuplicateEventFromSource(visibilityComponentCode.eventToToggle);
        
        //Set as the same state (activeness)
        if (isOn)
            SetOn();
        else
            SetOff();
    }

    //Method that represent the action if this component recibe a event
    public void HandleEvent(EventComponent eventToRise)
    {
        //Consult if is this component's event
        if (HomeBuilder.EventIsMatch(eventToRise, eventToToggle))
        {
            //Change the state
            isOn = !isOn;

            //Set the new state made
            if (isOn)
                SetOn();
            else
                SetOff();
        }
        // The checks run in the order toggle, enable, disable. If one event matches several of
        // them, the later check wins. For example, matching both toggle and disable always ends
        // off.
        if (HomeBuilder.EventIsMatch(eventToRise, eventToEnable))
        {
            //Change the state
            isOn = true;
            SetOn();
        }
        if (HomeBuilder.EventIsMatch(eventToRise, eventToDisable))
        {
            //Change the state
            isOn = false;
            SetOff();
        }

    }
    #endregion END_COMPONENT_METHODS

    #region AUXILIAR_METHODS

    //Set visible all 3d content of this gameobject
    private void SetOn()
    {
        //Change its tag to untagged to let the player walk through his 3d content
        gameObject.tag = "Untagged";

        //Set enable all the meshrenderer in this object
        GetComponent<MeshRenderer>().enabled = true;

        //Get all childs with meshrender
        List<Transform> childs = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            // Children with a DefaultComponentCode are skipped along with all their descendants,
            // so their visibility stays under their own control.
            if (!transform.GetChild(i).GetComponent<DefaultComponentCode>())
                childs.Add(transform.GetChild(i));
        }

        //Get all meshrenderer component in the subchild
        List<MeshRenderer> mesh_renders = new List<MeshRenderer>();
        for (int i = 0; i < childs.Count; i++)
        {
            mesh_renders.AddRange(childs[i].GetComponentsInChildren<MeshRenderer>());
        }

        //Enable the meshrenderer
        for(int i = 0; i < mesh_renders.Count; i++)
        {
            mesh_renders[i].enabled = true;
        }

    }

    //Set invisible all 3d content of this gameobject
    private void SetOff()
    {
        //Change its tag to player to let the player not walk through his 3d content
        gameObject.tag = "Player";

        //Set disable all the meshrenderer in this object
        GetComponent<MeshRenderer>().enabled = false;

        //Get all childs with meshrender
        List<Transform> childs = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            // The same exclusion as in SetOn, so that turning the object off and on again touches
            // the same set of renderers.
            if (!transform.GetChild(i).GetComponent<DefaultComponentCode>())
                childs.Add(transform.GetChild(i));
        }

        //Get all meshrenderer component in the subchild
        List<MeshRenderer> mesh_renders = new List<MeshRenderer>();
        for (int i = 0; i < childs.Count; i++)
        {
            mesh_renders.AddRange(childs[i].GetComponentsInChildren<MeshRenderer>());
        }

        //Disable the meshrenderer
        for (int i = 0; i < mesh_renders.Count; i++)
        {
            // Text, 3D characters and light beams are never hidden, so a hidden object still shows
            // its labels and beams. The parent is always present here because every renderer sits
            // under a child of this object.
            if(!mesh_renders[i].GetComponent<TextMeshPro>() && !mesh_renders[i].transform.parent.GetComponent<Chars3D>() && !mesh_renders[i].transform.parent.GetComponent<VLB.VolumetricLightBeam>())
                mesh_renders[i].enabled = false;
        }
    }

    #endregion END_AUXILIAR_METHODS

    #region UNIMPLEMENTED_METHODS
    //Methods that are part of the interface to implement

    //Method that is called when a player enter a land. This method will apply how this component behave in this case
    public void OnPlayerEnterTheLand()
    {

    }

    //Unity method called when this game object is destroyed
    public void OnDestroy()
    {

    }

    //Method that return all events that use this component
    public List<EventComponent> MyEvents()
    {
        // Entries are null for events that were never assigned.
        return new List<EventComponent> { eventToEnable, eventToDisable, eventToToggle };
    }

    //Method that return al the data of this monobehaviour in a string format to save them
    public string ReturnValuesStringToSaveData()
    {
        //Type + isOn + eventToEnable + eventToDisable + eventToToggle
        string data = "";

        //Type
        data += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, gameObject) + '{';

        //isOn
        data += isOn.ToString() + '{';
        //Event to enable
        data += HomeBuilder.EventToString(eventToEnable) + '{';
        //Event to disable
        data += HomeBuilder.EventToString(eventToDisable) + '{';
        //Event to toggle
        data += HomeBuilder.EventToString(eventToToggle) + '{';


        // Every field ends with '{', including the last. In order they are type, isOn, enable,
        // disable and toggle, which match indexes 0 to 4 in LoadValuesFromStringData.
        return data;
    }

    //Method that recieve all the data of this component in a string list and convert them back to its original state
    public void LoadValuesFromStringData(string[] data)
    {
        //Set if is on
        isOn = bool.Parse(data[1]);

        //Set event to enable
        eventToEnable = HomeBuilder.StringToEvent(data[2]);

        //Set event to disable
        eventToDisable = HomeBuilder.StringToEvent(data[3]);

        // Saved data with only four fields has no toggle event, so eventToToggle keeps its current
        // value.
        if (data.Length > 4)
        {
            //Set event to toggle
            eventToToggle = HomeBuilder.StringToEvent(data[4]);
        }

        // The state is applied directly here instead of calling SetOn or SetOff. This object must
        // carry a MeshRenderer.
        GetComponent<MeshRenderer>().enabled = isOn;

        if (isOn)
        {
            //Change its tag to untagged to let the player walk through his 3d content
            gameObject.tag = "Untagged";
        }
        else
        {
            //Change its tag to player to let the player not walk through his 3d content
            gameObject.tag = "Player";
        }

        MeshRenderer[] meshs = GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < meshs.Length; i++)
        {
            // When on, every renderer is enabled. When off, text, 3D characters and light beams
            // are left as they are. Unlike SetOn and SetOff, this pass covers the whole hierarchy,
            // including this object's own renderer and children that carry a DefaultComponentCode.
            if (isOn || (!meshs[i].GetComponent<TextMeshPro>() && !meshs[i].transform.parent.GetComponent<Chars3D>() && !meshs[i].transform.parent.GetComponent<VLB.VolumetricLightBeam>()))
                meshs[i].enabled = isOn;
        }
    }

    //Set as initial values of the variables of the object
    public void SetInitialValuesForObject()
    {

    }

    //Load as initial values of the variables of the object
    public void LoadObjectBackToInitialValues()
    {

    }
    #endregion
}
