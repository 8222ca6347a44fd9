/*
 * Edit panel for one beam light component. When opened, it copies the component's values into
 * input fields, sliders, a dropdown, a toggle and a color picker; when those widgets change, it
 * writes them back and reapplies the beam. configOpenChecked is cleared while the panel fills
 * itself or rewrites its own fields, so change handlers reached during that time return without
 * acting. Position and rotation take a separate path: SaveValuesToComponent, then
 * UpdateTransformValues. Any color picker the panel opened is destroyed when the panel closes, is
 * disabled or is destroyed.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using System.Globalization;
using System;

public class BeamLightComponentCodeUI : MonoBehaviour,IComponentCodeUI,IColorPicker
{
    #region GlobalVariables
    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; }
    [field: SerializeField] public GameObject configPartObject { get; set; }
    [field: SerializeField] public ComponentArrow arrowController { get; set; }

    public TogglePartComponent enableToggle;
   
    #region EventList
    public TMP_Dropdown beamTypeDp;
    public TMP_InputField enableEvent;
    public TMP_InputField disableEvent;
    #endregion
    public TMP_InputField eventToToggleFiled;
    public TMP_InputField lightIntensityAmount;
    public TMP_InputField trRadiusAmount;
    public TMP_InputField cameraDistAmount;
    public Slider spotAngle;
    public Slider sideThickness;
    public Slider fGlare;
    public Slider bGlare;
    public Slider startDist;
    public ColorPickerBringer lightColor;
    public TMP_InputField posXfiled;
    public TMP_InputField posYfiled;
    public TMP_InputField posZfiled;
    public TMP_InputField rotXfiled;
    public TMP_InputField rotYfiled;
    public TMP_InputField rotZfiled;
    /// <summary>
    /// Guard flag: false until OnComponentConfigPartOpen has filled every widget, and briefly false
    /// again while OnComponentValueChange runs.
    /// </summary>
    private bool configOpenChecked;

    public GameObject activeColorPicker { get; set ; }
    #endregion

    /// <summary>
    /// Sets each label through child 0 of the picker and child 0 of the slider's parent, so both
    /// hierarchies need a TMP_Text there.
    /// </summary>
    public void Start()
    {
        lightColor.transform.GetChild(0).GetComponent<TMP_Text>().text = "Light Color";
        spotAngle.transform.parent.transform.GetChild(0).GetComponent<TMP_Text>().text = "Spot Angle";
    }
    #region OnComponentValueChange
    /// <summary>
    /// Copies widget values into the component in order. float.Parse throws on text such as "" or
    /// "abc"; the exception is logged and the remaining assignments are skipped. With an empty
    /// intensity field, the toggle, blend type and events are saved, but the sliders and color are
    /// not. The light is reapplied either way.
    /// </summary>
    public void OnComponentValueChange()
    {
        if (!configOpenChecked)
        {
            return;
        }
        configOpenChecked = false;
        BeamLightComponentCode relatedBlCode = relatedCodeComponent as BeamLightComponentCode;
        try
        {
            relatedBlCode.isOn = enableToggle.isOn;
            // The dropdown index is stored directly, so option 0 gives Additive, 1 gives
            // SoftAdditive and any later option gives TraditionalTransparency.
            relatedBlCode.beamType = beamTypeDp.value;
            relatedBlCode.enableEvent = HomeBuilder.InputFieldToEvent(enableEvent);
            relatedBlCode.disableEvent = HomeBuilder.InputFieldToEvent(disableEvent);
            relatedBlCode.eventToToggle = HomeBuilder.InputFieldToEvent(eventToToggleFiled);
            relatedBlCode.lightIntensity = float.Parse(lightIntensityAmount.text, CultureInfo.InvariantCulture);
            relatedBlCode.cameraDist = float.Parse(cameraDistAmount.text, CultureInfo.InvariantCulture);
            relatedBlCode.truncatedRadius = float.Parse(trRadiusAmount.text, CultureInfo.InvariantCulture);
            relatedBlCode.spotAngle = spotAngle.value;
            relatedBlCode.sideThickness = sideThickness.value;
            relatedBlCode.fGlare = fGlare.value;
            relatedBlCode.bGlare = bGlare.value;
            relatedBlCode.startDist = startDist.value;
            relatedBlCode.lightColor = HomeBuilder.ConvertColorToString(lightColor.ReturnColor());
            // The position and rotation fields are rewritten from the component rather than read,
            // so they show the stored values. The guard is still off here, so any change callbacks
            // these writes raise return early.
            posXfiled.text = relatedBlCode.pos.x.ToString(CultureInfo.InvariantCulture);
            posYfiled.text = relatedBlCode.pos.y.ToString(CultureInfo.InvariantCulture);
            posZfiled.text = relatedBlCode.pos.z.ToString(CultureInfo.InvariantCulture);
            rotXfiled.text = relatedBlCode.rot.x.ToString(CultureInfo.InvariantCulture);
            rotYfiled.text = relatedBlCode.rot.y.ToString(CultureInfo.InvariantCulture);
            rotZfiled.text = relatedBlCode.rot.z.ToString(CultureInfo.InvariantCulture);
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }

        // Re-armed before SetLightOnOff, so later user edits are handled again.
        configOpenChecked = true;
        relatedBlCode.SetLightOnOff(relatedBlCode.isOn);
    }
    #endregion

    #region OnBeamLightTransformChange
    /// <summary>
    /// Reads the six position and rotation fields into the component, then moves the beam to match.
    /// </summary>
    public void OnBeamLightTransformChange()
    {
        if (!configOpenChecked)
        {
            return;
        }
        BeamLightComponentCode relatedBlCode = relatedCodeComponent as BeamLightComponentCode;
        SaveValuesToComponent();
        relatedBlCode.UpdateTransformValues();
    }
    #endregion
    #region SaveValuesToComponent
    /// <summary>
    /// Each vector is saved only when all three of its fields parse. While a field holds a partial
    /// entry such as "-" or "", that vector keeps its previous value. NumberStyles.Float accepts a
    /// sign, decimal point and exponent, so "1e2" reads as 100.
    /// </summary>
    private void SaveValuesToComponent()
    {
        BeamLightComponentCode relatedBlCode = relatedCodeComponent as BeamLightComponentCode;
        if (float.TryParse(posXfiled.text, NumberStyles.Float, CultureInfo.InvariantCulture, out float x) && float.TryParse(posYfiled.text, NumberStyles.Float, CultureInfo.InvariantCulture, out float y) && float.TryParse(posZfiled.text, NumberStyles.Float, CultureInfo.InvariantCulture, out float z))
        {
            relatedBlCode.pos = new Vector3(x, y, z);
        }

        if (float.TryParse(rotXfiled.text, NumberStyles.Float, CultureInfo.InvariantCulture, out float xx) && float.TryParse(rotYfiled.text, NumberStyles.Float, CultureInfo.InvariantCulture, out float yy) && float.TryParse(rotZfiled.text, NumberStyles.Float, CultureInfo.InvariantCulture, out float zz))
        {
            relatedBlCode.rot = new Vector3(xx, yy, zz);
        }
    }
    #endregion
    #region OnComponentConfigPartOpen
    /// <summary>
    /// Clears the guard first, so that widget assignments below that raise change callbacks do not
    /// write half-filled values back into the component.
    /// </summary>
    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;
        BeamLightComponentCode relatedBlCode = relatedCodeComponent as BeamLightComponentCode;
        enableToggle.SetOnOrOff(relatedBlCode.isOn);
        beamTypeDp.value = relatedBlCode.beamType;
        // A null event leaves whatever text the field already held.
        if(relatedBlCode.enableEvent != null)
            enableEvent.text = relatedBlCode.enableEvent.id;
        if(relatedBlCode.disableEvent != null)
            disableEvent.text = relatedBlCode.disableEvent.id;
        if(relatedBlCode.eventToToggle != null)
            eventToToggleFiled.text = relatedBlCode.eventToToggle.id;
        lightIntensityAmount.text = relatedBlCode.lightIntensity.ToString(CultureInfo.InvariantCulture);
        cameraDistAmount.text = relatedBlCode.cameraDist.ToString(CultureInfo.InvariantCulture);
        trRadiusAmount.text = relatedBlCode.truncatedRadius.ToString(CultureInfo.InvariantCulture);
        spotAngle.value = relatedBlCode.spotAngle;
        sideThickness.value = relatedBlCode.sideThickness;
        fGlare.value = relatedBlCode.fGlare;
        bGlare.value = relatedBlCode.bGlare;
        startDist.value = relatedBlCode.startDist;
        lightColor.AssignColor(HomeBuilder.ConvertStringToColor(relatedBlCode.lightColor));
        posXfiled.text = relatedBlCode.pos.x.ToString(CultureInfo.InvariantCulture);
        posYfiled.text = relatedBlCode.pos.y.ToString(CultureInfo.InvariantCulture);
        posZfiled.text = relatedBlCode.pos.z.ToString(CultureInfo.InvariantCulture);
        rotXfiled.text = relatedBlCode.rot.x.ToString(CultureInfo.InvariantCulture);
        rotYfiled.text = relatedBlCode.rot.y.ToString(CultureInfo.InvariantCulture);
        rotZfiled.text = relatedBlCode.rot.z.ToString(CultureInfo.InvariantCulture);
        // Reapplies the beam with the stored values before re-arming the guard.
        relatedBlCode.SetLightOnOff(relatedBlCode.isOn);
        configOpenChecked = true;
    }
    #endregion

    #region ToggleOpeningConfigPart
    /// <summary>
    /// Opening refreshes the widgets from the component; closing destroys any color picker still
    /// open.
    /// </summary>
    public void ToggleOpeningConfigPart()
    {
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);
        if (IsOpen)
        {
            OnComponentConfigPartOpen();
        }
        else
        {
            if(activeColorPicker)
                Destroy(activeColorPicker);
        }
    }
    #endregion

    #region DeleteThisComponent
    public void DeleteThisComponent()
    {

        // Removes the component from the selected object, then rebuilds the attached component
        // panels.
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);
        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }
    #endregion
    #region DupllicateThisComponent
    public void DuplicateThisComponent()
    {
        // Only records the component; PropertiesCode makes the copy later.
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(ComponentType, relatedCodeComponent);

    }
    #endregion
    #region SetInitialValues
    public void SetInitialValues()
    {
        UpdateFieldName();
    }
    /// <summary>
    /// Shows the custom name if one is set. Otherwise it joins the component type and order name
    /// with "#", so an order name of "2" gives the type name followed by "#2".
    /// </summary>
    void UpdateFieldName()
    {
        if (!string.IsNullOrEmpty(relatedCodeComponent.customName))
        {
            nameFiled.text = relatedCodeComponent.customName;
        }
        else
        {
            nameFiled.text = relatedCodeComponent.ComponentType + "#" + relatedCodeComponent.orderName;
        }
    }
    #endregion
    #region OnOpenDo

    public void OnOpenDo()
    {
    }
    #endregion
    #region Destroy
    /// <summary>
    /// Makes sure a color picker opened from this panel does not outlive it.
    /// </summary>
    private void OnDestroy()
    {
        if (activeColorPicker)
            Destroy(activeColorPicker);
    }


    private void OnDisable()
    {
        if (activeColorPicker)
            Destroy(activeColorPicker);
    }
    #endregion
}
