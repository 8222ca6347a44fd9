/*
 * Config panel for a VfxComponentCode in the builder. Opening it through ToggleOpeningConfigPart
 * rebuilds the effect, sets overridePlayForUi so it keeps playing, fills both dropdowns from
 * GameConfig and copies every setting into the fields. Edits return through OnComponentValueChange
 * or OnParticleTransformChange, and both ignore calls until configOpenChecked is set at the end of
 * filling. A change of category or item rebuilds the effect with prefab defaults and rewrites the
 * fields. Other edits are parsed into the component, which is then rebuilt or moved. Closing,
 * disabling or destroying the panel clears overridePlayForUi.
 */
using System.Collections.Generic;
using TMPro;
using System.Globalization;
using System;
using UnityEngine;

public class VfxComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    public TogglePartComponent enabledToggle;
    public TMP_InputField eventToEnable;
    public TMP_InputField eventToDisable;
    public TMP_InputField eventToToggleFiled;
    public TMP_Dropdown particleTypeDp;
    public TMP_Dropdown particleModelDp;
    public TMP_InputField posXfiled, posYfiled, posZfiled;
    public TMP_InputField rotXfiled, rotYfiled, rotZfiled;
    public TMP_InputField scaleXfiled, scaleYfiled, scaleZfiled;
    public TMP_InputField durationFiled;
    public TMP_InputField lifeTimeFiled;
    public TMP_InputField maxParticleFiled;
    public TMP_InputField simulationSpeedFiled;
    public TMP_InputField gravityModifierFiled;
    public TMP_InputField emitterSizeFiled;
    public TogglePartComponent autoPlayToggle;
    public TogglePartComponent isLoopToggle;
    public TMP_InputField eventToPlay;
    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    /// <summary>
    /// Every method casts this to VfxComponentCode.
    /// </summary>
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; }
    [field: SerializeField] public GameObject configPartObject { get; set; }
    [field: SerializeField] public ComponentArrow arrowController { get; set; }

    /// <summary>
    /// Rebuilds with the component's stored settings; the prefab's values are never read back.
    /// </summary>
    public void PreviewVFX()
    {
        (relatedCodeComponent as VfxComponentCode).UpdateValues(false);
    }

    /// <summary>
    /// Decides between two paths. If the selection changed, the effect is rebuilt and the
    /// component's values are written to the UI; otherwise the UI is parsed into the component and
    /// the effect is rebuilt.
    /// </summary>
    public void OnComponentValueChange()
    {
        if (!configOpenChecked)
        {
            return;
        }
        VfxComponentCode asVfxComp = (relatedCodeComponent as VfxComponentCode);
        try
        {
            string tempNewCategory = particleTypeDp.options[particleTypeDp.value].text;
            string tempNewItemSelected = particleModelDp.options[particleModelDp.value].text;
            bool changedCategory = tempNewCategory != asVfxComp.categorySelected;
            bool changeItemSelected = tempNewItemSelected != asVfxComp.itemSelected;
            // A new category refills the item dropdown with that category's items. The item index
            // is then read against the new list.
            if (changedCategory)
            {
                asVfxComp.categorySelected = tempNewCategory;
                particleModelDp.ClearOptions();
                particleModelDp.AddOptions(GetOptionsDataForDpByCategory(tempNewCategory));
            }
            if (changedCategory || changeItemSelected)
            {
                configOpenChecked = false;//dont check other way of updates
                // Both texts are read again after the refill, so the item comes from the new
                // category's list.
                asVfxComp.categorySelected = particleTypeDp.options[particleTypeDp.value].text;
                asVfxComp.itemSelected = particleModelDp.options[particleModelDp.value].text;
                // true makes the component take the prefab's settings, unless it was just
                // duplicated. The fields below then show those settings. Scalars are written with
                // "F2", so a duration of 1.234 shows as "1.23", while vectors keep full precision.
                asVfxComp.UpdateValues(true);
                //trigger other way of updates
                //and update ui
                isLoopToggle.SetOnOrOff(asVfxComp.isLoop);
                autoPlayToggle.SetOnOrOff(asVfxComp.autoPlay);
                durationFiled.text = asVfxComp.duration.ToString("F2", CultureInfo.InvariantCulture);
                lifeTimeFiled.text = asVfxComp.lifeTime.ToString("F2", CultureInfo.InvariantCulture);
                emitterSizeFiled.text = asVfxComp.particleSize.ToString("F2", CultureInfo.InvariantCulture);
                maxParticleFiled.text = asVfxComp.maxParticle.ToString(CultureInfo.InvariantCulture);
                simulationSpeedFiled.text = asVfxComp.simulationSpeed.ToString("F2", CultureInfo.InvariantCulture);
                gravityModifierFiled.text = asVfxComp.gravity.ToString("F2", CultureInfo.InvariantCulture);
                posXfiled.text = asVfxComp.pos.x.ToString(CultureInfo.InvariantCulture);
                posYfiled.text = asVfxComp.pos.y.ToString(CultureInfo.InvariantCulture);
                posZfiled.text = asVfxComp.pos.z.ToString(CultureInfo.InvariantCulture);
                rotXfiled.text = asVfxComp.rot.x.ToString(CultureInfo.InvariantCulture);
                rotYfiled.text = asVfxComp.rot.y.ToString(CultureInfo.InvariantCulture);
                rotZfiled.text = asVfxComp.rot.z.ToString(CultureInfo.InvariantCulture);
                scaleXfiled.text = asVfxComp.scale.x.ToString(CultureInfo.InvariantCulture);
                scaleYfiled.text = asVfxComp.scale.y.ToString(CultureInfo.InvariantCulture);
                scaleZfiled.text = asVfxComp.scale.z.ToString(CultureInfo.InvariantCulture);
                configOpenChecked = true;
            }
            else
            {
                // For ordinary edits, all fields are written back first, and then the effect is
                // rebuilt with them.
                SaveValuesToComponent();
                asVfxComp.UpdateValues(false);
            }
        }
        catch (Exception e)
        {
            // A field that fails to parse ends up here. Fields after it in SaveValuesToComponent
            // keep their previous values.
            UnityEngine.Debug.Log(e);
        }
        
    }

    /// <summary>
    /// Copies every panel value into the component, in order. Scalars use Parse, which throws on
    /// bad text and skips everything after it, including the vectors. Each vector is assigned only
    /// when all three parts parse; for example, scale fields "1", "abc", "1" leave the old scale in
    /// place.
    /// </summary>
    void SaveValuesToComponent()
    {
        VfxComponentCode asVfxComp = (relatedCodeComponent as VfxComponentCode);
        asVfxComp.isOn = enabledToggle.isOn;
        asVfxComp.isLoop = isLoopToggle.isOn;
        asVfxComp.autoPlay = autoPlayToggle.isOn;
        asVfxComp.categorySelected = particleTypeDp.options[particleTypeDp.value].text;
        asVfxComp.itemSelected = particleModelDp.options[particleModelDp.value].text;
        asVfxComp.duration = float.Parse(durationFiled.text, CultureInfo.InvariantCulture);
        asVfxComp.lifeTime = float.Parse(lifeTimeFiled.text, CultureInfo.InvariantCulture);
        asVfxComp.particleSize = float.Parse(emitterSizeFiled.text, CultureInfo.InvariantCulture);
        asVfxComp.maxParticle = int.Parse(maxParticleFiled.text, CultureInfo.InvariantCulture);
        asVfxComp.simulationSpeed = float.Parse(simulationSpeedFiled.text, CultureInfo.InvariantCulture);
        asVfxComp.gravity = float.Parse(gravityModifierFiled.text, CultureInfo.InvariantCulture);
        asVfxComp.eventToEnable = HomeBuilder.InputFieldToEvent(eventToEnable);
        asVfxComp.eventToDisable = HomeBuilder.InputFieldToEvent(eventToDisable);
        asVfxComp.eventToToggle = HomeBuilder.InputFieldToEvent(eventToToggleFiled);
        asVfxComp.eventToPlay = HomeBuilder.InputFieldToEvent(eventToPlay);
        //scale
        if (float.TryParse(scaleXfiled.text, System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out float dummyValueScaleX)
            && float.TryParse(scaleYfiled.text, System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out float dummyValueScaleY)
            && float.TryParse(scaleZfiled.text, System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out float dummyValueScaleZ))
        {
            asVfxComp.scale = new Vector3(dummyValueScaleX, dummyValueScaleY, dummyValueScaleZ);
        }
        //pos
        if (float.TryParse(posXfiled.text, System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out float dummyValuePosX)
            && float.TryParse(posYfiled.text, System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out float dummyValuePosY)
            && float.TryParse(posZfiled.text, System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out float dummyValuePosZ))
        {
            asVfxComp.pos = new Vector3(dummyValuePosX, dummyValuePosY, dummyValuePosZ);
        }
        //rot
        if (float.TryParse(rotXfiled.text, System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out float dummyValueRotX)
            && float.TryParse(rotYfiled.text, System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out float dummyValueRotY)
            && float.TryParse(rotZfiled.text, System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out float dummyValueRotZ))
        {
            asVfxComp.rot = new Vector3(dummyValueRotX, dummyValueRotY, dummyValueRotZ);
        }
    }

    /// <summary>
    /// Transform edits still save every field but only move the existing instance, so the effect is
    /// not rebuilt.
    /// </summary>
    public void OnParticleTransformChange()
    {
        if (!configOpenChecked)
        {
            return;
        }
        VfxComponentCode asVfxComp = (relatedCodeComponent as VfxComponentCode);
        SaveValuesToComponent();
        asVfxComp.UpdateTransformValues();
    }

    /// <summary>
    /// Stays false until the panel has been filled, so edit callbacks do nothing before then.
    /// </summary>
    bool configOpenChecked = false;
    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;
        Builder.Instance.DisableGizmoTransform();
        VfxComponentCode asVfxComp = (relatedCodeComponent as VfxComponentCode);
        // Rebuilds with the stored settings before the dropdowns are filled. A null result is
        // checked only after the dropdowns are set up.
        GameObject dummy = (relatedCodeComponent as VfxComponentCode).UpdateValues(false);
        // While this is set, FixedUpdate in build mode rebuilds the effect each time it stops, so
        // the preview keeps playing.
        asVfxComp.overridePlayForUi = true;

        particleTypeDp.ClearOptions();
        particleTypeDp.AddOptions(GetAllCategoryOptionsData());

        // Selects the dropdown entry whose text equals the stored category. If none matches, the
        // value is left as it is.
        for (int i = 0; i < particleTypeDp.options.Count; i++)
        {
            var el = particleTypeDp.options[i];
            if (el.text == asVfxComp.categorySelected)
            {
                particleTypeDp.value = i;
                break;
            }
        }
        // The item list is built from whatever category ended up selected.
        string cat = particleTypeDp.options[particleTypeDp.value].text;
        particleModelDp.ClearOptions();
        particleModelDp.AddOptions(GetOptionsDataForDpByCategory(cat));

        for (int i = 0; i < particleModelDp.options.Count; i++)
        {
            var el = particleModelDp.options[i];
            if (el.text == asVfxComp.itemSelected)
            {
                particleModelDp.value = i;
                break;
            }
        }

        if (dummy == null)
        {
            Debug.LogError("no object loaded !!");
            // Returning here leaves configOpenChecked false, so this panel ignores later edits
            // until it is opened again.
            return;
        }
        // Event fields are written only for slots that are set. Otherwise any earlier text stays
        // in the field.
        if (asVfxComp.eventToEnable != null)
        {
            eventToEnable.text = asVfxComp.eventToEnable.id;
        }
        if (asVfxComp.eventToDisable != null)
        {
            eventToDisable.text = asVfxComp.eventToDisable.id;
        }
        if (asVfxComp.eventToToggle != null)
        {
            eventToToggleFiled.text = asVfxComp.eventToToggle.id;
        }
        if (asVfxComp.eventToPlay != null)
        {
            eventToPlay.text = asVfxComp.eventToPlay.id;
        }
        enabledToggle.SetOnOrOff(asVfxComp.isOn);

        isLoopToggle.SetOnOrOff(asVfxComp.isLoop);
        autoPlayToggle.SetOnOrOff(asVfxComp.autoPlay);

        // Unlike the selection-change path, scalars here use full formatting, not "F2".
        durationFiled.text = asVfxComp.duration.ToString(CultureInfo.InvariantCulture);
        lifeTimeFiled.text = asVfxComp.lifeTime.ToString(CultureInfo.InvariantCulture);
        emitterSizeFiled.text = asVfxComp.particleSize.ToString(CultureInfo.InvariantCulture);
        maxParticleFiled.text = asVfxComp.maxParticle.ToString();
        simulationSpeedFiled.text = asVfxComp.simulationSpeed.ToString(CultureInfo.InvariantCulture);
        gravityModifierFiled.text = asVfxComp.gravity.ToString(CultureInfo.InvariantCulture);

        posXfiled.text = asVfxComp.pos.x.ToString(CultureInfo.InvariantCulture);
        posYfiled.text = asVfxComp.pos.y.ToString(CultureInfo.InvariantCulture);
        posZfiled.text = asVfxComp.pos.z.ToString(CultureInfo.InvariantCulture);
        rotXfiled.text = asVfxComp.rot.x.ToString(CultureInfo.InvariantCulture);
        rotYfiled.text = asVfxComp.rot.y.ToString(CultureInfo.InvariantCulture);
        rotZfiled.text = asVfxComp.rot.z.ToString(CultureInfo.InvariantCulture);
        scaleXfiled.text = asVfxComp.scale.x.ToString(CultureInfo.InvariantCulture);
        scaleYfiled.text = asVfxComp.scale.y.ToString(CultureInfo.InvariantCulture);
        scaleZfiled.text = asVfxComp.scale.z.ToString(CultureInfo.InvariantCulture);
        configOpenChecked = true;
    }

    /// <summary>
    /// Flips the panel. Opening fills it; closing only clears the play override.
    /// </summary>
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
            (relatedCodeComponent as VfxComponentCode).overridePlayForUi = false;
        }
    }

    public void DeleteThisComponent()
    {
        // Removes the component from the selected object, then rebuilds the component UI list.
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);
        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }

    public void DuplicateThisComponent()
    {
        // Hands the component and its type to PropertiesCode for a later duplicate.
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(this.ComponentType, this.relatedCodeComponent);
    }

    public void SetInitialValues()
    {
        UpdateFieldName();
    }

    /// <summary>
    /// Uses the custom name when set; otherwise shows type and order joined by "#". For example, a
    /// type printing as Vfx with orderName "2" gives "Vfx#2".
    /// </summary>
    private void UpdateFieldName()
    {
        if (!string.IsNullOrEmpty(relatedCodeComponent.customName))
        {
            nameFiled.text = relatedCodeComponent.customName;
            return;
        }
        nameFiled.text = relatedCodeComponent.ComponentType.ToString() + "#" + relatedCodeComponent.orderName;
    }

    private void OnDestroy()
    {
        // Unity's bool check on the component skips one that is missing or already destroyed.
        // Clearing the override stops the effect from being forced on.
        VfxComponentCode asVfxComp = (relatedCodeComponent as VfxComponentCode);
        if (asVfxComp)
        {
            asVfxComp.overridePlayForUi = false;
        }
    }
    private void OnDisable()
    {
        VfxComponentCode asVfxComp = (relatedCodeComponent as VfxComponentCode);
        if (asVfxComp)
        {
            asVfxComp.overridePlayForUi = false;
        }
    }

    /// <summary>
    /// Creates one option per configured category, in config order, so option i corresponds to
    /// vfxHomeBuilder[i].
    /// </summary>
    public static List<TMP_Dropdown.OptionData> GetAllCategoryOptionsData()
    {
        List<TMP_Dropdown.OptionData> ret = new List<TMP_Dropdown.OptionData>();
        GameConfig gc = GameConfig.Get();
        for (int i = 0; i < gc.vfxHomeBuilder.Count; i++)
        {
            TMP_Dropdown.OptionData op = new TMP_Dropdown.OptionData();
            op.text = gc.vfxHomeBuilder[i].categoryName;
            ret.Add(op);
        }
        return ret;
    }

    /// <summary>
    /// An empty name selects the first configured category. The items of the named category become
    /// options in config order.
    /// </summary>
    public static List<TMP_Dropdown.OptionData> GetOptionsDataForDpByCategory(string categoryName = "")
    {
        if (string.IsNullOrEmpty(categoryName))
        {
            categoryName = GameConfig.Get().vfxHomeBuilder[0].categoryName;
        }
        List<VfxDetails> allChild = GameConfig.Get().vfxHomeBuilder.Find(x => x.categoryName == categoryName).VfxDetails;
        List<TMP_Dropdown.OptionData> ret = new List<TMP_Dropdown.OptionData>();
        for (int i = 0; i < allChild.Count; i++)
        {
            TMP_Dropdown.OptionData op = new TMP_Dropdown.OptionData();
            op.text = allChild[i].vfxName;
            ret.Add(op);
        }
        return ret;
    }
    /// <summary>
    /// Required by IComponentCodeUI; it does nothing here.
    /// </summary>
    public void OnOpenDo()
    {

    }
}
