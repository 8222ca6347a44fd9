using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lets the local player pick the object up: on the grab event it is held in front of the player
/// (parented to the player, physics paused), on the release event it is dropped back where it is.
/// </summary>
public class GrabComponentCode : MonoBehaviour, IComponentCode
{
    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    public LandCode landCode { get; set; }

    public EventComponent grab;
    public EventComponent release;

    /// <summary>
    /// Where the held object sits, in the player's local space: in front of the chest.
    /// </summary>
    public Vector3 holdOffset = new Vector3(0f, 1f, 1f);

    [HideInInspector]
    public bool objectIsGrabbed;

    private Transform parentBeforeGrab;
    private int layerBeforeGrab;
    private bool hadKinematicBody;

    public void Start()
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(gameObject);
        }
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel builderComponent = GetComponent<BuilderCreatedModel>();
            if (builderComponent.attachedComponents.Contains(this))
            {
                builderComponent.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);
        }
    }

    /// <summary>
    /// A held object is dropped as soon as the player is no longer on its land, so it is never
    /// carried away from the land it belongs to.
    /// </summary>
    private void Update()
    {
        if (!objectIsGrabbed)
        {
            return;
        }
        if (ReferenceManager.Instance == null || ReferenceManager.Instance.playerMovments == null
            || ReferenceManager.Instance.mainPlayerEnteredLand != landCode)
        {
            ReleaseObject();
        }
    }

    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        GrabComponentCode source = icomComponentCode as GrabComponentCode;
        grab = HomeBuilder.DuplicateEventFromSource(source.grab);
        release = HomeBuilder.DuplicateEventFromSource(source.release);
        holdOffset = source.holdOffset;
    }

    /// <summary>
    /// Release is checked after grab, so an event bound to both leaves the object dropped.
    /// </summary>
    public void HandleEvent(EventComponent eventToRise)
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(gameObject);
        }
        if (HomeBuilder.EventIsMatch(eventToRise, grab))
        {
            GrabObject();
        }
        if (HomeBuilder.EventIsMatch(eventToRise, release))
        {
            ReleaseObject();
        }
    }

    /// <summary>
    /// Only the local player standing on this land can grab, and only an active object; a second
    /// grab while held does nothing.
    /// </summary>
    private void GrabObject()
    {
        if (objectIsGrabbed || !gameObject.activeInHierarchy)
        {
            return;
        }
        if (ReferenceManager.Instance == null || ReferenceManager.Instance.playerMovments == null)
        {
            return;
        }
        if (ReferenceManager.Instance.mainPlayerEnteredLand != landCode)
        {
            return;
        }

        Transform player = ReferenceManager.Instance.playerMovments.transform;
        parentBeforeGrab = transform.parent;
        layerBeforeGrab = gameObject.layer;

        Rigidbody body = GetComponent<Rigidbody>();
        if (body != null)
        {
            // The body is made kinematic while held so gravity and forces do not pull it out of
            // the player's hands.
            hadKinematicBody = body.isKinematic;
            body.velocity = Vector3.zero;
            body.angularVelocity = Vector3.zero;
            body.isKinematic = true;
        }

        // Layer 4 is the layer used for objects attached to the player (see ParentComponentCode).
        gameObject.layer = 4;
        transform.SetParent(player, true);
        transform.localPosition = holdOffset;
        objectIsGrabbed = true;
    }

    /// <summary>
    /// Drops the object where it is now, back under the parent it had before the grab (or the
    /// land's object root), with its physics restored.
    /// </summary>
    public void ReleaseObject()
    {
        if (!objectIsGrabbed)
        {
            return;
        }
        objectIsGrabbed = false;

        Transform parent = parentBeforeGrab;
        if (parent == null && landCode != null && landCode.landObjectsParent != null)
        {
            parent = landCode.landObjectsParent.transform;
        }
        transform.SetParent(parent, true);
        gameObject.layer = layerBeforeGrab;

        Rigidbody body = GetComponent<Rigidbody>();
        if (body != null)
        {
            body.isKinematic = hadKinematicBody;
            body.velocity = Vector3.zero;
        }
    }

    public void OnPlayerEnterTheLand()
    {
    }

    /// <summary>
    /// Removing the component while the object is held drops it, so it does not stay on the player.
    /// </summary>
    public void OnDestroy()
    {
        ReleaseObject();
    }

    public List<EventComponent> MyEvents()
    {
        return new List<EventComponent> { grab, release };
    }

    /// <summary>
    /// Index 0 is the type data, then 1 grab and 2 release, each ended by '{'; the order must match
    /// LoadValuesFromStringData.
    /// </summary>
    public string ReturnValuesStringToSaveData()
    {
        string data = "";
        data += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, gameObject) + HomeBuilder.partSepratingChar;
        data += HomeBuilder.EventToString(grab) + HomeBuilder.partSepratingChar;
        data += HomeBuilder.EventToString(release) + HomeBuilder.partSepratingChar;
        return data;
    }

    public void LoadValuesFromStringData(string[] data)
    {
        grab = HomeBuilder.StringToEvent(data[1]);
        release = HomeBuilder.StringToEvent(data[2]);
    }

    public void SetInitialValuesForObject()
    {
    }

    public void LoadObjectBackToInitialValues()
    {
    }
}
