/*
 * Editor panel for a LightComponentCode that also hosts a color picker. Opening it through
 * ToggleOpeningConfigPart copies the component's settings into the toggle, dropdown, text fields,
 * color picker and slider while configOpenChecked is false, so change callbacks raised during
 * filling are ignored. After that, OnComponentValueChange writes the settings back and refreshes
 * the Light, and OnPLightTransformChange parses the position and rotation fields and moves the
 * light object. checkLightType hides the spot angle and rotation rows for point lights. An open
 * color picker is destroyed when the panel closes, is disabled or is destroyed.
 */
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LightComponentCodeUI : MonoBehaviour, IComponentCodeUI, IColorPicker
{

    #region Variables
    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; }
    [field: SerializeField] public GameObject configPartObject { get; set; }
    [field: SerializeField] public ComponentArrow arrowController { get; set; }
    public TogglePartComponent enableToggle;
    public TMP_Dropdown lightTypeDp;
    public TMP_InputField lightIntensityAmount;
    public TMP_InputField lightRangeAmount;
    public TMP_InputField enableEvent;
    public TMP_InputField disableEvent;
    public TMP_InputField eventToToggleFiled;
    public ColorPickerBringer lightColor;
    public Slider spotAngle;
    public TMP_InputField posXfiled;
    public TMP_InputField posYfiled;
    public TMP_InputField posZfiled;
    public TMP_InputField rotXfiled;
    public TMP_InputField rotYfiled;
    public TMP_InputField rotZfiled;

    public GameObject activeColorPicker { get; set; }

    private bool configOpenChecked = false;
    #endregion

    #region Unity methods
    public void Start()
    {

    }
    #endregion

    #region Component Logic

    public void OnComponentValueChange()
    {
        bool rearrangeThestuffs = false;
        if (!configOpenChecked) return;

        // Cleared during the write so that rewriting the position and rotation fields below cannot
        // re-enter either guarded method through change callbacks.
        configOpenChecked = false;

        LightComponentCode lightComponent = relatedCodeComponent as LightComponentCode;
        try
        {
            
            lightComponent.isOn = enableToggle.isOn;

            // Compared before overwriting, because a type change alters which rows checkLightType
            // shows, so the layouts need rebuilding.
            rearrangeThestuffs = lightComponent.lightType != lightTypeDp.value;
            lightComponent.lightType = lightTypeDp.value;
            // float.Parse throws on text such as "" or "abc". The exception is logged, and the
            // remaining assignments in the block are skipped.
            lightComponent.lightIntensity = float.Parse(lightIntensityAmount.text, CultureInfo.InvariantCulture);
            lightComponent.lightRange = float.Parse(lightRangeAmount.text, CultureInfo.InvariantCulture);
            lightComponent.lightColor = HomeBuilder.ConvertColorToString(lightColor.ReturnColor());

            lightComponent.enableEvent = HomeBuilder.InputFieldToEvent(enableEvent, "");
            lightComponent.disableEvent = HomeBuilder.InputFieldToEvent(disableEvent, "");
            lightComponent.eventToToggle = HomeBuilder.InputFieldToEvent(eventToToggleFiled, "");
            lightComponent.spotAngle = spotAngle.value;

            // Position and rotation are not read here. The fields are reset to the component's
            // stored values, which OnPLightTransformChange keeps current.
            posXfiled.text = lightComponent.pos.x.ToString(CultureInfo.InvariantCulture);
            posYfiled.text = lightComponent.pos.y.ToString(CultureInfo.InvariantCulture);
            posZfiled.text = lightComponent.pos.z.ToString(CultureInfo.InvariantCulture);
            rotXfiled.text = lightComponent.rot.x.ToString(CultureInfo.InvariantCulture);
            rotYfiled.text = lightComponent.rot.y.ToString(CultureInfo.InvariantCulture);
            rotZfiled.text = lightComponent.rot.z.ToString(CultureInfo.InvariantCulture);
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
        // Restored even after an exception, so later edits still write back.
        configOpenChecked = true;

        // Runs outside the try, so rows and the Light are refreshed with whatever values were
        // applied before any failure.
        checkLightType();
        lightComponent.SetLightOnOff(lightComponent.isOn);


        if(rearrangeThestuffs)
        {
            PropertiesCode.Instance.ResetLayouts();
        }
        
    }

    public void OnPLightTransformChange()
    {
        if (!configOpenChecked) return;

        LightComponentCode lightComp = relatedCodeComponent as LightComponentCode;

        // Values are stored on the component first, because UpdateTransformValues reads pos and
        // rot from it.
        SaveValuesToComponent();
        lightComp.UpdateTransformValues();
    }

    void SaveValuesToComponent()
    {
        LightComponentCode lightComp = relatedCodeComponent as LightComponentCode;

        float x;
        float y;
        float z;
        // Each vector is replaced only when all three fields parse. For example, "1", "" and "3"
        // leave pos unchanged. Position and rotation are handled independently.
        if (float.TryParse(posXfiled.text,
               System.Globalization.NumberStyles.Float,
               CultureInfo.InvariantCulture, out x) &&
             float.TryParse(posYfiled.text,
               System.Globalization.NumberStyles.Float,
               CultureInfo.InvariantCulture, out y) &&
             float.TryParse(posZfiled.text,
               System.Globalization.NumberStyles.Float,
               CultureInfo.InvariantCulture, out z))
        {
            lightComp.pos = new Vector3(x, y, z);
        }

        float xR;
        float yR;
        float zR;
        if (float.TryParse(rotXfiled.text,
               System.Globalization.NumberStyles.Float,
               CultureInfo.InvariantCulture, out xR) &&
             float.TryParse(rotYfiled.text,
               System.Globalization.NumberStyles.Float,
               CultureInfo.InvariantCulture, out yR) &&
             float.TryParse(rotZfiled.text,
               System.Globalization.NumberStyles.Float,
               CultureInfo.InvariantCulture, out zR))
        {
            lightComp.rot = new Vector3(xR, yR, zR);
        }
    }

    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;
        LightComponentCode lightComponent = relatedCodeComponent as LightComponentCode;
        enableToggle.SetOnOrOff(lightComponent.isOn);
        // Setting the dropdown value can raise its change callback, which returns early here
        // because the flag is cleared.
        lightTypeDp.value = lightComponent.lightType;
        lightIntensityAmount.text = lightComponent.lightIntensity.ToString(CultureInfo.InvariantCulture);
        lightRangeAmount.text = lightComponent.lightRange.ToString(CultureInfo.InvariantCulture);
        lightColor.AssignColor(HomeBuilder.ConvertStringToColor(lightComponent.lightColor));

        // A null event leaves the field's existing text unchanged.
        if (lightComponent.enableEvent != null)
            enableEvent.text = lightComponent.enableEvent.id;

        if (lightComponent.disableEvent != null)
            disableEvent.text = lightComponent.disableEvent.id;

        if (lightComponent.eventToToggle != null)
            eventToToggleFiled.text = lightComponent.eventToToggle.id;

        spotAngle.value = lightComponent.spotAngle;

        posXfiled.text = lightComponent.pos.x.ToString(CultureInfo.InvariantCulture);
        posYfiled.text = lightComponent.pos.y.ToString(CultureInfo.InvariantCulture);
        posZfiled.text = lightComponent.pos.z.ToString(CultureInfo.InvariantCulture);
        rotXfiled.text = lightComponent.rot.x.ToString(CultureInfo.InvariantCulture);
        rotYfiled.text = lightComponent.rot.y.ToString(CultureInfo.InvariantCulture);
        rotZfiled.text = lightComponent.rot.z.ToString(CultureInfo.InvariantCulture);

        // Rows are shown or hidden for the dropdown's value and the Light is refreshed before
        // edits are allowed to write back.
        checkLightType();
        lightComponent.SetLightOnOff(lightComponent.isOn);
        configOpenChecked = true;
    }

    #endregion

    #region Helpers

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
            // Closing the panel also removes any open color picker.
            if (activeColorPicker) Destroy(activeColorPicker);
        }
    }

    public void DeleteThisComponent()
    {
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);
        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }

    public void DuplicateThisComponent()
    {
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(this.ComponentType, relatedCodeComponent);
    }

    public void SetInitialValues()
    {
        UpdateFieldName();
    }

    private void UpdateFieldName()
    {
        if (!string.IsNullOrEmpty(relatedCodeComponent.customName))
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

    private void OnDestroy()
    {
        if (activeColorPicker) Destroy(activeColorPicker);
    }
    /// <summary>
    /// Disabling the panel, not only destroying it, removes the picker, so a hidden panel leaves no
    /// picker behind.
    /// </summary>
    private void OnDisable()
    {
        if (activeColorPicker) Destroy(activeColorPicker);
    }

    /// <summary>
    /// Toggles the parent object of each control. Dropdown values other than 0 and 1 leave
    /// visibility unchanged.
    /// </summary>
    public void checkLightType()
    {
        if (lightTypeDp.value == 0)
        {
            spotAngle.transform.parent.gameObject.SetActive(false);
            rotXfiled.transform.parent.gameObject.SetActive(false);
            rotYfiled.transform.parent.gameObject.SetActive(false);
            rotZfiled.transform.parent.gameObject.SetActive(false);
        }
        else if (lightTypeDp.value == 1)
        {
            spotAngle.transform.parent.gameObject.SetActive(true);
            rotXfiled.transform.parent.gameObject.SetActive(true);
            rotYfiled.transform.parent.gameObject.SetActive(true);
            rotZfiled.transform.parent.gameObject.SetActive(true);
        }
    }
}
