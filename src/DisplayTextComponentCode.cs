/*
 * Shows a text string on a shared description HUD panel and hides or shows that panel in response
 * to matching events. Start removes the component when the land's limit for its component type has
 * been reached. HandleEvent compares each incoming event against three stored events, and
 * SetEnable writes to the single HUD reached through ReferenceManager.Instance. State is saved as
 * a '{'-separated string whose field order must match the indices that LoadValuesFromStringData
 * reads back.
 */
using System.Collections.Generic;
using UnityEngine;

public class DisplayTextComponentCode : MonoBehaviour,IComponentCode
{
    public EventComponent eventToEnable;
    public EventComponent eventToDisable;
    public EventComponent eventToToggle;
    public string mainText;
    public bool isOn=true;
    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get ; set ; }
    public LandCode landCode { get; set; }

    public void Start()
    {
        if (landCode == null)
        {
            // The land is looked up from the game object only when nothing assigned it before
            // Start.
            landCode = LandCode.GetLandForComponents(this.gameObject);
        }
      
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel bcm = GetComponent<BuilderCreatedModel>();
            // The component is detached from the model's attachedComponents before
            // DestroyImmediate, so the list never keeps a destroyed component.
            if (bcm.attachedComponents.Contains(this))
            {
                bcm.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);
        }
    }

    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        DisplayTextComponentCode myIC = (icomComponentCode as DisplayTextComponentCode);
        isOn = myIC.isOn;
        // Each event is duplicated through HomeBuilder instead of being shared with the source
        // component.
        eventToEnable = HomeBuilder.DuplicateEventFromSource(myIC.eventToEnable);
        eventToDisable = HomeBuilder.DuplicateEventFromSource(myIC.eventToDisable);
        eventToToggle = HomeBuilder.DuplicateEventFromSource(myIC.eventToToggle);
        mainText = myIC.mainText;
    }

    public void OnPlayerEnterTheLand()
    {
        if (isOn)
        {
            SetEnable(true);
        }
    }

    public void OnDestroy()
    {
        // Destroying any instance hides the shared panel, even if another component showed it.
        SetEnable(false);
    }
    public void HandleEvent(EventComponent eventToRise)
    {
        // The three checks are independent. If one event matches both the enable and the toggle
        // slots, isOn becomes true and then is toggled to false.
        if (HomeBuilder.EventIsMatch(eventToRise, eventToEnable))
        {
            isOn = true;
            SetEnable(true);
        }
        if (HomeBuilder.EventIsMatch(eventToRise, eventToDisable))
        {
            isOn = false;
            SetEnable(false);
        }
        if (HomeBuilder.EventIsMatch(eventToRise, eventToToggle))
        {
            isOn = !isOn;
            SetEnable(isOn);
        }
    }

    public List<EventComponent> MyEvents()
    {
        List<EventComponent> evennts = new List<EventComponent>() { eventToEnable, eventToDisable ,eventToToggle };
        return evennts;
    }

    public string ReturnValuesStringToSaveData()
    {
        string codeToSave = "";
        // Index 0 holds the type information, then isOn at 1, enable at 2, disable at 3, text at 4
        // and toggle at 5. The toggle event comes after the text, matching data[5] in the loader.
        codeToSave += HomeBuilder.ReturnStringTypeOfComponentInformationData(this,this.gameObject) + "{";
        codeToSave += isOn.ToString() + "{";
        codeToSave += HomeBuilder.EventToString(eventToEnable) + "{";
        codeToSave += HomeBuilder.EventToString(eventToDisable) + "{";
        codeToSave += HomeBuilder.TextToString(mainText) + "{";
        codeToSave += HomeBuilder.EventToString(eventToToggle) + "{";

        return codeToSave;
    }
    public void LoadValuesFromStringData(string[] data)
    {
        try
        {
            // Any exception is swallowed. Fields read before the failing index keep their new
            // values, and later fields keep their old ones.
            isOn = bool.Parse(data[1]);
            eventToEnable = HomeBuilder.StringToEvent(data[2]);
            eventToDisable = HomeBuilder.StringToEvent(data[3]);
            mainText = HomeBuilder.StringToText(data[4]);
            eventToToggle = HomeBuilder.StringToEvent(data[5]);
        }
        catch (System.Exception)
        {
        }
    }

    public void SetEnable(bool _Set)
    {
        if (_Set)
        {
            // The panel toggled here is the parent of the HUD text. The text is only written when
            // the panel is shown.
            ReferenceManager.Instance.descriptionHudText.transform.parent.gameObject.SetActive(true);
            ReferenceManager.Instance.descriptionHudText.text = mainText;
        }
        else
        {
            ReferenceManager.Instance.descriptionHudText.transform.parent.gameObject.SetActive(false);
        }

    }

    public void SetInitialValuesForObject()
    {
    }

    public void LoadObjectBackToInitialValues()
    {
    }
}
