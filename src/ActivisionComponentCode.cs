using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Switches its whole object active or inactive in response to events, starting from the saved
/// state. The land keeps sending events to inactive objects, so a hidden object can be brought
/// back by its enable or toggle event.
/// </summary>
public class ActivisionComponentCode : MonoBehaviour, IComponentCode
{
    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    public LandCode landCode { get; set; }

    public EventComponent eventToEnable;    //Event that activates the object
    public EventComponent eventToDisable;   //Event that deactivates the object
    public EventComponent eventToToggle;    //Event that flips the object's activeness
    [HideInInspector]
    public bool isOn = true;                //State of activeness

    private bool initialIsOn = true;

    public void Start()
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(gameObject);
        }
        // Over the land's limit the component removes itself from the model's list first, so the
        // list never keeps a destroyed reference.
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel builderComponent = GetComponent<BuilderCreatedModel>();
            if (builderComponent.attachedComponents.Contains(this))
            {
                builderComponent.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);
        }
    }

    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        ActivisionComponentCode source = icomComponentCode as ActivisionComponentCode;
        isOn = source.isOn;
        // Events are copied rather than shared, so editing the duplicate leaves the source alone.
        eventToEnable = HomeBuilder.DuplicateEventFromSource(source.eventToEnable);
        eventToDisable = HomeBuilder.DuplicateEventFromSource(source.eventToDisable);
        eventToToggle = HomeBuilder.DuplicateEventFromSource(source.eventToToggle);
        ApplyState();
    }

    /// <summary>
    /// Checked in the order toggle, enable, disable like the other on/off components: when one
    /// event fills several slots the later check wins, so toggle plus disable always ends off.
    /// </summary>
    public void HandleEvent(EventComponent eventToRise)
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(gameObject);
        }
        if (HomeBuilder.EventIsMatch(eventToRise, eventToToggle))
        {
            isOn = !isOn;
            ApplyState();
        }
        if (HomeBuilder.EventIsMatch(eventToRise, eventToEnable))
        {
            isOn = true;
            ApplyState();
        }
        if (HomeBuilder.EventIsMatch(eventToRise, eventToDisable))
        {
            isOn = false;
            ApplyState();
        }
    }

    /// <summary>
    /// Called by the editor panel before the component is removed, so deleting it never leaves its
    /// object hidden.
    /// </summary>
    public void EnableMySourceOnDestroy()
    {
        isOn = true;
        gameObject.SetActive(true);
    }

    private void ApplyState()
    {
        if (gameObject.activeSelf != isOn)
        {
            gameObject.SetActive(isOn);
        }
    }

    public void OnPlayerEnterTheLand()
    {
    }

    public void OnDestroy()
    {
    }

    public List<EventComponent> MyEvents()
    {
        return new List<EventComponent> { eventToEnable, eventToDisable, eventToToggle };
    }

    /// <summary>
    /// Index 0 is the type data, then 1 isOn, 2 enable, 3 disable, 4 toggle, each ended by '{'.
    /// This order must match LoadValuesFromStringData.
    /// </summary>
    public string ReturnValuesStringToSaveData()
    {
        string data = "";
        data += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, gameObject) + HomeBuilder.partSepratingChar;
        data += isOn.ToString() + HomeBuilder.partSepratingChar;
        data += HomeBuilder.EventToString(eventToEnable) + HomeBuilder.partSepratingChar;
        data += HomeBuilder.EventToString(eventToDisable) + HomeBuilder.partSepratingChar;
        data += HomeBuilder.EventToString(eventToToggle) + HomeBuilder.partSepratingChar;
        return data;
    }

    public void LoadValuesFromStringData(string[] data)
    {
        isOn = bool.Parse(data[1]);
        eventToEnable = HomeBuilder.StringToEvent(data[2]);
        eventToDisable = HomeBuilder.StringToEvent(data[3]);
        // Saved data with only four fields has no toggle event, so eventToToggle keeps its value.
        if (data.Length > 4)
        {
            eventToToggle = HomeBuilder.StringToEvent(data[4]);
        }
        ApplyState();
    }

    public void SetInitialValuesForObject()
    {
        initialIsOn = isOn;
    }

    public void LoadObjectBackToInitialValues()
    {
        isOn = initialIsOn;
        ApplyState();
    }
}
