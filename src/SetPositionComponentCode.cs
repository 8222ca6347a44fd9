/*
 * Moves this object onto a target object in the same land, plus an offset, whenever an event
 * matching its configured one is handled. Start first finds the owning LandCode among the
 * ancestors, then removes the component if the land's limit for its type is already reached. The
 * settings persist as a brace-delimited string, and LoadValuesFromStringData reads its fields back
 * by position.
 */
using System.Collections.Generic;
using UnityEngine;

public class SetPositionComponentCode : MonoBehaviour,IComponentCode
{
    public string customName {get; set; }
    public string orderName {get; set; }
    public string id {get; set; }
    public ComponentType ComponentType {get; set; }
    public LandCode landCode {
        get; set; }
    public EventComponent eventToSet;
    public Vector3 offset;
    public string targetId = "";
    private GameObject parentObject;
    
    public void Start()
    {
        if (landCode == null)
        {
            Transform transform1 = transform.parent;
            // The search stops at the nearest ancestor that carries a LandCode.
            while (transform1 !=null&& landCode == null)
            {
                landCode = transform1.GetComponent<LandCode>();
                transform1 = transform1.parent;
            }
        }

        // When the limit is reached, the component leaves the model's attachedComponents list
        // before being destroyed, so it is neither counted nor saved there.
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(this.ComponentType,GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel bcm = GetComponent<BuilderCreatedModel>();
            if (bcm.attachedComponents.Contains(this))
            {
                bcm.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);   
            
        }

    }

    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        SetPositionComponentCode spcc = icomComponentCode as SetPositionComponentCode; 
        this.eventToSet = HomeBuilder.DuplicateEventFromSource(spcc.eventToSet);
        this.offset = spcc.offset; 
        this.targetId = spcc.targetId; 
    }

    public void HandleEvent(EventComponent eventToRise)
    {
        if (HomeBuilder.EventIsMatch(eventToRise, eventToSet))
        {
            // A found target is cached; while it is still null, the lookup is retried on each
            // matching event.
            if(parentObject ==null)
            {
                parentObject = landCode.FindObjectInLandByObjectId(targetId);  
            }
            if (parentObject !=null)
            {
                Rigidbody rb = GetComponent<Rigidbody>();
                if (rb != null)
                {
                    // Clearing both velocities keeps physics from carrying the body away right
                    // after it is placed.
                    rb.velocity = Vector3.zero;
                    rb.angularVelocity = Vector3.zero;
                }

                transform.position = parentObject.transform.position + offset;
                // Rotation is reset to the model's initial rotation rather than taken from the
                // target.
                transform.eulerAngles = GetComponent<BuilderCreatedModel>().initialRotation; 
            }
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
        return new List<EventComponent> {eventToSet};
    }

    public string ReturnValuesStringToSaveData()
    {
        string returnString = "";
        // Fields are written as header, event, offset and targetId, each ending with '{'; this
        // order must match the indices read in LoadValuesFromStringData.
        returnString += HomeBuilder.ReturnStringTypeOfComponentInformationData(this,gameObject) + "{";
        returnString += HomeBuilder.EventToString(eventToSet)+"{";
        Vector3 offsetRounded = HomeBuilder.RoundVector(offset,3);
        // InvariantCulture keeps the decimal separator a period on every locale, so the vector
        // parses back the same way.
        string x = offsetRounded.x.ToString(System.Globalization.CultureInfo.InvariantCulture);
        string y = offsetRounded.y.ToString(System.Globalization.CultureInfo.InvariantCulture);
        string z = offsetRounded.z.ToString(System.Globalization.CultureInfo.InvariantCulture);
        returnString += "(" + x+ "," + y + "," +z+ "){";
        returnString +=targetId+"{";
        
        

        return returnString; 
        
    }

    public void LoadValuesFromStringData(string[] data)
    {
        // Index 0 holds the header, so the stored values start at index 1.
        eventToSet =   HomeBuilder.StringToEvent (data[1]) ;
        offset =  HomeBuilder.ConvertStringToVector3 (data[2])  ;
        targetId = data[3];

    }

    public void SetInitialValuesForObject()
    {
        
    }
    public void LoadObjectBackToInitialValues()
    {
        
    }
}
