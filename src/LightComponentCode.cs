/*
 * Attaches a configurable point or spot light to a builder-placed model. On Start it removes
 * itself if the land reports the component limit reached. Otherwise it creates a child
 * "LightObject" holding the Light and places it at the model's pivot plus pos, rotated by rot.
 * Events passed to HandleEvent set, clear or toggle isOn, and SetLightOnOff pushes every stored
 * setting onto the Light. Settings are saved as a '{'-separated string; LoadValuesFromStringData
 * reads an array in the same order, starting at index 1 after the type header.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Serialization;

public class LightComponentCode : MonoBehaviour, IComponentCode
{
    #region Variables

    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    public EventComponent enableEvent;
    public EventComponent disableEvent;
    public EventComponent eventToToggle;
  
    public bool isOn = true;
    /// <summary>
    /// 0 selects a point light; any other value gives a spot light (see SetLightOnOff).
    /// </summary>
    public int lightType = 1;
    public float lightIntensity = 4;
    public float lightRange = 8;
    public float spotAngle = 60;
    /// <summary>
    /// Stored as text and converted with HomeBuilder.ConvertStringToColor; the default has four
    /// '|'-separated parts.
    /// </summary>
    public string lightColor = "1|1|0|1";
    /// <summary>
    /// Offset of the light object from the model's pivot; the default (0,2,0) puts the light 2
    /// units above it. rot is applied as world Euler angles.
    /// </summary>
    public Vector3 pos = new Vector3(0, 2, 0);
    public Vector3 rot = new Vector3(90, 0, 0);
    public LandCode landCode { get; set; }
    public Light myLight;
    /// <summary>
    /// FormerlySerializedAs makes values serialized under the name currentParticleObject load into
    /// this field.
    /// </summary>
    [FormerlySerializedAs("currentParticleObject")] public GameObject currentLightObject;

    #endregion

    #region Initializer

    public void Start()
    {
        if (landCode == null) landCode = LandCode.GetLandForComponents(gameObject);



        // When the limit is reached, the component removes itself from the model's
        // attachedComponents list and is destroyed immediately, before any light object exists.
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel builderCreatedModel = GetComponent<BuilderCreatedModel>();

            if (builderCreatedModel.attachedComponents.Contains(this))
            {
                builderCreatedModel.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);
            return;
        }

        // The child light must exist before its transform is positioned below.
        CheckNullAndAddLight();

        var centerPivotPos = GetComponent<DefaultComponentCode>().ReturnCurrentPivotPosition(true, false);
        currentLightObject.transform.position = centerPivotPos + pos;
        currentLightObject.transform.eulerAngles = rot;
    }

    #endregion

    #region Apply values

    /// <summary>
    /// Copies settings from another light component, duplicating its events through HomeBuilder
    /// instead of sharing them. If the source is not a LightComponentCode, the cast yields null and
    /// the first read throws.
    /// </summary>
    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        LightComponentCode source = icomComponentCode as LightComponentCode;
        this.isOn = source.isOn;
        this.lightType = source.lightType;
        this.lightIntensity = source.lightIntensity;
        this.lightColor = source.lightColor;
        this.enableEvent = HomeBuilder.DuplicateEventFromSource(source.enableEvent);
        this.disableEvent = HomeBuilder.DuplicateEventFromSource(source.disableEvent);
        this.eventToToggle = HomeBuilder.DuplicateEventFromSource(source.eventToToggle);


        this.spotAngle = source.spotAngle;
        this.lightRange = source.lightRange;
        this.pos = source.pos;
        this.rot = source.rot;

        CheckNullAndAddLight();
        // Applies the copied type, color, range and on state to the Light, whether it already
        // existed or was just created.
        SetLightOnOff(isOn);
    }

    #endregion

    public void HandleEvent(EventComponent eventToRise)
    {
        if (landCode == null) landCode = LandCode.GetLandForComponents(gameObject);

        CheckNullAndAddLight();

        // The three checks are independent, so an event matching several slots applies each one in
        // turn. For example, matching both enableEvent and eventToToggle sets isOn to true, then
        // flips it, leaving the light off.
        if (HomeBuilder.EventIsMatch(eventToRise, enableEvent))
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

    #region Specific methods to this component

    /// <summary>
    /// Rewrites every stored setting, not just the enabled state, so it also serves as the refresh
    /// after edits.
    /// </summary>
    public void SetLightOnOff(bool _set)
    {


        CheckNullAndAddLight();

        myLight.enabled = _set;
        myLight.intensity = lightIntensity;
        myLight.range = lightRange;
        myLight.color = HomeBuilder.ConvertStringToColor(lightColor);
        myLight.type = lightType == 0 ? LightType.Point : LightType.Spot;


        // The spot angle is written only for spot lights; a point light keeps its previous value.
        if (myLight.type == LightType.Spot)
        {
            myLight.spotAngle = spotAngle;
        }

        myLight.bounceIntensity = 0;
    }

    /// <summary>
    /// Creates the light only while myLight is null, so repeated calls are cheap.
    /// </summary>
    public void CheckNullAndAddLight()
    {
        if (myLight == null)
        {
            GameObject emptyObject = new GameObject("LightObject");
            // Instantiating a temporary empty object under this transform yields the child; the
            // temporary template is then destroyed.
            currentLightObject = Instantiate(emptyObject, this.gameObject.transform);
            myLight = currentLightObject.AddComponent<Light>();
            Destroy(emptyObject);

            myLight.renderMode = LightRenderMode.ForcePixel;
            myLight.intensity = lightIntensity;
            myLight.range = lightRange;
            myLight.color = HomeBuilder.ConvertStringToColor(lightColor);
            myLight.type = LightType.Spot;
            myLight.spotAngle = spotAngle;

            // SetLightOnOff calls back into this method, but myLight is already set, so there is
            // no recursion. It applies lightType and leaves the new light disabled.
            SetLightOnOff(false);

        }
    }

    public void OnPlayerEnterTheLand()
    {
        // Only turns the light on; a light with isOn false is left as it is.
        if (isOn) SetLightOnOff(true);
    }

    #endregion

    #region Creator helper

    public void OnDestroy()
    {
        // The light object is a separate child, so it is destroyed explicitly along with this
        // component.
        if (currentLightObject) Destroy(currentLightObject.gameObject);
    }
   

    public List<EventComponent> MyEvents()
    {
        return new List<EventComponent>() { enableEvent, disableEvent, eventToToggle };
    }

    #region Save logic
    /// <summary>
    /// Field order must match the indices in LoadValuesFromStringData: 1 isOn, 2 type, 3 intensity,
    /// 4 enable event, 5 disable event, 6 color, 7 spot angle, 8 range, 9 pos, 10 rot, 11 toggle
    /// event. Every field, including the last, is followed by '{'.
    /// </summary>
    public string ReturnValuesStringToSaveData()
    {
        string linkData = "";

        linkData += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, this.gameObject) + "{";
        linkData += isOn.ToString() + "{";
        linkData += lightType.ToString() + "{";
        linkData += lightIntensity.ToString(CultureInfo.InvariantCulture) + "{";
        linkData += HomeBuilder.EventToString(enableEvent) + "{";
        linkData += HomeBuilder.EventToString(disableEvent) + "{";
        linkData += lightColor + "{";
        linkData += spotAngle.ToString(CultureInfo.InvariantCulture) + "{";
        linkData += lightRange.ToString(CultureInfo.InvariantCulture) + "{";

        // Vectors are rounded to 3 decimals and written as "(x,y,z)" with invariant culture; for
        // example, the default pos becomes "(0,2,0)".
        Vector3 roundedVector0 = HomeBuilder.RoundVector(pos, 3);
        string x0 = roundedVector0.x.ToString(CultureInfo.InvariantCulture);
        string y0 = roundedVector0.y.ToString(CultureInfo.InvariantCulture);
        string z0 = roundedVector0.z.ToString(CultureInfo.InvariantCulture);
        linkData += "(" + x0 + "," + y0 + "," + z0 + "){";

        Vector3 roundedVector1 = HomeBuilder.RoundVector(rot, 3);
        string x1 = roundedVector1.x.ToString(CultureInfo.InvariantCulture);
        string y1 = roundedVector1.y.ToString(CultureInfo.InvariantCulture);
        string z1 = roundedVector1.z.ToString(CultureInfo.InvariantCulture);
        linkData += "(" + x1 + "," + y1 + "," + z1 + "){";

        linkData += HomeBuilder.EventToString(eventToToggle) + "{";

        return linkData;
    }

  
    public void LoadValuesFromStringData(string[] data)
    {
        // The first three fields are parsed outside the try, so a malformed value throws to the
        // caller. A failure inside the try, such as an array without index 11, is logged, and the
        // fields not yet reached keep their current values.
        isOn = bool.Parse(data[1]);
        lightType = int.Parse(data[2]);
        lightIntensity = float.Parse(data[3], CultureInfo.InvariantCulture);
        try
        {
            this.enableEvent = HomeBuilder.StringToEvent(data[4]);
            this.disableEvent = HomeBuilder.StringToEvent(data[5]);

            lightColor = data[6];
            spotAngle = float.Parse(data[7], CultureInfo.InvariantCulture);
            lightRange = float.Parse(data[8], CultureInfo.InvariantCulture);
            pos = HomeBuilder.ConvertStringToVector3(data[9]);
            rot = HomeBuilder.ConvertStringToVector3(data[10]);

            this.eventToToggle = HomeBuilder.StringToEvent(data[11]);
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }
    #endregion

    #endregion

    #region Update UI

    /// <summary>
    /// Same placement as in Start; this requires currentLightObject to exist already.
    /// </summary>
    public void UpdateTransformValues()
    {
        var centerPivotPos = GetComponent<DefaultComponentCode>().ReturnCurrentPivotPosition(true, false);
        currentLightObject.transform.position = centerPivotPos + pos;
        currentLightObject.transform.eulerAngles = rot;
    }

    #endregion

    #region Helper methods
    public void SetInitialValuesForObject()
    {
    }
    public void LoadObjectBackToInitialValues()
    {
    }
    #endregion
}
