/*
 * Drives the editor panel for a speech bubble component. Opening the panel copies the component's
 * values into input fields and colour swatches, and each edit copies them back through
 * OnComponentValueChange. The configOpenChecked flag is cleared while code fills the fields, so
 * change handlers fired by those writes return early instead of storing half-filled values.
 * Preview spawns a temporary bubble with the current settings, and OnDisable, OnDestroy and
 * closing the panel destroy that preview and any open colour picker.
 */
using System;
using System.Globalization;
using LivelyChatBubbles;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BubbleDialougeComponentCodeUI : MonoBehaviour, IComponentCodeUI, IColorPicker
{
    #region IComponentCodeUI
    [field: SerializeField]
    public TMP_InputField nameFiled { get; set; }
    [field: SerializeField]
    public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField]
    public ComponentType ComponentType { get; set; }
    [field: SerializeField]
    public bool IsOpen { get; set; }
    [field: SerializeField]
    public GameObject configPartObject { get; set; }
    [field: SerializeField]
    public ComponentArrow arrowController { get; set; }

    public TMP_InputField eventToShow;

    public TMP_InputField textToShow;
    public TMP_InputField onFinishedEvent;

    public TMP_InputField xPositionField;
    public TMP_InputField yPositionField;
    public TMP_InputField zPositionField;

    public TMP_InputField typeSpeed;
    public TMP_InputField endDelay;

    public Image backColorImage;
    public Image textColorImage;
    public Image outlineColorImage;

    /// <summary>
    /// The preview bubble clone, or null; Preview and the cleanup methods replace or destroy it.
    /// </summary>
    public GameObject bubblePos;

    /// <summary>
    /// False until the panel has been filled once, and false again while code writes to the fields.
    /// </summary>
    bool configOpenChecked;

    public GameObject activeColorPicker { get; set; }

    public void PositionChangeFromInputField()
    {
        if (!configOpenChecked)
        {
            return;
        }

        var comp = relatedCodeComponent as BubbleDialougeComponentCode;
        // All three fields must parse. With "1.5", "abc", "0", neither the preview nor comp.pos
        // changes, though the other values are still stored below.
        if (float.TryParse(xPositionField.text, NumberStyles.Float, CultureInfo.InvariantCulture, out var x)
            && float.TryParse(yPositionField.text, NumberStyles.Float, CultureInfo.InvariantCulture, out var y)
            && float.TryParse(zPositionField.text, NumberStyles.Float, CultureInfo.InvariantCulture, out var z))
        {

            if (bubblePos)
            {
                // Moves the live preview as well, through its local position.
                bubblePos.transform.localPosition = new Vector3(x, y, z);
            }
            comp.pos = new Vector3(x, y, z);
            
        }
        OnComponentValueChange();
    }
    public void Preview()
    {
        var comp = relatedCodeComponent as BubbleDialougeComponentCode;
        // The empty check reads the stored text, while Speak below uses the input field's current
        // text.
        if (String.IsNullOrEmpty(comp.textToShow))
        {
            return;
        }
        // Clears the previous preview and any open colour picker first.
        OnDisable();
        var bgCol = HomeBuilder.ConvertStringToColor(comp.backColorString);
        var txtCol = HomeBuilder.ConvertStringToColor(comp.textColorString);
        var outlineCol = HomeBuilder.ConvertStringToColor(comp.outlineColorString);
        bubblePos = Instantiate(ReferenceManager.Instance.chatMouthpiece.gameObject, ReferenceManager.Instance.chatMouthpiece.transform.parent);
        #region BubbleLogic
        var cmpie = bubblePos.GetComponent<ChatMouthpiece>();
        cmpie.ChatBubblePrefab.ApplyStyle(bgCol, txtCol, outlineCol, (int)comp.typeSpeed, comp.endDelay);
        bubblePos.transform.position = comp.transform.position + comp.pos; ;
        bubblePos.gameObject.SetActive(true);
        cmpie.Speak(textToShow.text, null, null);
        #endregion
    }

    public void OnComponentValueChange()
    {
        if (!configOpenChecked)
        {
            return;
        }
        // Cleared during the update because setting the position fields below fires their change
        // handlers, which would otherwise re-enter here.
        configOpenChecked = false;

        var comp = relatedCodeComponent as BubbleDialougeComponentCode;
        // A parse failure in typeSpeed or endDelay stops the copy at that point. Earlier fields
        // are already written, later ones keep their old values, and the error is only logged.
        try
        {
            comp.eventToShow = HomeBuilder.InputFieldToEvent(eventToShow, "");
            comp.onFinishedEvent = HomeBuilder.InputFieldToEvent(onFinishedEvent, "");
            comp.textToShow = textToShow.text;
            comp.typeSpeed = float.Parse(typeSpeed.text, CultureInfo.InvariantCulture);
            comp.endDelay = float.Parse(endDelay.text, CultureInfo.InvariantCulture);

            // Colours are read from the swatch images rather than from text fields.
            comp.backColorString = HomeBuilder.ConvertColorToString(backColorImage.color);
            comp.textColorString = HomeBuilder.ConvertColorToString(textColorImage.color);
            comp.outlineColorString = HomeBuilder.ConvertColorToString(outlineColorImage.color);

            // The position fields are rewritten from comp.pos, so text that failed to parse is
            // replaced by the last valid position.
            xPositionField.text = comp.pos.x.ToString(CultureInfo.InvariantCulture);
            yPositionField.text = comp.pos.y.ToString(CultureInfo.InvariantCulture);
            zPositionField.text = comp.pos.z.ToString(CultureInfo.InvariantCulture);
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }

        // Set after the catch, so a failed parse does not leave the panel ignoring every later
        // edit.
        configOpenChecked = true;
    }
    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;

        var comp = relatedCodeComponent as BubbleDialougeComponentCode;
        // A null event leaves the field's previous text in place.
        if (comp.eventToShow!=null)
        {
            eventToShow.text = comp.eventToShow.id;
        }
        if (comp.onFinishedEvent != null)
        {
            onFinishedEvent.text = comp.onFinishedEvent.id;
        }
        textToShow.text = comp.textToShow;


        xPositionField.text = comp.pos.x.ToString(CultureInfo.InvariantCulture);
        yPositionField.text = comp.pos.y.ToString(CultureInfo.InvariantCulture);
        zPositionField.text = comp.pos.z.ToString(CultureInfo.InvariantCulture);
        typeSpeed.text = comp.typeSpeed.ToString(CultureInfo.InvariantCulture);
        endDelay.text = comp.endDelay.ToString(CultureInfo.InvariantCulture);

        // An empty colour string shows as white.
        if (!String.IsNullOrEmpty(comp.backColorString))
        {
            backColorImage.color = HomeBuilder.ConvertStringToColor(comp.backColorString);
        }
        else
        {
            backColorImage.color = Color.white;
        }
        if (!String.IsNullOrEmpty(comp.textColorString))
        {
            textColorImage.color = HomeBuilder.ConvertStringToColor(comp.textColorString);
        }
        else
        {
            textColorImage.color = Color.white;
        }
        if (!String.IsNullOrEmpty(comp.outlineColorString))
        {
            outlineColorImage.color = HomeBuilder.ConvertStringToColor(comp.outlineColorString);
        }
        else
        {
            outlineColorImage.color = Color.white;
        }
        // Re-enabled only after every field is filled, so the handlers fired by those writes did
        // nothing.
        configOpenChecked = true;
    }
    public void ToggleOpeningConfigPart()
    {
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);
        if (IsOpen)
        {
            OnComponentConfigPartOpen();
        }
        else
        {
            // Closing the panel removes the preview and the colour picker.
            OnDisable();
        }
    }
    private void OnDestroy()
    {
        if (bubblePos!=null)
        {
            Destroy(bubblePos);
        }
        if (activeColorPicker!=null)
        {
            Destroy(activeColorPicker);
        }
    }
    private void OnDisable()
    {
        if (bubblePos != null)
        {
            Destroy(bubblePos);
        }
        if (activeColorPicker != null)
        {
            Destroy(activeColorPicker);
        }
    }

    public void DeleteThisComponent()
    {
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);
        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();

    }
    public void DuplicateThisComponent()
    {
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(ComponentType, relatedCodeComponent);
    }
    public void SetInitialValues()
    {
        UpdateFieldName();
    }

    /// <summary>
    /// Update the name of the field
    /// </summary>
    private void UpdateFieldName()
    {
        // Without a custom name, the label is the type name, '#', and orderName; for example,
        // orderName "2" gives "<type>#2".
        if (!String.IsNullOrEmpty(relatedCodeComponent.customName))
        {
            nameFiled.text = relatedCodeComponent.customName;
        }
        else
        {
            nameFiled.text = relatedCodeComponent.ComponentType.ToString() + "#" + relatedCodeComponent.orderName;
        }
    }
    #endregion

    public void OnOpenDo()
    {

    }
}
