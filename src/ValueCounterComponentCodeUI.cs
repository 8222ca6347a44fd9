using System;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

//ADD THIS SCRIPT ON THE COMPONENT UI OBJECT AND SET IT RELATED

public class ValueCounterComponentCodeUI : MonoBehaviour, IComponentCodeUI
{

    //OBLIGATORY CODE FOR COMPONENT - CHANGE THIS TO SHOW YOUR OWNCOMPONENT NAME
    //[OBLIGATORY VARIABLES ASSIGNING START]-----------------
    //remember to set the node prefab of this component on a child object of the buildingComponentsPartConfig under homeBuilder.cs
    [field: SerializeField] public TMP_InputField nameFiled { get; set; }

    //THIS WILL BE CREATED BY THE HOMEBUILDER - NAME YOUR COMPONENT SCRIPT 
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }

    //SET THIS AS THE NAME OF THE ORIGINAL COMPONENT SCRIPT
    [field: SerializeField] public ComponentType ComponentType { get; set; } = ComponentType.ValueCounter;

    //assign all your components configuration UI elements in this gameObject

    //AFTER I SETTED THIS ALL AVAILABLE ELEMENTS ON THE YOUR COMPONENT NODE PREFAB USE THE CODES UPDATECOMPONENTVALUE() TO SET FROM THE COMPONENT SCRIPT TO THE COMPONENT UI ELEMENT
    //AND THE ONVALUECHANGE() TO SET FROM THE COMPONENT UI ELEMENT BACK TO THE  COMPONENT SCRIPT

    //OBLIGATORY CODE FOR COMPONENT
    [field: SerializeField] public bool IsOpen { get; set; }//this dont need any actions

    [field: SerializeField] public GameObject configPartObject { get; set; }//this dont need any actions

    [field: SerializeField] public ComponentArrow arrowController { get; set; }//this dont need any actions
                                                                               //OBLIGATORY CODE FOR COMPONENT
                                                                               //[OBLIGATORY VARIABLES ASSIGNING END]-------------------------       
    public TogglePartComponent enabledToggle;
    public TMP_InputField eventToEnable;
    public TMP_InputField eventToDisable;
    public TMP_InputField initialValueField;
    public TMP_InputField targetValueField;
    public TMP_InputField addSubstractAmountField;
    public TMP_InputField onValuesMatchedSendField;
    public TMP_InputField onValueAddEventSendField;
    public TMP_InputField onValueReduceEventSendField;
    public TogglePartComponent showOnScreen;
    public TMP_Dropdown textTypeFormat;

    public GameObject sampleAddObject;
    public GameObject sampleReduceObject;

    public TogglePartComponent lessThenZero;

    public TMP_InputField resetEvent;

    public List<GameObject> createdAddObjets = new List<GameObject>();
    public List<GameObject> createdReduceObjets = new List<GameObject>();

    public TMP_Dropdown targetNumber;
    public TMP_InputField objectSearchField;
    public GameObject otherObjectSearchUI;
    public GameObject foundObjectByName;
    public GameObject offsetTarget;
    public TMP_InputField xSetField;
    public TMP_InputField ySetField;
    public TMP_InputField zSetField;
    public void NewAddEvent()
    {
        GameObject addObejct = Instantiate(sampleAddObject, sampleAddObject.transform.parent);
        addObejct.SetActive(true);
        createdAddObjets.Add(addObejct);
        addObejct.transform.GetChild(0).GetComponent<TMP_Text>().text = "Add Event " + createdAddObjets.Count.ToString();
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

    public void NewReduceEvent()
    {
        GameObject reduceObejct = Instantiate(sampleReduceObject, sampleReduceObject.transform.parent);
        reduceObejct.SetActive(true);
        createdReduceObjets.Add(reduceObejct);
        reduceObejct.transform.GetChild(0).GetComponent<TMP_Text>().text = "Subtract Event " + createdReduceObjets.Count.ToString();
        PropertiesCode.Instance.ResetLayouts();
        OnComponentValueChange();
    }

    public void RemoveSubtractObject(GameObject obj)
    {
        createdReduceObjets.Remove(obj);
        Destroy(obj);
        PropertiesCode.Instance.ResetLayouts();
        OnComponentValueChange();
    }
    //OBLIGATORY CODE FOR COMPONENT
    //REMOVE UNEEDED METHOS FROM THIS INTERFACE AS NEEDED

    //Actions that need to be performed when any component value is changed
    private bool configOpenChecked = false;
    public void OnComponentValueChange()
    {
        // Guard so field writes made while the panel is being filled from the component do not
        // push half-loaded values back.
        if (!configOpenChecked)
        {
            return;
        }
        // Cleared during the write so change callbacks raised by UI updates in here return early.
        configOpenChecked = false;
        var value = relatedCodeComponent as ValueCounterComponentCode;
        try
        {
            value.isOn = enabledToggle.isOn;

            //LOAD THE EVENTS
            value.eventToEnable = HomeBuilder.InputFieldToEvent(eventToEnable);
            value.eventToDisable = HomeBuilder.InputFieldToEvent(eventToDisable);
            // A parse failure jumps to the catch and leaves every later field of this block
            // unchanged, including the event lists cleared two lines later.
            value.initialValue = float.Parse(initialValueField.text, CultureInfo.InvariantCulture);
            value.targetValue = float.Parse(targetValueField.text, CultureInfo.InvariantCulture);
            value.addSubValue = float.Parse(addSubstractAmountField.text, CultureInfo.InvariantCulture);
            value.eventsToAdd.Clear();
            value.eventsToReduce.Clear();
            // Panel visibility is only updated when the target mode changes; the layout is then
            // rebuilt.
            if(value.targetNumber != targetNumber.value)
            {
                textTypeFormat.transform.parent.gameObject.SetActive(targetNumber.value == 0 && showOnScreen.isOn);
                otherObjectSearchUI.SetActive(targetNumber.value == 2 && showOnScreen.isOn);
                offsetTarget.SetActive(targetNumber.value == 2 && showOnScreen.isOn);
                PropertiesCode.Instance.ResetLayouts();
            }
            value.targetNumber = targetNumber.value;
            for (int i = 0; i < createdAddObjets.Count; i++)
            {
                // Child 1 of each row holds the event input; child 0 holds the row label.
                value.eventsToAdd.Add(HomeBuilder.InputFieldToEvent(createdAddObjets[i].transform.GetChild(1).GetComponent<TMP_InputField>()));
            }
            for (int i = 0; i < createdReduceObjets.Count; i++)
            {
                value.eventsToReduce.Add(HomeBuilder.InputFieldToEvent(createdReduceObjets[i].transform.GetChild(1).GetComponent<TMP_InputField>()));
            }
            value.onValueMatchedEvent = HomeBuilder.InputFieldToEvent(onValuesMatchedSendField);
            value.onValueAddedEvent = HomeBuilder.InputFieldToEvent(onValueAddEventSendField);
            value.onValueSubstractedEvent = HomeBuilder.InputFieldToEvent(onValueReduceEventSendField);
            value.showOnScreen = showOnScreen.isOn;
            value.textType = textTypeFormat.value;
            value.resetEvent = HomeBuilder.InputFieldToEvent(resetEvent);
            value.lessThenZero = lessThenZero.isOn;
            // Only mode 2 with a non-empty search resolves a target; a name with no match clears
            // targetId.
            if(targetNumber.value==2&&!string.IsNullOrEmpty(objectSearchField.text))
            {
                GameObject newFoundObject = HomeBuilder.Instance.currentBuildingLand.FindObjectInLandByObjectName(objectSearchField.text);
                foundObjectByName = newFoundObject;
                if(newFoundObject!=null)
                {
                    string id = newFoundObject.GetComponent<BuilderCreatedModel>().modelId;
                    value.targetId = id;
                }
                else
                {
                    value.targetId = "";
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
        // Offset is parsed in its own block so a bad offset cannot undo the other settings.
        try
        {
            float x = float.Parse(xSetField.text, CultureInfo.InvariantCulture);
            float y = float.Parse(ySetField.text, CultureInfo.InvariantCulture);
            float z = float.Parse(zSetField.text, CultureInfo.InvariantCulture);
            value.offset = new Vector3(x, y, z);
        }
        catch (Exception)
        {

        }
        configOpenChecked = true;
    }
    //Actions that need to be performed when the component config part is openned by the user
    public void OnComponentConfigPartOpen()
    {
        // Disabled first so each field assignment below does not write back into the component.
        configOpenChecked = false;
        var component = relatedCodeComponent as ValueCounterComponentCode;
        if (component.eventToEnable != null)
        {
            eventToEnable.text = component.eventToEnable.id;
        }
        if (component.eventToDisable != null)
        {
            eventToDisable.text = component.eventToDisable.id;
        }
        enabledToggle.SetOnOrOff(component.isOn);
        lessThenZero.SetOnOrOff(component.lessThenZero);
        initialValueField.text = component.initialValue.ToString(CultureInfo.InvariantCulture);
        targetValueField.text = component.targetValue.ToString(CultureInfo.InvariantCulture);
        addSubstractAmountField.text = component.addSubValue.ToString(CultureInfo.InvariantCulture);



        if (component.resetEvent != null)
        {
            resetEvent.text = component.resetEvent.id;
        }

        if (component.onValueMatchedEvent != null)
        {
            onValuesMatchedSendField.text = component.onValueMatchedEvent.id;
        }

        if (component.onValueAddedEvent != null)
        {
            onValueAddEventSendField.text = component.onValueAddedEvent.id;
        }

        if (component.onValueSubstractedEvent != null)
        {
            onValueReduceEventSendField.text = component.onValueSubstractedEvent.id;
        }

        showOnScreen.SetOnOrOff(component.showOnScreen);
        textTypeFormat.value = component.textType;
        // Existing rows are destroyed and rebuilt from the component so the panel matches its
        // lists in order.
        for (int i = 0; i < createdAddObjets.Count; i++)
        {
            Destroy(createdAddObjets[i]);
        }
        for (int i = 0; i < createdReduceObjets.Count; i++)
        {
            Destroy(createdReduceObjets[i]);
        }
        createdAddObjets.Clear();
        createdReduceObjets.Clear();
        for (int i = 0; i < component.eventsToAdd.Count; i++)
        {
            GameObject addObejct = Instantiate(sampleAddObject, sampleAddObject.transform.parent);
            addObejct.SetActive(true);
            createdAddObjets.Add(addObejct);
            addObejct.transform.GetChild(0).GetComponent<TMP_Text>().text = "Add Event " + createdAddObjets.Count.ToString();
            // Rows for invalid events are still created, but with an empty input.
            if (HomeBuilder.EventIsValied(component.eventsToAdd[i]))
            {
                addObejct.transform.GetChild(1).GetComponent<TMP_InputField>().text = component.eventsToAdd[i].id;
            }
        }
        for (int i = 0; i < component.eventsToReduce.Count; i++)
        {
            GameObject reduceObejct = Instantiate(sampleReduceObject, sampleReduceObject.transform.parent);
            reduceObejct.SetActive(true);
            createdReduceObjets.Add(reduceObejct);
            reduceObejct.transform.GetChild(0).GetComponent<TMP_Text>().text = "Subtract Event " + createdReduceObjets.Count.ToString();
            if (HomeBuilder.EventIsValied(component.eventsToReduce[i]))
            {
                reduceObejct.transform.GetChild(1).GetComponent<TMP_InputField>().text = component.eventsToReduce[i].id;
            }
        }
        textTypeFormat.transform.parent.gameObject.SetActive(component.targetNumber==0&&component.showOnScreen);
        otherObjectSearchUI.SetActive(component.targetNumber == 2 && component.showOnScreen);
        offsetTarget.SetActive(component.targetNumber == 2 && component.showOnScreen);
        targetNumber.value = component.targetNumber;
        GameObject foundObject = HomeBuilder.Instance.currentBuildingLand.FindObjectInLandByObjectId(component.targetId);
        foundObjectByName = foundObject;
        // A target id no longer found in the land is cleared on the component itself.
        if (foundObject == null)
        {
            component.targetId = "";
        }
        else
        {
            string foundObjectName = foundObject.GetComponent<BuilderCreatedModel>().modelName;
            if (string.IsNullOrEmpty(foundObjectName))
            {
                // With no model name, the lowercased object name without "(clone)" is used and
                // stored back as the model name.
                foundObjectName = foundObject.GetComponent<BuilderCreatedModel>().gameObject.name.ToLower().Replace("(clone)", "");
                foundObject.GetComponent<BuilderCreatedModel>().modelName = foundObjectName;
            }
            objectSearchField.text = foundObjectName;
        }
        xSetField.text = component.offset.x.ToString(CultureInfo.InvariantCulture);
        ySetField.text = component.offset.y.ToString(CultureInfo.InvariantCulture);
        zSetField.text = component.offset.z.ToString(CultureInfo.InvariantCulture);

        configOpenChecked = true;
        PropertiesCode.Instance.ResetLayouts();
    }

    //OBLIGATORY CODE FOR COMPONENT - SWITCH ONLY TO CHANGE COMPONENT NAME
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
    //OBLIGATORY CODE FOR COMPONENT - THIS BUTTON CALLS THE METHOD TO DELETE THE GAMEOBJECT COMPONENT SCRIPT
    //THIS CODE IS TO BE CALLED ON DELETE BUTTON
    public void DeleteThisComponent()
    {
        var parentObejct = PropertiesCode.Instance.SelectedObejct();
        parentObejct.RemoveComponent(relatedCodeComponent);
        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }

    public void DuplicateThisComponent()
    {
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(ComponentType, relatedCodeComponent);
    }
    //OBLIGATORY CODE FOR COMPONENT - THIS METHOG IS CALLED JUST AFTER INSTANTIATING THE BLOCK
    public void SetInitialValues()
    {
        UpdateFieldName();
    }


    //CHANGES THE COMPONENT NAME IN CASE IT CHANGES
    private void UpdateFieldName()
    {
        if (!string.IsNullOrEmpty(relatedCodeComponent.customName))
        {
            nameFiled.text = relatedCodeComponent.customName;
        }
        else
        {
            // Fallback display name is the component type, '#' and the order name.
            nameFiled.text = relatedCodeComponent.ComponentType.ToString() + "#" + relatedCodeComponent.orderName;
        }
    }
    //THIS IS CALLED EVERY TIME THE BLOCK IS OPEN TO DO SOMETHING LIKE UPDATING THE NAME - THIS IS OPIONAL
    public void OnOpenDo()
    {

    }
}
