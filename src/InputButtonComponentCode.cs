/*
 * Binds one of eight keyboard keys to a pair of land events: while the component is on, pressing
 * the key queues keyDownEvent and releasing it queues keyUpEvent. Start registers the component
 * with its land and removes it again straight away if the land's component limit is reached. Land
 * events can switch it on, switch it off or flip it through HandleEvent. Each frame, Update polls
 * the chosen key and, on mobile while the main player is in this land, shows or hides the matching
 * on-screen button. Its settings are saved to a "{"-separated string and read back from it by
 * field index.
 */
using System.Collections.Generic;
using UnityEngine;
using Mirror;

public class InputButtonComponentCode : MonoBehaviour, IComponentCode
{
    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    /// <summary>
    /// Gates key handling and the mobile button; starts on.
    /// </summary>
    public bool isOn = true;
    public EventComponent eventToEnable;
    public EventComponent eventToDisable;
    public EventComponent eventToToggle;
    /// <summary>
    /// Index 0–7, read in Update as the keys F, G, H, J, W, A, S, D. On mobile it also indexes
    /// landButtonInputObjects. Any other value matches no key.
    /// </summary>
    public int keySelection;
    public EventComponent keyDownEvent;
    public EventComponent keyUpEvent;
    public ComponentType ComponentType { get; set; }
    public LandCode landCode { get; set; }
    bool isMobile = false;
    public void Start()
    {
        isMobile = GameConfig.Get().IsMobilePlatform();
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(this.gameObject);
        }
        // The component joins the land's list before the limit check below runs.
        landCode.inputButtonComponentCodes.Add(this);
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel builderCreatedModel = this.GetComponent<BuilderCreatedModel>();

            if (builderCreatedModel.attachedComponents.Contains(this))
            {
                builderCreatedModel.attachedComponents.Remove(this);
            }
            
