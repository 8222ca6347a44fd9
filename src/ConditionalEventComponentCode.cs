/*
 * A component that raises singleEvent on its land once every valid event in eventsList has
 * arrived. Arriving matches are recorded in events, one list entry per call, and autoReset clears
 * that record after firing. On Start, it removes itself if the land already holds its limit of
 * this component type. Its settings are saved to a string with '{' between sections and '[' after
 * each list entry, and loaded back from the split sections.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConditionalEventComponentCode : MonoBehaviour, IComponentCode
{
    /// <summary>
    /// The conditions to meet; events holds the entries of this list that have already been
    /// matched.
    /// </summary>
    public List<EventComponent> eventsList= new List<EventComponent>();
    public List<EventComponent> events = new List<EventComponent>();
    /// <summary>
    /// The event raised when all conditions are met; an incoming event that matches it is ignored.
    /// </summary>
    public EventComponent singleEvent;
    public bool autoReset;
    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }

    public LandCode landCode { get; set; }


    /// <summary>
    /// The land is looked up only if none was assigned. Over the limit, the component leaves the
    /// model's attached list and is destroyed at once, so it never handles events.
    /// </summary>
    public void Start()
    {
        if (landCode == null)
        {

            landCode = LandCode.GetLandForComponents(gameObject);
        }
        
   
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {

            BuilderCreatedModel bcm = GetComponent<BuilderCreatedModel>();
            if (bcm.attachedComponents.Contains(this))
            {
                bcm.attachedComponents.Remove(this);

            }
            DestroyImmediate(this);
            return;
        }     
    }

        /// <summary>
        /// The source's list entries are appended to this list, and events is not copied, so the
        /// copy starts with no conditions met.
        /// </summary>
        public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        ConditionalEventComponentCode conditionalEvent = (ConditionalEventComponentCode)icomComponentCode;
        singleEvent = HomeBuilder.DuplicateEventFromSource(conditionalEvent.singleEvent);
        for (int i = 0; i < conditionalEvent.eventsList.Count; i++)
        {
            eventsList.Add(HomeBuilder.DuplicateEventFromSource(conditionalEvent.eventsList[i]));
        }
        autoReset = conditionalEvent.autoReset;
    }



    /// <summary>
    /// Records at most one list entry per call: the first matching entry not yet recorded. With
    /// eventsList [A, B, A], a first A records entry one, a second A records entry three, and B
    /// records entry two.
    /// </summary>
    public void HandleEvent(EventComponent eventToRise)
    {
        if (landCode == null)
        {


            landCode = LandCode.GetLandForComponents(gameObject);
        }

        if (HomeBuilder.EventIsMatch(eventToRise, singleEvent))
        {
            return;
        }
  
            foreach (EventComponent e in eventsList)
            {
                if (!HomeBuilder.EventIsMatch(eventToRise, e))
                {
                    continue;
                }

                if (events.Contains(e))
                {
                    continue;
                }
                events.Add(e);
                break;
          
            }
        
        // Rows left empty ask for nothing (saving drops them), and an empty list is never met.
        int listed = eventsList.FindAll(HomeBuilder.EventIsValied).Count;
        // After firing, if autoReset is off, events stays full. Every later incoming event that
        // does not match singleEvent then passes this check and raises singleEvent again.
        if (!(listed > 0 && events.Count >= listed && HomeBuilder.EventIsValied(singleEvent)))
        {
            return;
        }
            landCode.AddNewEventToList(singleEvent);
            if (autoReset)
            {
                events.Clear();
            }
     
    }

    public void OnPlayerEnterTheLand()
    {
  
    }


    public void OnDestroy()
    {
       
    }

    /// <summary>
    /// singleEvent comes first, followed by the list in order; if it was never set, the first
    /// element is null.
    /// </summary>
    public List<EventComponent> MyEvents()
    {
        List<EventComponent> myEvents = new List<EventComponent>();
        myEvents.Add(singleEvent);
        for (int i = 0; i < eventsList.Count; i++)
        {
            myEvents.Add(eventsList[i]);
        }

        return myEvents;
    }

    /// <summary>
    /// With two list events the tail reads "{S{E1[E2[{True{": bool converts to "True" or "False",
    /// which bool.Parse accepts on load.
    /// </summary>
    public string ReturnValuesStringToSaveData()
    {
        string returningstring = "";
        returningstring += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, gameObject);
        returningstring += "{";

        returningstring += HomeBuilder.EventToString(singleEvent);
        returningstring += "{";

        for(int i=0; i < eventsList.Count; i++)
        {
            returningstring += HomeBuilder.EventToString(eventsList[i]);
            returningstring += "[";
        }

        returningstring += "{";
        returningstring += autoReset;
        returningstring += "{";

        return returningstring;
    }

    /// <summary>
    /// Reads data[1], data[2] and data[3] as the singleEvent, list and autoReset sections. Loaded
    /// entries are appended, and a failure partway through keeps what was already set and only logs
    /// the exception.
    /// </summary>
    public void LoadValuesFromStringData(string[] data)
    {
        try
        {
            singleEvent = HomeBuilder.StringToEvent(data[1]);
            string[] eventStrings = data[2].Split('[');
            for (int i = 0; i < eventStrings.Length; i++)
            {
                // The trailing '[' leaves an empty last piece: "E1[E2[" splits into "E1", "E2" and
                // "", and the empty piece is skipped here.
                if (eventStrings[i] == "" || eventStrings[i] == " ")
                {

                    continue;
                }

                eventsList.Add(HomeBuilder.StringToEvent(eventStrings[i]));
            }

            autoReset = bool.Parse(data[3]);



        }
        catch (System.Exception ex)
        {

            Debug.Log(ex);
        }
    }

    public void SetInitialValuesForObject()
    {

    }

    public void LoadObjectBackToInitialValues()
    {

    }
}
