/*
 * Editor panel for an EventMergerComponentCode. It has input fields for the single, enable and
 * disable events, an isOn toggle, and a variable set of rows cloned from sampleAddObject, one per
 * entry in the component's eventsList. Opening the panel fills the fields and rebuilds the rows
 * from the component. Adding or removing a row, or any other OnComponentValueChange call, rewrites
 * every field of the component from the UI. configOpenChecked is false while the panel is being
 * filled, which holds write-backs until loading finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class EventMergerComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; }
    [field: SerializeField] public GameObject configPartObject { get; set; }
    [field: SerializeField] public ComponentArrow arrowController { get; set; }

    /// <summary>
    /// Rows in the same order as eventsList; row i becomes eventsList[i] on each write-back.
    /// </summary>
    public List<GameObject> createdAddObjets = new List<GameObject>();

    public GameObject sampleAddObject;

    public TMP_InputField singleEventField;



    public TogglePartComponent enableToggle;

    public TMP_InputField enableEvent;

    public TMP_InputField disableEvent;




    private bool configOpenChecked;
    public void NewAddEvent()
    {
        // Each clone needs a TMP_Text label at child 0 and a TMP_InputField holding the event id
        // at child 1.
        GameObject newAddObject = Instantiate(sampleAddObject, sampleAddObject.transform.parent);
        newAddObject.SetActive(true);
        createdAddObjets.Add(newAddObject);

        // The label counts rows, so the third row added reads Add Event 3.
        newAddObject.transform.GetChild(0).GetComponent<TMP_Text>().text = "Add Event " + createdAddObjets.Count.ToString();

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
    public void OnComponentValueChange()
    {
        if (configOpenChecked == false)
            return;

        EventMergerComponentCode codeThis = relatedCodeComponent as EventMergerComponentCode;
        try
        {
            codeThis.singleEvent = HomeBuilder.InputFieldToEvent(singleEventField, "");
            codeThis.isOn = enableToggle.isOn;
            codeThis.enableEvent = HomeBuilder.InputFieldToEvent(enableEvent, "");
            codeThis.disableEvent = HomeBuilder.InputFieldToEvent(disableEvent, "");
            // The list is rebuilt from scratch, so a removed row drops its event and the order
            // follows createdAddObjets.
            codeThis.eventsList.Clear();
            for (int i = 0; i < createdAddObjets.Count; i++)
            {
                codeThis.eventsList.Add(HomeBuilder.InputFieldToEvent(createdAddObjets[i].transform.GetChild(1).GetComponent<TMP_InputField>(), ""));
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;

        EventMergerComponentCode codeThis = relatedCodeComponent as EventMergerComponentCode;

        if (codeThis.singleEvent != null)
            singleEventField.text = codeThis.singleEvent.id;
        if (codeThis.enableEvent != null)
            enableEvent.text = codeThis.enableEvent.id;
        if (codeThis.disableEvent != null)
            disableEvent.text = codeThis.disableEvent.id;
        enableToggle.SetOnOrOff(codeThis.isOn);



        // Old rows are destroyed before rebuilding, so rows from an earlier opening do not pile
        // up.
        for (int i = 0; i < createdAddObjets.Count; i++)
        {
            Destroy(createdAddObjets[i]);
        }
        createdAddObjets.Clear();

        for (int i = 0; i < codeThis.eventsList.Count; i++)
        {
            GameObject newAddObject = Instantiate(sampleAddObject, sampleAddObject.transform.parent);
            newAddObject.SetActive(true);
            createdAddObjets.Add(newAddObject);

            newAddObject.transform.GetChild(0).GetComponent<TMP_Text>().text = "Add Event " + createdAddObjets.Count.ToString();

            // Rows for events that are not valid get no id and keep whatever text the template's
            // input field had.
            if (HomeBuilder.EventIsValied(codeThis.eventsList[i]))
            {
                newAddObject.transform.GetChild(1).GetComponent<TMP_InputField>().text = codeThis.eventsList[i].id;
            }

        }

        PropertiesCode.Instance.ResetLayouts();

        configOpenChecked = true;
    }

    public void ToggleOpeningConfigPart()
    {
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);
        // Fields are refilled only on opening; closing leaves the component as the last write-back
        // set it.
        if (IsOpen)
            OnComponentConfigPartOpen();
    }

    public void DeleteThisComponent()
    {
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);
        // Runs after the removal so the component UI list is rebuilt from the updated set.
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

    private void UpdateFieldName()
    {
        if (string.IsNullOrEmpty(relatedCodeComponent.customName) == false)
        {
            nameFiled.text = relatedCodeComponent.customName;
        }
        else
        {
            // Without a custom name the label reads as type#orderName.
            nameFiled.text = relatedCodeComponent.ComponentType.ToString() + "#" + relatedCodeComponent.orderName;
        }
    }
    public void OnOpenDo()
    {
        
    }
}
