/*
 * Inspector panel that edits a MusicComponentCode. Opening the panel copies the component's values
 * into toggles, dropdowns and input fields, and later control changes write them back.
 * configOpenChecked stays false while the controls are filled in code, so OnComponentValueChange
 * ignores calls made during that time. The chosen category decides which selection options are
 * offered; both option lists are built from GameConfig's musicBuilderConfigs by the two static
 * helpers. Closing or disabling the panel stops playback, and the preview button starts or stops
 * the clip.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;

public class MusicComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; }
    [field: SerializeField] public GameObject configPartObject { get; set; }
    [field: SerializeField] public ComponentArrow arrowController { get; set; }


    public TogglePartComponent enabledToggle;
    public TMP_InputField eventToEnable;
    public TMP_InputField eventToDisable;
    public TMP_InputField eventToToggleFiled;
    public TMP_Dropdown musicTypeDp;
    public TMP_Dropdown selectionModelDp;

    public TMP_InputField eventToPlay;
    public TogglePartComponent isLoopToggle;
    public TMP_Dropdown dimensionDp;
    public GameObject radiusObject;
    public TMP_InputField radiusFiled;
    public TMP_InputField volumeField;
    public TogglePartComponent autoPlayToggle;

    /// <summary>
    /// False while controls are being filled or rebuilt in code. OnComponentValueChange returns
    /// immediately until OnComponentConfigPartOpen has set it to true.
    /// </summary>
    private bool configOpenChecked = false;

   

    /// <summary>
    /// Passes toggleStop, so pressing preview while the clip plays stops it instead of restarting
    /// it.
    /// </summary>
    public void PreviewMusic()
    {
        (relatedCodeComponent as MusicComponentCode).PlaySound(true);
    }
    public void OnComponentValueChange()
    {
        if (!configOpenChecked)
        {
            return;
        }
        // Cleared for the duration of the update, so calls that arrive while the dropdowns are
        // rebuilt here return immediately. It is set again after the try block, even when that
        // block fails.
        configOpenChecked = false;
        MusicComponentCode musicComp = relatedCodeComponent as MusicComponentCode;
        try
        {
            musicComp.isOn = enabledToggle.isOn;
            musicComp.autoPlay = autoPlayToggle.isOn;

            musicComp.eventToEnable = HomeBuilder.InputFieldToEvent(eventToEnable);
            musicComp.eventToDisable = HomeBuilder.InputFieldToEvent(eventToDisable);
            musicComp.eventToToggle = HomeBuilder.InputFieldToEvent(eventToToggleFiled);


            // Example: the category changes from 1 to 2 while the selection is 3. The selection
            // resets to 0, the component stores 2 and 0, and the selection list is rebuilt from
            // category 2's music names.
            if (musicTypeDp.value != musicComp.categoryNum || selectionModelDp.value != musicComp.selectionNum)
            {
                if(musicTypeDp.value != musicComp.categoryNum)
                {
                    selectionModelDp.value = 0;
                }
                musicComp.categoryNum = musicTypeDp.value;
                musicComp.selectionNum = selectionModelDp.value;

                // Both lists are refilled and their values assigned again, so the shown options
                // and selections match the stored indices.
                musicTypeDp.ClearOptions();
                selectionModelDp.ClearOptions();
                musicTypeDp.AddOptions(MusicComponentCodeUI.GetAllCategoryOptionsData());
                musicTypeDp.value = musicComp.categoryNum;
                selectionModelDp.AddOptions(MusicComponentCodeUI.GetOptionsDataForDpByCategory(musicComp.categoryNum));
                selectionModelDp.value = musicComp.selectionNum;
            }

            musicComp.eventToPlay = HomeBuilder.InputFieldToEvent(eventToPlay);
            musicComp.isLoop = isLoopToggle.isOn;
            // Volume is parsed last, so non-numeric text throws only after every other value has
            // been written. The exception is logged and volume keeps its old value.
            musicComp.volume = int.Parse(volumeField.text);
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
        configOpenChecked = true;
    }

    private void OnDisable()
    {
        (relatedCodeComponent as MusicComponentCode).StopPlaying();
    }
    public void OnComponentConfigPartOpen()
    {
        // Controls are written while the flag is false, so OnComponentValueChange ignores any call
        // made during these writes. The flag is set to true only at the end.
        configOpenChecked = false;
        MusicComponentCode musicComp = relatedCodeComponent as MusicComponentCode;
        musicTypeDp.ClearOptions();
        selectionModelDp.ClearOptions();
        // The selection options depend on the category, so the category list is filled and
        // selected first.
        musicTypeDp.AddOptions(MusicComponentCodeUI.GetAllCategoryOptionsData());
        musicTypeDp.value = musicComp.categoryNum;
        selectionModelDp.AddOptions(MusicComponentCodeUI.GetOptionsDataForDpByCategory(musicComp.categoryNum));
        selectionModelDp.value = musicComp.selectionNum;
        autoPlayToggle.SetOnOrOff(musicComp.autoPlay);
        enabledToggle.SetOnOrOff(musicComp.isOn);
        // A null event leaves the matching input field's earlier text in place.
        if (musicComp.eventToEnable != null)
        {
            eventToEnable.text = musicComp.eventToEnable.id;
        }
        if (musicComp.eventToDisable != null)
        {
            eventToDisable.text = musicComp.eventToDisable.id;
        }
        if (musicComp.eventToToggle != null)
        {
            eventToToggleFiled.text = musicComp.eventToToggle.id;
        }

        if (musicComp.eventToPlay != null)
        {
            eventToPlay.text = musicComp.eventToPlay.id;
        }
        isLoopToggle.SetOnOrOff(musicComp.isLoop);
        // Written with the invariant culture; OnComponentValueChange reads it back with int.Parse.
        volumeField.text = musicComp.volume.ToString(CultureInfo.InvariantCulture);
        configOpenChecked = true;
    }

    public void ToggleOpeningConfigPart()
    {
        // Opening refreshes the controls from the component; closing stops playback.
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);
        if(IsOpen)
        {
            OnComponentConfigPartOpen();
        }
        else
        {
            (relatedCodeComponent as MusicComponentCode).StopPlaying();
        }
    }

    public void DeleteThisComponent()
    {
        // Removes the component from the selected object, then has PropertiesCode reassign the
        // attached component panels.
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);
        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }
    public void DuplicateThisComponent()
    {
        // Only passes the type and the component to PropertiesCode; nothing is copied here.
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(this.ComponentType, relatedCodeComponent);
    }

    public void OnOpenDo()
    {
        
    }

    #region internal methods

    public void SetInitialValues()
    {
        UpdateFieldName();
    }



    private void UpdateFieldName()
    {
        // Shows the custom name when one is set; otherwise it shows the component type name, '#',
        // and orderName.
        if (!string.IsNullOrEmpty(relatedCodeComponent.customName))
        {
            nameFiled.text = relatedCodeComponent.customName;
            return;
        }
        nameFiled.text = relatedCodeComponent.ComponentType.ToString() + "#" + relatedCodeComponent.orderName;
    }
    #endregion


    /// <summary>
    /// Option i holds the name of musicDetails[i], and its position is the selectionNum that
    /// PlaySound turns into the clip's resource name. An out-of-range categoryIndex throws from the
    /// list indexer.
    /// </summary>
    public static List<TMP_Dropdown.OptionData> GetOptionsDataForDpByCategory(int categoryIndex)
    {
        MusicBuilderConfig builderConfig = GameConfig.Get().musicBuilderConfigs[categoryIndex];
        List<TMP_Dropdown.OptionData> optionDataList = new List<TMP_Dropdown.OptionData>();
        for (int i = 0; i < builderConfig.musicDetails.Count; i++)
        {
            TMP_Dropdown.OptionData optionData = new TMP_Dropdown.OptionData();
            optionData.text = builderConfig.musicDetails[i].musicName;
            optionDataList.Add(optionData);
        }
        return optionDataList;
    }
    /// <summary>
    /// Option i is the category name of musicBuilderConfigs[i], so the dropdown index equals
    /// categoryNum.
    /// </summary>
    public static List<TMP_Dropdown.OptionData> GetAllCategoryOptionsData()
    {
        List<TMP_Dropdown.OptionData> optionDataList = new List<TMP_Dropdown.OptionData>();
        GameConfig gameConfig = GameConfig.Get();
        for (int i = 0; i < gameConfig.musicBuilderConfigs.Count; i++)
        {
            TMP_Dropdown.OptionData optionData = new TMP_Dropdown.OptionData();
            optionData.text = gameConfig.musicBuilderConfigs[i].categoryName;
            optionDataList.Add(optionData);
        }
        return optionDataList;
    }
}
