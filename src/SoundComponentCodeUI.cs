/*
 * Editor panel for one SoundComponentCode. OnComponentConfigPartOpen copies the component's values
 * into the widgets and OnComponentValueChange writes the widgets back. configOpenChecked is false
 * while widgets are being set from code, which blocks the change callbacks that setting them
 * fires. Changing the category resets the selection, rebuilds both dropdowns and previews the
 * sound. Collapsing the panel or disabling it stops playback.
 */
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SoundComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    [field: SerializeField]
    public TMP_InputField nameFiled { get; set; }
    [field: SerializeField]
    public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField]
    public ComponentType ComponentType { get; set; }

    public TogglePartComponent enableToggle;
    public TMP_InputField eventToEnableFiled;
    public TMP_InputField eventToDisableFiled;
    public TMP_InputField eventToToggleFiled;
    [field: SerializeField]
    public bool IsOpen { get; set; }
    [field: SerializeField]
    public GameObject configPartObject { get; set; }
    [field: SerializeField]
    public ComponentArrow arrowController { get; set; }

    public TMP_Dropdown soundTypeDp;
    public TMP_Dropdown selectionModelDp;
    public TMP_InputField eventToPlay;
    public TMP_Dropdown dimensionDp;
    public TogglePartComponent isLoopToggle;
    public GameObject radiusObject;
    public TMP_InputField radiusFiled;
    public TMP_InputField volumeField;
    private bool configOpenChecked;

    /// <summary>
    /// Passing true means a second press stops the preview instead of restarting it.
    /// </summary>
    public void PreviewSound()
    {
        (relatedCodeComponent as SoundComponentCode).PlaySound(true);
    }

    public void OnComponentValueChange()
    {
        if (!configOpenChecked)
        {
            return;
        }
        // Cleared during the update because rebuilding the dropdowns below changes their values
        // and would call back into this method.
        configOpenChecked = false;
        SoundComponentCode so = relatedCodeComponent as SoundComponentCode;
        try
        {
            so.isOn = enableToggle.isOn;
            so.eventToEnable = HomeBuilder.InputFieldToEvent(eventToEnableFiled);
            so.eventToDisable = HomeBuilder.InputFieldToEvent(eventToDisableFiled);
            so.eventToToggle = HomeBuilder.InputFieldToEvent(eventToToggleFiled);

            if (soundTypeDp.value != so.categoryNum || selectionModelDp.value != so.selectionNum)
            {
                // A new category resets the selection to 0, since the old index may not exist
                // there; category 1 with selection 4 changed to category 2 gives selection 0.
                if(soundTypeDp.value != so.categoryNum)
                {
                    selectionModelDp.value = 0;
                }
                so.categoryNum = soundTypeDp.value;
                so.selectionNum = selectionModelDp.value;

                // Rebuilt so the selection dropdown lists the new category's sounds.
                soundTypeDp.ClearOptions();
                selectionModelDp.ClearOptions();
                soundTypeDp.AddOptions(GetAllCategoryOptionsData());
                soundTypeDp.value = so.categoryNum;
                selectionModelDp.AddOptions(GetOptionsDataForDpByCategory(so.categoryNum));
                selectionModelDp.value = so.selectionNum;

                PreviewSound();
            }

            so.eventToPlay = HomeBuilder.InputFieldToEvent(eventToPlay);
            so.isLoop = isLoopToggle.isOn;
            // int.Parse throws on non-numeric text; the catch logs it, earlier assignments stay,
            // and the guard is restored below either way.
            so.volume = int.Parse(volumeField.text);

        }
        catch (System.Exception ex)
        {
            Debug.Log(ex);
        }
        configOpenChecked = true;
    }

    private void OnDisable()
    {
        (relatedCodeComponent as SoundComponentCode).StopPlaying();
    }

    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;
        SoundComponentCode so = relatedCodeComponent as SoundComponentCode;
        soundTypeDp.ClearOptions();
        selectionModelDp.ClearOptions();
        // Category options are filled before either value is set, because the selection list
        // depends on the chosen category.
        soundTypeDp.AddOptions(GetAllCategoryOptionsData());
        soundTypeDp.value = so.categoryNum;
        selectionModelDp.AddOptions(GetOptionsDataForDpByCategory(so.categoryNum));
        selectionModelDp.value = so.selectionNum;

        enableToggle.SetOnOrOff(so.isOn);
        // A null event leaves the field's existing text unchanged.
        if (so.eventToEnable != null)
        {
            eventToEnableFiled.text = so.eventToEnable.id;
        }
        if (so.eventToDisable != null)
        {
            eventToDisableFiled.text = so.eventToDisable.id;
        }
        if (so.eventToToggle != null)
        {
            eventToToggleFiled.text = so.eventToToggle.id;
        }
        if (so.eventToPlay != null)
        {
            eventToPlay.text = so.eventToPlay.id;
        }
        isLoopToggle.SetOnOrOff(so.isLoop);
        volumeField.text = so.volume.ToString(CultureInfo.InvariantCulture);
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
            (relatedCodeComponent as SoundComponentCode).StopPlaying();
        }
    }

    public void DeleteThisComponent()
    {
        // Removes the component from the selected object and then rebuilds the list of component
        // panels.
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);
        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }

    public void DuplicateThisComponent()
    {
        // Only stores the component; the copy is made later, when ApplyDuplication is called with
        // it.
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(ComponentType, relatedCodeComponent);
    }

    public void SetInitialValues()
    {
        UpdateFieldName();
    }
    /// <summary>
    /// Without a custom name, the label is the type name, '#' and orderName, so orderName 3 gives
    /// the type name followed by "#3".
    /// </summary>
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

    public void OnOpenDo()
    {

    }

    /// <summary>
    /// categoryIndex must be a valid position in soundsBuilder, otherwise the lookup fails.
    /// </summary>
    public static List<TMP_Dropdown.OptionData> GetOptionsDataForDpByCategory(int categoryIndex) 
    {
        SoundsBuilderConfig soundsBuilderConfig = GameConfig.Get().soundsBuilder[categoryIndex];
        List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>();
        for (int i = 0; i < soundsBuilderConfig.soundsDetails.Count; i++)
        {
            TMP_Dropdown.OptionData option = new TMP_Dropdown.OptionData();
            option.text = soundsBuilderConfig.soundsDetails[i].soundName;
            options.Add(option);
        }
        return options;
    }

    /// <summary>
    /// The options follow soundsBuilder order, so a dropdown index is used directly as categoryNum.
    /// </summary>
    public static List<TMP_Dropdown.OptionData> GetAllCategoryOptionsData()
    {
        List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>();
        GameConfig gc = GameConfig.Get();
        for (int i = 0; i < gc.soundsBuilder.Count; i++)
        {
            TMP_Dropdown.OptionData option = new TMP_Dropdown.OptionData();
            option.text = gc.soundsBuilder[i].categoryName;
            options.Add(option);
        }
        return options;
    }
}
