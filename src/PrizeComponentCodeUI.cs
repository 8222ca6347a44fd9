/*
 * Editor card for a PrizeComponentCode. Opening the config part fills the input fields from the
 * component, remembers the verified event id and game name the first time it opens, and shows one
 * of three status objects. Edits go back through OnComponentValueChange, which writes the event
 * and name to the component and picks a status. An unverified component shows verifying once both
 * values are filled. A verified one stays verified only while both still match the remembered
 * pair.
 */
using TMPro;
using UnityEngine;

public class PrizeComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; }
    [field: SerializeField] public GameObject configPartObject { get; set; } = null;
    [field: SerializeField] public ComponentArrow arrowController { get; set; }

    public TMP_InputField eventToGivePrize;

    public TMP_InputField gameNameFiled;

    public GameObject notVerified; //when everything is missing
    public GameObject verifiying; //when everyhing is valied but verification on the server is not finished yet
    public GameObject verified; // when everything is valied and confirmed by server

    public TMP_Text babaText;
    public TMP_Text xpText;

    /// <summary>
    /// Guard flag that is false while the fields are being filled in OnComponentConfigPartOpen, so
    /// a change callback fired during that time returns at once. OnComponentValueChange also clears
    /// it for the length of its own run.
    /// </summary>
    bool configOpenChecked = true;

    //When user open the card because it is verified, we store the game name and eventID, so later if he changed them , we know he needs to click on verify button again
    public string originalVerifiedId = "";
    public string originalVerifiedGameName = "";
    /// <summary>
    /// Set once per UI instance, so the remembered pair is not refreshed on later opens, even if
    /// verification changes.
    /// </summary>
    public bool originalVerifiedValuesSet = false;
    public void OnComponentValueChange()
    {
        if (!configOpenChecked) return;
        configOpenChecked = false;
        PrizeComponentCode thisTypedComponentCode = (relatedCodeComponent as PrizeComponentCode);

        thisTypedComponentCode.eventToGizePrize = HomeBuilder.InputFieldToEvent(eventToGivePrize, "");
        thisTypedComponentCode.gameName = gameNameFiled.text;

        // For state -1 or 0, a name such as "Quiz" with a valid event shows verifying, and an
        // empty name or invalid event shows notVerified; the verified object is not touched here.
        if (thisTypedComponentCode.currentState != 1)
        {
            if (!string.IsNullOrEmpty(thisTypedComponentCode.gameName) && HomeBuilder.EventIsValied(thisTypedComponentCode.eventToGizePrize))
            {
                verifiying.SetActive(true);
                notVerified.SetActive(false);
            }
            else
            {
                verifiying.SetActive(false);
                notVerified.SetActive(true);
            }
        }
        else
        {
            // Changing the name or the event id away from the remembered pair hides verified and
            // shows verifying; currentState itself is not changed.
            if (thisTypedComponentCode.gameName == originalVerifiedGameName && thisTypedComponentCode.eventToGizePrize != null && thisTypedComponentCode.eventToGizePrize.id == originalVerifiedId)
            {
                verified.SetActive(true);
                notVerified.SetActive(false);
                verifiying.SetActive(false);
            }
            else
            {
                verified.SetActive(false);
                verifiying.SetActive(true);
            }
        }
        configOpenChecked = true;
    }
    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;
        PrizeComponentCode thisTypedComponentCode = (relatedCodeComponent as PrizeComponentCode);

        if (!originalVerifiedValuesSet)
        {
            originalVerifiedValuesSet = true;

            if (thisTypedComponentCode.currentState == 1 && thisTypedComponentCode.eventToGizePrize != null)
            {
                originalVerifiedId = thisTypedComponentCode.eventToGizePrize.id;
                originalVerifiedGameName = thisTypedComponentCode.gameName;
            }
        }
        // A null event leaves whatever text the event field already had.
        if (thisTypedComponentCode.eventToGizePrize != null)
        {
            eventToGivePrize.text = thisTypedComponentCode.eventToGizePrize.id;
        }
        gameNameFiled.text = thisTypedComponentCode.gameName;
        configOpenChecked = true;

        // Status objects are only activated in this method, never deactivated. baba and xp texts
        // are filled only in the verified branch.
        if (thisTypedComponentCode.currentState == -1)
        {
            notVerified.SetActive(true);
        }
        else if (thisTypedComponentCode.currentState == 0 && !string.IsNullOrEmpty(thisTypedComponentCode.gameName) && HomeBuilder.EventIsValied(thisTypedComponentCode.eventToGizePrize))
        {
            verifiying.SetActive(true);
        }
        else if (thisTypedComponentCode.currentState == 1)
        {
            verified.SetActive(true);
            babaText.text = thisTypedComponentCode.baba.ToString();
            xpText.text = thisTypedComponentCode.xp.ToString();
        }
        else
        {
            notVerified.SetActive(true);
        }
    }
    /// <summary>
    /// Flips the open state, shows or hides the config part and its arrow, and refreshes the fields
    /// only when opening.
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
    }
    /// <summary>
    /// Removes the component from the selected object first, then rebuilds the attached component
    /// UI list.
    /// </summary>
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
            // Without a custom name the label falls back to type and order; for example, a type
            // value Prize with orderName "2" gives "Prize#2".
            nameFiled.text = relatedCodeComponent.ComponentType.ToString() + "#" + relatedCodeComponent.orderName;
        }
    }
    public void OnOpenDo()
    {

    }
}
