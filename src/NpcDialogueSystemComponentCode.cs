/*
 * Holds an NPC's dialogue setup on a built object: a name, an on/off state switched by two events,
 * and a list of conversations, each a serialized graph plus the event that opens it. HandleEvent
 * updates the on/off state and the enabled flags of Choice nodes in every graph. If the NPC is on,
 * a coroutine opens a conversation HUD through HomeBuilder for each conversation whose activation
 * event matches. The same data is copied on duplication and written to or read from a single save
 * string. MyEvents gathers every event this NPC uses, including ones typed into an open graph
 * editor.
 */
using System.Collections;
using System.Collections.Generic;
using MeadowGames.UINodeConnect4;
using UnityEngine;

public class NpcDialogueSystemComponentCode : MonoBehaviour, IComponentCode
{

    #region IComponetCode
    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    public LandCode landCode { get; set; }

    #endregion
    public bool isOn = true;
    public EventComponent eventToEnable;
    public EventComponent eventToDisable;
    public string npcName;
    public List<DialogGraphConfig> dialogGraphConfigs = new List<DialogGraphConfig>();

    Animator animator;


    /// <summary>
    /// Resolves its land if none was set. If the land already holds the maximum number of
    /// components of this type, it detaches itself from BuilderCreatedModel and removes itself in
    /// the same frame.
    /// </summary>
    public void Start()
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(gameObject);
        }
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(this.ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel bcm = GetComponent<BuilderCreatedModel>();
            if (bcm.attachedComponents.Contains(this))
            {
                bcm.attachedComponents.Remove(this);
            }

            DestroyImmediate(this);
        }
    }

    /// <summary>
    /// Copies another instance's settings, giving each event its own copy through
    /// HomeBuilder.DuplicateEventFromSource. Conversations are appended to the current list rather
    /// than replacing it. allGc is not copied; it is rebuilt from graphData the next time
    /// OnEventCheckOptionEnabling runs.
    /// </summary>
    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        NpcDialogueSystemComponentCode duplication = icomComponentCode as NpcDialogueSystemComponentCode;
        isOn = duplication.isOn;
        eventToEnable = HomeBuilder.DuplicateEventFromSource(duplication.eventToEnable);
        eventToDisable = HomeBuilder.DuplicateEventFromSource(duplication.eventToDisable);
        npcName = duplication.npcName;

        for (int i = 0; i < duplication.dialogGraphConfigs.Count; i++)
        {
            DialogGraphConfig dialogG = new DialogGraphConfig();
            dialogG.description = duplication.dialogGraphConfigs[i].description;
            dialogG.graphData = duplication.dialogGraphConfigs[i].graphData;
            dialogG.eventToActivate = HomeBuilder.DuplicateEventFromSource(duplication.dialogGraphConfigs[i].eventToActivate);

            dialogGraphConfigs.Add(dialogG);
        }
    }

    /// <summary>
    /// Events are ignored while the object is inactive in the hierarchy. When one event matches
    /// both eventToEnable and eventToDisable, the NPC ends up off because the disable check runs
    /// second.
    /// </summary>
    public void HandleEvent(EventComponent eventToRise)
    {
        if (gameObject.activeInHierarchy == false)
        {
            return;
        }

        if (HomeBuilder.EventIsMatch(eventToRise, eventToEnable))
        {
            isOn = true;
        }
        if (HomeBuilder.EventIsMatch(eventToRise, eventToDisable))
        {
            isOn = false;
        }

        // Choice flags are updated before the isOn check, so choices still switch while the NPC
        // itself is off.
        OnEventCheckOptionEnabling(eventToRise);


        if (isOn == false)
        {
            return;
        }
        StartCoroutine(OpenDialougeIE(eventToRise));

        return;

    }

    /// <summary>
    /// Waits one frame at a time while a builder HUD is open. After 100 frames it gives up and
    /// opens nothing for this event.
    /// </summary>
    IEnumerator OpenDialougeIE(EventComponent eventToRise)
    {
        int couner = 0;
        while (ReferenceManager.Instance.currentActiveBuilderHud != null)
        {
            yield return null;
            couner++;
            if (couner >= 100)
            {
                yield break;
            }
        }

        Sprite picNpc = null;
        if (GetComponent<NpcMeshComponentCode>())
        {
            picNpc = GetComponent<NpcMeshComponentCode>().npcPic;
        }
        // Every conversation whose eventToActivate matches opens its own HUD, so two matching
        // conversations open two HUDs. picNpc stays null when there is no NpcMeshComponentCode.
        for (int i = 0; i < dialogGraphConfigs.Count; i++)
        {
            if (HomeBuilder.EventIsMatch(eventToRise, dialogGraphConfigs[i].eventToActivate))
            {
                HomeBuilder.Instance.OpenInitialDialogHUDForNpc(this, dialogGraphConfigs[i], GetComponent<NpcMeshComponentCode>(), landCode, picNpc);
            }

        }
    }

    public void OnPlayerEnterTheLand()
    {

    }

    public void OnDestroy()
    {

    }

    /// <summary>
    /// The list may hold duplicates and unset events: eventToEnable, eventToDisable and each
    /// eventToActivate are added without a validity check. Graph events are added only when valid.
    /// </summary>
    public List<EventComponent> MyEvents()
    {
        List<EventComponent> eventList = new List<EventComponent>();
        eventList.Add(eventToEnable);
        eventList.Add(eventToDisable);
        for (int i = 0; i < dialogGraphConfigs.Count; i++)
        {
            eventList.Add(dialogGraphConfigs[i].eventToActivate);
        }

        eventList.AddRange(ExtractEventsFromGraphData());



        // If a GraphManager exists in the scene, the non-empty text currently in its nodes' event,
        // enable and disable fields is added too, each wrapped in a new EventComponent with only
        // its id set.
        GraphManager gm = FindObjectOfType<GraphManager>();
        if (gm != null)
        {
            for (int i = 0; i < gm.localNodes.Count; i++)
            {
                for (int j = 0; j < gm.localNodes[i].eventFiles.Count; j++)
                {
                    if (!string.IsNullOrEmpty(gm.localNodes[i].eventFiles[j].text))
                    {
                        EventComponent extractedE4 = new EventComponent();
                        extractedE4.id = gm.localNodes[i].eventFiles[j].text;
                        eventList.Add(extractedE4);
                    }
                }
                if (gm.localNodes[i].enableEventFiled != null)
                {
                    if (string.IsNullOrEmpty(gm.localNodes[i].enableEventFiled.text) == false)
                    {
                        EventComponent extractedE5 = new EventComponent();
                        extractedE5.id = gm.localNodes[i].enableEventFiled.text;
                        eventList.Add(extractedE5);
                    }
                }
                if (gm.localNodes[i].disableEventFiled != null)
                {
                    if (string.IsNullOrEmpty(gm.localNodes[i].disableEventFiled.text) == false)
                    {
                        EventComponent extractedE6 = new EventComponent();
                        extractedE6.id = gm.localNodes[i].disableEventFiled.text;
                        eventList.Add(extractedE6);
                    }
                }
            }
        }

        return eventList;
    }

    /// <summary>
    /// Layout: type info, isOn, name, enable event and disable event separated by '{'; then each
    /// conversation as description[event[graph[] and a closing '{'. The name, descriptions and
    /// graphs are written with HomeBuilder.TextToString, so these characters in them stay text.
    /// </summary>
    public string ReturnValuesStringToSaveData()
    {
        string data = "";
        data = data + HomeBuilder.ReturnStringTypeOfComponentInformationData(this, this.gameObject) + "{";
        data = data + isOn.ToString() + "{";
        data = data + HomeBuilder.TextToString(npcName) + "{";
        data = data + HomeBuilder.EventToString(eventToEnable) + "{";
        data = data + HomeBuilder.EventToString(eventToDisable) + "{";

        for (int i = 0; i < dialogGraphConfigs.Count; i++)
        {
            data = data + HomeBuilder.TextToString(dialogGraphConfigs[i].description) + "[";
            data = data + HomeBuilder.EventToString(dialogGraphConfigs[i].eventToActivate) + "[";
            data = data + HomeBuilder.TextToString(dialogGraphConfigs[i].graphData) + "[";

            // Each conversation is closed by "]". Two conversations give "d1[e1[g1[]d2[e2[g2[]",
            // and one "{" then ends the whole list.
            data += "]";
        }

        data += "{";
        return data;
    }

    /// <summary>
    /// Reads the fields split on "{". data[0] holds the type information and is not read here.
    /// Conversations are appended to the existing list.
    /// </summary>
    public void LoadValuesFromStringData(string[] data)
    {
        isOn = bool.Parse(data[1]);
        npcName = HomeBuilder.StringToText(data[2]);
        eventToEnable = HomeBuilder.StringToEvent(data[3]);
        eventToDisable = HomeBuilder.StringToEvent(data[4]);

        // For "d1[e1[g1[]d2[e2[g2[]" the split by "]" gives "d1[e1[g1[", "d2[e2[g2[" and a
        // trailing empty entry, which is skipped. Each remaining entry split by "[" gives
        // description, event and graph at indexes 0 to 2.
        string[] dialogConfigGroup_1 = data[5].Split(']');
        for (int i = 0; i < dialogConfigGroup_1.Length; i++)
        {
            if (dialogConfigGroup_1[i] == "" || dialogConfigGroup_1[i] == " ")
            {
                continue;
            }
            string[] dialogConfigGroup_2 = dialogConfigGroup_1[i].Split('[');
            DialogGraphConfig dConfig = new DialogGraphConfig();
            dConfig.description = HomeBuilder.StringToText(dialogConfigGroup_2[0]);
            dConfig.eventToActivate = HomeBuilder.StringToEvent(dialogConfigGroup_2[1]);
            dConfig.graphData = HomeBuilder.StringToText(dialogConfigGroup_2[2]);
            dialogGraphConfigs.Add(dConfig);
        }


    }



    #region AnimatorNpc
    /// <summary>
    /// The first call with no cached Animator fetches one with GetComponent and returns false
    /// whatever it finds. Later calls return true once the cached Animator is not null.
    /// </summary>
    public bool HasAnimatorNpc()
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
            return false;
        }
        return true;
    }
