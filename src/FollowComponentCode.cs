/*
 * Moves its object toward a target, either the player's hip or the first built model on the same
 * land whose tag matches targetTag, until within distance. Start finds the land, removes itself
 * when the land's limit for this component type is reached, and resolves the target once via
 * SetTargets. Update steps along the direction with frozen axes zeroed, passes the transform to
 * the land-bound limiter, and queues startFollowEvent and reachedFollowEvent on the land as
 * movement begins and ends. Enable and disable events toggle isOn, and settings round-trip through
 * a "{"-separated string.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;


public class FollowComponentCode : MonoBehaviour, IComponentCode
{

    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public bool isOn = true;
    public ComponentType ComponentType { get; set; }
    //specific Propertiess
    public EventComponent eventToEnable;
    public EventComponent eventToDisable;
    public int targetValue = 0;// 0 Player,1 target Object
    /// <summary>
    /// Freezing zeroes an axis after normalising, so speed along the remaining axes drops; a target
    /// straight above with freezY true yields no motion.
    /// </summary>
    public bool freezX = false;
    public bool freezY = true;
    public bool freezZ = false;
    public float speed = 1;
    public float distance = 1.5f;
    public EventComponent startFollowEvent;
    public EventComponent reachedFollowEvent;
    public string targetTag = "";
    public Transform targetObject = null;
    /// <summary>
    /// Helper created in Update under child 1 of ReferenceManager's transform; it copies this
    /// object's position and yaw changes and is destroyed with this component.
    /// </summary>
    public GameObject followerobject;
    private float prevYAngle;
    private bool hasStartedMoving;
    private float timerMoving;
    public LandCode landCode { get; set; }
    public void Start()
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(this.gameObject);
        }

        // Over the land's limit, the component unregisters from its model and is destroyed at
        // once, so SetTargets and Update never run.
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel _model = GetComponent<BuilderCreatedModel>();
            if (_model.attachedComponents.Contains(this))
            {
                _model.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);
            return;
        }
        SetTargets();
    }

    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        FollowComponentCode myCode = (FollowComponentCode)icomComponentCode;
        isOn = myCode.isOn;
        eventToEnable = HomeBuilder.DuplicateEventFromSource(myCode.eventToEnable);
        eventToDisable = HomeBuilder.DuplicateEventFromSource(myCode.eventToDisable);
        targetValue = myCode.targetValue;
        freezX = myCode.freezX;
        freezY = myCode.freezY;
        freezZ = myCode.freezZ;
        speed = myCode.speed;
        distance = myCode.distance;
        startFollowEvent = HomeBuilder.DuplicateEventFromSource(myCode.startFollowEvent);
        reachedFollowEvent = HomeBuilder.DuplicateEventFromSource(myCode.reachedFollowEvent);
        // The target Transform is shared with the source, not re-resolved.
        targetObject = myCode.targetObject;
        targetTag = myCode.targetTag;
    }


    /// <summary>
    /// Target 0 takes the player's hip transform; target 1 scans landCode.BuildedObjects in order
    /// and takes the first whose DefaultComponentCode tag equals targetTag. With no match or any
    /// other targetValue, targetObject keeps its previous value.
    /// </summary>
    public void SetTargets()
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(this.gameObject);
        }

        if (targetValue == 0)//player
        {
            targetObject = ReferenceManager.Instance.playerMovments.hipTransform;
            return;
        }
        else if (targetValue == 1)//ObjWithComponent
        {

            for (int i = 0; i < landCode.BuildedObjects.Count; i++)
            {
                BuilderCreatedModel _model = landCode.BuildedObjects[i];
                if (_model.GetComponent<DefaultComponentCode>() != null)
                {
                    if (_model.GetComponent<DefaultComponentCode>().tag==targetTag)
                    {
                        targetObject = _model.transform;
                        return;
                    }
                }
            }
        }
    }


    void Update()
    {
        // While off, the follower helper is not updated either.
        if (!isOn)
        {
            return;
        }
        // Following only runs while the main player is inside this land, toward a target found.
        if (!landCode.mainPlayerEnteredLand || targetObject == null)
        {
            return;
        }
        // E.g. speed 1 at 50 frames per second moves 0.02 units a frame until within distance, 1.5
        // by default.
        if (Vector3.Distance(transform.position, targetObject.position) > distance)
        {
            Vector3 _vt = (targetObject.position - transform.position).normalized;

            if (freezX)
            {
                _vt.x = 0;
            }

            if (freezY)
            {
                _vt.y = 0;
            }

            if (freezZ)
            {
                _vt.z = 0;
            }
            transform.position += _vt * speed * Time.deltaTime;
            HomeBuilder.Instance.LimitModelBasedOnLandBound(landCode, transform, 1);


            // Moving time accumulates until it passes 0.25 s; it is not reset when the object
            // stops earlier, so short moves add up.
            if (!hasStartedMoving)
            {
                timerMoving += Time.deltaTime;
                if (timerMoving > 0.25f)
                {
                    timerMoving = 0;
                    hasStartedMoving = true;
                    landCode.AddNewEventToList(startFollowEvent);
                }
            }


        }
        else
        {
            // reachedFollowEvent fires only for an approach that already raised startFollowEvent.
            if (hasStartedMoving)
            {
                landCode.AddNewEventToList(reachedFollowEvent);
                hasStartedMoving = false;
            }
        }

        if (followerobject == null)
        {
            followerobject = new GameObject("Follower Object");
            followerobject.transform.parent = ReferenceManager.Instance.transform.GetChild(1);
        }
        followerobject.transform.position = transform.position;
        // Only the yaw change since last frame is added, so the helper's own pitch and roll stay
        // as they are.
        float _yChange = transform.eulerAngles.y - prevYAngle;
        followerobject.transform.eulerAngles += new Vector3(0, _yChange, 0);
        prevYAngle = transform.eulerAngles.y;
    }

    public void OnPlayerEnterTheLand()
    {
    }



    public void OnDestroy()
    {
        if (followerobject != null)
        {
            Destroy(followerobject);
        }
    }

    /// <summary>
    /// Both checks run, so an event matching both enable and disable leaves the component off.
    /// </summary>
    public void HandleEvent(EventComponent eventToRise)
    {

        if (HomeBuilder.EventIsMatch(eventToRise, eventToEnable))
        {
            isOn = true;
        }
        if (HomeBuilder.EventIsMatch(eventToRise, eventToDisable))
        {
            isOn = false;
        }
    }

    public List<EventComponent> MyEvents()
    {
        return (new List<EventComponent> { eventToEnable, eventToDisable, startFollowEvent, reachedFollowEvent });
    }



    /// <summary>
    /// Field order is the load contract: after the shared type prefix, LoadValuesFromStringData
    /// reads isOn from data[1] through targetTag at data[12]. Floats use invariant culture, so 1.5
    /// saves as "1.5" under any locale.
    /// </summary>
    public string ReturnValuesStringToSaveData()
    {
        string _addValues = "";
        _addValues += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, gameObject) + "{";
        _addValues += isOn + "{";
        _addValues += HomeBuilder.EventToString(eventToEnable) + "{";
        _addValues += HomeBuilder.EventToString(eventToDisable) + "{";
        _addValues += targetValue + "{";
        _addValues += freezX + "{";
        _addValues += freezY + "{";
        _addValues += freezZ + "{";
        _addValues += speed.ToString(System.Globalization.CultureInfo.InvariantCulture) + "{";
        _addValues += distance.ToString(System.Globalization.CultureInfo.InvariantCulture) + "{";
        _addValues += HomeBuilder.EventToString(startFollowEvent) + "{";
        _addValues += HomeBuilder.EventToString(reachedFollowEvent) + "{";
        _addValues += targetTag + "{";
        return _addValues;
    }

    /// <summary>
    /// A missing or malformed entry throws from indexing or Parse, leaving the fields before it
    /// already assigned.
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
        speed = float.Parse(data[8], System.Globalization.CultureInfo.InvariantCulture);
        distance = float.Parse(data[9], System.Globalization.CultureInfo.InvariantCulture);
        startFollowEvent = HomeBuilder.StringToEvent(data[10]);
        reachedFollowEvent = HomeBuilder.StringToEvent(data[11]);
        targetTag = data[12];
    }

    public void SetInitialValuesForObject()
    {
    }

    public void LoadObjectBackToInitialValues()
    {
    }
}
