/*
 * Edits a collision component and applies its on/off flag to colliders in the scene. When the
 * config part opens, the component's stored values fill the panel's fields. The same colliders are
 * then set to match the stored flag. Later edits write the toggle and the three event fields back
 * into the component and switch the colliders again. The configOpenChecked flag is cleared while
 * the panel fills its own fields, so change callbacks during that time are ignored. Deleting and
 * duplicating are handed to the PropertiesCode singleton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class CollisionComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    [field: SerializeField]
    public TMP_InputField nameFiled { get;  set; }
    public TogglePartComponent enableToggle;
    public TMP_InputField eventToEnableFiled;
    public TMP_InputField eventToDisableFiled;
    public TMP_InputField eventToToggleFiled;
    /// <summary>
    /// False while OnComponentConfigPartOpen is filling the fields, and true once it has finished;
    /// OnComponentValueChange does nothing while it is false.
    /// </summary>
    private bool configOpenChecked = false;

    [field: SerializeField]
    public  IComponentCode relatedCodeComponent { get;  set; }
    [field: SerializeField]
    public  ComponentType ComponentType { get;  set; }
    [field: SerializeField]
    public bool IsOpen { get; set; }
    [field: SerializeField]
    public  GameObject configPartObject { get; set; }
    [field: SerializeField]
    public ComponentArrow arrowController { get; set; }


    #region Basic Functions
    /// <summary>
    /// Writes the panel back into the component: first the on flag and the colliders, then the
    /// three events.
    /// </summary>
    public void OnComponentValueChange()
    {
        if (!configOpenChecked)
        {
            return;
        }
        // The cast is outside the try, so a related component of another type throws out of this
        // method instead of being logged.
        CollisionComponentCode collisionComponentCode = (CollisionComponentCode)relatedCodeComponent;
        try
        {
            collisionComponentCode.isOn = enableToggle.isOn;

            // Colliders are switched on the object the builder is currently editing.
            GameObject selectedEditObject =Builder.Instance.currentEditingObject;


            // GetComponent returns only the first MeshCollider on the root object, so any further
            // ones on the root itself are left as they are.
            if (selectedEditObject.GetComponent<MeshCollider>())
            {
                selectedEditObject.GetComponent<MeshCollider>().enabled = collisionComponentCode.isOn;

            }

            // Only direct children are checked, and a child holding DefaultComponentCode is
            // skipped together with its whole subtree. For example, with children A (without it)
            // and B (with it), colliders on A and its descendants are switched and those under B
            // are not.
            List<Transform> attachedComponentObjects = new List<Transform>();
            for(int i=0; i < selectedEditObject.transform.childCount; i++)
            {
                if (!selectedEditObject.transform.GetChild(i).GetComponent<DefaultComponentCode>())
                {
                    attachedComponentObjects.Add(selectedEditObject.transform.GetChild(i));
                }
            }

            List<MeshCollider> meshCollidersReference = new List<MeshCollider>();
            for(int i=0; i<attachedComponentObjects.Count; i++)
            {
                // GetComponentsInChildren without the includeInactive flag includes the child
                // itself but leaves out colliders on inactive objects.
                meshCollidersReference.AddRange(attachedComponentObjects[i].GetComponentsInChildren<MeshCollider>());
            }

            for (int k = 0; k < meshCollidersReference.Count; k++)
            {
                meshCollidersReference[k].enabled = collisionComponentCode.isOn;
            }




            // BoxColliders go through the same two steps as the MeshColliders: first the root's
            // own collider, then those under the kept children.
            if (selectedEditObject.GetComponent<BoxCollider>())
            {
                selectedEditObject.GetComponent<BoxCollider>().enabled = collisionComponentCode.isOn;

            }

        
            List<BoxCollider> boxCollidersReference = new List<BoxCollider>();
            for (int i = 0; i < attachedComponentObjects.Count; i++)
            {
                boxCollidersReference.AddRange(attachedComponentObjects[i].GetComponentsInChildren<BoxCollider>());
            }

            for (int k = 0; k < boxCollidersReference.Count; k++)
            {
                boxCollidersReference[k].enabled = collisionComponentCode.isOn;
            }












            // These run last inside the try. If an earlier step throws, for example when no object
            // is being edited, the events keep their old values and the exception is only logged.
            collisionComponentCode.eventToEnable = HomeBuilder.InputFieldToEvent(eventToEnableFiled);
            collisionComponentCode.eventToDisable = HomeBuilder.InputFieldToEvent(eventToDisableFiled);
            collisionComponentCode.eventToToggle = HomeBuilder.InputFieldToEvent(eventToToggleFiled);
        }
        catch (Exception ex)
        {

            Debug.Log(ex);
        }


    }

    /// <summary>
    /// Fills the panel from the component and reapplies the stored flag to the colliders, with
    /// configOpenChecked held false until the end. A null event leaves its field's earlier text in
    /// place.
    /// </summary>
    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;

        CollisionComponentCode collisionComponentCode = (CollisionComponentCode)relatedCodeComponent;

        if (collisionComponentCode.eventToEnable != null)
        {
            eventToEnableFiled.text = collisionComponentCode.eventToEnable.id;
        }

        if (collisionComponentCode.eventToDisable != null)
        {
            eventToDisableFiled.text = collisionComponentCode.eventToDisable.id;
        }
        if (collisionComponentCode.eventToToggle != null)
        {
            eventToToggleFiled.text = collisionComponentCode.eventToToggle.id;
        }





        // Any change callback raised while the toggle and fields are set here returns early,
        // because configOpenChecked is still false.
        enableToggle.SetOnOrOff(collisionComponentCode.isOn);
            // This repeats the collider pass of OnComponentValueChange using the stored value, but
            // outside a try.
            GameObject selectedEditObject = Builder.Instance.currentEditingObject;

        if (selectedEditObject.GetComponent<MeshCollider>())
        {
            selectedEditObject.GetComponent<MeshCollider>().enabled = collisionComponentCode.isOn;

        }

        List<Transform> attachedComponentObjects = new List<Transform>();
        for (int i = 0; i < selectedEditObject.transform.childCount; i++)
        {
            if (!selectedEditObject.transform.GetChild(i).GetComponent<DefaultComponentCode>())
            {
                attachedComponentObjects.Add(selectedEditObject.transform.GetChild(i));
            }
        }

        List<MeshCollider> meshCollidersReference = new List<MeshCollider>();
        for (int i = 0; i < attachedComponentObjects.Count; i++)
        {
            meshCollidersReference.AddRange(attachedComponentObjects[i].GetComponentsInChildren<MeshCollider>());
        }

        for (int k = 0; k < meshCollidersReference.Count; k++)
        {
            meshCollidersReference[k].enabled = collisionComponentCode.isOn;
        }



        if (selectedEditObject.GetComponent<BoxCollider>())
        {
            selectedEditObject.GetComponent<BoxCollider>().enabled = collisionComponentCode.isOn;

        }


        List<BoxCollider> boxCollidersReference = new List<BoxCollider>();
        for (int i = 0; i < attachedComponentObjects.Count; i++)
        {
            boxCollidersReference.AddRange(attachedComponentObjects[i].GetComponentsInChildren<BoxCollider>());
        }

        for (int k = 0; k < boxCollidersReference.Count; k++)
        {
            boxCollidersReference[k].enabled = collisionComponentCode.isOn;
        }

        // This is reached only if every step above succeeded. If one throws, edits stay ignored
        // until a later open completes.
        configOpenChecked = true;
    }
    /// <summary>
    /// The config object is shown before it is filled, and it is filled only on opening; closing
    /// leaves the fields as they are.
    /// </summary>
    public void ToggleOpeningConfigPart()
    {
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);
        if (IsOpen == true)
        {         
            OnComponentConfigPartOpen();
        }

    }



    /// <summary>
    /// The component is removed from the selected object first, and then the attached component
    /// panels are rebuilt.
    /// </summary>
    public void DeleteThisComponent()
    {
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);
        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }
    public void DuplicateThisComponent()
    {
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(ComponentType, relatedCodeComponent);
    }
    public void SetInitialValues()
    {
        UpdateFieldName();
    }

    /// <summary>
    /// A custom name wins. Otherwise the name is the type's enum name, then "#", then orderName; an
    /// orderName of "2" gives the type name followed by "#2".
    /// </summary>
    void UpdateFieldName()
    {
        if (!string.IsNullOrEmpty(relatedCodeComponent.customName))
        {
            nameFiled.text = relatedCodeComponent.customName;
            return;
        }

        nameFiled.text = relatedCodeComponent.ComponentType.ToString() + "#" + relatedCodeComponent.orderName;
    }

    public void OnOpenDo()
    {

    }
    #endregion

}
