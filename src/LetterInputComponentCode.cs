/*
 * A builder component that opens a word-entry HUD when its start event arrives while it is on.
 * ConfirmInput compares the answer with correctWord, ignoring case, and queues onCorrectEvent or
 * onWrongEvent on the land. Enable and disable events toggle isOn, and duplication copies the
 * settings through duplicated events. The settings round-trip through a '{'-separated string.
 * While the HUD is open the player is frozen and the cursor is freed; quitting reverses this and
 * blocks reopening for one second.
 */
using System.Collections.Generic;
using UnityEngine;

public class LetterInputComponentCode : MonoBehaviour, IComponentCode
{
    public EventComponent eventToEnable;
    public EventComponent eventToDisable;
    public EventComponent eventToStart;
    public bool isOn = true;
    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    public LandCode landCode { get; set; }
    public string correctWord;
    public string description;

    public EventComponent onCorrectEvent;
    public EventComponent onWrongEvent;

    public void Start()
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(this.gameObject);
        }

        // Over the land's limit for this type: the component is unregistered from its
        // BuilderCreatedModel and removed at once.
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            var com = GetComponent<BuilderCreatedModel>();
            if (com.attachedComponents.Contains(this))
            {
                com.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);
        }
    }

    /// <summary>
    /// The source must be a LetterInputComponentCode, or newc is null and the first access throws.
    /// Each event goes through HomeBuilder.DuplicateEventFromSource, while plain values are copied
    /// directly.
    /// </summary>
    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        var newc = icomComponentCode as LetterInputComponentCode;
        isOn = newc.isOn;
        eventToEnable = HomeBuilder.DuplicateEventFromSource(newc.eventToEnable);
        eventToDisable = HomeBuilder.DuplicateEventFromSource(newc.eventToDisable);
        correctWord = newc.correctWord;
        description = newc.description;
        onCorrectEvent = HomeBuilder.DuplicateEventFromSource(newc.onCorrectEvent);
        onWrongEvent = HomeBuilder.DuplicateEventFromSource(newc.onWrongEvent);
        eventToStart = HomeBuilder.DuplicateEventFromSource(newc.eventToStart);
    }

    public void ConfirmInput(string text)
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(this.gameObject);
        }
        // ToLower uses the current culture, so a correctWord of "Apple" accepts "APPLE"; the HUD
        // is closed after either result.
        if (text.ToLower() == correctWord.ToLower())
        {
            landCode.AddNewEventToList(onCorrectEvent);
        }
        else
        {
            landCode.AddNewEventToList(onWrongEvent);
        }
        OnQuitHud();
    }
    /// <summary>
    /// -1 means no quit has happened yet; otherwise this holds the Time.time of the last quit.
    /// </summary>
    float timeToQuite = -1f;
    public void OnQuitHud()
    {
        CursorManager.InvisibleCursor();
        CursorManager.LockCursor();
        InGamePermissionManager.Instance.SetPlayerFreez(false);
        InGamePermissionManager.Instance.SetPlayerCanMove(true);
        InGamePermissionManager.Instance.SetSimplePlayerFeatures(true);
        // Recorded so that HandleEvent ignores the start event for one second after closing.
        timeToQuite = Time.time;
        ReferenceManager.Instance.currentActiveBuilderHud = null;
    }

    public void HandleEvent(EventComponent eventToRise)
    {
        // Enable and disable are handled before the cooldown check, so they take effect even
        // within a second of quitting.
        if (HomeBuilder.EventIsMatch(eventToRise, eventToEnable))
        {
            isOn = true;
        }
        if (HomeBuilder.EventIsMatch(eventToRise, eventToDisable))
        {
            isOn = false;
        }
        if (timeToQuite != -1 && Time.time - timeToQuite < 1f) return;
        // Opens only when no other builder HUD is active. The HUD template is cloned beside itself
        // and given this component and the description.
        if (HomeBuilder.EventIsMatch(eventToRise, eventToStart) && ReferenceManager.Instance.currentActiveBuilderHud == null)
        {
            if (!isOn) return;
            var letterinputhud = ReferenceManager.Instance.letterInputHud.gameObject;
            // The template, not the clone, is marked as the active HUD; OnQuitHud clears it.
            ReferenceManager.Instance.currentActiveBuilderHud = letterinputhud;
            var h = Instantiate(letterinputhud, letterinputhud.transform.parent);
            var letterinput = h.GetComponent<LetterInputHud>();
            letterinput.descriptionText.text = description;
            letterinput.letterInputComponentCode = this;
            h.SetActive(true);
            InGamePermissionManager.Instance.SetPlayerFreez(true);
            InGamePermissionManager.Instance.SetPlayerCanMove(false);
            InGamePermissionManager.Instance.SetSimplePlayerFeatures(false);
            CursorManager.VisibleCursor();
            CursorManager.UnLockCursor();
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
        return (new List<EventComponent>() { eventToEnable, eventToDisable, eventToStart, onCorrectEvent, onWrongEvent });
    }

    public string ReturnValuesStringToSaveData()
    {
        // Every field, including the last, is followed by '{', in the order isOn, enable, disable,
        // word, description, correct, wrong, start.
        var newString =
            $"{HomeBuilder.ReturnStringTypeOfComponentInformationData(this, gameObject)}" + "{" +
            $"{isOn}" + "{" +
            $"{HomeBuilder.EventToString(eventToEnable)}" + "{" +
            $"{HomeBuilder.EventToString(eventToDisable)}" + "{" +
            $"{HomeBuilder.TextToString(correctWord)}" + "{" +
            $"{HomeBuilder.TextToString(description)}" + "{" +
            $"{HomeBuilder.EventToString(onCorrectEvent)}" + "{" +
            $"{HomeBuilder.EventToString(onWrongEvent)}" + "{" +
            $"{HomeBuilder.EventToString(eventToStart)}" + "{";

        return newString;
    }

    /// <summary>
    /// Reads that same order from index 1 to 8 after the header. A parse failure or a short array
    /// is swallowed, so fields before the failure keep their new values and the rest stay
    /// unchanged.
    /// </summary>
    public void LoadValuesFromStringData(string[] data)
    {
        try
        {
            isOn = bool.Parse(data[1]);
            eventToEnable = HomeBuilder.StringToEvent(data[2]);
            eventToDisable = HomeBuilder.StringToEvent(data[3]);
            correctWord = (HomeBuilder.StringToText(data[4]));
            description = (HomeBuilder.StringToText(data[5]));
            onCorrectEvent = HomeBuilder.StringToEvent(data[6]);
            onWrongEvent = HomeBuilder.StringToEvent(data[7]);
            eventToStart = HomeBuilder.StringToEvent(data[8]);
        }
        catch (System.Exception)
        {

        }
    }

    public void SetInitialValuesForObject()
    {
    }

    public void LoadObjectBackToInitialValues()
    {
    }
}
