/*
 * Pushes a rigidbody with a configurable force, as an impulse when the pulse event fires or every
 * physics step while a constant force is switched on by events. Start resolves the land and starts
 * a delayed setup that either removes this component, when the land's limit for its type is
 * reached, or caches sibling grab components and sets the flag that FixedUpdate waits for. Both
 * force paths first release any grabbed object, then pick a direction by space. The settings
 * round-trip through a '{'-separated string for saving and loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;


public class ForceonComponentCode : MonoBehaviour, IComponentCode
{
    /// <summary>
    /// 0 selects the pulse event, 1 the constant force that FixedUpdate applies.
    /// </summary>
    public int type;
    /// <summary>
    /// Direction mode: 0 uses d as given in world axes, 1 uses d in this object's local axes, 2
    /// uses d in the main camera's axes, 3 points at the player, 4 points at the object whose id is
    /// targetId.
    /// </summary>
    public int space;
    public float amount = 2f;
    public Vector3 d = new Vector3(0, 1, 0);
    public EventComponent pulseForceEvent;

    public EventComponent constantOnEvent;
    public EventComponent constantOffEvent;
    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    public LandCode landCode { get; set; }
    /// <summary>
    /// Set and cleared only by constantOnEvent and constantOffEvent in HandleEvent.
    /// </summary>
    public bool applyConstantForce;
    public string targetId = "";
    
    
    /// <summary>
    /// Cached by FetchGrabComponents and stays null until then, so
    /// CheckGrabComponentToReleaseBeforeForce does nothing during the first half second.
    /// </summary>
    private GrabComponentCode[] _grabComponentCodes;
    private bool grabComponentsFetched;

    public void Start()
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(gameObject);
        }

        StartCoroutine(FetchGrabComponents());
    }

    IEnumerator FetchGrabComponents()
    {
        // The half-second wait runs before the limit check and before grabComponentsFetched is
        // set, so no constant force is applied during it.
        yield return new WaitForSeconds(.5f);
        rb = GetComponent<Rigidbody>();
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType,GetComponent<BuilderCreatedModel>()))
        {
            var builderCreatedModel = GetComponent<BuilderCreatedModel>();
            if (builderCreatedModel.attachedComponents.Contains(this))
            {
                builderCreatedModel.attachedComponents.Remove(this);
            }

            // The component is taken out of attachedComponents before it is destroyed. yield break
            // skips the caching below.
            DestroyImmediate(this);
            yield break;
        }


        _grabComponentCodes = GetComponents<GrabComponentCode>();
        grabComponentsFetched = true;

    }

    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        // Assumes the source is a ForceonComponentCode. The events go through
        // HomeBuilder.DuplicateEventFromSource, while the plain values are assigned directly.
        var fCode = icomComponentCode as ForceonComponentCode;
        type = fCode.type;
        space = fCode.space;
        amount = fCode.amount;
        d = fCode.d;
        
        
        pulseForceEvent = HomeBuilder.DuplicateEventFromSource(fCode.pulseForceEvent);
        constantOnEvent = HomeBuilder.DuplicateEventFromSource(fCode.constantOnEvent);
        constantOffEvent = HomeBuilder.DuplicateEventFromSource(fCode.constantOffEvent);
        targetId = fCode.targetId;
    }

    private Rigidbody rb;

    private void FixedUpdate()
    {
        if (type != 1)
        {
            return;
        }

        // Stays false until the delayed setup finishes, and it is never set when that setup
        // destroys this component.
        if (!grabComponentsFetched)
        {
            return;
        }
        if (!applyConstantForce)
        {
            return;
        }

        if (InGamePermissionManager.Instance.IsBuildingOnLand)
        {
            return;
        }

        if (rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }

        // Grabbed objects are released on every physics step while the force is on, not just once.
        CheckGrabComponentToReleaseBeforeForce();

        if (space == 0)
        {
            rb.AddForce(d, ForceMode.Force);
        }

        else if (space == 1)
        {
            // Example: d (0,0,1) with amount 2 on an object turned 90 degrees about Y gives a
            // force of (2,0,0) in world space.
            var forceDirection = rb.transform.TransformDirection(d) * amount;
            rb.AddForce(forceDirection, ForceMode.Force);
        }

        else if (space == 2) //Facing
        {
            var forceDirection = Camera.main.transform.TransformDirection(d) * amount;
            rb.AddForce(forceDirection, ForceMode.Force);
        }

        else if (space == 3) //Moving to player
        {
            var forceDirection = (ReferenceManager.Instance.playerMovments.transform.position - transform.position)
                                 .normalized * amount;
            rb.AddForce(forceDirection, ForceMode.Force);
        }

        else if (space == 4)
        {
            // The target is looked up once and then cached, so later steps reuse it without
            // searching the land.
            if (parentObject == null)
            {
                parentObject = landCode.FindObjectInLandByObjectId(targetId);
            }

            if (parentObject == null)
            {
                // With no target found this step applies no force and exits.
                return;
            }

            var forceDirection = (parentObject.transform.position - transform.position)
                                 .normalized * amount;
            rb.AddForce(forceDirection, ForceMode.Force);
        }
    }

    private GameObject parentObject;

    /// <summary>
    /// Each of the three checks is independent, so one event that matches several settings triggers
    /// all of them in order: pulse, then on, then off.
    /// </summary>
    public void HandleEvent(EventComponent eventToRise)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (HomeBuilder.EventIsMatch(eventToRise, pulseForceEvent))
        {
            CheckGrabComponentToReleaseBeforeForce();
            
            
            // Fetched here on every pulse, because the pulse can arrive before the delayed setup
            // caches rb.
            rb = GetComponent<Rigidbody>();
            if (rb != null)
            {
                if (space == 0)
                {
                    rb.AddForce(d, ForceMode.Impulse);
                }

                else if (space == 1)
                {
                    var forceDirection = rb.transform.TransformDirection(d) * amount;
                    rb.AddForce(forceDirection, ForceMode.Impulse);
                }

                else if (space == 2) //Facing
                {
                    var forceDirection = Camera.main.transform.TransformDirection(d) * amount;
                    rb.AddForce(forceDirection, ForceMode.Impulse);
                }

                else if (space == 3) //Moving to player
                {
                    var forceDirection =
                        (ReferenceManager.Instance.playerMovments.transform.position - transform.position)
                        .normalized * amount;
                    rb.AddForce(forceDirection, ForceMode.Impulse);
                }

                else if (space == 4)
                {
                    if (parentObject == null)
                    {
                        parentObject = landCode.FindObjectInLandByObjectId(targetId);
                    }

                    // Unlike FixedUpdate, a missing target skips only the push and still lets the
                    // on/off checks below run.
                    if (parentObject != null)
                    {
                        var forceDirection = (parentObject.transform.position - transform.position)
                                             .normalized * amount;
                        rb.AddForce(forceDirection, ForceMode.Impulse);
                    }
                }
            }
        }

        if (HomeBuilder.EventIsMatch(eventToRise, constantOnEvent))
        {
            applyConstantForce = true;
        }

        if (HomeBuilder.EventIsMatch(eventToRise, constantOffEvent))
        {
            applyConstantForce = false;
        }
    }

    private void CheckGrabComponentToReleaseBeforeForce()
    {
        if (!gameObject.activeInHierarchy || _grabComponentCodes == null)
        {
            return;
        }
        
        for (int i = 0; i < _grabComponentCodes.Length; i++)
        {
            // Entries whose components have since been destroyed compare equal to null in Unity
            // and are skipped.
            if (_grabComponentCodes[i] == null)
            {
                continue;
            }

            if (_grabComponentCodes[i].objectIsGrabbed)
            {
                _grabComponentCodes[i].ReleaseObject();
            }
        }
    }

    public void OnPlayerEnterTheLand()
    {
    }

    public void OnDestroy()
    {
    }

    /// <summary>
    /// Always three entries in this fixed order, and any of them may be null.
    /// </summary>
    public List<EventComponent> MyEvents()
    {
        return new List<EventComponent>()
            { pulseForceEvent, constantOnEvent, constantOffEvent };
    }

    /// <summary>
    /// Every value, the last one included, is followed by '{'. Example: type 1, space 0, amount 2,
    /// d (0,1,0) produces "…{1{0{2{(0,1,0){" and then the three events and targetId. d is rounded
    /// to 3 decimals first, so saved directions can differ slightly from the live ones.
    /// </summary>
    public string ReturnValuesStringToSaveData()
    {
        string data = "";
        data += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, gameObject) + "{";
        data += type.ToString() + "{";
        data += space.ToString() + "{";

        data += amount.ToString(CultureInfo.InvariantCulture) + "{";
        var dir = HomeBuilder.RoundVector(d, 3);

        var x = dir.x.ToString(CultureInfo.InvariantCulture);
        var y = dir.y.ToString(CultureInfo.InvariantCulture);
        var z = dir.z.ToString(CultureInfo.InvariantCulture);
        data += "(" + x + "," + y + "," + z + "){";

        data += HomeBuilder.EventToString(pulseForceEvent) + "{";

        data += HomeBuilder.EventToString(constantOnEvent) + "{";

        data += HomeBuilder.EventToString(constantOffEvent) + "{";

        data += targetId + "{";

        return data;
    }

    public void LoadValuesFromStringData(string[] data)
    {
        // Reads indices 1 to 8 in the order that ReturnValuesStringToSaveData writes them, and
        // index 0 is not read here. The invariant culture matches the writer, so '.' is always the
        // decimal separator.
        type = int.Parse(data[1]);
        space = int.Parse(data[2]);
        amount = float.Parse(data[3], CultureInfo.InvariantCulture);
        d = HomeBuilder.ConvertStringToVector3(data[4]);
        pulseForceEvent = HomeBuilder.StringToEvent(data[5]);
        constantOnEvent = HomeBuilder.StringToEvent(data[6]);
        constantOffEvent = HomeBuilder.StringToEvent(data[7]);
        // When the data has no index 8, the exception is swallowed and targetId keeps its current
        // value.
        try
        {
            targetId = data[8];
        }
        catch (Exception)
        {
            //do nothing
        }
    }


    public void SetInitialValuesForObject()
    {
    }

    public void LoadObjectBackToInitialValues()
    {
    }
}
