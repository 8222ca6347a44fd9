/*
 * Turns a placed object into a trigger volume. It clones its own GameObject as a child and strips
 * the clone down to a bare kinematic box or sphere trigger that carries a
 * TriggerComponentColliderCode, then sizes that trigger from the box or radius multipliers. Enter
 * and exit callbacks from the clone come back through SenOnTriggerEnterEvent and
 * SenOnTriggerExitEvent. Those queue the configured events on the owning LandCode once the main
 * player is on the land. Incoming land events go to HandleEvent, which can switch the trigger on,
 * off or over and rebuilds the clone each time.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class TriggerComponentCode : MonoBehaviour, IComponentCode
{
    public EventComponent eventToEnable;
    public EventComponent eventToDisable;
    public EventComponent eventToToggle;

    public EventComponent triggerEnterEvent;
    public EventComponent triggerExitEvent;

    public GameObject colliderObject;

    public bool isOn = true;
    public int colliderType = 0;
    public float radius = 1f;
    public float boxSizeX = 1;
    public float boxSizeY = 1;
    public float boxSizeZ = 1;
    public int targetType = 0;
    public bool canInteractWithPlayer;
    /// <summary>
    /// Tags compared with the Unity tag of objects touching the trigger when targetType is 1;
    /// filled by loading, duplication or the inspector UI.
    /// </summary>
    public List<string> tagsList = new List<string>();

    /// <summary>
    /// Scratch reference for the clone being built in UpdateColliderObject; colliderObject takes it
    /// over at the end.
    /// </summary>
    private GameObject newColliderObject;
    #region MAIN COMPONENT RELATED THINGS

    // EVERY CONFIGURABLE OBJECT MUST HAVE THIS TO GENERATE TOGGLES TO RELATED COMPONENT OR NOT
    #region OWN COMPONENT CODE
    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    #endregion

    #endregion

    #region OWN CODES
    /// <summary>
    /// Found lazily by walking up the parents when not assigned; Start and both trigger senders
    /// repeat the same search.
    /// </summary>
    public LandCode landCode { get; set; }
    #endregion

    public void Start()
    {
        // The search starts at the parent, so a LandCode on this object itself is not found, and
        // it stops at the first ancestor that has one.
        if (landCode == null)
        {
            Transform whoIsCurrentlyParent = transform.parent;
            while (whoIsCurrentlyParent != null && landCode == null)
            {
                landCode = whoIsCurrentlyParent.GetComponent<LandCode>();
                whoIsCurrentlyParent = whoIsCurrentlyParent.parent;
            }
        }

        // When LandCode reports the limit reached for this component type, the component drops
        // itself from the model's attached list and destroys itself at once, before any collider
        // is built.
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel bm = GetComponent<BuilderCreatedModel>();
            if (bm.attachedComponents.Contains(this))
            {
                bm.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);
            return;
        }

        // Builds the trigger clone first, then enables its collider to match isOn.
        UpdateColliderObject();
        SetCanInteractWithPlayer(isOn);
    }
    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        // Treats the source as a TriggerComponentCode; events are duplicated through HomeBuilder
        // rather than shared, while scalar settings are copied directly.
        TriggerComponentCode ctccCode = icomComponentCode as TriggerComponentCode;
        isOn = ctccCode.isOn;
        eventToEnable = HomeBuilder.DuplicateEventFromSource(ctccCode.eventToEnable);
        eventToDisable = HomeBuilder.DuplicateEventFromSource(ctccCode.eventToDisable);
        eventToToggle = HomeBuilder.DuplicateEventFromSource(ctccCode.eventToToggle);
        triggerEnterEvent = HomeBuilder.DuplicateEventFromSource(ctccCode.triggerEnterEvent);
        triggerExitEvent = HomeBuilder.DuplicateEventFromSource(ctccCode.triggerExitEvent);
        colliderType = ctccCode.colliderType;
        radius = ctccCode.radius;
        boxSizeX = ctccCode.boxSizeX;
        boxSizeY = ctccCode.boxSizeY;
        boxSizeZ = ctccCode.boxSizeZ;
        targetType = ctccCode.targetType;
        this.canInteractWithPlayer = ctccCode.canInteractWithPlayer;
        // Source tags are appended, so tags already on this instance are kept.
        for (int i = 0; i < ctccCode.tagsList.Count; i++)
        {
            tagsList.Add(ctccCode.tagsList[i]);
        }
    }
    public void SetCanInteractWithPlayer(bool _set)
    {
        this.canInteractWithPlayer = _set;
        // With no collider object yet only the flag is stored; UpdateColliderRadius applies it
        // when the collider is built.
        if (colliderObject && colliderObject.GetComponent<Collider>())
        {
            colliderObject.GetComponent<Collider>().enabled = _set;
        }
    }
    public void UpdateColliderObject()
    {
        // Switched off: the existing clone is destroyed at end of frame and nothing new is built.
        if (!isOn)
        {
            if (colliderObject)
            {
                Destroy(colliderObject);
            }
            return;
        }

        if (colliderObject)
        {
            // The old clone is removed immediately because it is a child of this object and would
            // otherwise be copied by the Instantiate below.
            DestroyImmediate(colliderObject);
        }

        // Clones this whole object, components and children included, as a child of itself;
        // everything the trigger does not need is stripped afterwards.
        newColliderObject = Instantiate(gameObject, transform);

        List<Transform> childsList = new List<Transform>();
        // Cloned children carrying DefaultComponentCode are listed first, then queued for
        // destruction at end of frame.
        for (int i = 0; i < newColliderObject.transform.childCount; i++)
        {
            if (newColliderObject.transform.GetChild(i).GetComponent<DefaultComponentCode>() != null)
            {
                childsList.Add(newColliderObject.transform.GetChild(i));
            }
        }

        for (int i = 0; i < childsList.Count; i++)
        {
            Destroy(childsList[i].gameObject);
        }
        // The clone's copied box and mesh colliders are removed, so only the shape picked next
        // remains.
        List<BoxCollider> boxColliders = newColliderObject.GetComponents<BoxCollider>().ToList();
        List<MeshCollider> meshColliders = newColliderObject.GetComponents<MeshCollider>().ToList();
        for (int i = 0; i < boxColliders.Count; i++)
        {
            DestroyImmediate(boxColliders[i]);
        }

        for (int i = 0; i < meshColliders.Count; i++)
        {
            DestroyImmediate(meshColliders[i]);
        }

        // 0 adds a box and 1 a sphere; other values add no collider. Unity fits the new collider
        // to the clone's mesh bounds while the MeshFilter is still present, and
        // UpdateColliderRadius later scales that fitted size.
        if (colliderType == 0)
        {
            newColliderObject.AddComponent<BoxCollider>();
        }
        else if (colliderType == 1)
        {
            newColliderObject.AddComponent<SphereCollider>();
        }

        // Reset to identity so the clone inherits this object's world scale and rotation, then
        // placed at the pivot position from DefaultComponentCode.
        newColliderObject.transform.localScale = Vector3.one;
        newColliderObject.transform.localEulerAngles = Vector3.zero;
        newColliderObject.transform.position = GetComponent<DefaultComponentCode>().ReturnCurrentPivotPosition(false, true);

        if (newColliderObject.GetComponent<MeshRenderer>())
        {
            DestroyImmediate(newColliderObject.GetComponent<MeshRenderer>());
        }

        if (newColliderObject.GetComponent<MeshFilter>())
        {
            DestroyImmediate(newColliderObject.GetComponent<MeshFilter>());
        }

        // Removes every script copied with the clone, including the cloned TriggerComponentCode,
        // before the collider script is added.
        List<MonoBehaviour> mbs = newColliderObject.GetComponents<MonoBehaviour>().ToList();
        for (int i = 0; i < mbs.Count; i++)
        {
            if (mbs[i] != null)
            {
                DestroyImmediate(mbs[i]);
            }
        }

        // The only script left on the clone; it reports trigger contacts back to this instance.
        newColliderObject.AddComponent<TriggerComponentColliderCode>().tcc = this;

        if (newColliderObject.transform.childCount > 0)
        {
            // The i--, i++ pair leaves i at 0, so each pass destroys the first remaining child
            // until DestroyImmediate has emptied the clone.
            for (int i = 0; i < newColliderObject.transform.childCount; i--, i++)
            {
                DestroyImmediate(newColliderObject.transform.GetChild(i).gameObject);
            }
        }

        Rigidbody rigColl = newColliderObject.GetComponent<Rigidbody>();
        if (rigColl == null)
        {
            // A kinematic Rigidbody lets the trigger receive contact callbacks without being moved
            // by physics.
            rigColl = newColliderObject.AddComponent<Rigidbody>();
        }
        rigColl.isKinematic = true;
        newColliderObject.layer = 22;

        colliderObject = newColliderObject;

        // Must run after colliderObject is assigned, since it reads the collider through that
        // field.
        UpdateColliderRadius();
    }
    /// <summary>
    /// Multiplies the auto-fitted size instead of setting absolute sizes: a fitted box of (2, 1, 2)
    /// with boxSizeX 1.5 becomes (3, 1, 2), and a fitted sphere radius of 0.5 with radius 3 becomes
    /// 1.5.
    /// </summary>
    private void UpdateColliderRadius()
    {
        if (colliderType == 0)
        {
            BoxCollider createdCollider = colliderObject.GetComponent<BoxCollider>();
            Vector3 newSize = createdCollider.size;
            newSize.x *= boxSizeX;
            newSize.y *= boxSizeY;
            newSize.z *= boxSizeZ;
            createdCollider.size = newSize;
            // Centers are zeroed so the volume sits on the clone's pivot-placed origin.
            createdCollider.center = Vector3.zero;
        }
        else if (colliderType == 1)
        {
            SphereCollider createdCollider = colliderObject.GetComponent<SphereCollider>();
            createdCollider.radius = createdCollider.radius * radius;
            createdCollider.center = Vector3.zero;
        }

        // Marked as a trigger on every call, and enabled only while canInteractWithPlayer holds.
        Collider xComp = colliderObject.GetComponent<Collider>();
        xComp.isTrigger = true;
        xComp.enabled = canInteractWithPlayer;
    }

    /// <summary>
    /// Only enables the collider; isOn and the clone are left unchanged.
    /// </summary>
    public void OnPlayerEnterTheLand()
    {
        if (colliderObject)
        {
            SetCanInteractWithPlayer(true);
        }
    }
    public void OnDestroy()
    {
        // Removing the component also removes its clone.
        if (colliderObject != null)
        {
            Destroy(colliderObject);
        }
    }
    /// <summary>
    /// The three checks run in order and are not exclusive: an event matching both the toggle and
    /// disable events flips isOn, then forces it false, rebuilding the clone after each. The final
    /// call syncs the collider with isOn either way.
    /// </summary>
    public void HandleEvent(EventComponent eventToRise)
    {
        if (HomeBuilder.EventIsMatch(eventToRise, eventToToggle))
        {
            isOn = !isOn;
            UpdateColliderObject();
        }

        if (HomeBuilder.EventIsMatch(eventToRise, eventToEnable))
        {
            isOn = true;
            UpdateColliderObject();
        }

        if (HomeBuilder.EventIsMatch(eventToRise, eventToDisable))
        {
            isOn = false;
            UpdateColliderObject();
        }

        SetCanInteractWithPlayer(isOn);

    }

    /// <summary>
    /// Queues triggerEnterEvent on the land only when the main player has entered the land and the
    /// trigger is interactive; the land check applies to tag targets too.
    /// </summary>
    public void SenOnTriggerEnterEvent(Collider impactedCollider)
    {
        if (landCode == null)
        {
            Transform whoIsCurrentlyParent = transform.parent;
            while (whoIsCurrentlyParent != null && landCode == null)
            {
                landCode = whoIsCurrentlyParent.GetComponent<LandCode>();
                whoIsCurrentlyParent = whoIsCurrentlyParent.parent;
            }
        }
        if (!landCode.mainPlayerEnteredLand) { return; }
        if (!canInteractWithPlayer) { return; }
        landCode.AddNewEventToList(triggerEnterEvent);
    }
    /// <summary>
    /// Same gates as the enter sender, queuing triggerExitEvent instead.
    /// </summary>
    public void SenOnTriggerExitEvent(Collider impactedCollider)
    {
        if (landCode == null)
        {
            Transform whoIsCurrentlyParent = transform.parent;
            while (whoIsCurrentlyParent != null && landCode == null)
            {
                landCode = whoIsCurrentlyParent.GetComponent<LandCode>();
                whoIsCurrentlyParent = whoIsCurrentlyParent.parent;
            }
        }
        if (!landCode.mainPlayerEnteredLand) { return; }
        if (!canInteractWithPlayer) { return; }
        landCode.AddNewEventToList(triggerExitEvent);
    }
    /// <summary>
    /// Fixed order: enable, disable, toggle, enter, exit.
    /// </summary>
    public List<EventComponent> MyEvents()
    {
        return new List<EventComponent> { eventToEnable, eventToDisable, eventToToggle, triggerEnterEvent, triggerExitEvent };
    }
    #region SAVE LOAD RELATED THINGS

    /// <summary>
    /// Fields are written in the order LoadValuesFromStringData reads them by index, each ended by
    /// '{', with eventToToggle after targetType. Floats use the invariant culture, so 1.5 is always
    /// written as 1.5. Each tag is followed by '[': tags a and b give a[b[ and then the closing
    /// '{'.
    /// </summary>
    public string ReturnValuesStringToSaveData()
    {
        string savingData = "";

        savingData += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, gameObject) + "{";

        savingData += isOn + "{";
        savingData += HomeBuilder.EventToString(eventToEnable) + "{";
        savingData += HomeBuilder.EventToString(eventToDisable) + "{";
        savingData += HomeBuilder.EventToString(triggerEnterEvent) + "{";
        savingData += HomeBuilder.EventToString(triggerExitEvent) + "{";
        savingData += colliderType + "{";
        savingData += radius.ToString(CultureInfo.InvariantCulture) + "{";
        savingData += boxSizeX.ToString(CultureInfo.InvariantCulture) + "{";
        savingData += boxSizeY.ToString(CultureInfo.InvariantCulture) + "{";
        savingData += boxSizeZ.ToString(CultureInfo.InvariantCulture) + "{";
        savingData += targetType + "{";
        savingData += HomeBuilder.EventToString(eventToToggle) + "{";
        for (int i = 0; i < tagsList.Count; i++)
        {
            savingData += tagsList[i] + "[";
        }
        savingData += "{";

        return savingData;
    }
    public void LoadValuesFromStringData(string[] data)
    {
        isOn = bool.Parse(data[1]);
        eventToEnable = HomeBuilder.StringToEvent(data[2]);
        eventToDisable = HomeBuilder.StringToEvent(data[3]);
        triggerEnterEvent = HomeBuilder.StringToEvent(data[4]);
        triggerExitEvent = HomeBuilder.StringToEvent(data[5]);
        colliderType = int.Parse(data[6]);
        radius = float.Parse(data[7], CultureInfo.InvariantCulture);
        boxSizeX = float.Parse(data[8], CultureInfo.InvariantCulture);
        boxSizeY = float.Parse(data[9], CultureInfo.InvariantCulture);
        boxSizeZ = float.Parse(data[10], CultureInfo.InvariantCulture);
        targetType = int.Parse(data[11]);
        // Shorter arrays leave eventToToggle and the tags as they are.
        if (data.Length > 12)
        {
            eventToToggle = HomeBuilder.StringToEvent(data[12]);
        }
        if (data.Length > 13)
        {
            // The trailing '[' leaves an empty last piece, which is skipped, as are single spaces;
            // tags are appended to the existing list.
            string[] tags = data[13].Split('[');
            for (int i = 0; i < tags.Length; i++)
            {
                if (tags[i] != "" && tags[i] != " ")
                {
                    tagsList.Add(tags[i]);
                }
            }
        }

        // Rebuilds the clone from the loaded settings, then syncs the collider with isOn.
        UpdateColliderObject();
        SetCanInteractWithPlayer(isOn);
    }
    #endregion
    #region WheterWater or not
    public void SetInitialValuesForObject()
    {

    }
    public void LoadObjectBackToInitialValues()
    {
    }

    #endregion
}
