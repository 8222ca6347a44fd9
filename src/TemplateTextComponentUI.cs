/*
 * Drives the editor panel for a template-text component. When the config part opens, it fills a
 * category dropdown and an item dropdown from GameConfig and instantiates a copy of the template
 * UI entry whose name matches the chosen pair. It then loads the component's saved data into that
 * copy. OnComponentValueChange writes edits back to the TemplateTextComponentCode: an unchanged
 * selection only re-reads the field data, while a new selection rebuilds the copy. The
 * configOpenChecked flag blocks that handler while code refills the dropdowns. LateUpdate lets
 * right click or Space spawn a preview through templateHudManager, and left click dismiss it.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TemplateTextComponentUI : MonoBehaviour, IComponentCodeUI, IColorPicker
{
    /// <summary>
    /// Tinted in LateUpdate: red while a preview instance exists, white otherwise.
    /// </summary>
    [SerializeField] public Image previewImage;

    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
    public TMP_InputField eventToPlay;
    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; }
    [field: SerializeField] public GameObject configPartObject { get; set; }
    [field: SerializeField] public ComponentArrow arrowController { get; set; }
    public GameObject activeColorPicker { get; set; }

    public TMP_Dropdown categorySelection;
    public TMP_Dropdown itemSelection;
    /// <summary>
    /// The live copy of the selected template UI entry that the user edits. The panel owns it and
    /// destroys it on disable, on destroy, or when the selection changes.
    /// </summary>
    public GameObject createdTemplateTextObject;
    /// <summary>
    /// The preview returned by PlayTemplate. PreviewTemplate destroys the previous one first, so at
    /// most one is kept here.
    /// </summary>
    public GameObject templateObject;
    /// <summary>
    /// Searched by GameObject name against the template name that GameConfig returns for the
    /// dropdown indices.
    /// </summary>
    public List<GameObject> templateTextUiObjects = new List<GameObject>();

    /// <summary>
    /// Stays false until OnComponentConfigPartOpen has finished filling the widgets, and is cleared
    /// while OnComponentValueChange runs. Any value-change callback raised by those programmatic
    /// refills therefore returns early instead of re-entering.
    /// </summary>
    private bool configOpenChecked = false;

    /// <summary>
    /// Does nothing without an edited copy. Otherwise it replaces any earlier preview with one
    /// built from the copy's template name and its current field values.
    /// </summary>
    public void PreviewTemplate()
    {
        if (createdTemplateTextObject == null) return;

        if (templateObject != null)
        {
            Destroy(templateObject);
        }

        var templateData = createdTemplateTextObject.GetComponent<TemplateOnUiRefs>();

        templateObject =
            ReferenceManager.Instance.templateHudManager.PlayTemplate(templateData.myTemplateName,
                templateData.ReturnMyFullData());
    }

    private void LateUpdate()
    {
        // Destroy is deferred to the end of the frame, so the reference still compares non-null
        // below and the image turns white one frame later.
        if (Input.GetMouseButtonDown(0) && templateObject != null)
        {
            Destroy(templateObject);
        }

        if (Input.GetMouseButtonDown(1) || Input.GetKeyDown(KeyCode.Space))
        {
            PreviewTemplate();
        }

        previewImage.color = templateObject == null ? Color.white : Color.red;
    }

    public void
        OnComponentValueChange()
    {
        if (!configOpenChecked) return;
        // Cleared for the duration so the dropdown refill below cannot re-enter this handler. It
        // is restored at the end, even after an exception.
        configOpenChecked = false;
        var selectedComponent = (relatedCodeComponent as TemplateTextComponentCode)!;
        try
        {
            // The event field is written back on every call, whichever branch follows.
            selectedComponent.eventToPlay = HomeBuilder.InputFieldToEvent(eventToPlay, "");

            // Same category and item: only the copy's current field values are serialized into
            // data.
            if (selectedComponent.category == categorySelection.value &&
                selectedComponent.selection == itemSelection.value)
            {
                selectedComponent.data = createdTemplateTextObject.GetComponent<TemplateOnUiRefs>()
                    .ReturnMyFullData();
            }
            else
            {
                if (createdTemplateTextObject)
                {
                    Destroy(createdTemplateTextObject);
                }

                // Different selection: the new indices are stored and both dropdowns are rebuilt,
                // because the item list depends on the category.
                selectedComponent.category = categorySelection.value;
                selectedComponent.selection = itemSelection.value;

                categorySelection.ClearOptions();
                itemSelection.ClearOptions();
                categorySelection.AddOptions(GetAllCategoryOptionsData());
                categorySelection.value = selectedComponent.category;
                itemSelection.AddOptions(GetOptionsDataForDpByCategory(selectedComponent.category));
                itemSelection.value = selectedComponent.selection;
                // TMP_Dropdown clamps value to the new option range, so the clamped index is read
                // back. For example, item 3 under a category with two templates becomes 1.
                selectedComponent.selection = itemSelection.value;


                var templateName =
                    GameConfig.Get().ReturnTemplateNameByValues(categorySelection.value, itemSelection.value);

                // If no entry has this name, no copy is created and data keeps its previous value.
                var selectedTemplateUiObject = templateTextUiObjects.Find(x => x.name == templateName);

                if (selectedTemplateUiObject != null)
                {
                    // The copy is placed under the same parent as the source entry, so it appears
                    // in the same layout.
                    createdTemplateTextObject = Instantiate(selectedTemplateUiObject,
                        selectedTemplateUiObject.transform.parent);

                    createdTemplateTextObject.SetActive(true);
                    selectedComponent.data = createdTemplateTextObject.GetComponent<TemplateOnUiRefs>()
                        .ReturnMyFullData();
                }

                // The 0.1 s delay lets the new copy exist before the panel is closed and reopened.
                Invoke(nameof(UpdateLayoutWithDelay), 0.1f);
            }
        }
        catch (Exception e)
        {
            // Errors are only logged; the guard flag is still re-enabled afterwards.
            Debug.Log(e);
        }

        configOpenChecked = true;
    }

    /// <summary>
    /// The first toggle closes the panel and runs the OnDisable cleanup, destroying the copy just
    /// made. The second reopens it, rebuilding the copy from the stored data and resetting layouts,
    /// so IsOpen ends unchanged.
    /// </summary>
    void UpdateLayoutWithDelay()
    {
        ToggleOpeningConfigPart();
        ToggleOpeningConfigPart();
    }


    /// <summary>
    /// Loads the component's stored state into the widgets. It is called each time the config part
    /// is toggled open.
    /// </summary>
    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;
        var selectedComponent = (relatedCodeComponent as TemplateTextComponentCode)!;

        // With no stored event, the input field keeps whatever text it had.
        if (selectedComponent.eventToPlay != null)
        {
            eventToPlay.text = selectedComponent.eventToPlay.id;
        }

        categorySelection.ClearOptions();
        itemSelection.ClearOptions();
        categorySelection.AddOptions(GetAllCategoryOptionsData());
        categorySelection.value = selectedComponent.category;
        itemSelection.AddOptions(GetOptionsDataForDpByCategory(selectedComponent.category));
        itemSelection.value = selectedComponent.selection;

        var templateName =
            GameConfig.Get().ReturnTemplateNameByValues(categorySelection.value, itemSelection.value);

        var selectedTemplateUiObject = templateTextUiObjects.Find(x => x.name == templateName);

        if (selectedTemplateUiObject != null)
        {
            createdTemplateTextObject = Instantiate(selectedTemplateUiObject,
                selectedTemplateUiObject.transform.parent);

            createdTemplateTextObject.SetActive(true);
            // Empty data leaves the copy with the entry's own default field values.
            if (!string.IsNullOrEmpty(selectedComponent.data))
                createdTemplateTextObject.GetComponent<TemplateOnUiRefs>()
                    .AssignDataToFields(selectedComponent.data);
        }

        configOpenChecked = true;
        // Layouts are reset only after the new copy is in place, so its size is included.
        PropertiesCode.Instance.ResetLayouts();
    }

    public void ToggleOpeningConfigPart()
    {
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);
        // Closing calls OnDisable directly, which destroys the copy, color picker and preview
        // while this component stays enabled.
        if (IsOpen)
        {
            OnComponentConfigPartOpen();
        }
        else
            OnDisable();
    }

    public void DeleteThisComponent()
    {
        // Removes the code component from the selected object, then has PropertiesCode rebuild the
        // attached-component UI.
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);
        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }


    public void DuplicateThisComponent()
    {
        // Only records the type and the component; the copy is made later by PropertiesCode.
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(this.ComponentType, relatedCodeComponent);
    }

    public void SetInitialValues()
    {
        UpdateFieldName();
    }

    /// <summary>
    /// Same cleanup as OnDisable, for when the panel itself is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (createdTemplateTextObject != null)
        {
            Destroy(createdTemplateTextObject);
        }

        if (activeColorPicker != null)
        {
            Destroy(activeColorPicker);
        }

        if (templateObject != null)
        {
            Destroy(templateObject);
        }
    }

    /// <summary>
    /// Runs both from Unity and from ToggleOpeningConfigPart when the panel closes.
    /// </summary>
    private void OnDisable()
    {
        if (createdTemplateTextObject != null)
        {
            Destroy(createdTemplateTextObject);
        }

        if (activeColorPicker != null)
        {
            Destroy(activeColorPicker);
        }

        if (templateObject != null)
        {
            Destroy(templateObject);
        }
    }


    private void UpdateFieldName()
    {
        // A custom name wins. Otherwise the label is the ComponentType name, '#', then orderName,
        // so order name 2 gives a label ending in "#2".
        if (!string.IsNullOrEmpty(relatedCodeComponent.customName))
        {
            this.nameFiled.text = relatedCodeComponent.customName;
        }
        else
        {
            nameFiled.text = relatedCodeComponent.ComponentType + "#" + relatedCodeComponent.orderName;
        }
    }

    /// <summary>
    /// One option per template of the category, in list order, so an option index equals the item
    /// index stored in selection. The index must be valid for templateBuilderConfigs.
    /// </summary>
    public static List<TMP_Dropdown.OptionData> GetOptionsDataForDpByCategory(int categoryIndex)
    {
        var selectedCategory = GameConfig.Get().templateBuilderConfigs[categoryIndex];
        List<TMP_Dropdown.OptionData> optionsDataInDp = new List<TMP_Dropdown.OptionData>();
        for (int i = 0; i < selectedCategory.templateDetails.Count; i++)
        {
            TMP_Dropdown.OptionData newDd = new TMP_Dropdown.OptionData();
            newDd.text = selectedCategory.templateDetails[i].templateName;
            optionsDataInDp.Add(newDd);
        }

        return optionsDataInDp;
    }

    /// <summary>
    /// One option per category in templateBuilderConfigs order, so the dropdown index is the
    /// category index stored on the component.
    /// </summary>
    public static List<TMP_Dropdown.OptionData> GetAllCategoryOptionsData()
    {
        List<TMP_Dropdown.OptionData> optionsDataInDp = new List<TMP_Dropdown.OptionData>();

        var gameConfig = GameConfig.Get();
        for (int i = 0; i < gameConfig.templateBuilderConfigs.Count; i++)
        {
            TMP_Dropdown.OptionData newDd = new TMP_Dropdown.OptionData();
            newDd.text = gameConfig.templateBuilderConfigs[i].categoryName;
            optionsDataInDp.Add(newDd);
        }

        return optionsDataInDp;
    }

    public void OnOpenDo()
    {
    }
}
