/*
 * Editor panel for a letter-input component. It copies the component's enable flag, three trigger
 * events, correct word, description and its correct and wrong result events into input fields, and
 * writes user edits back. Opening the panel through ToggleOpeningConfigPart fills the fields while
 * configOpenChecked is false, so change callbacks raised during filling are ignored. Only after
 * filling does OnComponentValueChange copy field values onto the component. Delete and duplicate
 * requests go through the PropertiesCode singleton, and the name field shows either the custom
 * name or a type-and-order fallback.
 */
using TMPro;
using UnityEngine;

public class LetterInputComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    #region Variables

    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; }
    [field: SerializeField] public GameObject configPartObject { get; set; }
    [field: SerializeField] public ComponentArrow arrowController { get; set; }
    public TogglePartComponent enableToggle;
    public TMP_InputField eventToEnableFiled;
    public TMP_InputField eventToDisableFiled;
    public TMP_InputField eventToStartFiled;
    public TMP_InputField correctLetterField;
    public TMP_InputField descriptionField;
    public TMP_InputField onCorrectLetterInputField;
    public TMP_InputField onWrongLetterInputField;

    /// <summary>
    /// Guard flag. It stays false while the fields are being filled from the component and becomes
    /// true once the panel is populated, so value-change callbacks never write half-filled fields
    /// back.
    /// </summary>
    private bool configOpenChecked = false;

    #endregion

    #region Component Logic

    public void OnComponentValueChange()
    {
        if (!configOpenChecked) return;

        LetterInputComponentCode letterComponent = relatedCodeComponent as LetterInputComponentCode;

        // If the related component is not a LetterInputComponentCode, the cast gives null and the
        // first assignment throws. The exception is logged and swallowed, and any assignments made
        // before a failure stay applied.
        try
        {         
            letterComponent.isOn = enableToggle.isOn;
            letterComponent.eventToEnable = HomeBuilder.InputFieldToEvent(eventToEnableFiled, "");
            letterComponent.eventToDisable = HomeBuilder.InputFieldToEvent(eventToDisableFiled, "");
            letterComponent.eventToStart = HomeBuilder.InputFieldToEvent(eventToStartFiled, "");
            letterComponent.correctWord = correctLetterField.text;
            letterComponent.description = descriptionField.text;
            letterComponent.onCorrectEvent = HomeBuilder.InputFieldToEvent(onCorrectLetterInputField, "");
            letterComponent.onWrongEvent = HomeBuilder.InputFieldToEvent(onWrongLetterInputField, "");
          
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }

    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;
        LetterInputComponentCode letterComponent = relatedCodeComponent as LetterInputComponentCode;
        // Each event field is set only when HomeBuilder.EventIsValied accepts the stored event.
        // Otherwise the field keeps whatever text it already had, such as text left from an
        // earlier open.
        if (HomeBuilder.EventIsValied(letterComponent.eventToEnable)) eventToEnableFiled.text = letterComponent.eventToEnable.id;
        if (HomeBuilder.EventIsValied(letterComponent.eventToDisable)) eventToDisableFiled.text = letterComponent.eventToDisable.id;
        if (HomeBuilder.EventIsValied(letterComponent.eventToStart)) eventToStartFiled.text = letterComponent.eventToStart.id;
        enableToggle.SetOnOrOff(letterComponent.isOn);
        correctLetterField.text = letterComponent.correctWord;
        descriptionField.text = letterComponent.description;
        if (HomeBuilder.EventIsValied(letterComponent.onCorrectEvent)) onCorrectLetterInputField.text = letterComponent.onCorrectEvent.id;
        if (HomeBuilder.EventIsValied(letterComponent.onWrongEvent)) onWrongLetterInputField.text = letterComponent.onWrongEvent.id;

        // Set last so that only edits made after population are written back to the component.
        configOpenChecked = true;
    }

    #endregion

    #region Helpers

    public void ToggleOpeningConfigPart()
    {
        // Each call flips between open and closed. The fields are repopulated from the component
        // only when opening.
        IsOpen = !IsOpen;

        configPartObject.SetActive(IsOpen);

        arrowController.SetOnOffArrowObject(IsOpen);
        if (IsOpen)
        {
            OnComponentConfigPartOpen();
        }
    }

    public void DeleteThisComponent()
    {
        // Removes the component from the currently selected object, then has PropertiesCode
        // rebuild the attached component UI objects.
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);
        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }

    public void DuplicateThisComponent()
    {
        // Only records the type and the source component here; PropertiesCode makes the actual
        // copy later.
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
            // With no custom name, the text is the enum name, "#", then orderName; for example, an
            // orderName of "2" gives "<TypeName>#2".
            nameFiled.text = relatedCodeComponent.ComponentType.ToString() + "#" + relatedCodeComponent.orderName;
        }
    }
    #endregion

    public void OnOpenDo()
    {
        
    }
}
