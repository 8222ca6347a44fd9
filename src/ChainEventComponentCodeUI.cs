/*
 * Editor panel that shows and edits a ChainEventComponentCode. Opening the panel copies the
 * component's values into the fields and builds one row per chain entry from a hidden template
 * row. Every change then writes all fields back, rebuilding the component's chain list from the
 * rows in order. configOpenChecked blocks that write-back while the fields are being filled, so
 * change callbacks raised during filling cannot push partial state onto the component.
 */
using Mirror;
using System;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;

public class ChainEventComponentCodeUI : MonoBehaviour, IComponentCodeUI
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
    public TMP_InputField singleEventField;
    /// <summary>
    /// Row order is chain order. Each row's child 1 holds the event field, and child 3's child 1
    /// holds the delay field.
    /// </summary>
    public List<GameObject> createdAddObjets = new List<GameObject>();
    public GameObject sampleAddObject;
    public TMP_InputField stopEventField;
    public TMP_Dropdown runType;
    public TogglePartComponent enableToggle;
    public TMP_InputField enableEvent;
    public TMP_InputField disableEvent;

    /// <summary>
    /// False while OnComponentConfigPartOpen is filling the fields; true once they match the
    /// component.
    /// </summary>
    private bool configOpenChecked;

    /// <summary>
    /// Clones the template next to it. The label number is the row count after adding, and the
    /// write-back turns the new row into a chain entry with the default delay.
    /// </summary>
    public void NewAddEvent()
    {
        GameObject go = Instantiate(sampleAddObject, sampleAddObject.transform.parent);
        go.SetActive(true);
        createdAddObjets.Add(go);
        go.transform.GetChild(0).GetComponent<TMP_Text>().text = "Add Event " + createdAddObjets.Count.ToString();
        PropertiesCode.Instance.ResetLayouts();
        OnComponentValueChange();
    }

    /// <summary>
    /// Removing the row and then writing back drops the matching entry, because the chain list is
    /// rebuilt from the remaining rows.
    /// </summary>
    public void RemoveAddObject(GameObject obj)
    {
        createdAddObjets.Remove(obj);
        Destroy(obj);
        PropertiesCode.Instance.ResetLayouts();
        OnComponentValueChange();
    }

    public void OnComponentValueChange()
    {
        // Skipped while the panel is being filled, or before it has ever been opened.
        if (!configOpenChecked)
        {
            return;
        }
        try
        {
            ChainEventComponentCode sec = relatedCodeComponent as ChainEventComponentCode;
            sec.singleEvent = HomeBuilder.InputFieldToEvent(singleEventField);
            sec.stopEvent = HomeBuilder.InputFieldToEvent(stopEventField);
            sec.isOn = enableToggle.isOn;
            sec.enableEvent = HomeBuilder.InputFieldToEvent(enableEvent);
            sec.disableEvent = HomeBuilder.InputFieldToEvent(disableEvent);
            sec.runType = runType.value;
            // The list is cleared and rebuilt from scratch each time, so row positions decide
            // entry order. An exception is logged and can leave the list partly rebuilt.
            sec.chainEventConfigs.Clear();
            for (int i = 0; i < createdAddObjets.Count; i++)
            {
                ChainEventConfig cec = new ChainEventConfig();
                cec.eventComponent = HomeBuilder.InputFieldToEvent(createdAddObjets[i].transform.GetChild(1).GetComponent<TMP_InputField>());
                // Row layout is fixed: child 1 holds the event field, and child 3's child 1 holds
                // the delay. An empty or non-numeric delay keeps the row with the default delay.
                if (float.TryParse(createdAddObjets[i].transform.GetChild(3).GetChild(1).GetComponent<TMP_InputField>().text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out float delay))
                {
                    cec.timeDelay = delay;
                }
                sec.chainEventConfigs.Add(cec);
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    public void OnComponentConfigPartOpen()
    {
        // Cleared first so the text and value assignments below cannot write back to the
        // component.
        configOpenChecked = false;
        ChainEventComponentCode sec = relatedCodeComponent as ChainEventComponentCode;
        // A null event leaves its field's current text in place.
        if (sec.singleEvent != null)
        {
            singleEventField.text = sec.singleEvent.id;
        }
        if (sec.stopEvent != null)
        {
            stopEventField.text = sec.stopEvent.id;
        }
        if (sec.enableEvent != null)
        {
            enableEvent.text = sec.enableEvent.id;
        }
        if (sec.disableEvent != null)
        {
            disableEvent.text = sec.disableEvent.id;
        }
        enableToggle.SetOnOrOff(sec.isOn);
        runType.value = sec.runType;
        // Old rows are destroyed before rebuilding, so reopening does not duplicate them.
        for (int i = 0; i < createdAddObjets.Count; i++)
        {
            Destroy(createdAddObjets[i]);
        }
        createdAddObjets.Clear();
        for (int i = 0; i < sec.chainEventConfigs.Count; i++)
        {
            GameObject go = Instantiate(sampleAddObject, sampleAddObject.transform.parent);
            go.SetActive(true);
            createdAddObjets.Add(go);
            go.transform.GetChild(0).GetComponent<TMP_Text>().text = "Event to call " + createdAddObjets.Count.ToString();
            // An event id is only filled in when the event passes the validity check. The delay
            // always uses the invariant culture so the write-back parse reads it back.
            if (HomeBuilder.EventIsValied(sec.chainEventConfigs[i].eventComponent))
            {
                go.transform.GetChild(1).GetComponent<TMP_InputField>().text = sec.chainEventConfigs[i].eventComponent.id;
            }
            go.transform.GetChild(3).GetChild(1).GetComponent<TMP_InputField>().text = sec.chainEventConfigs[i].timeDelay.ToString(CultureInfo.InvariantCulture);
        }
        PropertiesCode.Instance.ResetLayouts();
        // Write-back is enabled only after every field and row matches the component.
        configOpenChecked = true;
    }

    public void ToggleOpeningConfigPart()
    {
        // Each opening refills the panel from the component, discarding any unsaved rows.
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

    private void UpdateFieldName()
    {
        if (!String.IsNullOrEmpty(relatedCodeComponent.customName))
        {
            this.nameFiled.text = relatedCodeComponent.customName;
        }
        else
        {
            // Without a custom name the field shows the type followed by '#' and the order name.
            this.nameFiled.text = relatedCodeComponent.ComponentType.ToString() + "#" + relatedCodeComponent.orderName;
        }
    }

    public void OnOpenDo()
    {

    }
}
