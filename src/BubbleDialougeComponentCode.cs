/*
 * Attaches a speech bubble to a built object. When an incoming event matches eventToShow, it
 * clones the scene's chat mouthpiece, styles it from the stored colour strings, places it at the
 * object's position plus an offset, and has it speak the text along with onFinishedEvent. Its
 * settings are written to and read from a '{'-separated string, and ApplyDuplication copies them
 * to a clone. Start removes the component again when the land's limit for its type is already
 * reached.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using LivelyChatBubbles;
using UnityEngine;
public class BubbleDialougeComponentCode : MonoBehaviour, IComponentCode
{
    #region Data we want to store
    public string textToShow = "You Text Goes Here !";
    public Vector3 pos = new Vector3(0, -.6f, 0);
    public float typeSpeed = 30;
    public float endDelay = 3;
    public string backColorString = "0|0|0|0.8588235";       
    public string textColorString = "1|1|1|1";       
    public string outlineColorString = "0|0.5921569|1|1";
    #endregion
    #region Init and events
    public EventComponent eventToShow;
    public EventComponent onFinishedEvent;
    #endregion
    #region IComponentCode
    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    public LandCode landCode { get; set; }
    /// <summary>
    /// When over the land limit, the component detaches itself from the model's attachedComponents
    /// before DestroyImmediate, so the list keeps no destroyed entry.
    /// </summary>
    public void Start()
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(gameObject);
        }
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel bcm = GetComponent<BuilderCreatedModel>();
            if (bcm.attachedComponents.Contains(this))
            {
                bcm.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);
        }
    }
    /// <summary>
    /// Holds the single live bubble clone; each new show and OnDestroy destroy the previous one, so
    /// at most one exists per component.
    /// </summary>
    GameObject bubblePos = null;
    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        // The source must be this same type; any other type makes src null, and the first field
        // access throws.
        var src = icomComponentCode as BubbleDialougeComponentCode;
        this.eventToShow = HomeBuilder.DuplicateEventFromSource(src.eventToShow);
        this.textToShow = src.textToShow;
        this.onFinishedEvent = HomeBuilder.DuplicateEventFromSource(src.onFinishedEvent);
        this.typeSpeed = src.typeSpeed;
        this.endDelay = src.endDelay;
        this.pos = src.pos;
        this.backColorString = src.backColorString;
        this.textColorString = src.textColorString;
        this.outlineColorString = src.outlineColorString;
    }

    public void HandleEvent(EventComponent eventToRise)
    {

        #region Initialization of values
        // landCode may still be null if an event arrives before Start has run, so it is resolved
        // here as well.
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(gameObject);
        }
        #endregion
        if (HomeBuilder.EventIsMatch(eventToShow, eventToRise))
        {
            // Empty text shows nothing and leaves any existing bubble in place.
            if (String.IsNullOrEmpty(textToShow))
            {
                return;
            }
            if (bubblePos != null)
            {
                Destroy(bubblePos);
            }
            var bgCol = HomeBuilder.ConvertStringToColor(backColorString);
            var txtCol = HomeBuilder.ConvertStringToColor(textColorString);
            var outlineCol = HomeBuilder.ConvertStringToColor(outlineColorString);
            bubblePos = Instantiate(ReferenceManager.Instance.chatMouthpiece.gameObject, ReferenceManager.Instance.chatMouthpiece.transform.parent);
            #region BubbleLogic
            var cmpie = bubblePos.GetComponent<ChatMouthpiece>();
            // typeSpeed is truncated by the cast, so 30.9 reaches ApplyStyle as 30.
            cmpie.ChatBubblePrefab.ApplyStyle(bgCol, txtCol, outlineCol, (int)typeSpeed, endDelay);
            // pos is an offset added to the object's world position; the default (0, -0.6, 0) puts
            // the bubble 0.6 units below it.
            bubblePos.transform.position = transform.position + pos; ;
            bubblePos.gameObject.SetActive(true);
            cmpie.Speak(textToShow, landCode, onFinishedEvent);
            #endregion
        }
    }
    public void OnPlayerEnterTheLand()
    {
        return;
    }

    public void OnDestroy()
    {
        // Unity's object truth check also skips a clone that was already destroyed elsewhere.
        if (bubblePos)
        {
            Destroy(bubblePos);
        }
    }
    public List<EventComponent> MyEvents()
    {
        return new List<EventComponent>() { eventToShow, onFinishedEvent };
    }
    #endregion

    #region IStorableCode

    public string ReturnValuesStringToSaveData()
    {
        #region My Values

        try
        {
            // Every field is followed by '{', in the order LoadValuesFromStringData reads them
            // back as indexes 1 to 9 after the header.
            var resultData = "";
            resultData += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, gameObject) + "{";
            resultData += HomeBuilder.EventToString(eventToShow) + "{";
            resultData += HomeBuilder.EventToString(onFinishedEvent) + "{";
            // TextToString keeps a '{' inside the text from adding a field and shifting every index
            // after it when loading.
            resultData += HomeBuilder.TextToString(textToShow) + "{";
            // Invariant culture keeps '.' as the decimal separator, so the commas in "(x,y,z)"
            // only split components; the default pos writes "(0,-0.6,0)".
            var x = pos.x.ToString(CultureInfo.InvariantCulture);
            var y = pos.y.ToString(CultureInfo.InvariantCulture);
            var z = pos.z.ToString(CultureInfo.InvariantCulture);
            resultData += "(" + x + "," + y + "," + z + ")" + "{";
            resultData += typeSpeed.ToString(CultureInfo.InvariantCulture) + "{";
            resultData += endDelay.ToString(CultureInfo.InvariantCulture) + "{";
            resultData += backColorString + "{";
            resultData += textColorString + "{";
            resultData += outlineColorString + "{";

            return resultData;
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
        // Reached only after an exception, which is logged, so null is returned instead of partial
        // data.
        return null;
        #endregion
    }
    public void LoadValuesFromStringData(string[] data)
    {
        #region My Values
        // data[0] is the component header; fields 1 to 6 are parsed outside the try, so a missing
        // or malformed one throws to the caller.
        eventToShow = HomeBuilder.StringToEvent(data[1]);
        onFinishedEvent = HomeBuilder.StringToEvent(data[2]);
        textToShow = HomeBuilder.StringToText(data[3]);
        pos = HomeBuilder.ConvertStringToVector3(data[4]);
        typeSpeed = float.Parse(data[5], CultureInfo.InvariantCulture);
        endDelay = float.Parse(data[6], CultureInfo.InvariantCulture);
        // The colour strings sit last, so data with fewer than ten entries only throws here; the
        // error is logged, and any colours not yet read keep their current values.
        try
        {
            backColorString = data[7];
            textColorString = data[8];
            outlineColorString = data[9];
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
        #endregion
    }
    public void SetInitialValuesForObject()
    {
    }
    public void LoadObjectBackToInitialValues()
    {
    }
    #endregion
}
