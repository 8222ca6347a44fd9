/*
 * Editor panel for ParentComponentCode. OnComponentConfigPartOpen copies the component's state
 * into the dropdowns, toggle and fields. OnComponentValueChange writes the dropdowns, the typed
 * target name and the event fields back, and OnFieldsValuesChanges parses the offset and rotation
 * text. The configOpenChecked flag makes both change handlers return early while the panel is
 * writing its own widgets. Parent type 0 shows the target-name field and the auto toggle; type 1
 * shows the player-part dropdown and the offset and rotation fields.
 */
using UnityEngine;
using TMPro;
using System.Globalization;

public class ParentComponentCodeUI : MonoBehaviour, IComponentCodeUI
{


    public TMP_InputField eventNameField;
    public TMP_Dropdown parentTypeDp;
    public TMP_Dropdown playerParentTypeDp;
    public TogglePartComponent autoParentToggle;

    public TMP_InputField eventSetParent;
    public TMP_InputField eventRemoveParent;
    public TMP_InputField eventToggleParent;
    public GameObject foundObjectByName;

    [field: SerializeField]
    public TMP_InputField nameFiled { get; set; }

    public TMP_InputField posXfiled;
    public TMP_InputField posYfiled;
    public TMP_InputField posZfiled;

    public TMP_InputField rotXfiled;
    public TMP_InputField rotYfiled;
    public TMP_InputField rotZfiled;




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
    /// False while the panel fills or rewrites its widgets, and true otherwise. Both change
    /// handlers return at once while it is false, so the panel's own writes are not taken as user
    /// edits.
    /// </summary>
    bool configOpenChecked;

    /// <summary>
    /// The flag is cleared for the whole body, so the text and dropdown writes below cannot
    /// re-enter this handler or OnFieldsValuesChanges. For type 0, the typed name is resolved to an
    /// object's modelId, with an empty id if nothing matches, and the auto toggle is applied at
    /// once by SetParent or RemoveParent.
    /// </summary>
    public void OnComponentValueChange()
    {
        if (!configOpenChecked)
        {
            return;
        }
        configOpenChecked = false;
        ParentComponentCode comp = relatedCodeComponent as ParentComponentCode;
        if (parentTypeDp.value == 0)
        {
            GameObject objectByName = HomeBuilder.Instance.currentBuildingLand.FindObjectInLandByObjectName(eventNameField.text);
            foundObjectByName = objectByName;
            if (objectByName != null)
            {
                string id = objectByName.GetComponent<BuilderCreatedModel>().modelId;
                comp.parentId = id;
            }
            else
            {
                comp.parentId = "";
            }
            comp.autoParent = autoParentToggle.isOn;
            if (comp.autoParent)
            {
                comp.SetParent();
            }
            else
            {
                comp.RemoveParent();
            }
        }
        if (comp.parentType != parentTypeDp.value)
        {
            playerParentTypeDp.transform.parent.gameObject.SetActive(parentTypeDp.value == 1);
            posXfiled.transform.parent.gameObject.SetActive(parentTypeDp.value == 1);
            posYfiled.transform.parent.gameObject.SetActive(parentTypeDp.value == 1);
            posZfiled.transform.parent.gameObject.SetActive(parentTypeDp.value == 1);
            rotXfiled.transform.parent.gameObject.SetActive(parentTypeDp.value == 1);
            rotYfiled.transform.parent.gameObject.SetActive(parentTypeDp.value == 1);
            rotZfiled.transform.parent.gameObject.SetActive(parentTypeDp.value == 1);
            eventNameField.transform.parent.gameObject.SetActive(parentTypeDp.value == 0);
            autoParentToggle.gameObject.SetActive(parentTypeDp.value == 0);
            PropertiesCode.Instance.ResetLayouts();
        }
        comp.parentType = parentTypeDp.value;
        comp.playerParentType = playerParentTypeDp.value;
        // The text fields are refreshed from the stored vectors rather than parsed; parsing
        // happens only in OnFieldsValuesChanges.
        posXfiled.text = comp.playerParentOffset.x.ToString(CultureInfo.InvariantCulture);
        posYfiled.text = comp.playerParentOffset.y.ToString(CultureInfo.InvariantCulture);
        posZfiled.text = comp.playerParentOffset.z.ToString(CultureInfo.InvariantCulture);
        rotXfiled.text = comp.playerParentEular.x.ToString(CultureInfo.InvariantCulture);
        rotYfiled.text = comp.playerParentEular.y.ToString(CultureInfo.InvariantCulture);
        rotZfiled.text = comp.playerParentEular.z.ToString(CultureInfo.InvariantCulture);
        comp.eventSetParent = HomeBuilder.InputFieldToEvent(eventSetParent);
        comp.eventRemoveParent = HomeBuilder.InputFieldToEvent(eventRemoveParent);
        comp.eventToggleParent = HomeBuilder.InputFieldToEvent(eventToggleParent);

        configOpenChecked = true;
    }

