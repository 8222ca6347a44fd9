/*
 * Editor panel for an NFT requirement component: it shows the three event ids and one row per
 * required NFT, and copies edits back into the component. Opening the panel rebuilds rows from
 * nftList, turning ids into names. OnComponentValueChange turns row names back into ids and
 * rewrites the whole list. configOpenChecked keeps changes from being written while that rebuild
 * runs.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class NftRequirementComponentCodeUI : MonoBehaviour, IComponentCodeUI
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

    public List<GameObject> createdAddObjets = new List<GameObject>();
    public TMP_InputField eventToCheck;
    public TMP_InputField requirementsMetEvent;
    public TMP_InputField requirementsNotMetEvent;

    public GameObject sampleAddObject;
    /// <summary>
    /// Stays false until OnComponentConfigPartOpen finishes, so OnComponentValueChange does nothing
    /// before the panel is filled from the component.
    /// </summary>
    bool configOpenChecked = false;

    /// <summary>
    /// Clones the hidden template row under the same parent. Its label counts rows after adding, so
    /// the third row reads "NFT 3".
    /// </summary>
    public void NewAddEvent()
    {
        GameObject newObject = GameObject.Instantiate(this.sampleAddObject, this.sampleAddObject.transform.parent);
        newObject.SetActive(true);
        createdAddObjets.Add(newObject);

        newObject.transform.GetChild(0).GetComponent<TMP_Text>().text = "NFT " + createdAddObjets.Count.ToString();
        PropertiesCode.Instance.ResetLayouts();

        OnComponentValueChange();
    }

    public void RemoveAddObject(GameObject obj)
    {
        createdAddObjets.Remove(obj);
        Destroy(obj);
        PropertiesCode.Instance.ResetLayouts();

        OnComponentValueChange();
    }

    /// <summary>
    /// Each row's child 1 holds the typed name. The list is cleared and rebuilt from all rows, so
    /// row order becomes list order. If a conversion throws, the error is only logged and the
    /// component keeps whatever was assigned before the exception.
    /// </summary>
    public void OnComponentValueChange()
    {
        if (!configOpenChecked)
        {
            return;
        }

        NftRequirementComponentCode code = relatedCodeComponent as NftRequirementComponentCode;
        try
        {
            code.eventToCheck = HomeBuilder.InputFieldToEvent(this.eventToCheck, "");
            code.requirementsMetEvent = HomeBuilder.InputFieldToEvent(this.requirementsMetEvent, "");
            code.requirementsNotMetEvent = HomeBuilder.InputFieldToEvent(this.requirementsNotMetEvent, "");

            code.nftList.Clear();
            for (int i = 0; i < createdAddObjets.Count; i++)
            {
                string itemName = createdAddObjets[i].transform.GetChild(1).GetComponent<TMP_InputField>().text;
                code.nftList.Add(SceneContent.Get().ConvertNftNameToNftId(itemName));
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex);
        }
    }

    /// <summary>
    /// The flag is cleared first and set at the end, so text assignments here cannot push
    /// half-built rows into the component. Old rows are destroyed before one new row is made per
    /// stored id.
    /// </summary>
    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;

        NftRequirementComponentCode code = relatedCodeComponent as NftRequirementComponentCode;
        if (code.eventToCheck != null)
        {
            this.eventToCheck.text = code.eventToCheck.id;
        }
        if (code.requirementsMetEvent != null)
        {
            this.requirementsMetEvent.text = code.requirementsMetEvent.id;
        }
        if (code.requirementsNotMetEvent != null)
        {
            this.requirementsNotMetEvent.text = code.requirementsNotMetEvent.id;
        }

        for (int i = 0; i < createdAddObjets.Count; i++)
        {
            GameObject.Destroy(createdAddObjets[i]);
        }
        createdAddObjets.Clear();

        for (int i = 0; i < code.nftList.Count; i++)
        {
            GameObject newObject = GameObject.Instantiate(this.sampleAddObject, this.sampleAddObject.transform.parent);
            newObject.SetActive(true);
            createdAddObjets.Add(newObject);

            newObject.transform.GetChild(0).GetComponent<TMP_Text>().text = "Nft " + createdAddObjets.Count.ToString();
            string itemName = SceneContent.Get().ConvertNftIdToNftName(code.nftList[i]);
            newObject.transform.GetChild(1).GetComponent<TMP_InputField>().text = itemName;
        }

        PropertiesCode.Instance.ResetLayouts();
        configOpenChecked = true;
        configOpenChecked = true;
    }

    /// <summary>
    /// Rows are rebuilt only when opening, not when closing.
    /// </summary>
    public void ToggleOpeningConfigPart()
    {
        IsOpen = !IsOpen;

        this.configPartObject.SetActive(IsOpen);
        this.arrowController.SetOnOffArrowObject(IsOpen);

        if (IsOpen)
        {
            OnComponentConfigPartOpen();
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
    /// <summary>
    /// When no custom name is set, the label falls back to type and order, for example order "3"
    /// shows as the type name followed by "#3".
    /// </summary>
    private void UpdateFieldName()
    {
        if (!string.IsNullOrEmpty(relatedCodeComponent.customName))
        {
            this.nameFiled.text = relatedCodeComponent.customName;
        }
        else
        {
            this.nameFiled.text = relatedCodeComponent.ComponentType.ToString() + "#" + relatedCodeComponent.orderName;
        }
    }

    public void OnOpenDo()
    {

    }
}
