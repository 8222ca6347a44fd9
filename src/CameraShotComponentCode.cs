/*
 * Plays a scripted camera shot on a land: on matching events it spawns a Cinemachine virtual
 * camera at the stored pose, blends to it, and later tears it down. Shot cameras are shared
 * through landCode's two slots, shotCamera1 for the current shot and shotCamera2 for the one being
 * blended away from, so separate components on the same land hand over to each other.
 * SetCameraShot sets the blend time and style, then starts AfterShotFinihsed, which waits out the
 * blend, drops the previous camera and queues onShotTransitionFinished. Settings round-trip
 * through a '{'-separated save string and are edited by CameraShotComponentCodeUI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cinemachine;
using UnityEngine;

public class CameraShotComponentCode : MonoBehaviour, IComponentCode
{
    public EventComponent eventToSwitchToShot;
    public EventComponent onShotTransitionFinished;
    public EventComponent toggleEvent;
    public EventComponent onToSwitchBackToPlayerCamera;

    public Vector3 pos;
    public Vector3 rot;
    public float timeToCrossfade = 2f;
    public int crossfadeType; // 0 - soft, 1 - medium, 2 - instant

    public string customName { get; set; }

    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    public LandCode landCode { get; set; }

    public void Start()
    {
        // landCode may already be assigned from outside; the lookup runs only while it is still
        // null.
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(gameObject);
        }

        //check if this is a legit one , not there are too much same kind component than the limit is, delete it
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            //destroy this continue
            BuilderCreatedModel builderCreatedModel = GetComponent<BuilderCreatedModel>();
            // The reference is removed from the model's component list before the component
            // destroys itself, so the list does not keep a removed component.
            if (builderCreatedModel.attachedComponents.Contains(this))
            {
                builderCreatedModel.attachedComponents.Remove(this);
            }

            // DestroyImmediate removes the component within this frame, and the return skips the
            // rest of Start.
            DestroyImmediate(this);
            return;
        }
    }

    /// <summary>
    /// Events are passed through HomeBuilder.DuplicateEventFromSource, while the pose and crossfade
    /// values are assigned directly from the source component.
    /// </summary>
    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        var item = icomComponentCode as CameraShotComponentCode;

        eventToSwitchToShot = HomeBuilder.DuplicateEventFromSource(item.eventToSwitchToShot);
        onShotTransitionFinished = HomeBuilder.DuplicateEventFromSource(item.onShotTransitionFinished);
        onToSwitchBackToPlayerCamera = HomeBuilder.DuplicateEventFromSource(item.onToSwitchBackToPlayerCamera);
        toggleEvent = HomeBuilder.DuplicateEventFromSource(item.toggleEvent);
        pos = item.pos;
        rot = item.rot;
        timeToCrossfade = item.timeToCrossfade;
        crossfadeType = item.crossfadeType;
    }

    /// <summary>
    /// The three checks are independent, so an event matching more than one field runs each action
    /// in turn. For example, an event matching both eventToSwitchToShot and
    /// onToSwitchBackToPlayerCamera starts a shot and then ends it.
    /// </summary>
    public void HandleEvent(EventComponent eventToRise)
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(gameObject);
        }

        if (HomeBuilder.EventIsMatch(eventToRise, eventToSwitchToShot))
        {
            SetCameraShot();
        }

        if (HomeBuilder.EventIsMatch(eventToRise, onToSwitchBackToPlayerCamera))
        {
            EndCameraShot();
        }

        // The toggle decides by the land's shared state, not this component's: any live shot on
        // the land is ended, otherwise this shot starts. Unity's null check treats a destroyed
        // camera as null, so after EndCameraShot the slot reads as empty only once its delayed
        // destroy has run.
        if (HomeBuilder.EventIsMatch(eventToRise, toggleEvent))
        {
            if (landCode.shotCamera1 != null)
            {
                EndCameraShot();
            }
            else
            {
                SetCameraShot();
            }
        }
    }
    
    private void SetCameraShot()
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(gameObject);
        }

        GameObject tempCam = new GameObject("ShotCam");
        
        // A shot is already live. The older outgoing camera is destroyed, the current one drops to
        // priority 15 and moves to slot two, and the new camera takes slot one at priority 20.
        // Cinemachine therefore blends from the old shot straight into the new one.
        if (landCode.shotCamera1 != null)
        {
            //in the middle of something

            if (landCode.shotCamera2 != null)
            {
                Destroy(landCode.shotCamera2);
            }

            landCode.shotCamera1.GetComponent<CinemachineVirtualCamera>().Priority = 15;
            landCode.shotCamera2 = landCode.shotCamera1;
            landCode.shotCamera1 = tempCam;
        }
        else
        {
            landCode.shotCamera1 = tempCam;
        }

        // The camera stays inactive until its pose, priority and blend entries are set, so it goes
        // live only at the SetActive(true) below, with the updated blend.
        tempCam.SetActive(false);

        tempCam.transform.position = pos;

        tempCam.transform.eulerAngles = rot;

        var virtualCam = tempCam.AddComponent<CinemachineVirtualCamera>();

        virtualCam.Priority = 20;

        // Blend time is clamped to at least 0.1 seconds, and the instant type forces 0. A
        // timeToCrossfade of 0.05 gives 0.1 with type 0, and 0 with type 2.
        float blendTime = timeToCrossfade;

        if (blendTime < 0.1f)
        {
            blendTime = 0.1f;
        }

        if (crossfadeType == 2)
        {
            blendTime = 0f;
        }
        
        // Only custom blend entries whose from or to name is ShotCam are rewritten, which matches
        // the name given to the new GameObject. The edited list is written back as a new array on
        // the main camera's CinemachineBrain.
        var blendSettings = Camera.main.GetComponent<CinemachineBrain>().m_CustomBlends.m_CustomBlends.ToList();
        for (int i = 0; i < blendSettings.Count; i++)
        {
            var blend = blendSettings[i];

            if (blend.m_To == "ShotCam" || blend.m_From == "ShotCam")
            {
                blend.m_Blend.m_Time = blendTime;
                blend.m_Blend.m_Style = GetStyle();
                blendSettings[i] = blend;
            }
        }

        Camera.main.GetComponent<CinemachineBrain>().m_CustomBlends.m_CustomBlends = blendSettings.ToArray();
        
        tempCam.SetActive(true);

        // Stopping earlier coroutines leaves only the newest shot's wait running, so a quick
        // second shot does not let an earlier wait fire its finish event or destroy cameras.
        StopAllCoroutines();
        StartCoroutine(AfterShotFinihsed());
    }

    
    /// <summary>
    /// Deactivating both slot cameras takes them out of Cinemachine's choice, so the view moves to
    /// whichever camera remains. Each camera is destroyed after timeToCrossfade seconds, and the
    /// slots themselves are not cleared here. The pending AfterShotFinihsed is stopped, so no
    /// finish event follows.
    /// </summary>
    private void EndCameraShot()
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(gameObject);
        }

        if (landCode.shotCamera1 != null)
        {
            landCode.shotCamera1.gameObject.SetActive(false);
            Destroy(landCode.shotCamera1.gameObject, timeToCrossfade);
        }
        
        if (landCode.shotCamera2 != null)
        {
            landCode.shotCamera2.gameObject.SetActive(false);
            Destroy(landCode.shotCamera2.gameObject, timeToCrossfade);
        }

        StopAllCoroutines();
    }

    /// <summary>
    /// crossfadeType 0 maps to EaseInOut, and 1 or any other value maps to Linear. Instant shots
    /// (2) also get Linear, but with a zero blend time.
    /// </summary>
    private CinemachineBlendDefinition.Style GetStyle()
    {
        switch (crossfadeType)
        {
            case 0:
                return CinemachineBlendDefinition.Style.EaseInOut;
            case 1:
                return CinemachineBlendDefinition.Style.Linear;
            
            default:
                return CinemachineBlendDefinition.Style.Linear;
        }
    }

    /// <summary>
    /// Waits the same clamped blend time as SetCameraShot and skips the wait for instant shots. It
    /// then destroys the outgoing camera and adds onShotTransitionFinished to the land's event list
    /// if HomeBuilder.EventIsValied accepts it.
    /// </summary>
    private IEnumerator AfterShotFinihsed()
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(gameObject);
        }

        if (crossfadeType != 2)
        {
            float blendTime = timeToCrossfade;
            if (blendTime < 0.1f)
            {
                blendTime = 0.1f;
            }
            
            yield return new WaitForSeconds(blendTime);
        }

        if (landCode.shotCamera2 != null)
        {
            Destroy(landCode.shotCamera2);
        }

        if (HomeBuilder.EventIsValied(onShotTransitionFinished))
        {
            landCode.AddNewEventToList(onShotTransitionFinished);
        }
    }

    public void OnPlayerEnterTheLand()
    {
        
    }

    
    /// <summary>
    /// Removing the component ends any shot on its land, including cameras another component
    /// created, because the slots live on landCode.
    /// </summary>
    public void OnDestroy()
    {
        EndCameraShot();
    }

    /// <summary>
    /// The four event fields are returned in a fixed order, and null fields are included as null
    /// entries.
    /// </summary>
    public List<EventComponent> MyEvents()
    {
        return new List<EventComponent>() {eventToSwitchToShot, onShotTransitionFinished, onToSwitchBackToPlayerCamera, toggleEvent};
    }

    /// <summary>
    /// Fields are written in a fixed order, each followed by '{': type info, then the switch,
    /// finished and back events, then position, rotation, crossfade time and crossfade type, and
    /// the toggle event last. Because the toggle event comes last, LoadValuesFromStringData can
    /// treat it as optional.
    /// </summary>
    public string ReturnValuesStringToSaveData()
    {
        string content = "";

        content += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, gameObject) + "{";
        content += HomeBuilder.EventToString(eventToSwitchToShot) + "{";
        content += HomeBuilder.EventToString(onShotTransitionFinished) + "{";
        content += HomeBuilder.EventToString(onToSwitchBackToPlayerCamera) + "{";
        
        var round = HomeBuilder.RoundVector(pos, 3);
        // Invariant culture keeps '.' as the decimal separator, so a value such as 1.5 is never
        // written as 1,5, which would clash with the commas between components.
        var xPos = round.x.ToString(CultureInfo.InvariantCulture);
        var yPos = round.y.ToString(CultureInfo.InvariantCulture);
        var zPos = round.z.ToString(CultureInfo.InvariantCulture);
        content += "(" + xPos + "," + yPos + "," + zPos + "){";
        
        var roundRot = HomeBuilder.RoundVector(rot, 3);
        var xRot = roundRot.x.ToString(CultureInfo.InvariantCulture);
        var yRot = roundRot.y.ToString(CultureInfo.InvariantCulture);
        var zRot = roundRot.z.ToString(CultureInfo.InvariantCulture);
        content += "(" + xRot + "," + yRot + "," + zRot + "){";
        
        content += timeToCrossfade.ToString(CultureInfo.InvariantCulture) + "{";
        content += crossfadeType + "{";
        content += HomeBuilder.EventToString(toggleEvent) + "{";
        
        return content;
    }

    /// <summary>
    /// Indexes follow the save order, with data[0] holding the type info, which is skipped here. If
    /// the crossfade time fails to parse, neither it nor the type changes; if only the type fails,
    /// the new time is kept. Data with eight or fewer entries leaves toggleEvent as it was.
    /// </summary>
    public void LoadValuesFromStringData(string[] data)
    {
        eventToSwitchToShot = HomeBuilder.StringToEvent(data[1]);
        onShotTransitionFinished = HomeBuilder.StringToEvent(data[2]);
        onToSwitchBackToPlayerCamera = HomeBuilder.StringToEvent(data[3]);

        pos = HomeBuilder.ConvertStringToVector3(data[4]);
        rot = HomeBuilder.ConvertStringToVector3(data[5]);

        try
        {
            timeToCrossfade = float.Parse(data[6], CultureInfo.InvariantCulture);
            crossfadeType = int.Parse(data[7]);
        }
        catch (Exception)
        {
        }

        if (data.Length > 8)
        {
            toggleEvent = HomeBuilder.StringToEvent(data[8]);
        }
    }

    public void SetInitialValuesForObject()
    {
    }

    public void LoadObjectBackToInitialValues()
    {
    }
}
