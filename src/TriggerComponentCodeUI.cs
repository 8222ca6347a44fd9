/*
 * Inspector panel for a TriggerComponentCode. Opening it copies the component's events, sizes,
 * shape, target and tags into the UI fields and creates one tag row per stored tag. Edits then
 * flow back through OnComponentValueChange, which clamps sizes, writes every setting to the
 * component, rebuilds its trigger clone and redraws a translucent preview of the bound. The
 * configOpenChecked flag is cleared while either method runs, so value-change calls made in that
 * window return at once. The preview is destroyed when the panel closes, is disabled or is
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;
using System.Globalization;

public class TriggerComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    public TogglePartComponent enableToggle;
    public TMP_Dropdown shapeDp;
    public TMP_InputField radiusFiled;
    public GameObject radiusObject;
    public GameObject boxObject;
    public TMP_InputField sizeXboxFiled;
    public TMP_InputField sizeYboxFiled;
    public TMP_InputField sizeZboxFiled;
    public TMP_Dropdown targetDp;

    public TMP_InputField eventToEnableFiled;
    public TMP_InputField eventToDisableFiled;
    public TMP_InputField eventToToggleFiled;

    public TMP_InputField triggerEnterSendEventFiled;
    public TMP_InputField triggerExitSendEventFiled;

    public GameObject addTagListObject;
    public GameObject sampleAddObject;
    /// <summary>
    /// Tag rows cloned from sampleAddObject; child 0 holds the label and child 1 the input whose
    /// text becomes a tag.
    /// </summary>
    public List<GameObject> createdAddObjets = new List<GameObject>();
    #region MAIN COMPONENT RELATED THINGS

    // EVERY CONFIGURABLE OBJECT MUST HAVE THIS TO GENERATE TOGGLES TO RELATED COMPONENT OR NOT

    #region OWN COMPONENT CODE UI
    [field: SerializeField]
    public TMP_InputField nameFiled { get; set; }

    [field: SerializeField]
    public IComponentCode relatedCodeComponent { get; set; }

    [field: SerializeField]
    public ComponentType ComponentType { get; set; }

    [field: SerializeField]
    public bool IsOpen { get; set; }

    [field: SerializeField]
    public GameObject configPartObject { get; set; }

    [field: SerializeField]
    public ComponentArrow arrowController { get; set; }
    #endregion

    #endregion
    public void NewAddTag()
    {
        // The row joins the template's parent so it appears in the same list; the label counts
        // rows, so the third row reads Tag 3.
        GameObject newAdd = Instantiate(sampleAddObject, sampleAddObject.transform.parent);
        newAdd.SetActive(true);
        createdAddObjets.Add(newAdd);
        newAdd.transform.GetChild(0).GetComponent<TMP_Text>().text = "Tag " + createdAddObjets.Count;
        PropertiesCode.Instance.ResetLayouts();
        OnComponentValueChange();
    }

    public void RemoveAddObject(GameObject obj)
    {
        // Remaining rows keep their labels; the tag list is rebuilt from them by the value-change
        // call.
        createdAddObjets.Remove(obj);
        Destroy(obj);
        PropertiesCode.Instance.ResetLayouts();
        OnComponentValueChange();
    }

    /// <summary>
    /// Starts false, so value changes are ignored until the panel has been opened once.
    /// </summary>
    private bool configOpenChecked;
    #region GENERAL

    public void OnComponentValueChange()
    {
        if (!configOpenChecked) { return; }
        configOpenChecked = false;
        // Treats the related component as a TriggerComponentCode.
        TriggerComponentCode tcc = relatedCodeComponent as TriggerComponentCode;

        // A parse failure is logged and skips the rest of this block: an unreadable radius leaves
        // the box sizes, shape, on state, clone and tags untouched, while the events already set
        // above stay applied.
        try
        {
            tcc.eventToEnable = HomeBuilder.InputFieldToEvent(eventToEnableFiled, "");
            tcc.eventToDisable = HomeBuilder.InputFieldToEvent(eventToDisableFiled, "");
            tcc.eventToToggle = HomeBuilder.InputFieldToEvent(eventToToggleFiled, "");

            tcc.triggerEnterEvent = HomeBuilder.InputFieldToEvent(triggerEnterSendEventFiled, "");
            tcc.triggerExitEvent = HomeBuilder.InputFieldToEvent(triggerExitSendEventFiled, "");

            // Parsed with the invariant culture, clamped to 0.1 to 100 and written back so the
            // field shows the stored value: 0 becomes 0.1 and 250 becomes 100.
            float radiusValue = float.Parse(radiusFiled.text, CultureInfo.InvariantCulture);
            radiusValue = Mathf.Clamp(radiusValue, .1f, 100f);
            tcc.radius = radiusValue;
            radiusFiled.text = radiusValue.ToString(CultureInfo.InvariantCulture);

            float boxXType = float.Parse(sizeXboxFiled.text, CultureInfo.InvariantCulture);
            boxXType = Mathf.Clamp(boxXType, .1f, 100f);
            tcc.boxSizeX = boxXType;
            sizeXboxFiled.text = boxXType.ToString(CultureInfo.InvariantCulture);
            float boxYType = float.Parse(sizeYboxFiled.text, CultureInfo.InvariantCulture);
            boxYType = Mathf.Clamp(boxYType, .1f, 100f);
            tcc.boxSizeY = boxYType;
            sizeYboxFiled.text = boxYType.ToString(CultureInfo.InvariantCulture);
            float boxZType = float.Parse(sizeZboxFiled.text, CultureInfo.InvariantCulture);
            boxZType = Mathf.Clamp(boxZType, .1f, 100f);
            tcc.boxSizeZ = boxZType;
            sizeZboxFiled.text = boxZType.ToString(CultureInfo.InvariantCulture);

            // Dropdown indices go straight to the component, shape 0 box and 1 sphere, and only
            // the matching size section is shown.
            tcc.colliderType = shapeDp.value;
            tcc.isOn = enableToggle.isOn;
            tcc.targetType = targetDp.value;
            boxObject.SetActive(shapeDp.value == 0);
            radiusObject.SetActive(shapeDp.value == 1);

            // The clone is rebuilt before the preview, which reads the fresh collider.
            tcc.UpdateColliderObject();
            CreateVisualObjectToShowTriggerBound();

            // The tag list is cleared and refilled from every row, so removed rows drop out and
            // order follows the rows.
            addTagListObject.SetActive(targetDp.value == 1);
            tcc.tagsList.Clear();
            for (int i = 0; i < createdAddObjets.Count; i++)
            {
                tcc.tagsList.Add(
                    createdAddObjets[i].transform.GetChild(1).GetComponent<TMP_InputField>().text
                );
            }

        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
        // Re-armed even after an exception, so later edits are still handled.
        configOpenChecked = true;

    }
    public void OnComponentConfigPartOpen()
    {
        // Cleared first, so the rows refilled below do not rebuild the tag list from half of them.
        configOpenChecked = false;
        TriggerComponentCode tcc = relatedCodeComponent as TriggerComponentCode;
        #region Value Assigner

        // Events that are null leave the fields' existing text in place.
        if (tcc.eventToEnable != null) { eventToEnableFiled.text = tcc.eventToEnable.id; }
        if (tcc.eventToDisable != null) { eventToDisableFiled.text = tcc.eventToDisable.id; }
        if (tcc.eventToToggle != null) { eventToToggleFiled.text = tcc.eventToToggle.id; }

        if (tcc.triggerEnterEvent != null) { triggerEnterSendEventFiled.text = tcc.triggerEnterEvent.id; }
        if (tcc.triggerExitEvent != null) { triggerExitSendEventFiled.text = tcc.triggerExitEvent.id; }

        radiusFiled.text = tcc.radius.ToString(CultureInfo.InvariantCulture);
        sizeXboxFiled.text = tcc.boxSizeX.ToString(CultureInfo.InvariantCulture);
        sizeYboxFiled.text = tcc.boxSizeY.ToString(CultureInfo.InvariantCulture);
        sizeZboxFiled.text = tcc.boxSizeZ.ToString(CultureInfo.InvariantCulture);

        // Dropdowns are set before the size sections, whose visibility follows the shape index.
        targetDp.value = tcc.targetType;
        shapeDp.value = tcc.colliderType;
        boxObject.SetActive(shapeDp.value == 0);
        radiusObject.SetActive(shapeDp.value == 1);
        enableToggle.SetOnOrOff(tcc.isOn);
        tcc.UpdateColliderObject();
        CreateVisualObjectToShowTriggerBound();

        // Old rows are destroyed, then one row per stored tag is created, labelled in order and
        // filled with that tag.
        for (int i = 0; i < createdAddObjets.Count; i++)
        {
            Destroy(createdAddObjets[i]);
        }
        createdAddObjets.Clear();
        for (int i = 0; i < tcc.tagsList.Count; i++)
        {
            GameObject newAdd = Instantiate(sampleAddObject, sampleAddObject.transform.parent);
            newAdd.SetActive(true);
            createdAddObjets.Add(newAdd);
            newAdd.transform.GetChild(0).GetComponent<TMP_Text>().text = "Tag " + createdAddObjets.Count;
            newAdd.transform.GetChild(1).GetComponent<TMP_InputField>().text = tcc.tagsList[i];
        }
        addTagListObject.SetActive(targetDp.value == 1);

        #endregion
        PropertiesCode.Instance.ResetLayouts();
        configOpenChecked = true;
    }
    #endregion
    GameObject createdVisualObject;
    /// <summary>
    /// Draws a translucent green cube or sphere under the trigger clone, replacing any earlier
    /// preview and drawing none while the trigger is off. The shape dropdown picks the shape, so
    /// the clone must carry the collider of that shape.
    /// </summary>
    private void CreateVisualObjectToShowTriggerBound()
    {
        TriggerComponentCode tcc = relatedCodeComponent as TriggerComponentCode;
        if (createdVisualObject) { Destroy(createdVisualObject); }
        if (!tcc.isOn) { return; }

        if (shapeDp.value == 0)
        {
            GameObject createdPrim = GameObject.CreatePrimitive(PrimitiveType.Cube);
            createdPrim.transform.parent = tcc.colliderObject.transform;
            createdPrim.transform.localPosition = Vector3.zero;
            BoxCollider tco = tcc.colliderObject.GetComponent<BoxCollider>();
            // As a child of the clone, a unit cube scaled by the collider size matches it: size
            // (3, 1, 2) gives scale (3, 1, 2).
            createdPrim.transform.localScale = new Vector3(tco.size.x, tco.size.y, tco.size.z);
            // The preview's own collider is removed so only the trigger collider stays under the
            // clone's rigidbody.
            DestroyImmediate(createdPrim.GetComponent<Collider>());
            createdPrim.transform.localEulerAngles = Vector3.zero;
            // A transparent shader with alpha 0.2 keeps the bound see-through.
            Material material = new Material(Shader.Find("Legacy Shaders/Transparent/Diffuse"));
            material.color = new Color(0f, 1f, 0f, 0.2f);
            createdPrim.GetComponent<Renderer>().material = material;
            createdVisualObject = createdPrim;
        }
        else if (shapeDp.value == 1)
        {
            GameObject createdPrim = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            createdPrim.transform.parent = tcc.colliderObject.transform;
            createdPrim.transform.localPosition = Vector3.zero;
            SphereCollider tco = tcc.colliderObject.GetComponent<SphereCollider>();
            // The unit sphere has diameter 1, so scale is twice the radius, radius 1.5 giving 3;
            // the height is also multiplied by the y scale of this UI object's grandparent.
            createdPrim.transform.localScale = new Vector3(tco.radius * 2, tco.radius * 2 * transform.parent.parent.localScale.y, tco.radius * 2);
            DestroyImmediate(createdPrim.GetComponent<Collider>());
            Material material = new Material(Shader.Find("Legacy Shaders/Transparent/Diffuse"));
            material.color = new Color(0f, 1f, 0f, 0.2f);
            createdPrim.GetComponent<Renderer>().material = material;
            createdVisualObject = createdPrim;
        }
    }

    private void OnDestroy()
    {
        if (createdVisualObject)
        {
            Destroy(createdVisualObject);
        }
    }
    /// <summary>
    /// Hiding the panel also removes the preview.
    /// </summary>
    private void OnDisable()
    {
        if (createdVisualObject)
        {
            Destroy(createdVisualObject);
        }
    }

    #region DEFAULT PART FOR ALL COMPONENTS

    /// <summary>
    /// OPEN-CLOSE THE CONFIGURABLE PART TO MAKE CONFIG FASTER
    /// </summary>
    public void ToggleOpeningConfigPart()
    {
        // Opening refills the fields and redraws the preview; closing only removes the preview and
        // leaves the component as it is.
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);
        if (IsOpen)
        {
            OnComponentConfigPartOpen();
        }
        else
        {
            if (createdVisualObject)
            {
                Destroy(createdVisualObject);
            }
        }
    }

    /// <summary>
    /// COMPLETELY DELETE THIS COMPONENT FROM OBJECT
    /// </summary>
    public void DeleteThisComponent()
    {
        // Removes the component from the currently selected object, then rebuilds that object's
        // component UI list.
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);
        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();

    }

    /// <summary>
    /// DUPLICATE THIS COMPONENT
    /// </summary>
    public void DuplicateThisComponent()
    {
        // Only stores the component and its type; no copy is made here.
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(ComponentType, relatedCodeComponent);
    }

    /// <summary>
    /// THIS IS USED WHEN LOADING BUILD CODE VALUES INTO UI OBJECTS
    /// </summary>
    public void SetInitialValues()
    {
        UpdateFieldName();
    }
    private void UpdateFieldName()
    {
        // A custom name wins; otherwise the type name, '#' and orderName are joined, so orderName
        // 2 ends in #2.
        if (!string.IsNullOrEmpty(relatedCodeComponent.customName))
        {
            nameFiled.text = relatedCodeComponent.customName;
        }
        else
        {
            nameFiled.text = relatedCodeComponent.ComponentType.ToString() + "#" + relatedCodeComponent.orderName;
        }
    }
    public void OnOpenDo()
    {

    }
    #endregion
}
