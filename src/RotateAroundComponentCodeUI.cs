/*
 * Edits one rotate-around component through a config panel. Opening the panel copies the
 * component's values into the input fields, dropdown and toggle, and each value change parses
 * those fields back into the component. The component is held as relatedCodeComponent and cast to
 * RotateAroundComponentCode in both directions. The configOpenChecked flag blocks the write-back
 * until the panel has been filled once, and also while a fill or write is under way. The target
 * type picks the layout: type 0 shows the three per-axis limit rows, and type 1 shows a search UI
 * that finds a target object by name and stores its model id.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using System.Globalization;

public class RotateAroundComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    [field: SerializeField]
    public TMP_InputField nameFiled { get; set; }
    public TogglePartComponent enableToggle;
    public TMP_InputField eventToEnableFiled;
    public TMP_InputField eventToDisableFiled;
    public TMP_InputField eventToToggleFiled;
    public TMP_Dropdown targetType;
    public TMP_InputField timeToCrossfade;
    public TMP_InputField xAxisField;
    public TMP_InputField yAxisField;
    public TMP_InputField zAxisField;
    public TMP_InputField objectSearchField;
    public GameObject otherObjectSearchUI;
    public GameObject foundObjectByName;

    public GameObject xAxislimitObject;
    public TMP_InputField xAxislimitMin;
    public TMP_InputField xAxislimitMax;
    public GameObject yAxislimitObject;
    public TMP_InputField yAxislimitMin;
    public TMP_InputField yAxislimitMax;
    public GameObject zAxislimitObject;
    public TMP_InputField zAxislimitMin;
    public TMP_InputField zAxislimitMax;

    /// <summary>
    /// Both the open handler and the change handler cast this to RotateAroundComponentCode, so it
    /// has to hold that type for either of them to work.
    /// </summary>
    [field: SerializeField]
    public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField]
    public ComponentType ComponentType { get; set; }
    [field: SerializeField]
    public bool IsOpen { get; set; } = false;
    [field: SerializeField]
    public GameObject configPartObject { get; set; }
    [field: SerializeField]
    public ComponentArrow arrowController { get; set; }
    /// <summary>
    /// Starts false, so OnComponentValueChange ignores every call until OnComponentConfigPartOpen
    /// has filled the fields once. Each handler sets it false while it runs and true at its end, so
    /// a change callback raised in that window returns at once instead of parsing half-set fields.
    /// </summary>
    private bool configOpenChecked;

    public void OnComponentValueChange()
    {
        if (!configOpenChecked) return;
        configOpenChecked = false;
        RotateAroundComponentCode movingCodeComponent = relatedCodeComponent as RotateAroundComponentCode;

        movingCodeComponent.isOn = enableToggle.isOn;

        movingCodeComponent.eventToEnable = HomeBuilder.InputFieldToEvent(eventToEnableFiled);
        movingCodeComponent.eventToDisable = HomeBuilder.InputFieldToEvent(eventToDisableFiled);
        movingCodeComponent.eventToToggle = HomeBuilder.InputFieldToEvent(eventToToggleFiled);

        // The dropdown is compared before the new value is stored, so the limit rows and layout
        // reset only when the type really changed. For example, 1 to 0 shows the three limit rows
        // and resets layouts, while 0 to 0 skips this block.
        if (movingCodeComponent.targetType != targetType.value)
        {
            xAxislimitObject.SetActive(targetType.value == 0);
            yAxislimitObject.SetActive(targetType.value == 0);
            zAxislimitObject.SetActive(targetType.value == 0);

            PropertiesCode.Instance.ResetLayouts();
        }
        movingCodeComponent.targetType = targetType.value;
        otherObjectSearchUI.SetActive(targetType.value == 1);

        // Parsing runs in field order. An empty or non-numeric field throws and ends the block, so
        // limits parsed before it are stored and the rest keep their old values. For example, an
        // empty yAxislimitMin stores both x limits and leaves the four y and z limits unchanged.
        try
        {
            float xAxislimitMinValue = float.Parse(xAxislimitMin.text, CultureInfo.InvariantCulture);
            movingCodeComponent.xAxislimitMin = xAxislimitMinValue;
            float xAxislimitMaxValue = float.Parse(xAxislimitMax.text, CultureInfo.InvariantCulture);
            movingCodeComponent.xAxislimitMax = xAxislimitMaxValue;
            float yAxislimitMinValue = float.Parse(yAxislimitMin.text, CultureInfo.InvariantCulture);
            movingCodeComponent.yAxislimitMin = yAxislimitMinValue;
            float yAxislimitMaxValue = float.Parse(yAxislimitMax.text, CultureInfo.InvariantCulture);
            movingCodeComponent.yAxislimitMax = yAxislimitMaxValue;
            float zAxislimitMinValue = float.Parse(zAxislimitMin.text, CultureInfo.InvariantCulture);
            movingCodeComponent.zAxislimitMin = zAxislimitMinValue;
            float zAxislimitMaxValue = float.Parse(zAxislimitMax.text, CultureInfo.InvariantCulture);
            movingCodeComponent.zAxislimitMax = zAxislimitMaxValue;
        }
        catch(System.Exception e) { }

        // Only type 1 with non-empty search text looks a target up. A name that matches nothing
        // clears targetId, while empty text or type 0 leaves the stored targetId as it was.
        if (targetType.value == 1 && !string.IsNullOrEmpty(objectSearchField.text))
        {
            GameObject searchResult = HomeBuilder.Instance.currentBuildingLand.FindObjectInLandByObjectName(objectSearchField.text);
            foundObjectByName = searchResult;
            if (searchResult != null)
            {
                // The component stores the found object's model id, not the typed name. The open
                // handler turns that id back into a name.
                string resultId = searchResult.GetComponent<BuilderCreatedModel>().modelId;
                movingCodeComponent.targetId = resultId;
            }
            else movingCodeComponent.targetId = "";
        }

        // This block follows the same rule as the limits: the text in timeToCrossfade becomes
        // rotateSpeed. The axis is replaced only when all three axis fields parse, because the
        // vector is built after the last parse.
        try
        {
            float timeToCrossfadeValue = float.Parse(timeToCrossfade.text, CultureInfo.InvariantCulture);
            movingCodeComponent.rotateSpeed = timeToCrossfadeValue;

            float xAxisFieldValue = float.Parse(xAxisField.text, CultureInfo.InvariantCulture);
            float yAxisFieldValue = float.Parse(yAxisField.text, CultureInfo.InvariantCulture);
            float zAxisFieldValue = float.Parse(zAxisField.text, CultureInfo.InvariantCulture);
            movingCodeComponent.axis = new Vector3(xAxisFieldValue, yAxisFieldValue, zAxisFieldValue);
        }
        catch(System.Exception e){ }

        configOpenChecked = true;
    }

    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;

        RotateAroundComponentCode rotatingCodeComponent = relatedCodeComponent as RotateAroundComponentCode;

        // A null event leaves the field's previous text in place rather than clearing it.
        if (rotatingCodeComponent.eventToEnable != null) eventToEnableFiled.text = rotatingCodeComponent.eventToEnable.id;
        if (rotatingCodeComponent.eventToDisable != null) eventToDisableFiled.text = rotatingCodeComponent.eventToDisable.id;
        if (rotatingCodeComponent.eventToToggle != null) eventToToggleFiled.text = rotatingCodeComponent.eventToToggle.id;

        enableToggle.SetOnOrOff(rotatingCodeComponent.isOn);

        // The limit rows follow the stored type, visible only for type 0, the same way the change
        // handler sets them.
        xAxislimitObject.SetActive(rotatingCodeComponent.targetType == 0);
        yAxislimitObject.SetActive(rotatingCodeComponent.targetType == 0);
        zAxislimitObject.SetActive(rotatingCodeComponent.targetType == 0);
        // The invariant culture is used here as in the change handler's parsing, so a value
        // written out reads back the same.
        xAxislimitMin.text = rotatingCodeComponent.xAxislimitMin.ToString(CultureInfo.InvariantCulture);
        xAxislimitMax.text = rotatingCodeComponent.xAxislimitMax.ToString(CultureInfo.InvariantCulture);
        yAxislimitMin.text = rotatingCodeComponent.yAxislimitMin.ToString(CultureInfo.InvariantCulture);
        yAxislimitMax.text = rotatingCodeComponent.yAxislimitMax.ToString(CultureInfo.InvariantCulture);
        zAxislimitMin.text = rotatingCodeComponent.zAxislimitMin.ToString(CultureInfo.InvariantCulture);
        zAxislimitMax.text = rotatingCodeComponent.zAxislimitMax.ToString(CultureInfo.InvariantCulture);

        targetType.value = rotatingCodeComponent.targetType;
        otherObjectSearchUI.SetActive(targetType.value == 1);
        // The stored id is resolved to an object so the search field can show its name. An id that
        // no longer finds an object is cleared on the component.
        GameObject searchResult = HomeBuilder.Instance.currentBuildingLand.FindObjectInLandByObjectId(rotatingCodeComponent.targetId);
        foundObjectByName = searchResult;
        if (searchResult == null) rotatingCodeComponent.targetId = "";
        else
        {
            string resultName = searchResult.GetComponent<BuilderCreatedModel>().modelName;
            // With no model name, a name is derived from the object name and cached on the model.
            // For example, "Lamp(Clone)" lowercases to "lamp(clone)" and then becomes "lamp".
            if (string.IsNullOrEmpty(resultName))
            {
                resultName = searchResult.GetComponent<BuilderCreatedModel>().gameObject.name.ToLower().Replace("(clone)", "");
                searchResult.GetComponent<BuilderCreatedModel>().modelName = resultName;
            }
            objectSearchField.text = resultName;
        }

        timeToCrossfade.text = rotatingCodeComponent.rotateSpeed.ToString(CultureInfo.InvariantCulture);
        xAxisField.text = rotatingCodeComponent.axis.x.ToString(CultureInfo.InvariantCulture);
        yAxisField.text = rotatingCodeComponent.axis.y.ToString(CultureInfo.InvariantCulture);
        zAxisField.text = rotatingCodeComponent.axis.z.ToString(CultureInfo.InvariantCulture);

        configOpenChecked = true;
    }

    /// <summary>
    /// Every open reloads the fields from the component, so they show its current values; closing
    /// writes nothing back.
    /// </summary>
    public void ToggleOpeningConfigPart()
    {
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);

        if(IsOpen) OnComponentConfigPartOpen();
    }

    public void DeleteThisComponent()
    {
        // The component is removed before the UI objects are reassigned, so the reassignment runs
        // after the component is gone.
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);

        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }
    public void DuplicateThisComponent()
    {
        // This only records the type and component in PropertiesCode; no copy is made here.
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(ComponentType, relatedCodeComponent);
    }

    public void SetInitialValues()
    {
        UpdateFieldName();
    }
    /// <summary>
    /// Prefers customName; otherwise the name is the component type's name, then "#", then
    /// orderName, for example ending in "#3" when orderName is 3.
    /// </summary>
    private void UpdateFieldName()
    {
        if (!string.IsNullOrEmpty(relatedCodeComponent.customName)) nameFiled.text = relatedCodeComponent.customName;
        else nameFiled.text = relatedCodeComponent.ComponentType.ToString() + "#" + relatedCodeComponent.orderName;
    }

    public void OnOpenDo()
    {

    }
}