    /// <summary>
    /// Opening the panel has side effects. A parentId that no longer resolves is cleared. A missing
    /// modelName is filled from the lowercased GameObject name with "(clone)" removed, so
    /// "Chair(Clone)" becomes "chair"; lowercasing first lets "(Clone)" match. For type 0,
    /// parenting is applied or removed to match autoParent.
    /// </summary>
    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;
        ParentComponentCode comp = relatedCodeComponent as ParentComponentCode;
        GameObject objectById = HomeBuilder.Instance.currentBuildingLand.FindObjectInLandByObjectId(comp.parentId);
        foundObjectByName = objectById;
        if (objectById == null)
        {
            comp.parentId = "";
        }
        else
        {

            string objectNameToShow = objectById.GetComponent<BuilderCreatedModel>().modelName;
            if (string.IsNullOrEmpty(objectNameToShow))
            {
                objectNameToShow = objectById.GetComponent<BuilderCreatedModel>().gameObject.name.ToLower().Replace("(clone)","");
                objectById.GetComponent<BuilderCreatedModel>().modelName = objectNameToShow;
                
            }
            eventNameField.text = objectNameToShow;
        }
        autoParentToggle.SetOnOrOff(comp.autoParent);
        if (comp.parentType == 0)
        {
            if (comp.autoParent)
            {
                comp.SetParent();
            }
            else
            {
                comp.RemoveParent();
            }
        }
        // These dropdown writes happen while the flag is false, so they are ignored by the change
        // handlers.
        parentTypeDp.value = comp.parentType;
        playerParentTypeDp.value = comp.playerParentType;
        eventNameField.transform.parent.gameObject.SetActive(comp.parentType == 0);
        autoParentToggle.gameObject.SetActive(comp.parentType == 0);

        playerParentTypeDp.transform.parent.gameObject.SetActive(parentTypeDp.value == 1);
        posXfiled.transform.parent.gameObject.SetActive(parentTypeDp.value == 1);
        posYfiled.transform.parent.gameObject.SetActive(parentTypeDp.value == 1);
        posZfiled.transform.parent.gameObject.SetActive(parentTypeDp.value == 1);
        rotXfiled.transform.parent.gameObject.SetActive(parentTypeDp.value == 1);
        rotYfiled.transform.parent.gameObject.SetActive(parentTypeDp.value == 1);
        rotZfiled.transform.parent.gameObject.SetActive(parentTypeDp.value == 1);


        posXfiled.text = comp.playerParentOffset.x.ToString(CultureInfo.InvariantCulture);
        posYfiled.text = comp.playerParentOffset.y.ToString(CultureInfo.InvariantCulture);
        posZfiled.text = comp.playerParentOffset.z.ToString(CultureInfo.InvariantCulture);
        rotXfiled.text = comp.playerParentEular.x.ToString(CultureInfo.InvariantCulture);
        rotYfiled.text = comp.playerParentEular.y.ToString(CultureInfo.InvariantCulture);
        rotZfiled.text = comp.playerParentEular.z.ToString(CultureInfo.InvariantCulture);
        // A null event leaves its field showing whatever text it already held.
        if (comp.eventSetParent != null)
        {
            eventSetParent.text = comp.eventSetParent.id;
        }
        if (comp.eventRemoveParent != null)
        {
            eventRemoveParent.text = comp.eventRemoveParent.id;
        }
        if (comp.eventToggleParent != null)
        {
            eventToggleParent.text = comp.eventToggleParent.id;
        }
        configOpenChecked = true;

        PropertiesCode.Instance.ResetLayouts();
    }
    /// <summary>
    /// A vector is stored only if all three components parse, so "1.5", "abc", "0" leaves the
    /// offset unchanged. Invariant culture means "1,5" fails rather than reading as 1.5. The new
    /// values are not applied until SetParent next re-parents the object.
    /// </summary>
    public void OnFieldsValuesChanges()
    {
        if (!configOpenChecked)
        {
            return;
        }
        ParentComponentCode comp = relatedCodeComponent as ParentComponentCode;
        float posx;
        float posy;
        float posz;
        if (float.TryParse(posXfiled.text, NumberStyles.Float, CultureInfo.InvariantCulture, out posx))
        {
            if (float.TryParse(posYfiled.text, NumberStyles.Float, CultureInfo.InvariantCulture, out posy))
            {
                if (float.TryParse(posZfiled.text, NumberStyles.Float, CultureInfo.InvariantCulture, out posz))
                {
                    comp.playerParentOffset = new Vector3(posx, posy, posz);
                }
            }
        }

        float rotx;
        float roty;
        float rotz;
        if (float.TryParse(rotXfiled.text, NumberStyles.Float, CultureInfo.InvariantCulture, out rotx))
        {
            if (float.TryParse(rotYfiled.text, NumberStyles.Float, CultureInfo.InvariantCulture, out roty))
            {
                if (float.TryParse(rotZfiled.text, NumberStyles.Float, CultureInfo.InvariantCulture, out rotz))
                {
                    comp.playerParentEular = new Vector3(rotx, roty, rotz);
                }
            }
        }
    }

    /// <summary>
    /// The config fields are refilled from the component every time the panel opens, not when it
    /// closes.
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
    /// After removal the component UI list is rebuilt, so this panel's references may no longer be
    /// valid.
    /// </summary>
    public void DeleteThisComponent()
    {
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);
        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }
    /// <summary>
    /// Only stores the component; the copy is made later through ApplyDuplication.
    /// </summary>
    public void DuplicateThisComponent()
    {

        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(ComponentType, relatedCodeComponent);
    }

    public void SetInitialValues()
    {
        UpdateFieldName();
    }
    /// <summary>
    /// Falls back to the type name plus order name, for example "Parent#2" when customName is
    /// empty.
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

}
