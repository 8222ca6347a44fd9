/*
 * Creates a particle effect under a builder-made object on a land, then plays, stops and saves it.
 * Start finds the owning LandCode by walking up the parent chain. It removes itself if the land's
 * limit for this component type is reached; otherwise it schedules AfterStart, which builds the
 * effect through UpdateValues. UpdateValues replaces the current instance with a new copy of the
 * selected prefab and then does one of two things: it pushes the stored settings onto it, or, when
 * the selection just changed in the builder, it reads the prefab's settings back into the fields.
 * FixedUpdate and HandleEvent start and stop playback, and the save string's field order must
 * match the indices read in LoadValuesFromStringData.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The fields below are the persisted settings. pos is added to the object's pivot as a world
/// offset, rot is applied as world Euler angles, and scale becomes the instance's local scale.
/// </summary>
public class VfxComponentCode : MonoBehaviour, IComponentCode
{
    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    public LandCode landCode { get; set; }
    public EventComponent eventToEnable;
    public EventComponent eventToDisable;
    public EventComponent eventToToggle;
    public string categorySelected;
    public string itemSelected;
    public EventComponent eventToPlay;
    public bool autoPlay;
    public bool isLoop;
    public float duration;
    public float lifeTime;
    public float particleSize;
    public int maxParticle;
    public float simulationSpeed;
    public float gravity;
    /// <summary>
    /// The config panel sets this while it is open. UpdateValues then plays regardless of isOn, and
    /// in build mode FixedUpdate rebuilds the effect whenever it has stopped.
    /// </summary>
    public bool overridePlayForUi;
    public bool isOn = true;
    public Vector3 pos = new Vector3(0, 1, 0);
    public Vector3 rot = Vector3.zero;
    public Vector3 scale = Vector3.one;

    /// <summary>
    /// The live instance, parented under this object. Every UpdateValues call destroys and replaces
    /// it, and OnDisable and OnDestroy also destroy it.
    /// </summary>
    public ParticleSystem currentParticleObject;

    public void Start()
    {
        if (gameObject == null)
        {
            return;
        }


        if (landCode == null)
        {
            // Stops at the first ancestor that carries a LandCode.
            for (Transform t = transform.parent; t != null && landCode == null; t = t.parent)
            {
                landCode = t.GetComponent<LandCode>();
            }
        }

        // At the land's limit, the component first takes itself out of the model's attached list
        // and then destroys itself, so the model holds no reference to a destroyed component.
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel b = GetComponent<BuilderCreatedModel>();

            if (b.attachedComponents.Contains(this))
            {
                b.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);
            return;
        }

        try
        {
            StartCoroutine(AfterStart());
        }
        catch (Exception)
        {

        }
        // Later OnEnable calls rebuild only after this is set. OnDisable destroys the instance, so
        // a re-enabled object needs that rebuild.
        started = true;
    }

    private void OnEnable()
    {
        // Skips the first enable, which happens before Start.
        if(started)
            StartCoroutine(AfterStart());
    }

    /// <summary>
    /// LoadValuesFromStringData sets this. It makes UpdateValues apply the stored settings even
    /// when particleChanged is true, and the next particleChanged call clears it.
    /// </summary>
    private bool loadedFromSave = false;
    private bool started = false;
    /// <summary>
    /// ApplyDuplication sets this so that the next particleChanged rebuild keeps the copied values
    /// instead of reading them from the prefab. That rebuild clears it again.
    /// </summary>
    private bool duplicated = false;

    /// <summary>
    /// Copies every setting from the source. Event slots go through
    /// HomeBuilder.DuplicateEventFromSource instead of being assigned directly, and the flag makes
    /// the next prefab-changing rebuild keep these values.
    /// </summary>
    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        VfxComponentCode tempSource = icomComponentCode as VfxComponentCode;
        this.isOn = tempSource.isOn;
        this.eventToEnable = HomeBuilder.DuplicateEventFromSource(tempSource.eventToEnable);
        this.eventToDisable = HomeBuilder.DuplicateEventFromSource(tempSource.eventToDisable);
        this.eventToToggle = HomeBuilder.DuplicateEventFromSource(tempSource.eventToToggle);
        this.categorySelected = tempSource.categorySelected;
        this.itemSelected = tempSource.itemSelected;
        this.eventToPlay = HomeBuilder.DuplicateEventFromSource(tempSource.eventToPlay);
        this.autoPlay = tempSource.autoPlay;
        this.isLoop = tempSource.isLoop;
        this.pos = tempSource.pos;
        this.rot = tempSource.rot;
        this.scale = tempSource.scale;
        this.duration = tempSource.duration;
        this.lifeTime = tempSource.lifeTime;
        this.particleSize = tempSource.particleSize;
        this.maxParticle = tempSource.maxParticle;
        this.simulationSpeed = tempSource.simulationSpeed;
        this.gravity = tempSource.gravity;
        duplicated = true;
    }

    /// <summary>
    /// Every field is followed by "{", so the string ends with one. The type prefix is index 0 and
    /// the fields follow as indices 1 to 18, the same order LoadValuesFromStringData reads. Vectors
    /// are written as "(x,y,z)" and numbers use the invariant culture, so the decimal point is
    /// always "." whatever the locale.
    /// </summary>
    public string ReturnValuesStringToSaveData()
    {
        string output = "";
        //data type
        output += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, this.gameObject) + "{";
        output += isOn.ToString() + "{";
        output += HomeBuilder.EventToString(eventToEnable) + "{";
        output += HomeBuilder.EventToString(eventToDisable) + "{";
        output += categorySelected + "{";
        output += itemSelected + "{";
        output += HomeBuilder.EventToString(eventToPlay) + "{";
        output += autoPlay.ToString() + "{";
        output += isLoop.ToString() + "{";
        var tempV = HomeBuilder.RoundVector(pos, 3);
        string tempX = tempV.x.ToString(System.Globalization.CultureInfo.InvariantCulture);
        string tempY = tempV.y.ToString(System.Globalization.CultureInfo.InvariantCulture);
        string tempZ = tempV.z.ToString(System.Globalization.CultureInfo.InvariantCulture);
        output += "(" + tempX + "," + tempY + "," + tempZ + "){";
        var tempR = HomeBuilder.RoundVector(rot, 3);
        string tempRx = tempR.x.ToString(System.Globalization.CultureInfo.InvariantCulture);
        string tempRy = tempR.y.ToString(System.Globalization.CultureInfo.InvariantCulture);
        string tempRz = tempR.z.ToString(System.Globalization.CultureInfo.InvariantCulture);
        output += "(" + tempRx + "," + tempRy + "," + tempRz + "){";
        var tempS = HomeBuilder.RoundVector(scale, 3);
        string tempSx = tempS.x.ToString(System.Globalization.CultureInfo.InvariantCulture);
        string tempSy = tempS.y.ToString(System.Globalization.CultureInfo.InvariantCulture);
        string tempSz = tempS.z.ToString(System.Globalization.CultureInfo.InvariantCulture);
        output += "(" + tempSx + "," + tempSy + "," + tempSz + "){";
        output += duration.ToString(System.Globalization.CultureInfo.InvariantCulture) + "{";
        output += lifeTime.ToString(System.Globalization.CultureInfo.InvariantCulture) + "{";
        output += particleSize.ToString(System.Globalization.CultureInfo.InvariantCulture) + "{";
        output += maxParticle.ToString(System.Globalization.CultureInfo.InvariantCulture) + "{";
        output += simulationSpeed.ToString(System.Globalization.CultureInfo.InvariantCulture) + "{";
        output += gravity.ToString(System.Globalization.CultureInfo.InvariantCulture) + "{";
        output += HomeBuilder.EventToString(eventToToggle) + "{";
        return output;
    }

    /// <summary>
    /// Expects the saved string already split, with the type at index 0. A parse failure ends the
    /// assignments at that field: earlier fields keep their new values, later ones keep their old
    /// values, and loadedFromSave is set either way.
    /// </summary>
    public void LoadValuesFromStringData(string[] data)
    {
        try
        {
            isOn = bool.Parse(data[1]);
            eventToEnable = HomeBuilder.StringToEvent(data[2]);
            eventToDisable = HomeBuilder.StringToEvent(data[3]);
            categorySelected = data[4];
            itemSelected = data[5];
            eventToPlay = HomeBuilder.StringToEvent(data[6]);
            autoPlay = bool.Parse(data[7]);
            isLoop = bool.Parse(data[8]);
            pos = HomeBuilder.ConvertStringToVector3(data[9]);
            rot = HomeBuilder.ConvertStringToVector3(data[10]);
            scale = HomeBuilder.ConvertStringToVector3(data[11]);
            duration = float.Parse(data[12], System.Globalization.CultureInfo.InvariantCulture);
            lifeTime = float.Parse(data[13], System.Globalization.CultureInfo.InvariantCulture);
            particleSize = float.Parse(data[14], System.Globalization.CultureInfo.InvariantCulture);
            maxParticle = int.Parse(data[15], System.Globalization.CultureInfo.InvariantCulture);
            simulationSpeed = float.Parse(data[16], System.Globalization.CultureInfo.InvariantCulture);
            gravity = float.Parse(data[17], System.Globalization.CultureInfo.InvariantCulture);
            eventToToggle = HomeBuilder.StringToEvent(data[18]);
        }
        catch (Exception)
        {

        }
        loadedFromSave = true;
    }

    /// <summary>
    /// After a 0.1 s wait, it passes particleChanged = true only when the local player is building
    /// this land and nothing was loaded from a save. In that case the fields take the prefab
    /// defaults unless the component was duplicated. The instance is hidden afterwards when
    /// autoPlay is off.
    /// </summary>
    IEnumerator AfterStart()
    {
        yield return new WaitForSeconds(0.1f);
        if (InGamePermissionManager.Instance.IsBuildingOnLand &&
            HomeBuilder.Instance.currentBuildingLand == landCode && !loadedFromSave)
        {
            UpdateValues(true);
        }
        else
        {
            UpdateValues(false);
        }
        if (!autoPlay)
        {
            currentParticleObject.gameObject.SetActive(false);
        }
    }

    private void FixedUpdate()
    {
        // Only the land the main player is currently on drives its effects.
        if (landCode != ReferenceManager.Instance.mainPlayerEnteredLand) return;
        if (currentParticleObject == null)
        {
            return;
        }
        if (InGamePermissionManager.Instance.IsBuildingOnLand)
        {
            // While in build mode, the open config panel keeps the effect alive by rebuilding it
            // once it stops. Without the panel, any playback is stopped.
            if (!currentParticleObject.isPlaying && overridePlayForUi)
            {
                UpdateValues(false);
            }
            else
            {
                if (currentParticleObject != null)
                {
                    if (currentParticleObject.isPlaying && !overridePlayForUi)
                    {
                        currentParticleObject.Stop();

                    }

                }
            }
        }
        else
        {
            bool canPlay = isOn || overridePlayForUi;
            bool autoflag = autoPlay && currentParticleObject == null;
            // Outside build mode, a looping effect is restarted once its system reports that it is
            // no longer playing. Each restart creates a fresh instance through UpdateValues.
            bool loopFlag = isLoop && currentParticleObject != null && !currentParticleObject.isPlaying;
            if (canPlay && (autoflag || loopFlag))
            {
                UpdateValues(false);
            }

        }
    }

    /// <summary>
    /// Rebuilds the effect from the selected prefab and returns the new instance, or null if the
    /// prefab could not be loaded. particleChanged marks a new selection in the builder;
    /// inGameEvent forces playback.
    /// </summary>
    public GameObject UpdateValues(bool particleChanged, bool inGameEvent = false)
    {
        if (currentParticleObject != null)
        {
            Destroy(currentParticleObject.gameObject);
        }

        // With nothing selected, it falls back to the "Water" category and that category's first
        // item.
        VfxHomeBuilderConfig waterItem = GameConfig.Get().vfxHomeBuilder.Find(x => x.categoryName == "Water");
        if (string.IsNullOrEmpty(categorySelected))
        {
            categorySelected = waterItem.categoryName;
        }

        if (string.IsNullOrEmpty(itemSelected))
        {
            itemSelected = waterItem.VfxDetails[0].vfxName;
        }
        GameObject source = GameConfig.Get().LoadParticleObject(categorySelected, itemSelected);

        if (source == null)
        {
            return null;
        }

        currentParticleObject = Instantiate(source).GetComponent<ParticleSystem>();
        // Passing false keeps the prefab's local transform relative to this object. The world
        // position is then set to pivot plus pos; for example, pivot (2,0,5) with the default pos
        // (0,1,0) gives (2,1,5).
        currentParticleObject.transform.SetParent(this.transform, false);
        currentParticleObject.transform.localScale = scale;
        Vector3 currentPos = GetComponent<DefaultComponentCode>().ReturnCurrentPivotPosition();
        currentParticleObject.transform.position = currentPos + pos;
        //check with custom particle settings
        List<ParticleSystem> free = new List<ParticleSystem>();
        free.AddRange(currentParticleObject.GetComponentsInChildren<ParticleSystem>().ToList());

        for (int i = 0; i < free.Count; i++)
        {
            // Every system is stopped and cleared, then set to local simulation and scaling so its
            // particles follow this object's movement and scale.
            free[i].Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            var main = free[i].main;
            main.simulationSpace = ParticleSystemSimulationSpace.Local;
            main.scalingMode = ParticleSystemScalingMode.Local;
        }
        // Stored settings are applied unless the selection just changed, and a value loaded from a
        // save always takes this path. Only free[0] receives them.
        if (!particleChanged || loadedFromSave)
        {
            var main = free[0].main;
            main.playOnAwake = autoPlay;
            main.duration = duration;
            main.loop = isLoop;
            // MinMaxCurve(float) builds a constant, so any curve or range in the prefab is
            // replaced by the single stored value.
            main.startLifetime = new ParticleSystem.MinMaxCurve(lifeTime);
            main.startSize = new ParticleSystem.MinMaxCurve(particleSize);
            main.maxParticles = maxParticle;
            main.simulationSpeed = simulationSpeed;
            main.gravityModifier = new ParticleSystem.MinMaxCurve(gravity);
            currentParticleObject.transform.eulerAngles = rot;
        }
        else
        {
            var main = free[0].main;
            if (duplicated)
            {
                duplicated = false;
                //we have  to use old values
            }
            else
            {
                //update values from prefab
                isLoop = main.loop;
                autoPlay = main.playOnAwake;
                duration = main.duration;
                // lifeTime and gravity read constantMax, so for a prefab range the upper bound is
                // stored. startSize reads constant.
                lifeTime = main.startLifetime.constantMax;
                particleSize = main.startSize.constant;
                maxParticle = main.maxParticles;
                simulationSpeed = main.simulationSpeed;
                gravity = main.gravityModifier.constantMax;
                rot = currentParticleObject.transform.eulerAngles;
            }
        }
        // Plays when the component is on and set to autoplay, when an in-game event triggered the
        // call, or while the config panel is open. Otherwise it stays stopped.
        if ((isOn && autoPlay) || inGameEvent || overridePlayForUi)
        {
            free[0].Play();
        }
        else
        {
            free[0].Stop();
        }

        // Clearing the flag only after a selection change means later selection changes read the
        // prefab defaults instead of reapplying the loaded ones.
        if (loadedFromSave && particleChanged)
        {
            loadedFromSave = false;//we want to choose another particle!
        }
        return currentParticleObject.gameObject;
    }

    /// <summary>
    /// Moves and rotates the existing instance without rebuilding it. Unlike UpdateValues, it
    /// passes true to ReturnCurrentPivotPosition.
    /// </summary>
    public void UpdateTransformValues()
    {
        if (currentParticleObject == null)
        {
            return;
        }
        currentParticleObject.transform.localScale = scale;
        Vector3 currentPos = GetComponent<DefaultComponentCode>().ReturnCurrentPivotPosition(true);
        currentParticleObject.transform.position = currentPos + pos;
        currentParticleObject.transform.eulerAngles = rot;
    }

    /// <summary>
    /// Each slot is tested on its own, in the order enable, disable, toggle, play, so one event
    /// bound to several slots triggers each of them. For example, an event set as both enable and
    /// play first sets isOn to true and then rebuilds and plays the effect.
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
            if (currentParticleObject)
            {
                currentParticleObject.Stop();
            }
        }
        if (HomeBuilder.EventIsMatch(eventToRise, eventToToggle))
        {
            isOn = !isOn;
            if (isOn)
            {
                UpdateValues(false, true);
            }
            else
            {
                if (currentParticleObject)
                {
                    currentParticleObject.Stop();
                }
            }
        }
        if (HomeBuilder.EventIsMatch(eventToRise, eventToPlay))
        {
            if (isOn)
            {
                UpdateValues(false, true);
            }
        }
    }
    /// <summary>
    /// These three IComponentCode members do nothing for this component.
    /// </summary>
    public void OnPlayerEnterTheLand()
    {

    }

    public void SetInitialValuesForObject()
    {

    }

    public void LoadObjectBackToInitialValues()
    {
        
    }

    /// <summary>
    /// The instance is destroyed with this component, as well as on disable.
    /// </summary>
    public void OnDestroy()
    {
        if (currentParticleObject)
        {
            Destroy(currentParticleObject.gameObject);
        }
    }
    private void OnDisable()
    {
        if (currentParticleObject)
        {
            Destroy(currentParticleObject.gameObject);
        }
    }

    /// <summary>
    /// Lists all four event slots in the order enable, disable, play, toggle.
    /// </summary>
    public List<EventComponent> MyEvents()
    {
        List<EventComponent> ret = new List<EventComponent>();
        ret.Add(eventToEnable);
        ret.Add(eventToDisable);
        ret.Add(eventToPlay);
        ret.Add(eventToToggle);        
        return ret;
    }
}
