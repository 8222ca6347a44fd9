/*
 * Manages one volumetric light beam attached to a builder-created model. It creates a child object
 * carrying a VolumetricLightBeam, places it at the model's pivot plus an offset, and switches it
 * on or off when a matching event arrives. The plain fields hold the settings, and SetLightOnOff
 * copies all of them into the beam each time it runs, so a changed field only shows after that
 * call. CheckNullAndAddBeam builds the beam lazily and is called at the top of most entry points.
 * Settings round-trip through a '{'-separated string, whose field order must stay the same in
 * ReturnValuesStringToSaveData and LoadValuesFromStringData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using VLB;
using System;
using System.Xml.Serialization;
using System.Globalization;

public class BeamLightComponentCode : MonoBehaviour, IComponentCode
{
    #region GlobalVariables

    #region EventList
    public EventComponent enableEvent;
    public EventComponent disableEvent;
    #endregion
    public EventComponent eventToToggle;
    /// <summary>
    /// Blend mode selector read by SetLightOnOff: 0 gives Additive, 1 gives SoftAdditive, and any
    /// other value (2, -1, ...) gives TraditionalTransparency.
    /// </summary>
    public int beamType;
    #region IComponentCode

    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    public LandCode landCode { get; set; }
    #endregion
    /// <summary>
    /// SetLightOnOff copies this into the beam's fallOffStart.
    /// </summary>
    public float startDist;
    public VLB.VolumetricLightBeam myLight;
    [FormerlySerializedAs("currentBeamObject")] public GameObject currentBeamObject;
    public bool isOn = true;
    public float lightIntensity = 4f;
    public float cameraDist = 0.5f;
    public float spotAngle = 35f;
    /// <summary>
    /// SetLightOnOff copies this into the beam's fresnelPow.
    /// </summary>
    public float sideThickness = 4f;
    public float fGlare = 0.5f;
    public float bGlare = 0.5f;
    /// <summary>
    /// SetLightOnOff copies this into the beam's coneRadiusStart.
    /// </summary>
    public float truncatedRadius = 0.1f;
    /// <summary>
    /// Kept as text and turned into a Color by HomeBuilder.ConvertStringToColor each time it is
    /// applied. It is saved verbatim.
    /// </summary>
    public string lightColor = "1|1|0|1";
    /// <summary>
    /// Offset added to the pivot position returned by DefaultComponentCode; with a pivot at (1,0,1)
    /// the default puts the beam at (1,2,1).
    /// </summary>
    public Vector3 pos = new Vector3(0f, 2f, 0f);
    /// <summary>
    /// Assigned to eulerAngles rather than localEulerAngles, so these angles are world-space, not
    /// relative to the parent model.
    /// </summary>
    public Vector3 rot = new Vector3(90f, 0f, 0f);

    #region LoadOrCreateAtStart
    public void Start()
    {
        if (landCode == null)
        {
            // Falls back to looking up the land from this object when no land was assigned before
            // Start.
            landCode = LandCode.GetLandForComponents(gameObject);
        }

        #region CountCheck
        // When the land's limit for this component type is already reached, the component takes
        // itself out of the model's attachment list and destroys itself at once, returning before
        // this method would create a beam.
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel bc = GetComponent<BuilderCreatedModel>();
            if (bc.attachedComponents.Contains(this))
            {
                bc.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);
            return;
        }
        #endregion
        // If the beam is created here, it starts disabled, because CheckNullAndAddBeam ends with
        // SetLightOnOff(false). It stays dark until a later SetLightOnOff(true), for example from
        // OnPlayerEnterTheLand or a matching event.
        CheckNullAndAddBeam();
        Vector3 pivotPose = GetComponent<DefaultComponentCode>().ReturnCurrentPivotPosition(true);
        currentBeamObject.transform.position = pivotPose + pos;
        currentBeamObject.transform.eulerAngles = rot;
    }
    #endregion
    #region DuplicateByAnotherComponent
    /// <summary>
    /// Copies every light setting and the three events from another beam component, leaving name,
    /// id and land as they are. The beam is then created if needed and given the copied values and
    /// on/off state. Its position is not changed here; pos and rot take effect when Start or
    /// UpdateTransformValues next places it.
    /// </summary>
    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        BeamLightComponentCode copied = icomComponentCode as BeamLightComponentCode;
        isOn = copied.isOn;
        enableEvent = HomeBuilder.DuplicateEventFromSource(copied.enableEvent);
        disableEvent = HomeBuilder.DuplicateEventFromSource(copied.disableEvent);
        eventToToggle = HomeBuilder.DuplicateEventFromSource(copied.eventToToggle);
        beamType = copied.beamType;
        lightIntensity = copied.lightIntensity;
        cameraDist = copied.cameraDist;
        spotAngle = copied.spotAngle;
        sideThickness = copied.sideThickness;
        fGlare = copied.fGlare;
        bGlare = copied.bGlare;
        startDist = copied.startDist;
        truncatedRadius = copied.truncatedRadius;
        lightColor = copied.lightColor;
        pos = copied.pos;
        rot = copied.rot;
        CheckNullAndAddBeam();
        SetLightOnOff(isOn);
    }
    #endregion
    #region EventHandle
    /// <summary>
    /// Checks the incoming event against all three stored events independently rather than as
    /// else-if, so one event can trigger several branches. An event that matches both enableEvent
    /// and eventToToggle switches the light on and then toggles it back off.
    /// </summary>
    public void HandleEvent(EventComponent eventToRise)
    {
        CheckNullAndAddBeam();
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(gameObject);
        }
        if (HomeBuilder.EventIsMatch(eventToRise,enableEvent))
        {
            isOn = true;
            SetLightOnOff(true);
        }
        if (HomeBuilder.EventIsMatch(eventToRise, disableEvent))
        {
            isOn = false;
            SetLightOnOff(false);
        }
        if (HomeBuilder.EventIsMatch(eventToRise, eventToToggle))
        {
            // Flips the remembered state, then applies it.
            isOn = !isOn;
            if (isOn)
            {
                SetLightOnOff(true);
            }
            else
            {
                SetLightOnOff(false);
            }
        }
      
    }
    #endregion
    #region SetLightOnOff
    /// <summary>
    /// Writes every stored setting into the beam on each call, not only the enabled flag, so this
    /// is also how edited values get applied. _set only drives the component's enabled flag; it
    /// does not change isOn.
    /// </summary>
    public void SetLightOnOff(bool _set)
    {
        CheckNullAndAddBeam();
        myLight.enabled = _set;
        myLight.intensityGlobal = lightIntensity;
        myLight.cameraClippingDistance = cameraDist;
        myLight.spotAngle = spotAngle;
        myLight.fresnelPow = sideThickness;
        myLight.glareFrontal = fGlare;
        myLight.glareBehind = bGlare;
        myLight.fallOffStart = startDist;
        myLight.color = HomeBuilder.ConvertStringToColor(lightColor);
        myLight.coneRadiusStart = truncatedRadius;
        if (beamType == 0)
        {
            myLight.blendingMode = BlendingMode.Additive;
        }
        else if (beamType == 1)
        {
            myLight.blendingMode = BlendingMode.SoftAdditive;
        }
        else
        {
            myLight.blendingMode = BlendingMode.TraditionalTransparency;
        }
        // VLB needs this after properties are set from code, so that the beam is rebuilt with the
        // new values.
        myLight.UpdateAfterManualPropertyChange();
    }
    #endregion
    #region CheckNullAndAddBeam
    /// <summary>
    /// Builds the beam on first use. An empty template object is created at the scene root and
    /// cloned as a child of this object; the VolumetricLightBeam is added to the clone, and the
    /// template is destroyed.
    /// </summary>
    public void CheckNullAndAddBeam()
    {
        if (myLight == null)
        {
            GameObject go = new GameObject("BeamLightObject");
            currentBeamObject = Instantiate(go, gameObject.transform);
            myLight = currentBeamObject.AddComponent<VolumetricLightBeam>();
            Destroy(go);
            myLight.intensityGlobal = lightIntensity;
            myLight.spotAngle = spotAngle;
            myLight.color = HomeBuilder.ConvertStringToColor(lightColor);
    
            // Starts the new beam switched off with all settings applied. The nested
            // CheckNullAndAddBeam call returns at once because myLight is already set.
            SetLightOnOff(false);
    
        }
    }
    #endregion

    /// <summary>
    /// Only ever switches the beam on; when isOn is false, the beam keeps whatever state it has.
    /// </summary>
    public void OnPlayerEnterTheLand()
    {
    
        if (isOn)
        {
            SetLightOnOff(true);
        }
    }

    #region Destroy
    public void OnDestroy()
    {
        // Removes the child beam object created by CheckNullAndAddBeam along with this component.
        if (currentBeamObject)
        {
            Destroy(this.currentBeamObject.gameObject);
        }
    }
    #endregion
    #region MyEvents

    public List<EventComponent> MyEvents()
    {
        // An entry is null for any event that was never set.
        return new List<EventComponent>() { enableEvent, disableEvent, eventToToggle };
    }
    #endregion // you can find all MyEvents method

    #region ReturnValuesStringToSaveData
    /// <summary>
    /// Builds the save record from a HomeBuilder header followed by fields, each ending in '{',
    /// including a trailing one. Numbers use the invariant culture, so 0.5 is written "0.5" on
    /// every locale. pos and rot are rounded to 3 decimals and written as "(x,y,z)"; the default
    /// pos gives "(0,2,0)". The order must match the indices LoadValuesFromStringData reads: isOn
    /// at 1 through truncatedRadius at 16.
    /// </summary>
    public string ReturnValuesStringToSaveData()
    {
        string s = "";

        s += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, gameObject) + "{";
        s += isOn.ToString() + "{";
        s += HomeBuilder.EventToString(enableEvent) + "{";
        s += HomeBuilder.EventToString(disableEvent) + "{";
        s += HomeBuilder.EventToString(eventToToggle) + "{";
        s += lightIntensity.ToString(CultureInfo.InvariantCulture) + "{";
        s += spotAngle.ToString(CultureInfo.InvariantCulture) + "{";
        s += sideThickness.ToString(CultureInfo.InvariantCulture) + "{";
        s += fGlare.ToString(CultureInfo.InvariantCulture) + "{";
        s += bGlare.ToString(CultureInfo.InvariantCulture) + "{";
        s += lightColor + "{";
        Vector3 v = HomeBuilder.RoundVector(pos,3);
        string x = v.x.ToString(CultureInfo.InvariantCulture);
        string y = v.y.ToString(CultureInfo.InvariantCulture);
        string z = v.z.ToString(CultureInfo.InvariantCulture);
        s += "(" + x + "," + y + "," + z + ")" + "{";
        Vector3 v1 = HomeBuilder.RoundVector(rot, 3);
        string x1 = v1.x.ToString(CultureInfo.InvariantCulture);
        string y1 = v1.y.ToString(CultureInfo.InvariantCulture);
        string z1 = v1.z.ToString(CultureInfo.InvariantCulture);
        s += "(" + x1 + "," + y1 + "," + z1 + ")" + "{";
        s += cameraDist.ToString(CultureInfo.InvariantCulture) + "{";
        s += startDist.ToString(CultureInfo.InvariantCulture) + "{";
        s += beamType.ToString() + "{";
        s += truncatedRadius.ToString(CultureInfo.InvariantCulture) + "{";
        return s;
    }
    #endregion

    #region LoadValuesFromStringData
    /// <summary>
    /// Expects the record split on '{', with the header at index 0 and the fields at 1 to 16 in
    /// save order. A parse failure or a short array is logged and stops reading. Fields before the
    /// failure take new values and later ones keep their old values: with only indices 0 to 14
    /// present, beamType and truncatedRadius stay unchanged. The beam itself is not updated here.
    /// </summary>
    public void LoadValuesFromStringData(string[] data)
    {
        try
        {
            isOn = Boolean.Parse(data[1]);
            enableEvent = HomeBuilder.StringToEvent(data[2]);
            disableEvent = HomeBuilder.StringToEvent(data[3]);
            eventToToggle = HomeBuilder.StringToEvent(data[4]);
            lightIntensity = float.Parse(data[5],CultureInfo.InvariantCulture);
            spotAngle = float.Parse(data[6], CultureInfo.InvariantCulture);
            sideThickness = float.Parse(data[7], CultureInfo.InvariantCulture);
            fGlare = float.Parse(data[8], CultureInfo.InvariantCulture);
            bGlare = float.Parse(data[9], CultureInfo.InvariantCulture);
            lightColor = data[10];
            pos = HomeBuilder.ConvertStringToVector3(data[11]);
            rot = HomeBuilder.ConvertStringToVector3(data[12]);
            cameraDist = float.Parse(data[13],CultureInfo.InvariantCulture);
            startDist = float.Parse(data[14], CultureInfo.InvariantCulture);
            beamType = int.Parse(data[15]);
            truncatedRadius = float.Parse(data[16], CultureInfo.InvariantCulture);
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }
    #endregion

    #region UpdateTransformValues
    /// <summary>
    /// Needs currentBeamObject to exist already, since it does not create the beam. Position
    /// becomes the model pivot plus pos, and rotation is set absolutely.
    /// </summary>
    public void UpdateTransformValues()
    {
        Vector3 pivotPose = GetComponent<DefaultComponentCode>().ReturnCurrentPivotPosition(true);
        currentBeamObject.transform.position = pivotPose + pos;
        currentBeamObject.transform.eulerAngles = rot;
    }
    #endregion
    #region For MoveAndRotate

    public void SetInitialValuesForObject()
    {
        //nothingSpeceificToDo
    }

    public void LoadObjectBackToInitialValues()
    {
        //nothingSpecificToDo
    }
    #endregion
    #endregion
}
