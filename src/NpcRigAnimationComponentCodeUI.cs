/*
 * Editor panel for one NpcRigAnimationComponentCode. Opening it fills the default-animation
 * dropdown and builds one row, cloned from a template, for each event entry.
 * OnComponentValueChange writes every widget back into the component and its entries. Each row
 * keeps a reference to its live RigOnEventAnimation, so edits change the component's list
 * directly. Adding appends one entry and row, and deleting removes the entry and rebuilds all
 * rows. configOpenChecked makes write-back do nothing while widgets are being filled, so a
 * half-populated panel is not copied into the component.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class NpcRigAnimationComponentCodeUI : MonoBehaviour, IComponentCodeUI
{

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

    /// <summary>
    /// Its options are the category 0 names, so its value is used directly as
    /// selectedDefaultAnimationIndex.
    /// </summary>
    public TMP_Dropdown defaultAnimationDp;
    public TMP_InputField resetToDefaultEventFiled;

    /// <summary>
    /// Template row: clones are parented beside it and activated after their widgets are filled.
    /// </summary>
    public SampleRigAnimationPartComponent sampleRigAnimationPartComponent;
    /// <summary>
    /// Live clone rows, in the same order as the component's rigOnEventAnimations after open or
    /// delete.
    /// </summary>
    public List<SampleRigAnimationPartComponent> _allRigAnimationPartComponents = new List<SampleRigAnimationPartComponent>();

    private bool configOpenChecked;
    public void OnComponentValueChange()
    {
        if (configOpenChecked == false)
        {
            return;
        }

        var showeRCFC = this.relatedCodeComponent as NpcRigAnimationComponentCode;

        // UpdateDefaultAnimation runs only when the index actually changes, so other edits don't
        // restart the idle clip.
        if (showeRCFC.selectedDefaultAnimationIndex != defaultAnimationDp.value)
        {
            showeRCFC.selectedDefaultAnimationIndex = defaultAnimationDp.value;
            showeRCFC.UpdateDefaultAnimation();
        }

        showeRCFC.resetToDefaultEvent = HomeBuilder.InputFieldToEvent(resetToDefaultEventFiled);

        // Every row writes all six of its entry's fields on each call, whichever widget changed.
        for (int i = 0; i < _allRigAnimationPartComponents.Count; i++)
        {
            _allRigAnimationPartComponents[i].relatedNpcRigAnim.eventToEnable = HomeBuilder.InputFieldToEvent(_allRigAnimationPartComponents[i].eventToStartPlayingFiled);
            _allRigAnimationPartComponents[i].relatedNpcRigAnim.onAnimationEndEvent = HomeBuilder.InputFieldToEvent(_allRigAnimationPartComponents[i].eventOnFinishedPlayingFiled);
            _allRigAnimationPartComponents[i].relatedNpcRigAnim.isLoop = _allRigAnimationPartComponents[i].isLoopPlayingToggle.isOn;
            _allRigAnimationPartComponents[i].relatedNpcRigAnim.resetToDefaultAtEnd = _allRigAnimationPartComponents[i].resetToDefaultOnEndToggle.isOn;
            _allRigAnimationPartComponents[i].relatedNpcRigAnim.category = _allRigAnimationPartComponents[i].animToPlayCategory.value;
            _allRigAnimationPartComponents[i].relatedNpcRigAnim.index = _allRigAnimationPartComponents[i].animToPlaySelect.value;
            
            // A looping entry restarts in FixedUpdate instead of taking the end-of-clip branch, so
            // its reset toggle and end-event field are hidden.
            if (_allRigAnimationPartComponents[i].relatedNpcRigAnim.isLoop)
            {
                _allRigAnimationPartComponents[i].resetToDefaultOnEndToggle.gameObject.SetActive(false);
                _allRigAnimationPartComponents[i].eventOnFinishedPlayingFiled.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                _allRigAnimationPartComponents[i].resetToDefaultOnEndToggle.gameObject.SetActive(true);
                _allRigAnimationPartComponents[i].eventOnFinishedPlayingFiled.transform.parent.gameObject.SetActive(true);
            }
        }
    }

    public void OnComponentConfigPartOpen()
    {
        // Cleared first, so calls arriving while widgets are set below do not write partial values
        // back.
        configOpenChecked = false;
        Builder.Instance.DisableGizmoTransform();

        var showeRCFC = this.relatedCodeComponent as NpcRigAnimationComponentCode;

        // Options are cleared before being added, so reopening does not stack duplicate entries.
        defaultAnimationDp.ClearOptions();
        defaultAnimationDp.AddOptions(GetOptionsDataForDpByCategory(0));
        // Set after the options exist, so the saved index has an option to select.
        defaultAnimationDp.value = showeRCFC.selectedDefaultAnimationIndex;

        // The field shows an event id only when EventIsValied accepts that event.
        if (HomeBuilder.EventIsValied(showeRCFC.resetToDefaultEvent))
        {
            resetToDefaultEventFiled.text = showeRCFC.resetToDefaultEvent.id;
        }

        // Old rows are destroyed before rebuilding, so reopening does not duplicate them.
        for (int i = 0; i < _allRigAnimationPartComponents.Count; i++)
        {
            Destroy(_allRigAnimationPartComponents[i].gameObject);
        }
        _allRigAnimationPartComponents.Clear();

        for (int i = 0; i < showeRCFC.rigOnEventAnimations.Count; i++)
        {

            var rigPartO = Instantiate(this.sampleRigAnimationPartComponent.gameObject, this.sampleRigAnimationPartComponent.transform.parent);
            var rigPart = rigPartO.GetComponent<SampleRigAnimationPartComponent>();

            rigPart.animToPlayCategory.AddOptions(GetAllCategoryOptionsData());
            // The select dropdown is filled from the entry's own category, so the saved index
            // picks from that category's list.
            rigPart.animToPlaySelect.AddOptions(GetOptionsDataForDpByCategory(showeRCFC.rigOnEventAnimations[i].category));
            
            rigPart.animToPlayCategory.value = showeRCFC.rigOnEventAnimations[i].category;
            rigPart.animToPlaySelect.value = showeRCFC.rigOnEventAnimations[i].index;

            
            if (showeRCFC.rigOnEventAnimations[i].isLoop)
            {
                rigPart.isLoopPlayingToggle.SetOn();
            }
            else
            {
                rigPart.isLoopPlayingToggle.SetOff();
            }

            if (showeRCFC.rigOnEventAnimations[i].resetToDefaultAtEnd)
            {
                rigPart.resetToDefaultOnEndToggle.SetOn();
            }
            else
            {
                rigPart.resetToDefaultOnEndToggle.SetOff();
            }

            if (HomeBuilder.EventIsValied(showeRCFC.rigOnEventAnimations[i].eventToEnable))
            {
                rigPart.eventToStartPlayingFiled.text = showeRCFC.rigOnEventAnimations[i].eventToEnable.id;
            }

            if (HomeBuilder.EventIsValied(showeRCFC.rigOnEventAnimations[i].onAnimationEndEvent))
            {
                rigPart.eventOnFinishedPlayingFiled.text = showeRCFC.rigOnEventAnimations[i].onAnimationEndEvent.id;
            }
            rigPartO.SetActive(true);
            // A live reference, not a copy: OnComponentValueChange writes straight into the
            // component's entry.
            rigPart.relatedNpcRigAnim = showeRCFC.rigOnEventAnimations[i];

            _allRigAnimationPartComponents.Add(rigPart);

            if(showeRCFC.rigOnEventAnimations[i].isLoop)
            {
                rigPart.resetToDefaultOnEndToggle.gameObject.SetActive(false);
                rigPart.eventOnFinishedPlayingFiled.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                rigPart.resetToDefaultOnEndToggle.gameObject.SetActive(true);
                rigPart.eventOnFinishedPlayingFiled.transform.parent.gameObject.SetActive(true);
            }
        }
        // Write-back is enabled only after every row is built.
        configOpenChecked = true;
    }

    public void AddNewAnimationEvent()
    {
        var rigPartO = Instantiate(this.sampleRigAnimationPartComponent.gameObject, this.sampleRigAnimationPartComponent.transform.parent);
        var rigPart = rigPartO.GetComponent<SampleRigAnimationPartComponent>();
        rigPart.animToPlayCategory.AddOptions(GetAllCategoryOptionsData());
        // The new entry starts with default field values, so the select dropdown is filled from
        // category 0 to match its category.
        rigPart.animToPlaySelect.AddOptions(GetOptionsDataForDpByCategory(0));
        _allRigAnimationPartComponents.Add(rigPart);
        rigPartO.SetActive(true);

        var showeRCFC = this.relatedCodeComponent as NpcRigAnimationComponentCode;
        RigOnEventAnimation newRig = new RigOnEventAnimation();
        showeRCFC.rigOnEventAnimations.Add(newRig);
        rigPart.relatedNpcRigAnim = newRig;

        // Layouts are refreshed because the number of rows changed.
        PropertiesCode.Instance.ResetLayouts();
    }

    public void DeleteAnAnimationEvent(SampleRigAnimationPartComponent srpc)
    {
        var showeRCFC = this.relatedCodeComponent as NpcRigAnimationComponentCode;

        // Removes the entry by reference, then rebuilds every row from the remaining list so rows
        // and entries stay in step.
        showeRCFC.rigOnEventAnimations.Remove(srpc.relatedNpcRigAnim);

        for (int i = 0; i < _allRigAnimationPartComponents.Count; i++)
        {
            Destroy(_allRigAnimationPartComponents[i].gameObject);
        }
        _allRigAnimationPartComponents.Clear();

        for (int i = 0; i < showeRCFC.rigOnEventAnimations.Count; i++)
        {

            var rigPartO = Instantiate(this.sampleRigAnimationPartComponent.gameObject, this.sampleRigAnimationPartComponent.transform.parent);
            var rigPart = rigPartO.GetComponent<SampleRigAnimationPartComponent>();
            rigPart.animToPlayCategory.AddOptions(GetAllCategoryOptionsData());
            rigPart.animToPlaySelect.AddOptions(GetOptionsDataForDpByCategory(showeRCFC.rigOnEventAnimations[i].category));

            rigPart.animToPlayCategory.value = showeRCFC.rigOnEventAnimations[i].category;
            rigPart.animToPlaySelect.value = showeRCFC.rigOnEventAnimations[i].index;


            if (showeRCFC.rigOnEventAnimations[i].isLoop)
            {
                rigPart.isLoopPlayingToggle.SetOn();
            }
            else
            {
                rigPart.isLoopPlayingToggle.SetOff();
            }

            if (showeRCFC.rigOnEventAnimations[i].resetToDefaultAtEnd)
            {
                rigPart.resetToDefaultOnEndToggle.SetOn();
            }
            else
            {
                rigPart.resetToDefaultOnEndToggle.SetOff();
            }

            if (HomeBuilder.EventIsValied(showeRCFC.rigOnEventAnimations[i].eventToEnable))
            {
                rigPart.eventToStartPlayingFiled.text = showeRCFC.rigOnEventAnimations[i].eventToEnable.id;
            }

            if (HomeBuilder.EventIsValied(showeRCFC.rigOnEventAnimations[i].onAnimationEndEvent))
            {
                rigPart.eventOnFinishedPlayingFiled.text = showeRCFC.rigOnEventAnimations[i].onAnimationEndEvent.id;
            }

            rigPartO.SetActive(true);
            rigPart.relatedNpcRigAnim = showeRCFC.rigOnEventAnimations[i];

            _allRigAnimationPartComponents.Add(rigPart);
        }
        PropertiesCode.Instance.ResetLayouts();
    }

    public void PreviewAnimation(SampleRigAnimationPartComponent srpc)
    {
        var showeRCFC = this.relatedCodeComponent as NpcRigAnimationComponentCode;

        // Preview is non-looping with reset off, so isPausedAtEnd is true unless Builder.Instance
        // exists. It plays without setting lastEventedAnimation, so previewing raises no end
        // event.
        showeRCFC.PlayShotAnimation(srpc.animToPlayCategory.value,srpc.animToPlaySelect.value,false, false);
    }


    /// <summary>
    /// One option per config in the category, labelled with its animationName, in list order.
    /// </summary>
    public static List<TMP_Dropdown.OptionData> GetOptionsDataForDpByCategory(int categoryIndex)
    {
        var animationConfigList = GameConfig.Get().ReturnNpcRigAnimationsByCategory(categoryIndex);

        var returningResult = new List<TMP_Dropdown.OptionData>();

        for (int i = 0; i < animationConfigList.Count; i++)
        {
            returningResult.Add(new TMP_Dropdown.OptionData() { text = animationConfigList[i].animationName });
        }

        return returningResult;
    }

    /// <summary>
    /// One option per npcAnimationHomeBuilderConfigs entry, so a category dropdown's value is an
    /// index into that list.
    /// </summary>
    public static List<TMP_Dropdown.OptionData> GetAllCategoryOptionsData()
    {
        List<TMP_Dropdown.OptionData> returningResult = new List<TMP_Dropdown.OptionData>();

        var gameConfigs = GameConfig.Get();

        for (int i = 0; i < gameConfigs.npcAnimationHomeBuilderConfigs.Count; i++)
        {
            returningResult.Add(new TMP_Dropdown.OptionData() { text = gameConfigs.npcAnimationHomeBuilderConfigs[i].categoryName });
        }

        return returningResult;
    }

    public void ToggleOpeningConfigPart()
    {
        IsOpen = !IsOpen;

        configPartObject.SetActive(IsOpen);
        this.arrowController.SetOnOffArrowObject(IsOpen);

        if (IsOpen == true)
        {
            // Repopulated on every open, so widgets show the component's current values.
            OnComponentConfigPartOpen();
        }
    }


    public void DeleteThisComponent()
    {
        // Removes the component from the selected object, then rebuilds the attached component UI
        // list.
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(this.relatedCodeComponent);

        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }
    public void DuplicateThisComponent()
    {
        // Only stores the component; the copy itself happens later through ApplyDuplication.
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(this.ComponentType, this.relatedCodeComponent);
    }
    public void SetInitialValues()
    {
        UpdateFieldName();
    }
    private void UpdateFieldName()
    {
        // With no custom name, shows ComponentType, '#', then orderName.
        if (string.IsNullOrEmpty(relatedCodeComponent.customName))
        {
            nameFiled.text = relatedCodeComponent.ComponentType.ToString() + "#" + relatedCodeComponent.orderName;
        }
        else
        {
            nameFiled.text = relatedCodeComponent.customName;
        }
    }

    public void OnOpenDo()
    {
    }
}
