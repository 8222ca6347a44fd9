/*
 * Moves its GameObject under another parent: either an object in the same land, looked up by a
 * stored id, or a part of the local player's rig, placed at a stored local offset and rotation.
 * HandleEvent matches incoming events against three stored events and calls SetParent,
 * RemoveParent or ToggleParent. RemoveParent puts the object back under the land's object root and
 * restores its initial scale. landCode is filled in lazily: Start walks up the hierarchy, and the
 * other entry points call LandCode.GetLandForComponents. Settings are saved as one string with a
 * "{" after each field, and LoadValuesFromStringData reads those fields back by fixed index, so
 * the two methods must list fields in the same order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Mirror;
using UnityEngine;

public class ParentComponentCode : MonoBehaviour, IComponentCode
{
    /// <summary>
    /// When true, ApplyDuplication calls SetParent right after copying settings, so a duplicate
    /// attaches straight away instead of waiting for an event.
    /// </summary>
    public bool autoParent;
    public EventComponent eventSetParent;
    public EventComponent eventRemoveParent;
    public EventComponent eventToggleParent;
    /// <summary>
    /// Model id of the target object in this land; it is used only when parentType is 0. If it is
    /// empty, SetParent returns without changing anything.
    /// </summary>
    public string parentId = "";



    /// <summary>
    /// 0 parents to the land object named by parentId. 1 parents to the player part chosen by
    /// playerParentType. For any other value SetParent runs its checks and then changes nothing.
    /// </summary>
    public int parentType = 0;
    /// <summary>
    /// 0 is the player movement object, 1 the head, 2 the right hand, 3 the left hand, 4 the right
    /// leg, 5 the left leg, 6 the spine and 7 the hip; any other value attaches nothing.
    /// </summary>
    public int playerParentType;
    /// <summary>
    /// Local position and Euler rotation applied right after parenting to a player part. They are
    /// written only when the parent actually changes, so editing them while already attached has no
    /// effect until the object is re-parented.
    /// </summary>
    public Vector3 playerParentOffset;
    public Vector3 playerParentEular;
    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }

    public ComponentType ComponentType { get; set; }

    public LandCode landCode { get; set; }

    /// <summary>
    /// If landCode is unset, walks up the parent chain and stops at the first transform that has a
    /// LandCode. If the land has reached its limit for this component type, the component takes
    /// itself out of the model's attached list and destroys itself.
    /// </summary>
    public void Start()
    {
        if (landCode == null)
        {
            Transform stepTransform = this.transform.parent;
            while (stepTransform != null && landCode == null)
            {
                landCode = stepTransform.GetComponent<LandCode>();
                stepTransform = stepTransform.parent;
            }
        }
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel builderModel = GetComponent<BuilderCreatedModel>();
            if (builderModel.attachedComponents.Contains(this))
            {
                builderModel.attachedComponents.Remove(this);
            }
            // DestroyImmediate removes the component in the same frame, so no later Start or event
            // handling runs on it.
            DestroyImmediate(this);
        }
    }


    /// <summary>
    /// Each early return leaves the parent as it was, so a call made before the conditions hold
    /// must be repeated later, through an event, auto-parenting or reopening the editor panel.
    /// Player parenting is skipped whenever a Builder instance exists or when the main player is
    /// not in this land. NPC and GLB models are skipped until their content has loaded.
    /// </summary>
    public void SetParent()
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(this.gameObject);
        }
        if (parentType != 0 && Builder.Instance != null)
        {
            return;
        }
        if (parentType != 0 && ReferenceManager.Instance.mainPlayerEnteredLand != landCode)
        {
            return;
        }
        NpcMeshComponentCode npc = GetComponent<NpcMeshComponentCode>();
        if (npc != null && !npc.myAvatarLoaded)
        {
            return;
        }
        GlbImporterComponentCode glb = GetComponent<GlbImporterComponentCode>();
        if (glb != null && !glb.isLoaded)
        {
            return;
        }
        if (glb != null)
        {
            GetComponent<MeshCollider>().convex = true;
        }
        if (parentType == 0)
        {
            if (string.IsNullOrEmpty(parentId))
            {
                return;
            }
            // If no object in the land has this id, nothing changes. Transform.SetParent keeps the
            // world pose here, so the object stays where it is and only starts following the new
            // parent.
            GameObject parentObject = landCode.FindObjectInLandByObjectId(parentId);
            if (parentObject != null && transform.parent != parentObject.transform)
            {
                transform.SetParent(parentObject.transform);
            }
        }
        else if (parentType == 1)
        {
            // The layer is set on every player-type call, even when the parent does not change;
            // RemoveParent later switches it to 19.
            gameObject.layer = 4;
            if (playerParentType == 0)
            {
                GameObject parentObject = (ReferenceManager.Instance.playerMovments).gameObject;
                if (parentObject != null && transform.parent != parentObject.transform)
                {
                    transform.SetParent(parentObject.transform);
                    // For player parts the local pose is overwritten. For example, an offset of
                    // (0, 0.2, 0.1) under the head places the object 0.2 above and 0.1 forward of
                    // the head's origin in the head's own space.
                    transform.localPosition = playerParentOffset;
                    transform.localEulerAngles = playerParentEular;
                }
            }
            else if (playerParentType == 1)
            {
                GameObject parentObject = (ReferenceManager.Instance.playerMovments.playerHead).gameObject;
                if (parentObject != null && transform.parent != parentObject.transform)
                {
                    transform.SetParent(parentObject.transform);
                    transform.localPosition = playerParentOffset;
                    transform.localEulerAngles = playerParentEular;
                }
            }
            else if (playerParentType == 2)
            {
                GameObject parentObject = (ReferenceManager.Instance.playerMovments.playerRightHand).gameObject;
                if (parentObject != null && transform.parent != parentObject.transform)
                {
                    transform.SetParent(parentObject.transform);
                    transform.localPosition = playerParentOffset;
                    transform.localEulerAngles = playerParentEular;
                }
            }
            else if (playerParentType == 3)
            {
                GameObject parentObject = (ReferenceManager.Instance.playerMovments.playerLeftHand).gameObject;
                if (parentObject != null && transform.parent != parentObject.transform)
                {
                    transform.SetParent(parentObject.transform);
                    transform.localPosition = playerParentOffset;
                    transform.localEulerAngles = playerParentEular;
                }
            }
            else if (playerParentType == 4)
            {
                GameObject parentObject = (ReferenceManager.Instance.playerMovments.playerRightLeg).gameObject;
                if (parentObject != null && transform.parent != parentObject.transform)
                {
                    transform.SetParent(parentObject.transform);
                    transform.localPosition = playerParentOffset;
                    transform.localEulerAngles = playerParentEular;
                }
            }
            else if (playerParentType == 5)
            {
                GameObject parentObject = (ReferenceManager.Instance.playerMovments.playerLeftLeg).gameObject;
                if (parentObject != null && transform.parent != parentObject.transform)
                {
                    transform.SetParent(parentObject.transform);
                    transform.localPosition = playerParentOffset;
                    transform.localEulerAngles = playerParentEular;
                }
            }
            else if (playerParentType == 6)
            {
                GameObject parentObject = (ReferenceManager.Instance.playerMovments.spineTransform).gameObject;
                if (parentObject != null && transform.parent != parentObject.transform)
                {
                    transform.SetParent(parentObject.transform);
                    transform.localPosition = playerParentOffset;
                    transform.localEulerAngles = playerParentEular;
                }
            }
            else if (playerParentType == 7)
            {
                GameObject parentObject = (ReferenceManager.Instance.playerMovments.hipTransform).gameObject;
                if (parentObject != null && transform.parent != parentObject.transform)
                {
                    transform.SetParent(parentObject.transform);
                    transform.localPosition = playerParentOffset;
                    transform.localEulerAngles = playerParentEular;
                }
            }
        }
    }

    /// <summary>
    /// Does nothing if the object is already under the land's object root. Otherwise it re-parents
    /// there, keeping the world position, then resets the local scale to the model's initialScale,
    /// because that scale may have been distorted under a scaled parent.
    /// </summary>
    public void RemoveParent()
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(this.gameObject);
        }
        if (transform.parent != landCode.landObjectsParent.transform)
        {
            
            transform.SetParent(landCode.landObjectsParent.transform);
            transform.localScale = GetComponent<BuilderCreatedModel>().initialScale;
            this.gameObject.layer = 19;
        }
    }


    /// <summary>
    /// If SetParent's checks return early, for example while an NPC avatar is still loading, the
    /// toggle leaves the object where it is, so two toggles in a row do not alternate.
    /// </summary>
    public void ToggleParent()
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(this.gameObject);
        }
        // Chooses between removing and setting by whether the current parent is the land's object
        // root, where RemoveParent puts the object.
        if (transform.parent != landCode.landObjectsParent.transform)
        {
            RemoveParent();
        }
        else
        {
            SetParent();
        }
    }
    /// <summary>
    /// The cast uses "as", so the source must be a ParentComponentCode. Events are duplicated
    /// rather than shared, while parentId is copied unchanged, so the copy attaches to the same
    /// target object.
    /// </summary>
    public void ApplyDuplication(IComponentCode icomComponentCode)
    {

        ParentComponentCode parentComponentCode = icomComponentCode as ParentComponentCode;
        parentId = parentComponentCode.parentId;
        autoParent = parentComponentCode.autoParent;
        eventSetParent = HomeBuilder.DuplicateEventFromSource(parentComponentCode.eventSetParent);
        eventRemoveParent = HomeBuilder.DuplicateEventFromSource(parentComponentCode.eventRemoveParent);
        eventToggleParent = HomeBuilder.DuplicateEventFromSource(parentComponentCode.eventToggleParent);
        parentType = parentComponentCode.parentType;
        playerParentType = parentComponentCode.playerParentType;
        playerParentOffset = parentComponentCode.playerParentOffset;
        playerParentEular = parentComponentCode.playerParentEular;
        // SetParent runs after parentType and the player fields are copied, so it uses the
        // source's values.
        if (autoParent)
        {
            SetParent();
        }


    }

    /// <summary>
    /// The three checks are independent. If one incoming event matches several slots, the actions
    /// run in the order set, remove, toggle; with the same event in both set and remove, the object
    /// ends up unparented.
    /// </summary>
    public void HandleEvent(EventComponent eventToRise)
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(this.gameObject);
        }
        if (HomeBuilder.EventIsMatch(eventToRise, eventSetParent))
        {
            SetParent();

        }
        if (HomeBuilder.EventIsMatch(eventToRise, eventRemoveParent))
        {
            RemoveParent();
        }
        if (HomeBuilder.EventIsMatch(eventToRise, eventToggleParent))
        {
            ToggleParent();
        }


    }

    public void OnPlayerEnterTheLand()
    {
    }




    public void OnDestroy()
    {

    }

    /// <summary>
    /// The order matches the set, remove, toggle slots.
    /// </summary>
    public List<EventComponent> MyEvents()
    {
        return new List<EventComponent>() { eventSetParent, eventRemoveParent,eventToggleParent };

    }

    /// <summary>
    /// Field positions after splitting on "{" are: 0 type info, 1 parentId, 2 autoParent, 3 to 5
    /// the set, remove and toggle events, 6 parentType, 7 playerParentType, 8 offset, 9 rotation.
    /// Vectors are written as "(x,y,z)" in invariant culture, so the decimal separator is a dot
    /// whatever the locale.
    /// </summary>
    public string ReturnValuesStringToSaveData()
    {
        var result = "";
        result += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, this.gameObject) + "{";
        result += parentId + "{";
        result += autoParent.ToString() + "{";
        result += HomeBuilder.EventToString(eventSetParent) + "{";
        result += HomeBuilder.EventToString(eventRemoveParent) + "{";
        result += HomeBuilder.EventToString(eventToggleParent) + "{";
        result += parentType.ToString() + "{";
        result += playerParentType.ToString() + "{";
        var playerParentOffsetrounded = HomeBuilder.RoundVector(playerParentOffset, 3);
        var playerParentOffsetX = playerParentOffsetrounded.x.ToString(CultureInfo.InvariantCulture);
        var playerParentOffsetY = playerParentOffsetrounded.y.ToString(CultureInfo.InvariantCulture);
        var playerParentOffsetZ = playerParentOffsetrounded.z.ToString(CultureInfo.InvariantCulture);
        result += "(" + playerParentOffsetX + "," + playerParentOffsetY + "," + playerParentOffsetZ + ")" + "{";
        var playerParentEularrounded = HomeBuilder.RoundVector(playerParentEular, 3);
        var playerParentEularX = playerParentEularrounded.x.ToString(CultureInfo.InvariantCulture);
        var playerParentEularY = playerParentEularrounded.y.ToString(CultureInfo.InvariantCulture);
        var playerParentEularZ = playerParentEularrounded.z.ToString(CultureInfo.InvariantCulture);
        result += "(" + playerParentEularX + "," + playerParentEularY + "," + playerParentEularZ + ")" + "{";
        return result;
    }

    /// <summary>
    /// Fields are assigned in index order and any exception is swallowed. For example, data with
    /// only six entries loads up to eventToggleParent, then data[6] throws, and parentType and the
    /// player fields keep their current values.
    /// </summary>
    public void LoadValuesFromStringData(string[] data)
    {
        try
        {
            parentId = data[1];
            autoParent = bool.Parse(data[2]);
            eventSetParent = HomeBuilder.StringToEvent(data[3]);
            eventRemoveParent = HomeBuilder.StringToEvent(data[4]);
            eventToggleParent = HomeBuilder.StringToEvent(data[5]);
            parentType = int.Parse(data[6]);
            playerParentType = int.Parse(data[7]);
            playerParentOffset = HomeBuilder.ConvertStringToVector3(data[8]);
            playerParentEular = HomeBuilder.ConvertStringToVector3(data[9]);
        }
        catch (Exception) { }
    }

    public void SetInitialValuesForObject()
    {

    }


    public void LoadObjectBackToInitialValues()
    {
    }
}