            // The component is first detached from the model's attachedComponents, so the model no
            // longer lists it, and is then removed within the same frame.
            DestroyImmediate(this);
        }
    }
    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        // The source must be an InputButtonComponentCode, because the cast result is used without
        // a null check.
        InputButtonComponentCode source = icomComponentCode as InputButtonComponentCode;
        isOn = source.isOn;
        // Events go through DuplicateEventFromSource, while isOn and keySelection are assigned
        // directly.
        eventToEnable = HomeBuilder.DuplicateEventFromSource(source.eventToEnable);
        eventToDisable = HomeBuilder.DuplicateEventFromSource(source.eventToDisable);
        eventToToggle = HomeBuilder.DuplicateEventFromSource(source.eventToToggle);
        keySelection = source.keySelection;
        keyDownEvent = HomeBuilder.DuplicateEventFromSource(source.keyDownEvent);
        keyUpEvent = HomeBuilder.DuplicateEventFromSource(source.keyUpEvent);

    }
    public void HandleEvent(EventComponent eventToRise)
    {
        // The three checks are independent, not else-if. If one event matches toggle, enable and
        // disable, it flips isOn, sets it true, then sets it false, so disable wins.
        if (HomeBuilder.EventIsMatch(eventToRise, eventToToggle))
        {
            isOn = !isOn;
        }

        if (HomeBuilder.EventIsMatch(eventToRise, eventToEnable))
        {
            isOn = true;
        }
        if (HomeBuilder.EventIsMatch(eventToRise, eventToDisable))
        {
            isOn = false;
        }
    }
    public void KeyPressedDownWithNumber(int number)
    {
        // The land is resolved lazily because this can be called before Start has run.
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(this.gameObject);
        }
        if (!isOn)
            return;
        // The press is ignored unless it is for this component's own key index.
        if (number != keySelection)
            return;

        landCode.AddNewEventToList(keyDownEvent);
    }
    public void KeyPressedUpWithNumber(int number)
    {
        
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(this.gameObject);
        }
        if (!isOn)
            return;
        if (number != keySelection)
            return;

        landCode.AddNewEventToList(keyUpEvent);
    }
    private void Update()
    {
        // While the component is off, it hides its mobile button and skips key polling entirely.
        if (!isOn)
        {
            if (isMobile && ReferenceManager.Instance.mainPlayerEnteredLand == landCode)
            {
                ReferenceManager.Instance.uICanvasControllerInput.landButtonInputObjects[keySelection].SetActive(false);
            }
            return;
        }
        if (keySelection == 0)
        {
            // Down is checked before up with else-if, so in a frame that reports both, only the
            // press is handled.
            if (Input.GetKeyDown(KeyCode.F))
            {
                KeyPressedDownWithNumber(0);
            }
            else if (Input.GetKeyUp(KeyCode.F))
            {
                KeyPressedUpWithNumber(0);
            }
        }
        else if (keySelection == 1)
        {
            if (Input.GetKeyDown(KeyCode.G))
            {
                KeyPressedDownWithNumber(1);
            }
            else if (Input.GetKeyUp(KeyCode.G))
            {
                KeyPressedUpWithNumber(1);
            }
        }
        else if (keySelection == 2)
        {
            if (Input.GetKeyDown(KeyCode.H))
            {
                KeyPressedDownWithNumber(2);
            }
            else if (Input.GetKeyUp(KeyCode.H))
            {
                KeyPressedUpWithNumber(2);
            }
        }
        else if (keySelection == 3)
        {
            if (Input.GetKeyDown(KeyCode.J))
            {
                KeyPressedDownWithNumber(3);
            }
            else if (Input.GetKeyUp(KeyCode.J))
            {
                KeyPressedUpWithNumber(3);
            }
        }
        else if (keySelection == 4)
        {
            if (Input.GetKeyDown(KeyCode.W))
            {
                KeyPressedDownWithNumber(4);
            }
            else if (Input.GetKeyUp(KeyCode.W))
            {
                KeyPressedUpWithNumber(4);
            }
        }
        else if (keySelection == 5)
        {
            if (Input.GetKeyDown(KeyCode.A))
            {
                KeyPressedDownWithNumber(5);
            }
            else if (Input.GetKeyUp(KeyCode.A))
            {
                KeyPressedUpWithNumber(5);
            }
        }
        else if (keySelection == 6)
        {
            if (Input.GetKeyDown(KeyCode.S))
            {
                KeyPressedDownWithNumber(6);
            }
            else if (Input.GetKeyUp(KeyCode.S))
            {
                KeyPressedUpWithNumber(6);
            }
        }
        else if (keySelection == 7)
        {
            if (Input.GetKeyDown(KeyCode.D))
            {
                KeyPressedDownWithNumber(7);
            }
            else if (Input.GetKeyUp(KeyCode.D))
            {
                KeyPressedUpWithNumber(7);
            }
        }

        // Control reaches here only when isOn is true, so this shows the button for keySelection.
        if (isMobile && ReferenceManager.Instance.mainPlayerEnteredLand == landCode)
        {
            ReferenceManager.Instance.uICanvasControllerInput.landButtonInputObjects[keySelection].SetActive(isOn);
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
        // Returns the five event fields in declaration order.
        return new List<EventComponent>() { eventToEnable, eventToDisable, eventToToggle, keyDownEvent, keyUpEvent };
    }
    public string ReturnValuesStringToSaveData()
    {
        // The layout is the type info, then isOn, enable, disable, toggle, keySelection, down and
        // up, each followed by "{". Split on "{", these become data[1] to data[7].
        return "" + HomeBuilder.ReturnStringTypeOfComponentInformationData(this, this.gameObject) + "{" + isOn + "{" + HomeBuilder.EventToString(eventToEnable) + "{" + HomeBuilder.EventToString(eventToDisable) + "{" + HomeBuilder.EventToString(eventToToggle) + "{" + keySelection + "{" + HomeBuilder.EventToString(keyDownEvent) + "{" + HomeBuilder.EventToString(keyUpEvent) + "{";
    }
    public void LoadValuesFromStringData(string[] data)
    {
        // bool.Parse accepts only "True" or "False", ignoring case, and throws on anything else.
        isOn = bool.Parse(data[1]);
        eventToEnable = HomeBuilder.StringToEvent(data[2]);
        eventToDisable = HomeBuilder.StringToEvent(data[3]);
        // With four or fewer fields, eventToToggle, keySelection, keyDownEvent and keyUpEvent keep
        // their current values.
        if (data.Length > 4)
        {
            eventToToggle = HomeBuilder.StringToEvent(data[4]);
            keySelection = int.Parse(data[5]);
            keyDownEvent = HomeBuilder.StringToEvent(data[6]);
            keyUpEvent = HomeBuilder.StringToEvent(data[7]);
        }
    }
    public void SetInitialValuesForObject()
    {

    }

    public void LoadObjectBackToInitialValues()
    {

    }


}
