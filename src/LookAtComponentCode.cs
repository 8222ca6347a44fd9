/*
 * A builder component that keeps its object turned toward a target: either the player's hip or the
 * first built object on the land with a given tag. Start checks the land's component limit and
 * removes the component if the limit is reached; otherwise it resolves the target. Update rotates
 * only while the component is on and the main player is on the land, and it retries the lookup
 * while there is no target. Events switch it on and off, and its settings are saved to and loaded
 * from a '{'-separated string.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using System.Globalization;

public class LookAtComponentCode : MonoBehaviour, IComponentCode
{
    public bool isOn = true;
    public EventComponent eventToEnable;
    public EventComponent eventToDisable;

    public int targetValue;// 0 : player , 1: specific tag

    public bool freezX=true;
    public bool freezY;
    public bool freezZ;

    public string targetTag = "";

    public float speed=10f;
    private Transform target;

    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    public LandCode landCode { get; set; }

    public void Start()
    {
        // Fills in the land when it was not assigned before Start, because both the limit check
        // and the tag lookup read it.
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(gameObject);
        }
        //check if its reached to maximum attached components
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(this.ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            // Over the limit, the component takes itself out of the model's attached list and is
            // destroyed at once, so SetTargets never runs.
            BuilderCreatedModel tempCreated = GetComponent<BuilderCreatedModel>();
            if (tempCreated.attachedComponents.Contains(this))
            {
                tempCreated.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);
            return;
        }
        SetTargets();
    }
    /// <summary>
    /// Copies every setting from a component of the same type. The events go through
    /// HomeBuilder.DuplicateEventFromSource, and the target is not copied, so it is looked up
    /// again.
    /// </summary>
    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        LookAtComponentCode icomp = icomComponentCode as LookAtComponentCode;
        isOn = icomp.isOn;
        eventToEnable = HomeBuilder.DuplicateEventFromSource(icomp.eventToEnable);
        eventToDisable = HomeBuilder.DuplicateEventFromSource(icomp.eventToDisable);
        targetValue = icomp.targetValue;
        freezX = icomp.freezX;
        freezY = icomp.freezY;
        freezZ = icomp.freezZ;
        speed = icomp.speed;
        targetTag = icomp.targetTag;
    }
    /// <summary>
    /// Mode 0 takes the player's hip. Mode 1 scans the land's built objects in order and takes the
    /// first whose DefaultComponentCode sits on an object tagged targetTag. Any other mode, an
    /// empty tag or no match leaves target as it was.
    /// </summary>
    public void SetTargets()
    {
        //----------------for the players
        if (targetValue==0)
        {
            target = ReferenceManager.Instance.playerMovments.hipTransform;
            return;
        }
        //----------targets with tag
        if (targetValue==1  && !string.IsNullOrEmpty(targetTag))
        {
            foreach(var model in landCode.BuildedObjects)
            {
                var code = model.GetComponent<DefaultComponentCode>();
                if(code !=null && code.tag == targetTag)
                {
                    target = model.transform;
                    return;
                }
            }
        }
    }

    private void Update()
    {
        // Nothing turns while the component is off or before the main player has entered the land.
        if (!( isOn && landCode.mainPlayerEnteredLand))
        {
            return;
        }
        // With no target, the lookup is retried every frame and that frame does no rotation.
        if(target==null)
        {
            SetTargets();
            return;
        }
        var targetRotation = Quaternion.LookRotation(target.transform.position - transform.position);
        // Example: a desired rotation with Euler angles (30, 45, 0) becomes (0, 45, 0) under
        // freezX, so the object turns only around the vertical axis.
        if (freezX)
        {
            targetRotation.eulerAngles = new Vector3(0, targetRotation.eulerAngles.y, targetRotation.eulerAngles.z);
        }
        if (freezY)
        {
            targetRotation.eulerAngles = new Vector3(targetRotation.eulerAngles.x, 0, targetRotation.eulerAngles.z);
        }
        if (freezZ)
        {
            targetRotation.eulerAngles = new Vector3(targetRotation.eulerAngles.x,targetRotation.eulerAngles.y, 0);
        }
        // Smoothly rotate towards the target point.
        float angle = Quaternion.Angle(transform.rotation, targetRotation);
        float maxAngularSpeed = 150f; 
        // The second term caps turning at about 150 degrees per second: with angle 90 and
        // deltaTime 0.02 it gives 3/90 = 0.033, while speed 10 gives 0.2, so the smaller 0.033 is
        // used. When angle is 0 the division is skipped and the speed term is used.
        float rotationSpeed = angle > 0f ? Mathf.Min(speed * Time.deltaTime, maxAngularSpeed * Time.deltaTime / angle) : speed * Time.deltaTime;
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, rotationSpeed);
    }
  
    /// <summary>
    /// If one raised event matches both the enable and disable events, the component ends up off,
    /// because the disable check runs second.
    /// </summary>
    public void HandleEvent(EventComponent eventToRise)
    {
        // if enable recieved from input slot
        if (HomeBuilder.EventIsMatch(eventToRise, eventToEnable))
        {
            isOn = true;
        }
        //if condition event has recived
        if (HomeBuilder.EventIsMatch(eventToRise, eventToDisable))
        {
            isOn = false;
        }
    }
    public List<EventComponent> MyEvents()
    {
        return new List<EventComponent>() {  eventToEnable ,eventToDisable  };
    }

    public void OnPlayerEnterTheLand()
    {

    }
    public void OnDestroy()
    {
     
    }

    /// <summary>
    /// After the type information it writes isOn, the enable event, the disable event, the target
    /// mode, the three freeze flags, speed and tag, each followed by '{'. Speed uses the invariant
    /// culture, so 2.5 is written as 2.5 in any locale.
    /// </summary>
    public string ReturnValuesStringToSaveData()
    {
        string tempString = "";
        tempString += HomeBuilder.ReturnStringTypeOfComponentInformationData(this,gameObject) + "{";
        tempString += isOn.ToString() + "{";

        tempString += HomeBuilder.EventToString(eventToEnable) + "{";
        tempString += HomeBuilder.EventToString(eventToDisable) + "{";
        tempString += targetValue.ToString() + "{";
        tempString += freezX.ToString() + "{";
        tempString += freezY.ToString() + "{";
        tempString += freezZ.ToString() + "{";
        tempString += speed.ToString(CultureInfo.InvariantCulture) + "{";
        tempString += targetTag + "{";

        return tempString;
    }
    /// <summary>
    /// Reads the values back in the same order, with data[0] holding the type information. Indices
    /// 1 to 9 must be present, and a malformed number or bool makes Parse throw.
    /// </summary>
    public void LoadValuesFromStringData(string[] data)
    {
        isOn = bool.Parse(data[1]);

        eventToEnable = HomeBuilder.StringToEvent(data[2]);
        eventToDisable = HomeBuilder.StringToEvent(data[3]);
        targetValue = int.Parse(data[4]);
        freezX = bool.Parse(data[5]);
        freezY = bool.Parse(data[6]);
        freezZ = bool.Parse(data[7]);
        speed = float.Parse(data[8],CultureInfo.InvariantCulture);
        targetTag = data[9];
    }

    public void SetInitialValuesForObject()
    {

    }
    public void LoadObjectBackToInitialValues()
    {

    }
}
