/*
 * A model component that changes a land's time of day when land events arrive. A raised event
 * matching eventToChangeTimeOfDay stores timeOfDayNum on the owning LandCode and sends the
 * matching TimeOfDayType to WeatherManager. A match on resetToDefaultTimeOfDay stores -1 and asks
 * WeatherManager to recheck its settings. The owning LandCode is found by walking up the parent
 * chain, and Start destroys the component if the land's limit for this type is reached. Values
 * round-trip through a "{"-terminated string read back by index.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TimeOfDayComponentCode : MonoBehaviour, IComponentCode
{   
    public EventComponent eventToChangeTimeOfDay;
    public EventComponent resetToDefaultTimeOfDay;
    /// <summary>
    /// Mapped in HandleEvent as 0 Day, 1 Evening, 2 Night, 3 MidNight, 4 Dawn. Any other value is
    /// still stored on the land, but WeatherManager is not called.
    /// </summary>
    public int timeOfDayNum;

    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    public LandCode landCode { get; set; }

    public void Start()
    {
        if (landCode == null)
        {
            // The search starts at the parent, not this object, and stops at the first LandCode
            // found. If no ancestor has one, landCode stays null.
            Transform checkingMotherObject = transform.parent;
            while (checkingMotherObject != null && landCode == null)
            {
                landCode = checkingMotherObject.GetComponent<LandCode>();
                checkingMotherObject = checkingMotherObject.parent;
            }
        }

        // Once the land has reached its limit for this type, the component is removed from the
        // model's attachedComponents before DestroyImmediate, so the list keeps no reference to
        // the destroyed component.
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(this.ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel buildModel = GetComponent<BuilderCreatedModel>();
            if (buildModel.attachedComponents.Contains(this))
            {
                buildModel.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);
        }

    }
    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        TimeOfDayComponentCode component = icomComponentCode as TimeOfDayComponentCode;
        // Both events go through HomeBuilder.DuplicateEventFromSource, while the number is copied
        // as is.
        eventToChangeTimeOfDay = HomeBuilder.DuplicateEventFromSource(component.eventToChangeTimeOfDay);
        resetToDefaultTimeOfDay = HomeBuilder.DuplicateEventFromSource(component.resetToDefaultTimeOfDay);
        timeOfDayNum = component.timeOfDayNum;
    }




    public void HandleEvent(EventComponent eventToRise)
    {
        if (landCode == null)
        {
            Transform checkingMotherObject = transform.parent;
            while (checkingMotherObject != null && landCode == null)
            {
                landCode = checkingMotherObject.GetComponent<LandCode>();
                checkingMotherObject = checkingMotherObject.parent;
            }
        }
        // The two checks are independent. An event matching both first applies timeOfDayNum and
        // then the reset, so the reset is what remains.
        if (HomeBuilder.EventIsMatch(eventToRise, eventToChangeTimeOfDay))
        {
            landCode.timeOfDayNumber = timeOfDayNum;
            switch (timeOfDayNum)
            {
                case 0:
                    WeatherManager.Instance.CustomSettime(TimeOfDayType.Day);
                    break;
                case 1:
                    WeatherManager.Instance.CustomSettime(TimeOfDayType.Evening);
                    break;
                case 2:
                    WeatherManager.Instance.CustomSettime(TimeOfDayType.Night);
                    break;
                case 3:
                    WeatherManager.Instance.CustomSettime(TimeOfDayType.MidNight);
                    break;
                case 4:
                    WeatherManager.Instance.CustomSettime(TimeOfDayType.Dawn);
                    break;
            }
        }
        if (HomeBuilder.EventIsMatch(eventToRise, resetToDefaultTimeOfDay))
        {
            // -1 lies outside the 0–4 range handled above.
            landCode.timeOfDayNumber = -1;
            WeatherManager.Instance.CheckSettings();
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
        // Change event first, then reset event.
        List<EventComponent> events = new List<EventComponent>() {  eventToChangeTimeOfDay, resetToDefaultTimeOfDay };
        return events;
    }

    /// <summary>
    /// Writes the header from ReturnStringTypeOfComponentInformationData, then the change event,
    /// the number and the reset event, each followed by "{". This order matches data[1] to data[3]
    /// in LoadValuesFromStringData.
    /// </summary>
    public string ReturnValuesStringToSaveData()
    {
        string savingComponent = "";
        savingComponent += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, this.gameObject) + "{";
        savingComponent += HomeBuilder.EventToString(eventToChangeTimeOfDay) + "{";
        savingComponent += timeOfDayNum.ToString() + "{";
        savingComponent += HomeBuilder.EventToString(resetToDefaultTimeOfDay) + "{";
        return savingComponent;
    }

    public void LoadValuesFromStringData(string[] data)
    {
        eventToChangeTimeOfDay = HomeBuilder.StringToEvent(data[1]);
        // int.Parse throws on non-numeric text. No exception is caught here, so the reset event
        // after it is then not loaded.
        timeOfDayNum = int.Parse(data[2]);
        resetToDefaultTimeOfDay = HomeBuilder.StringToEvent(data[3]);
    }

    public void SetInitialValuesForObject()
    {
    }

    public void LoadObjectBackToInitialValues()
    {
    }
}