#endregion

    /// <summary>
    /// For each conversation it parses graphData into allGc once and caches it, then sets isOn on
    /// Choice nodes whose valid enable or disable event matches. It then rewrites graphData from
    /// allGc, which is what carries the flags into a HUD that parses the string again. Disable is
    /// checked after enable, so an event matching both leaves the choice off.
    /// </summary>
    public void OnEventCheckOptionEnabling(EventComponent riseEvent)
    {
        for (int i = 0; i < dialogGraphConfigs.Count; i++)
        {
            if (dialogGraphConfigs[i].allGc == null)
            {
                dialogGraphConfigs[i].allGc = GraphManager.ConvertGraphDataToGraphConfigsList(dialogGraphConfigs[i].graphData);
            }

            for (int j = 0; j < dialogGraphConfigs[i].allGc.Count; j++)
            {
                if (dialogGraphConfigs[i].allGc[j].nodeTypeGraph == NodeTypeGraph.Choice)
                {
                    if (HomeBuilder.EventIsValied(dialogGraphConfigs[i].allGc[j].eventToEnable)
                        && HomeBuilder.EventIsMatch(dialogGraphConfigs[i].allGc[j].eventToEnable, riseEvent))
                    {
                        dialogGraphConfigs[i].allGc[j].isOn = true;
                    }

                    if (HomeBuilder.EventIsValied(dialogGraphConfigs[i].allGc[j].eventToDisable)
                        && HomeBuilder.EventIsMatch(dialogGraphConfigs[i].allGc[j].eventToDisable, riseEvent))
                    {
                        dialogGraphConfigs[i].allGc[j].isOn = false;
                    }
                }
            }

            dialogGraphConfigs[i].graphData = GraphManager.ConvertGraphConfigsListToGraphData(dialogGraphConfigs[i].allGc);
        }


    }

    /// <summary>
    /// Parses each graph afresh instead of using allGc, and collects every valid event on every
    /// node, of any node type.
    /// </summary>
    public List<EventComponent> ExtractEventsFromGraphData()
    {
        List<EventComponent> allEvents = new List<EventComponent>();
        for (int dialougIndex = 0; dialougIndex < dialogGraphConfigs.Count; dialougIndex++)
        {
            List<GraphClassConfig> localGc = GraphManager.ConvertGraphDataToGraphConfigsList(dialogGraphConfigs[dialougIndex].graphData);

            for (int i = 0; i < localGc.Count; i++)
            {
                for (int j = 0; j < localGc[i].eventsData.Count; j++)
                {
                    if (HomeBuilder.EventIsValied(localGc[i].eventsData[j]))
                    {
                        allEvents.Add(localGc[i].eventsData[j]);
                    }
                }
                if (HomeBuilder.EventIsValied(localGc[i].eventToEnable))
                {
                    allEvents.Add(localGc[i].eventToEnable);
                }
                if (HomeBuilder.EventIsValied(localGc[i].eventToDisable))
                {
                    allEvents.Add(localGc[i].eventToDisable);
                }
            }
        }
        return allEvents;
    }

    public void SetInitialValuesForObject()
    {
    }

    public void LoadObjectBackToInitialValues()
    {
    }
}
/// <summary>
/// One conversation. allGc is a parsed cache of graphData and is not part of the save string.
/// </summary>
[System.Serializable]
public class DialogGraphConfig
{
    public EventComponent eventToActivate;
    public string description;
    public string graphData;
    public List<GraphClassConfig> allGc;
}
