/*
 * Binds an editor panel to a visibility component. The panel copies the component's on/off state
 * and its three event ids into input fields, and writes edits back to the component. In both
 * directions it switches the mesh renderers of the object being edited. When the panel is opened,
 * OnComponentConfigPartOpen fills the fields. The configOpenChecked flag keeps
 * OnComponentValueChange from acting until that fill has finished.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using VLB;

public class VisibilityComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    [field: SerializeField]
    public TMP_InputField nameFiled { get; set; }
    [field: SerializeField]
    public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField]
    public ComponentType ComponentType { get; set; }

    public TogglePartComponent enableToggle;
    public TMP_InputField eventToEnableFiled;
    public TMP_InputField eventToDisableFiled;
    public TMP_InputField eventToToggleFiled;
    [field: SerializeField]
    public bool IsOpen { get; set; }
    [field: SerializeField]
    public GameObject configPartObject { get; set; }
    [field: SerializeField]
    public ComponentArrow arrowController { get; set; }
    /// <summary>
    /// Stays false while OnComponentConfigPartOpen fills the fields, so value-change calls arriving
    /// during that time return early and do not write half-loaded values back.
    /// </summary>
    bool configOpenChecked = false;
    /// <summary>
    /// Pushes the toggle and the event fields into the component and re-applies visibility. Any
    /// exception is logged instead of thrown, including the one raised when the cast below gives
    /// null.
    /// </summary>
    public void OnComponentValueChange()
    {
        if (!configOpenChecked) return;
        VisibilityComponentCode relatedCode = relatedCodeComponent as VisibilityComponentCode;
       
        try
        {
            relatedCode.isOn = enableToggle.isOn;

            GameObject selectedObject = Builder.Instance.currentEditingObject;
            GameObject parentObject = selectedObject;
            selectedObject.GetComponent<MeshRenderer>().enabled = relatedCode.isOn;
            List<Transform> children = new List<Transform>();
            // Direct children carrying DefaultComponentCode are left out, along with their whole
            // subtree, so their renderers are never switched here.
            for (int i = 0; i < parentObject.transform.childCount; i++)
            {
                if (!parentObject.transform.GetChild(i).GetComponent<DefaultComponentCode>())
                    children.Add(parentObject.transform.GetChild(i));
            }
            List<MeshRenderer> allmeshRenderers = new List<MeshRenderer>();
            for (int i = 0; i < children.Count; i++)
            {
               allmeshRenderers.AddRange( children[i].GetComponentsInChildren<MeshRenderer>());
            }
            for (int i = 0; i < allmeshRenderers.Count; i++)
            {
                // Hiding skips renderers on TextMeshPro objects and renderers whose parent has
                // Chars3D or VolumetricLightBeam, so those stay as they were. Showing enables
                // every collected renderer. For example, with isOn false, a text child keeps its
                // renderer enabled.
                if (!relatedCode.isOn && (allmeshRenderers[i].GetComponent<TextMeshPro>() || allmeshRenderers[i].transform.parent.GetComponent<Chars3D>() || allmeshRenderers[i].transform.parent.GetComponent<VolumetricLightBeam>()))
                    continue;
                allmeshRenderers[i].enabled = relatedCode.isOn;
            }
            

            relatedCode.eventToEnable = HomeBuilder.InputFieldToEvent(eventToEnableFiled, "");
            relatedCode.eventToDisable = HomeBuilder.InputFieldToEvent(eventToDisableFiled, "");
            relatedCode.eventToToggle = HomeBuilder.InputFieldToEvent(eventToToggleFiled, "");

        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }
    /// <summary>
    /// Loads the component's state into the panel and applies it to the edited object, then sets
    /// configOpenChecked so later edits are written back.
    /// </summary>
    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;

        VisibilityComponentCode relatedCode = relatedCodeComponent as VisibilityComponentCode;

        // A null event leaves the field's existing text in place rather than clearing it.
        if (relatedCode.eventToEnable!=null)
        eventToEnableFiled.text = relatedCode.eventToEnable.id;

        if (relatedCode.eventToDisable!=null)
        eventToDisableFiled.text = relatedCode.eventToDisable.id;

        if (relatedCode.eventToToggle!=null)
        eventToToggleFiled.text = relatedCode.eventToToggle.id;
        enableToggle.SetOnOrOff(relatedCode.isOn);

        GameObject selectedObject = Builder.Instance.currentEditingObject;
        GameObject parentObject = selectedObject;
        selectedObject.GetComponent<MeshRenderer>().enabled = relatedCode.isOn;

        List<Transform> children = new List<Transform>();
        for (int i = 0; i < parentObject.transform.childCount; i++)
        {
            if (!parentObject.transform.GetChild(i).GetComponent<DefaultComponentCode>())
                children.Add(parentObject.transform.GetChild(i));
        }

        List<MeshRenderer> allmeshRenderers = new List<MeshRenderer>();
        for (int i = 0; i < children.Count; i++)
        {
            allmeshRenderers.AddRange(children[i].GetComponentsInChildren<MeshRenderer>());
        }
        for (int i = 0; i < allmeshRenderers.Count; i++)
        {
            if (!relatedCode.isOn && (allmeshRenderers[i].GetComponent<TextMeshPro>() || allmeshRenderers[i].transform.parent.GetComponent<Chars3D>() || allmeshRenderers[i].transform.parent.GetComponent<VolumetricLightBeam>()))
                continue;
            allmeshRenderers[i].enabled = relatedCode.isOn;
        }

        configOpenChecked = true;
    }

    public void ToggleOpeningConfigPart()
    {
        // The panel's content and the arrow follow the new state. The fields are reloaded only
        // when the panel opens, not when it closes.
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);
        if (IsOpen)
        {
            OnComponentConfigPartOpen();
        }
    }
    public void DeleteThisComponent()
    {
        // The component is removed first, so the UI rebuild that follows no longer lists it.
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);
        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }
    public void DuplicateThisComponent()
    {
        // Only records the type and the component; the copy is made later by PropertiesCode.
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(ComponentType,relatedCodeComponent);
    }
    public void SetInitialValues()
    {
        UpdateFieldName();
    }
    void UpdateFieldName()
    {
        // A custom name wins. Otherwise the label is the enum name of the component type, then
        // "#", then orderName; with orderName 3 it ends in "#3".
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
   
}
