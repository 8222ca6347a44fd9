/*
 * Editor panel for an EventRandomizerComponentCode. When opened, it fills input fields, the isOn
 * toggle and one cloned row per eventsList entry from the component, and it writes them all back
 * on OnComponentValueChange. Before the amount field is stored, it is clamped against how many
 * entered events are valid. configOpenChecked blocks write-backs while the panel is being filled,
 * and adding or removing a row triggers an immediate write-back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class EventRandomizerComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; }
    [field: SerializeField] public GameObject configPartObject { get; set; }
    [field: SerializeField] public ComponentArrow arrowController { get; set; }

    /// <summary>
    /// Each row clone has a TMP_Text label at child 0 and a TMP_InputField with the event id at
    /// child 1; row order matches eventsList.
    /// </summary>
    public List<GameObject> createdAddObjets = new List<GameObject>();

    public GameObject sampleAddObject;

    public TMP_InputField singleEventField;

    public TMP_InputField amountToRandomizeFiled;


    public TogglePartComponent enableToggle;

    public TMP_InputField enableEvent;

    public TMP_InputField disableEvent;



    private bool configOpenChecked;
    public void NewAddEvent()
    {
        GameObject newAddObject = Instantiate(sampleAddObject, sampleAddObject.transform.parent);
        newAddObject.SetActive(true);
        createdAddObjets.Add(newAddObject);

        newAddObject.transform.GetChild(0).GetComponent<TMP_Text>().text = "Add Event " + createdAddObjets.Count.ToString();

        PropertiesCode.Instance.ResetLayouts();

        // Writing back at once gives eventsList an entry for the new row straight away.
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

        EventRandomizerComponentCode codeThis = relatedCodeComponent as EventRandomizerComponentCode;
        try
        {
            codeThis.singleEvent = HomeBuilder.InputFieldToEvent(singleEventField, "");
            codeThis.isOn = enableToggle.isOn;
            codeThis.enableEvent = HomeBuilder.InputFieldToEvent(enableEvent, "");
            codeThis.disableEvent = HomeBuilder.InputFieldToEvent(disableEvent, "");
            // eventsList is rebuilt from the rows in order, so a removed row's event is dropped.
            codeThis.eventsList.Clear();
            for (int i = 0; i < createdAddObjets.Count; i++)
            {
                codeThis.eventsList.Add(HomeBuilder.InputFieldToEvent(createdAddObjets[i].transform.GetChild(1).GetComponent<TMP_InputField>(), ""));
            }

            //check if value inserted is correct
            int amountRandom = int.Parse(amountToRandomizeFiled.text);
            // Clamping example: text -2 gives 0, and text 5 with 3 valid events gives 3. Empty or
            // non-numeric text makes int.Parse throw, which the catch logs. amountToRandomize then
            // stays unchanged while the event fields above are already updated.
            if (amountRandom < 0)
                amountRandom = 0;

            // Counts only valid events, since HandleEvent draws only from those.
            int validEventCount = 0;
            for (int i = 0; i < codeThis.eventsList.Count; i++)
            {
                if (HomeBuilder.EventIsValied(codeThis.eventsList[i]))
                {
                    validEventCount++;
                }
            }
            if (amountRandom > validEventCount)
                amountRandom = validEventCount;

            //then store it
            codeThis.amountToRandomize = amountRandom;

        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;

        EventRandomizerComponentCode codeThis = relatedCodeComponent as EventRandomizerComponentCode;

        if (codeThis.singleEvent != null)
            singleEventField.text = codeThis.singleEvent.id;
        if (codeThis.enableEvent != null)
            enableEvent.text = codeThis.enableEvent.id;
        if (codeThis.disableEvent != null)
            disableEvent.text = codeThis.disableEvent.id;
        enableToggle.SetOnOrOff(codeThis.isOn);

        // Shows the stored, already clamped value, which may differ from what was last typed.
        amountToRandomizeFiled.text = codeThis.amountToRandomize.ToString();


        // Old rows are destroyed and the list cleared before one row per stored event is
        // recreated.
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

            // Invalid events get a row with no id written, so the field keeps the template's text.
            if (HomeBuilder.EventIsValied(codeThis.eventsList[i]))
            {
                newAddObject.transform.GetChild(1).GetComponent<TMP_InputField>().text = codeThis.eventsList[i].id;
            }

        }

        // Runs after the rows are added so the layout accounts for them.
        PropertiesCode.Instance.ResetLayouts();

        // Set last, so write-backs resume only once every field reflects the component.
        configOpenChecked = true;
    }

    public void ToggleOpeningConfigPart()
    {
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);
        // Only opening refills the fields; closing keeps the component as it is.
        if (IsOpen)
            OnComponentConfigPartOpen();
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
        if (string.IsNullOrEmpty(relatedCodeComponent.customName) == false)
        {
            nameFiled.text = relatedCodeComponent.customName;
        }
        else
        {
            // Without a custom name the label is type#orderName, e.g. orderName 4 gives type#4.
            nameFiled.text = relatedCodeComponent.ComponentType.ToString() + "#" + relatedCodeComponent.orderName;
        }
    }
    public void OnOpenDo()
    {
        
    }
}
