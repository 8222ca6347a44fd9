/*
 * Binds a FollowComponentCode's settings to a panel of toggles, event fields, a target dropdown
 * and number fields. Opening the panel fills each control from the component with
 * configOpenChecked held false, then enables write-back; OnComponentValueChange copies every
 * control into the component in one pass. The tag field's parent row is shown only while the
 * dropdown selects option 1, the tagged-object target. Name, delete and duplicate actions go
 * through PropertiesCode's shared instance.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class FollowComponentCodeUi : MonoBehaviour, IComponentCodeUI
{
    public TogglePartComponent enableToggle;
    public TMP_InputField eventToEnableFiled;
    public TMP_InputField eventToDisableeFiled;
    public TMP_Dropdown targetDp;
    public TMP_InputField speedField;

    public TMP_InputField distanceField;
    public TMP_InputField onStartFollowEvent;
    public TMP_InputField OnEndFollowEvent;
    public TogglePartComponent freezXToggle;
    public TogglePartComponent freezYToggle;
    public TogglePartComponent freezZToggle;
    public TMP_InputField targetTagField;


    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; } = false;
    [field: SerializeField] public GameObject configPartObject { get; set; }
    [field: SerializeField] public ComponentArrow arrowController { get; set; }
    /// <summary>
    /// False while controls are filled on open, so change callbacks fired then return early.
    /// </summary>
    bool configOpenChecked = false;

    public void OnComponentValueChange()
    {
        if (!configOpenChecked)
        {
            return;
        }
        FollowComponentCode myFollowcode = relatedCodeComponent as FollowComponentCode;
        try
        {

            myFollowcode.isOn = enableToggle.isOn;
            myFollowcode.eventToEnable = HomeBuilder.InputFieldToEvent(eventToEnableFiled, "");
            myFollowcode.eventToDisable = HomeBuilder.InputFieldToEvent(eventToDisableeFiled, "");
            // The dropdown index maps straight onto targetValue: 0 player, 1 tagged object.
            myFollowcode.targetValue = targetDp.value;
            myFollowcode.freezX = freezXToggle.isOn;
            myFollowcode.freezY = freezYToggle.isOn;
            myFollowcode.freezZ = freezZToggle.isOn;
            // An empty or non-numeric entry throws here; the catch logs it and skips distance, the
            // follow events, targetTag and the tag row's visibility for this pass.
            myFollowcode.speed = float.Parse(speedField.text, System.Globalization.CultureInfo.InvariantCulture);
            myFollowcode.distance = float.Parse(distanceField.text, System.Globalization.CultureInfo.InvariantCulture);
            myFollowcode.startFollowEvent = HomeBuilder.InputFieldToEvent(onStartFollowEvent, "");
            myFollowcode.reachedFollowEvent = HomeBuilder.InputFieldToEvent(OnEndFollowEvent, "");
            myFollowcode.targetTag = targetTagField.text;
            targetTagField.gameObject.transform.parent.gameObject.SetActive(targetDp.value == 1);

        }
        catch (System.Exception e)
        {
            Debug.Log(e);
            return;
        }
    }

    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;
        FollowComponentCode myFollowcode = relatedCodeComponent as FollowComponentCode;
        // Only valid events fill their fields; otherwise the field keeps whatever text it had.
        if (HomeBuilder.EventIsValied(myFollowcode.eventToEnable))
        {
            eventToEnableFiled.text = myFollowcode.eventToEnable.id;
        }
        if (HomeBuilder.EventIsValied(myFollowcode.eventToDisable))
        {
            eventToDisableeFiled.text = myFollowcode.eventToDisable.id;
        }

        if (myFollowcode.isOn)
        {
            enableToggle.SetOn();
        }
        else
        {
            enableToggle.SetOff();
        }
        targetDp.value = myFollowcode.targetValue;
        speedField.text = myFollowcode.speed.ToString(System.Globalization.CultureInfo.InvariantCulture);
        distanceField.text = myFollowcode.distance.ToString(System.Globalization.CultureInfo.InvariantCulture);

        if (HomeBuilder.EventIsValied(myFollowcode.startFollowEvent))
        {
            onStartFollowEvent.text = myFollowcode.startFollowEvent.id;
        }
        if (HomeBuilder.EventIsValied(myFollowcode.reachedFollowEvent))
        {
            OnEndFollowEvent.text = myFollowcode.reachedFollowEvent.id;
        }
        if (myFollowcode.freezX)
        {
            freezXToggle.SetOn();
        }
        else
        {
            freezXToggle.SetOff();
        }
        if (myFollowcode.freezY)
        {
            freezYToggle.SetOn();
        }
        else
        {
            freezYToggle.SetOff();
        }
        if (myFollowcode.freezZ)
        {
            freezZToggle.SetOn();
        }
        else
        {
            freezZToggle.SetOff();
        }
        targetTagField.text = myFollowcode.targetTag;
        // Uses the dropdown value just set, so the tag row matches the component's targetValue.
        targetTagField.gameObject.transform.parent.gameObject.SetActive(targetDp.value == 1);
        configOpenChecked = true;
    }

    public void ToggleOpeningConfigPart()
    {
        // Fields are filled only on open; closing writes nothing back.
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);
        if (IsOpen == true)
        {
            OnComponentConfigPartOpen();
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
    void UpdateFieldName()
    {
        if (!string.IsNullOrEmpty(relatedCodeComponent.customName))
        {
            nameFiled.text = relatedCodeComponent.customName;
        }
        else
        {
            // Default name is the configured Follow display name plus "#" and orderName, e.g.
            // orderName "3" gives "<name>#3".
            string _name = BuilderData.Get().ReturnComponentConfigByType(ComponentType.Follow).componentName;
            nameFiled.text = _name + "#" + (relatedCodeComponent as IComponentCode).orderName;
        }
    }

    public void OnOpenDo()
    {
    }
}
