/*
 * Edits an EventSplitterComponentCode through a panel of input fields, a toggle and a variable
 * list of cloned "Add Event" rows. Opening the panel copies the component's events into the fields
 * and rebuilds one row per eventsList entry, with configOpenChecked held false so any change
 * callbacks fired while filling return early. After that, OnComponentValueChange copies every
 * field and row back into the component, and adding or removing a row triggers the same
 * write-back. The order of createdAddObjets becomes the order of eventsList.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class EventSplitterComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    public TMP_InputField singleEventField;
    /// <summary>
    /// Gate for OnComponentValueChange: false while the panel is being filled, true once
    /// OnComponentConfigPartOpen finishes.
    /// </summary>
    bool configOpenChecked = false;
    /// <summary>
    /// Hidden template row; each clone goes under the same parent, with child 0 holding its label
    /// and child 1 its event input field.
    /// </summary>
    public GameObject sampleAddObject;
    public TogglePartComponent enableToggle;

    public TMP_InputField enableEvent;
    public TMP_InputField disableEvent;
    public List<GameObject> createdAddObjets = new List<GameObject>();


    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; } = false;
    [field: SerializeField] public GameObject configPartObject { get; set; }
    [field: SerializeField] public ComponentArrow arrowController { get; set; }

    /// <summary>
    /// Labels use the row count after adding, e.g. a third row reads "Add Event 3"; the write-back
    /// then rebuilds eventsList with a matching entry.
    /// </summary>
    public void NewAddEvent()
    {

        GameObject _instantiatedItem = Instantiate(sampleAddObject, sampleAddObject.transform.parent);
        _instantiatedItem.SetActive(true);
        createdAddObjets.Add(_instantiatedItem);

        _instantiatedItem.transform.GetChild(0).GetComponent<TMP_Text>().text = "Add Event " + createdAddObjets.Count;
        PropertiesCode.Instance.ResetLayouts();

        OnComponentValueChange();
    }

    /// <summary>
    /// Remaining labels are not renumbered, so removing row 2 of 3 leaves "Add Event 1" and "Add
    /// Event 3".
    /// </summary>
    public void RemoveAddObject(GameObject obj)
    {
        createdAddObjets.Remove(obj);
        Destroy(obj);
        PropertiesCode.Instance.ResetLayouts();
        OnComponentValueChange();
    }

    /// <summary>
    /// eventsList is cleared and refilled, so a full pass mirrors the rows one for one. An
    /// exception, such as a row without child 1, is logged and stops the copy midway, keeping
    /// fields already assigned.
    /// </summary>
    public void OnComponentValueChange()
    {
        if (!configOpenChecked)
        {
            return;
        }
        EventSplitterComponentCode myEventSplitterComponentCode = relatedCodeComponent as EventSplitterComponentCode;
        try
        {


            myEventSplitterComponentCode.singleEvent = HomeBuilder.InputFieldToEvent(singleEventField, "");


            myEventSplitterComponentCode.isOn = enableToggle.isOn;
            myEventSplitterComponentCode.enableEvent = HomeBuilder.InputFieldToEvent(enableEvent,"");
            myEventSplitterComponentCode.disableEvent = HomeBuilder.InputFieldToEvent(disableEvent,"");
            myEventSplitterComponentCode.eventsList.Clear();
            for (int i = 0; i < createdAddObjets.Count; i++)
            {
                myEventSplitterComponentCode.eventsList.Add(HomeBuilder.InputFieldToEvent(createdAddObjets[i].transform.GetChild(1).GetComponent<TMP_InputField>(),""));
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
            return;
        }
    }


    /// <summary>
    /// Fields whose event is null keep their previous text. Old rows are destroyed and rebuilt from
    /// eventsList; an entry that fails EventIsValied still gets a row, keeping the row count equal
    /// to the entry count.
    /// </summary>
    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;




        EventSplitterComponentCode myEventSplitterComponentCode = relatedCodeComponent as EventSplitterComponentCode;

        if (myEventSplitterComponentCode.singleEvent != null)
        {
            singleEventField.text = myEventSplitterComponentCode.singleEvent.id;
        }


        if (myEventSplitterComponentCode.enableEvent != null)
        {
            enableEvent.text = myEventSplitterComponentCode.enableEvent.id;
        }
        if (myEventSplitterComponentCode.disableEvent != null)
        {
            disableEvent.text = myEventSplitterComponentCode.disableEvent.id;
        }
        enableToggle.SetOnOrOff(myEventSplitterComponentCode.isOn);
        for (int i = 0; i < createdAddObjets.Count; i++)
        {
            Destroy(createdAddObjets[i]);
        }
        createdAddObjets.Clear();

        for (int i = 0; i < myEventSplitterComponentCode.eventsList.Count; i++)
        {

            GameObject _instantiatedItem = Instantiate(sampleAddObject, sampleAddObject.transform.parent);
            _instantiatedItem.SetActive(true);
            createdAddObjets.Add(_instantiatedItem);

            _instantiatedItem.transform.GetChild(0).GetComponent<TMP_Text>().text = "Add Event " + createdAddObjets.Count;
            if (HomeBuilder.EventIsValied(myEventSplitterComponentCode.eventsList[i]))
            {
                _instantiatedItem.transform.GetChild(1).GetComponent<TMP_InputField>().text = myEventSplitterComponentCode.eventsList[i].id;
            }

        }
        PropertiesCode.Instance.ResetLayouts();
        // Only from here on do field edits flow back into the component.
        configOpenChecked = true;
    }

    public void ToggleOpeningConfigPart()
    {
        // Fields are filled only on open; closing writes nothing back.
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);
        if (IsOpen == true)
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
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(ComponentType, relatedCodeComponent);
    }

    public void SetInitialValues()
    {
        UpdateFieldName();
    }

    /// <summary>
    /// With no custom name this shows "&lt;type name&gt;#&lt;orderName&gt;", e.g. orderName "2"
    /// gives "&lt;type name&gt;#2".
    /// </summary>
    void UpdateFieldName()
    {

        if (!string.IsNullOrEmpty(relatedCodeComponent.customName))
        {
            nameFiled.text = relatedCodeComponent.customName;
        }
        else
        {
            nameFiled.text = (relatedCodeComponent as IComponentCode).ComponentType.ToString() + "#" + (relatedCodeComponent as IComponentCode).orderName;
        }

    }

    public void OnOpenDo()
    {
    }
}
