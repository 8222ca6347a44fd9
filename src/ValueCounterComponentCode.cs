using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

//ADD THIS SCRIPT ON THE COMPONENT UI OBJECT AND SET IT RELATED
public class ValueCounterComponentCode : MonoBehaviour, IComponentCode
{

    //OBLIGATORY CODE FOR COMPONENT - CHANGE THIS TO SHOW YOUR OWNCOMPONENT NAME
    //[OBLIGATORY VARIABLE ASSIGNING START]-----------------------
    //remember to set the node script of this component on componentsg enum  on homeBuilder
    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }

    //set this as the name of this component script
    public ComponentType ComponentType { get; set; }

    //THIS IS A REFERENCE TO THE LAND CODE COMPONENT ON YOUR LAND IN WHICH IS THIS COMPONENT
    public LandCode landCode { get; set; }

    //OBLIGATORY CODE FOR COMPONENT
    //[OBLIGATORY VARIABLE ASSIGNING END]------------- 

    //THIS IS WHERE YOU SET ALL YOUR VARIABLES REFERENCES IN CASE NEED IN START METHOD
    //IF YOU ARE LISTENING TO ANY EVENT THERE MUST HAVE A VARIABLE ON THIS COMPONENT SET THAT WITH AN EVENTCOPOMNENT class TYPE
    //IF YOU WANT YOUR COMPONENT TO DO SOMETHING REGARDLESS BEING IN OR OUT OF THE LAND CODE SET THE VAIRABLE TO true
    //ALSO YOUR MUST CREATE THE COMPONENT UI SCRIPT FOR THIS SCRIPT THAT CONTAINS ALL VARIABLES MANIPULATION

    public bool isOn = true;
    public EventComponent eventToEnable;
    public EventComponent eventToDisable;
    public float initialValue;
    public float currentValue;
    public float targetValue = 10;
    public float addSubValue = 1;

    public EventComponent eventToAdd;
    public EventComponent eventToSubstract;
    public List<EventComponent> eventsToAdd = new List<EventComponent>();
    public List<EventComponent> eventsToReduce = new List<EventComponent>();

    public EventComponent onValueMatchedEvent;
    public EventComponent onValueAddedEvent;
    public EventComponent onValueSubstractedEvent;

    public bool showOnScreen = true;
    public int textType;

    public bool started;

    public bool lessThenZero = true; // allows to go to less then zero

    public EventComponent resetEvent;

    public int targetNumber;

    public string targetId = "";
    private GameObject targetObject;
    public Vector3 offset;

    private bool isInitialBigger;

    public void Start()
    {
        if (landCode == null)
        {
            Transform curretParent = transform.parent;
            // Walks up the parents until the first LandCode is found; if none is found landCode
            // stays null and the next line throws.
            while (curretParent != null && landCode == null)
            {
                landCode = curretParent.GetComponent<LandCode>();
                curretParent = curretParent.parent;
            }
        }



        // Start removes this component again when the land already holds its limit of value
        // counters, so a copy past the limit never stays attached.
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel bm = GetComponent<BuilderCreatedModel>();
            if (bm.attachedComponents.Contains(this))
            {
                bm.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);
        }
    }

    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        // The source must be a ValueCounterComponentCode; any other IComponentCode gives null here
        // and the first field copy throws.
        ValueCounterComponentCode copy = icomComponentCode as ValueCounterComponentCode;
        this.isOn = copy.isOn;//DONT CHANGE THIS CODE
        this.eventToEnable = HomeBuilder.DuplicateEventFromSource(copy.eventToEnable);//DONT CHANGE THIS CODE
        this.eventToDisable = HomeBuilder.DuplicateEventFromSource(copy.eventToDisable);//DONT CHANGE THIS CODE
        this.initialValue = copy.initialValue;//DONT CHANGE THIS CODE
        this.currentValue = copy.currentValue;//DONT CHANGE THIS CODE
        this.targetValue = copy.targetValue;//DONT CHANGE THIS CODE
        this.addSubValue = copy.addSubValue;//DONT CHANGE THIS CODE
        this.eventToAdd = HomeBuilder.DuplicateEventFromSource(copy.eventToAdd);//DONT CHANGE THIS CODE
        this.eventToSubstract = HomeBuilder.DuplicateEventFromSource(copy.eventToSubstract);//DONT CHANGE THIS CODE
        // Entries are appended, not replaced, so a target that already holds events keeps them
        // alongside the copies.
        for (int i = 0; i < copy.eventsToAdd.Count; i++)
        {
            this.eventsToAdd.Add(HomeBuilder.DuplicateEventFromSource(copy.eventsToAdd[i]));//DONT CHANGE THIS CODE
        }
        for (int i = 0; i < copy.eventsToReduce.Count; i++)
        {
            this.eventsToReduce.Add(HomeBuilder.DuplicateEventFromSource(copy.eventsToReduce[i]));//DONT CHANGE THIS CODE
        }
        this.onValueMatchedEvent = HomeBuilder.DuplicateEventFromSource(copy.onValueMatchedEvent);//DONT CHANGE THIS CODE
        this.onValueAddedEvent = HomeBuilder.DuplicateEventFromSource(copy.onValueAddedEvent);//DONT CHANGE THIS CODE
        this.onValueSubstractedEvent = HomeBuilder.DuplicateEventFromSource(copy.onValueSubstractedEvent);//DONT CHANGE THIS CODE
        this.showOnScreen = copy.showOnScreen;//DONT CHANGE THIS CODE
        this.textType = copy.textType;//DONT CHANGE THIS CODE
        this.started = copy.started;//DONT CHANGE THIS CODE
        this.lessThenZero = copy.lessThenZero;//DONT CHANGE THIS CODE
        this.resetEvent = HomeBuilder.DuplicateEventFromSource(copy.resetEvent);//DONT CHANGE THIS CODE
        this.targetNumber = copy.targetNumber;//DONT CHANGE THIS CODE
        this.targetId = copy.targetId;//DONT CHANGE THIS CODE
        this.offset = copy.offset;//DONT CHANGE THIS CODE
    }

    //SETS ALL VALUES FRO THIS COMPONENT TO WRITE TO THE LOCAL FILE, SEND TO THE GAMESERVER AND SEND TO THE WEBSERVER
    public string ReturnValuesStringToSaveData()//dont change this method name
    {
        // Fields are joined by '{' in a fixed order that LoadValuesFromStringData reads back by
        // index, so new fields must only be appended at the end.
        string textToReturn = "";

        //FIRST KEEP THE THIS CODE BELOW [ALWAYS ADD YOUR VARIABLES TO THE BACK OF THIS]

        textToReturn += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, this.gameObject) + "{";//DONT CHANGE THIS CODE



        //ADD YOUR VARIABLE TO RETURN AS THE EXAMPLE BELLOW
        textToReturn += this.isOn.ToString() + "{";
        textToReturn += HomeBuilder.EventToString(eventToEnable) + "{";
        textToReturn += HomeBuilder.EventToString(eventToDisable) + "{";
        // Invariant culture keeps '.' as the decimal mark so a comma locale cannot break the '{'
        // and ',' separators or the parse on load.
        textToReturn += initialValue.ToString(CultureInfo.InvariantCulture) + "{";
        textToReturn += targetValue.ToString(CultureInfo.InvariantCulture) + "{";
        textToReturn += addSubValue.ToString(CultureInfo.InvariantCulture) + "{";
        textToReturn += HomeBuilder.EventToString(eventToAdd) + "{";
        textToReturn += HomeBuilder.EventToString(eventToSubstract) + "{";
        textToReturn += HomeBuilder.EventToString(onValueMatchedEvent) + "{";
        textToReturn += HomeBuilder.EventToString(onValueAddedEvent) + "{";
        textToReturn += HomeBuilder.EventToString(onValueSubstractedEvent) + "{";
        textToReturn += showOnScreen.ToString() + "{";
        textToReturn += textType.ToString() + "{";
        // Each list event ends with '[' inside a single '{' field; an empty list still writes the
        // '{' so later indexes stay fixed.
        for (int i = 0; i < eventsToAdd.Count; i++)
        {
            textToReturn += HomeBuilder.EventToString(eventsToAdd[i]) + "[";
        }
        textToReturn += "{";
        for (int i = 0; i < eventsToReduce.Count; i++)
        {
            textToReturn += HomeBuilder.EventToString(eventsToReduce[i]) + "[";
        }
        textToReturn += "{";
        textToReturn += HomeBuilder.EventToString(resetEvent) + "{";
        textToReturn += lessThenZero.ToString(CultureInfo.InvariantCulture)+"{";
        textToReturn += targetNumber.ToString() + "{";
        textToReturn+=targetId + "{";
        // Offset is rounded to three decimals and written as "(x,y,z)", e.g. (0.5,1.25,0).
        Vector3 offsetCal = HomeBuilder.RoundVector(offset, 3);
        string x = offsetCal.x.ToString(CultureInfo.InvariantCulture);
        string y = offsetCal.y.ToString(CultureInfo.InvariantCulture);
        string z = offsetCal.z.ToString(CultureInfo.InvariantCulture);
        textToReturn += "(" + x +"," + y + "," + z +  "){";
        return textToReturn;
    }
    public void LoadValuesFromStringData(string[] data)
    {
        // Index 0 holds the component information written first on save, so own values start at
        // index 1.
        this.isOn = bool.Parse(data[1]);
        this.eventToEnable = HomeBuilder.StringToEvent(data[2]);
        this.eventToDisable = HomeBuilder.StringToEvent(data[3]);
        this.initialValue = float.Parse(data[4], CultureInfo.InvariantCulture);
        this.targetValue = float.Parse(data[5], CultureInfo.InvariantCulture);
        this.addSubValue = float.Parse(data[6], CultureInfo.InvariantCulture);
        this.eventToAdd = HomeBuilder.StringToEvent(data[7]);
        this.eventToSubstract = HomeBuilder.StringToEvent(data[8]);
        this.onValueMatchedEvent = HomeBuilder.StringToEvent(data[9]);
        this.onValueAddedEvent = HomeBuilder.StringToEvent(data[10]);
        this.onValueSubstractedEvent = HomeBuilder.StringToEvent(data[11]);
        this.showOnScreen = bool.Parse(data[12]);
        this.textType =int.Parse(data[13]);
        // Older saves without the list fields skip everything from index 14 on and keep the field
        // defaults.
        if (data.Length > 15)
        {
            string[] eventsAddString = data[14].Split('[');
            for (int i = 0; i < eventsAddString.Length; i++)
            {
                // Split leaves an empty piece after the trailing '[', so empty and single-space
                // pieces are skipped.
                if (eventsAddString[i] != "" && eventsAddString[i] != " ")
                {
                    this.eventsToAdd.Add(HomeBuilder.StringToEvent(eventsAddString[i]));
                }
            }
            string[] eventsReduceString = data[15].Split('[');
            for (int i = 0; i < eventsReduceString.Length; i++)
            {
                if (eventsReduceString[i] != "" && eventsReduceString[i] != " ")
                {
                    this.eventsToReduce.Add(HomeBuilder.StringToEvent(eventsReduceString[i]));
                }
            }

            // Fields 16 to 20 came later; a save that stops partway keeps what parsed before the
            // failure and defaults for the rest.
            try
            {
                this.resetEvent = HomeBuilder.StringToEvent(data[16]);
                this.lessThenZero = bool.Parse(data[17]);
                this.targetNumber = int.Parse(data[18]);
                this.targetId = data[19];
                this.offset = HomeBuilder.ConvertStringToVector3(data[20]);
            }
            catch (Exception)
            {

            }
        }
    }



    //THIS IS WHERE YOU SEND THE EVENTS TO TEH CENTRAL EVENT HANDLER
    public void HandleEvent(EventComponent eventToRise)
    {
        // HandleEvent can run before Start, so the LandCode lookup is repeated here.
        if (landCode == null)
        {
            Transform curretParent = transform.parent;
            while (curretParent != null && landCode == null)
            {
                landCode = curretParent.GetComponent<LandCode>();
                curretParent = curretParent.parent;
            }
        }

        if (HomeBuilder.EventIsMatch(eventToRise, eventToEnable))
        {
            isOn = true;
            if (!started)
            {
                StartValueCounter();
            }
        }
        if (HomeBuilder.EventIsMatch(eventToRise, eventToDisable))
        {
            isOn = false;
            if (showOnScreen && targetNumber == 0)
            {
                ReferenceManager.Instance.valueCounterHud.gameObject.SetActive(false);
            }
        }
        // A reset before the counter has started returns at once, so no add or reduce event in the
        // same call is handled.
        if (HomeBuilder.EventIsMatch(eventToRise, resetEvent))
        {
            if (!started)
            {
                return;
            }
            else
            {
                currentValue = initialValue;
                CheckShowOnScreen();
            }
        }
        // Every matching entry applies the step, so the same event listed twice adds addSubValue
        // twice.
        for (int i = 0; i < eventsToAdd.Count; i++)
        {
            if (started)
            {
                if (HomeBuilder.EventIsMatch(eventToRise, eventsToAdd[i]))
                {
                    currentValue += addSubValue;
                    CheckShowOnScreen();
                    landCode.AddNewEventToList(onValueAddedEvent);
                    CheckInitialValue();
                }
            }
        }
        for (int i = 0; i < eventsToReduce.Count; i++)
        {
            if (started)
            {
                if (HomeBuilder.EventIsMatch(eventToRise, eventsToReduce[i]))
                {
                    currentValue -= addSubValue;
                    // With lessThenZero false the value stops at 0, e.g. 1 minus 3 gives 0 rather
                    // than -2.
                    if (currentValue < 0)
                    {
                        if (!lessThenZero)
                        {
                            currentValue = 0;
                        }
                    }
                    CheckShowOnScreen();
                    landCode.AddNewEventToList(onValueSubstractedEvent);
                    CheckInitialValue();
                }
            }
        }
    }

    /// <summary>
    /// The counter starts by itself on the first physics tick after the main player enters the land
    /// while isOn is set.
    /// </summary>
    private void FixedUpdate()
    {
        if (isOn)
        {
            if (!started)
            {
                if (landCode.mainPlayerEnteredLand)
                {
                    StartValueCounter();
                }
            }
        }
    }

    private void CheckInitialValue()
    {
        if (!started)
        {
            return;
        }
        // Reaching or passing the target from the starting side counts as a match, e.g. 0 plus 3
        // four times toward 10 matches at 12.
        bool matched = Mathf.Approximately(currentValue, targetValue);
        if (initialValue < targetValue) matched |= currentValue >= targetValue;
        else if (initialValue > targetValue) matched |= currentValue <= targetValue;
        if (matched)
        {
            landCode.AddNewEventToList(onValueMatchedEvent);
            EndValueCounter();
        }
    }

    public string ReturnHudText()
    {
        string returnText = "";
        switch (textType)
        {
            case 0:
                returnText = currentValue + " / " + targetValue;
                break;
            case 1:
                returnText = currentValue + " : " + targetValue;
                break;
            case 2:
                returnText = currentValue + " out of " + targetValue;
                break;
            case 3:
                // Example: initial 0, target 10, current 4 gives difference 6, total 10, 60
                // percent, then 100 minus 60 shows "40%".
                float difference = Mathf.Abs(currentValue - targetValue);
                float total = Mathf.Max(initialValue, targetValue);
                float percentage = (difference / total) * 100f;
                if (currentValue < targetValue)
                {
                    percentage = 100 - percentage;
                }
                returnText = percentage.ToString("F0") + "%";
                break;
        }


        return returnText;
    }

    public float ReturnProgressFill()
    {
        float difference = Mathf.Abs(currentValue - targetValue);
        // Progress runs from initial to target; a zero span returns 0 before the division.
        float total = Mathf.Abs(initialValue - targetValue);
        if (total == 0)
        {
            return 0;
        }
        // Example: initial 0, target 10, current 7 gives 1 minus 3/10, so 0.7.
        float percentage = 1f - (difference / total);
        // When counting down the formula is difference over span, e.g. initial 10, target 0,
        // current 3 gives 3/10, so 0.3.
        if (isInitialBigger)
        {
            percentage = difference / total;
        }
        return Mathf.Clamp(percentage, 0f, 1f);
    }

    public void StartValueCounter()
    {
        currentValue = initialValue;
        started = true;
        // Fixed once at start so the fill direction matches the starting side even when
        // currentValue later crosses the target.
        isInitialBigger = initialValue > targetValue;
        CheckShowOnScreen();
    }

    private void LateUpdate()
    {
        if (!sliderObject)
        {
            return;
        }
        if (!sliderObject.activeInHierarchy)
        {
            return;
        }
        // The bar only follows while the main player is inside this counter's land.
        if(ReferenceManager.Instance.mainPlayerEnteredLand!=landCode)
        {
            return;
        }
        if (targetNumber == 1)
        {
            // Mode 1 keeps the bar 0.4 units above the player's head, turned toward the main
            // camera.
            sliderObject.transform.LookAt(Camera.main.transform);
            sliderObject.transform.position = ReferenceManager.Instance.playerMovments.playerHead.position + Vector3.up * .4f;
        }
        else if (targetNumber == 2)
        {
            if (targetObject == null)
            {
                // The target object is looked up by id once and cached; later moves of the same
                // object are followed by position.
                targetObject = landCode.FindObjectInLandByObjectId(targetId);
            }
            if (targetObject != null)
            {
                if (sliderObject == null)
                {
                    sliderObject = Instantiate(Resources.Load("HomeBuilder/ValueCounterSlider") as GameObject);
                }
                sliderObject.transform.position = targetObject.transform.position + offset;
                sliderObject.transform.LookAt(Camera.main.transform);
            }


        }
    }

    public void CheckShowOnScreen()
    {
        if (showOnScreen)
        {
            if (targetNumber == 0)
            {
                ReferenceManager.Instance.valueCounterHud.gameObject.SetActive(true);
                ReferenceManager.Instance.valueCounterHud.SetTextOnHud(ReturnHudText());
            }
            else if (targetNumber == 1)
            {
                if (sliderObject == null)
                {
                    sliderObject = Instantiate(Resources.Load("HomeBuilder/ValueCounterSlider") as GameObject);
                }
                float percentage = ReturnProgressFill();
                sliderObject.transform.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = percentage;
                // Color runs from red at 0 fill to green at full fill.
                sliderObject.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = Color.Lerp(Color.red, Color.green, percentage);

            }
            else if (targetNumber == 2)
            {
                if (targetObject == null)
                {
                    targetObject = landCode.FindObjectInLandByObjectId(targetId);
                }
                if (targetObject != null)
                {
                    if (sliderObject == null)
                    {
                        sliderObject = Instantiate(Resources.Load("HomeBuilder/ValueCounterSlider") as GameObject);
                    }
                    float percentage = ReturnProgressFill();
                    sliderObject.transform.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = percentage;
                    sliderObject.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = Color.Lerp(Color.red, Color.green, percentage);
                }


            }

        }
    }

    /// <summary>
    /// Also called from OnDestroy, so it must cope with a destroyed HUD owner or missing slider.
    /// </summary>
    public void EndValueCounter()
    {
        isOn = false;
        started = false;
        if (showOnScreen && targetNumber == 0)
        {
            ReferenceManager.Instance.valueCounterHud.gameObject.SetActive(false);
        }
        if (sliderObject)
        {
            Destroy(sliderObject);
        }
    }


    public void OnPlayerEnterTheLand()
    {

    }
    public void OnDestroy()
    {
        EndValueCounter();
    }
    //RETURN ALL EVENTS LOADED ON THIS COMPONENT SCRIPT
    //if you are using events make this code in order that the events can be updated on the center event handler
    public List<EventComponent> MyEvents()
    {
        List<EventComponent> eventsToReturn = new List<EventComponent>();
        eventsToReturn.Add(eventToEnable);
        eventsToReturn.Add(eventToDisable);
        eventsToReturn.Add(onValueMatchedEvent);
        eventsToReturn.Add(onValueAddedEvent);
        // onValueAddedEvent is listed twice, so consumers see it two times.
        eventsToReturn.Add(onValueAddedEvent);
        eventsToReturn.Add(onValueSubstractedEvent);
        eventsToReturn.Add(resetEvent);
        for (int i = 0; i < eventsToAdd.Count; i++)
        {
            eventsToReturn.Add(eventsToAdd[i]);
        }
        for (int i = 0; i < eventsToReduce.Count; i++)
        {
            eventsToReturn.Add(eventsToReduce[i]);
        }
        return eventsToReturn;
    }

    //OBLIGATORY CODE FOR COMPONENT
    //REMOVE UNEEDED METHOS FROM THIS INTERFACE AS NEEDED
    //Actions that need to be performed when the object is instanciated or updated
    public void SetInitialValuesForObject() { }
    //Actions that need to be performed when the object is instanciated or updated
    public void LoadObjectBackToInitialValues()
    {
      
    }

    public GameObject sliderObject;
    //OBLIGATORY CODE FOR COMPONENT
}
