/*
 * Config panel for a set-position component that moves values between input fields and a
 * SetPositionComponentCode: opening the panel copies the event id, the target object's name and
 * the offset into the fields, and OnComponentValueChange copies them back. The configOpenChecked
 * flag is false until the panel is first opened, and again while either method runs.
 * OnComponentValueChange does nothing while it is false, including any call made while fields are
 * being filled.
 */
using System;
using System.Globalization;
using TMPro;
using UnityEngine;

public class SetPositionComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; }
    [field: SerializeField] public GameObject configPartObject { get; set; }
    [field: SerializeField] public ComponentArrow arrowController { get; set; }

    public TMP_InputField eventToSet;
    public TMP_InputField xSetField;
    public TMP_InputField ySetField;
    public TMP_InputField zSetField;
    public TMP_InputField objectSearchField;
    public GameObject foundObjectByName;

    private bool configOpenChecked;

    public void OnComponentValueChange()
    {
        // Any call made before the first open, or while fields are being filled or read, returns
        // here.
        if (!configOpenChecked) { return; }
        configOpenChecked = false;
        SetPositionComponentCode scc = this.relatedCodeComponent as SetPositionComponentCode;

        scc.eventToSet = HomeBuilder.InputFieldToEvent(eventToSet,""); 

        // An empty search field leaves targetId unchanged, while a name that matches no object
        // clears it.
        if (!string.IsNullOrEmpty(objectSearchField.text))
        {
            GameObject go = HomeBuilder.Instance.currentBuildingLand.FindObjectInLandByObjectName(objectSearchField.text);
            foundObjectByName = go;
            if (go != null)
            {
                string objectId = go.GetComponent<BuilderCreatedModel>().modelId;
                scc.targetId = objectId;
                
            }
            else
            {
                scc.targetId = "";
            }
        }

        // The offset is only replaced when all three fields parse; for example x "1.5", y empty
        // and z "2" throws on y and keeps the previous offset.
        try
        {
            float xRot = float.Parse(xSetField.text, CultureInfo.InvariantCulture.NumberFormat);
            float yRot = float.Parse(ySetField.text, CultureInfo.InvariantCulture.NumberFormat);
            float zRot = float.Parse(zSetField.text, CultureInfo.InvariantCulture.NumberFormat);
            scc.offset = new Vector3(xRot, yRot, zRot);
        }
        catch (Exception)
        {
        }

        // Turned back on only after every write to the component has finished.
        configOpenChecked = true;
    }

    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;
        SetPositionComponentCode scc = this.relatedCodeComponent as SetPositionComponentCode;

        if (scc.eventToSet != null)
        {
            eventToSet.text = scc.eventToSet.id;
        }


        // A targetId that matches no object in the current land is reset to an empty string here.
        GameObject findGameobject = HomeBuilder.Instance.currentBuildingLand.FindObjectInLandByObjectId(scc.targetId);

        foundObjectByName = findGameobject;
        if (findGameobject == null)
        {
            scc.targetId = "";
        }
        else
        {
            string goName = findGameobject.GetComponent<BuilderCreatedModel>().modelName;
            // With no modelName, the object's name is lowercased and "(clone)" removed, so
            // "Chair(Clone)" becomes "chair", which is then stored as modelName.
            if (string.IsNullOrEmpty(goName))
            {
                goName = findGameobject.GetComponent<BuilderCreatedModel>().gameObject.name.ToLower().Replace("(clone)", "");
                findGameobject.GetComponent<BuilderCreatedModel>().modelName = goName;
            }
            objectSearchField.text = goName;

        }




        // Written with invariant culture so the text parses back the same way in
        // OnComponentValueChange.
        xSetField.text = scc.offset.x.ToString(CultureInfo.InvariantCulture.NumberFormat);
        ySetField.text = scc.offset.y.ToString(CultureInfo.InvariantCulture.NumberFormat);
        zSetField.text = scc.offset.z.ToString(CultureInfo.InvariantCulture.NumberFormat);


        configOpenChecked = true;
    }


    public void ToggleOpeningConfigPart()
    {
        IsOpen = (!IsOpen);
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);

        // Fields are refreshed from the component only when the panel opens, not when it closes.
        if (IsOpen)
        {
            OnComponentConfigPartOpen();
        }
    }

    public void DeleteThisComponent()
    {
        // The component is removed from the selected object first, then the attached component UI
        // objects are reassigned.
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);
        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }
    public void DuplicateThisComponent()
    {
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(this.ComponentType, this.relatedCodeComponent);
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

            // Without a custom name the label is the component type plus its order, e.g. orderName
            // 2 gives the type name followed by "#2".
            nameFiled.text = relatedCodeComponent.ComponentType.ToString() + "#" + relatedCodeComponent.orderName;
        }
    }
    public void OnOpenDo()
    {

    }
}
