/*
 * Shows one step of an NPC conversation on screen and moves the player through its dialogue graph.
 * A step is one node of the graph parsed from DialogGraphConfig.graphData. Its text goes to
 * mainText, and its connected Choice nodes become option buttons, or a single "Next !" button when
 * no enabled choice is left. Picking a button raises the node's and the choice's events on the
 * LandCode. It then either asks HomeBuilder to open a fresh HUD at the next Question node's index
 * and destroys this one, or ends the talk. ShowInitialHud freezes the player and frees the cursor,
 * and ForceExitConversation undoes both.
 */
using System;
using System.Collections.Generic;
using MeadowGames.UINodeConnect4;
using UnityEngine;
using UnityEngine.UI;

public class NpcConversationHud : MonoBehaviour
{
    public TMPro.TMP_Text descriptionText;
    public Image avatarImage;
    public TMPro.TMP_Text nameText;

    [Space(10)]
    public List<GameObject> optionsObjects = new List<GameObject>();

    public TMPro.TMP_Text mainText;

    /// <summary>
    /// Parsed nodes of the current conversation; every connectedNodesIndex value read in this class
    /// is a position in this list.
    /// </summary>
    List<GraphClassConfig> allGcGraphClassConfigs = new List<GraphClassConfig>();

    NpcDialogueSystemComponentCode _npcDialogueSystemComponentCode;
    DialogGraphConfig _dialogGraphConfig;
    NpcMeshComponentCode _npcMeshComponentCode;
    LandCode _landCode;
    /// <summary>
    /// Kept only so ShowNextNpcHud can hand the same avatar to the next HUD instance.
    /// </summary>
    Sprite loadedprite;
    int counter;
    /// <summary>
    /// Entry point for a new conversation: parses the graph, fills name and description, shows the
    /// first node, then locks the player in place and frees the cursor for clicking.
    /// </summary>
    public void ShowInitialHud(NpcDialogueSystemComponentCode npcDialogueSystemComponentCode, DialogGraphConfig dialogGraphConfig, NpcMeshComponentCode npcMeshComponentCode, LandCode landCode, Sprite picNpc)
    {
        loadedprite = picNpc;
        avatarImage.sprite = picNpc;
        allGcGraphClassConfigs = GraphManager.ConvertGraphDataToGraphConfigsList(dialogGraphConfig.graphData);

        this._npcDialogueSystemComponentCode = npcDialogueSystemComponentCode;
        this._dialogGraphConfig = dialogGraphConfig;
        this._npcMeshComponentCode = npcMeshComponentCode;
        this._landCode = landCode;

        descriptionText.text = dialogGraphConfig.description;
        nameText.text = npcDialogueSystemComponentCode.npcName;

        GraphClassConfig beginGc = allGcGraphClassConfigs.Find(x => x.nodeTypeGraph == NodeTypeGraph.Begin);
        // The talk starts at the node in the Begin node's first connection; any further
        // connections of Begin are not followed.
        GraphClassConfig fistNode = allGcGraphClassConfigs[beginGc.connectedNodesIndex[0]];

        ConvertorDialugeToTextAndOptions(fistNode);

        InGamePermissionManager.Instance.SetPlayerFreez(true);
        InGamePermissionManager.Instance.SetPlayerCanMove(false);
        InGamePermissionManager.Instance.SetSimplePlayerFeatures(false);
        CursorManager.VisibleCursor();
        CursorManager.UnLockCursor();
    }
    /// <summary>
    /// Used for every step after the first. It rebuilds the same context from its arguments but
    /// does not touch player permissions or the cursor, so the state set by ShowInitialHud stays as
    /// it was.
    /// </summary>
    public void ShowContinueNpcTalkOnHud(NpcDialogueSystemComponentCode npcDialogueSystemComponentCode, DialogGraphConfig dialogGraphConfig, NpcMeshComponentCode npcMeshComponentCode, LandCode landCode, int indexGraphToStart, Sprite _loadedSprite)
    {
        loadedprite = _loadedSprite;
        avatarImage.sprite = _loadedSprite;
        allGcGraphClassConfigs = GraphManager.ConvertGraphDataToGraphConfigsList(dialogGraphConfig.graphData);

        this._npcDialogueSystemComponentCode = npcDialogueSystemComponentCode;
        this._dialogGraphConfig = dialogGraphConfig;
        this._npcMeshComponentCode = npcMeshComponentCode;
        this._landCode = landCode;

        descriptionText.text = dialogGraphConfig.description;
        nameText.text = npcDialogueSystemComponentCode.npcName;

        GraphClassConfig fisttNode = allGcGraphClassConfigs[indexGraphToStart];
        if (fisttNode == null)
        {
            ForceExitConversation();
        }

        ConvertorDialugeToTextAndOptions(fisttNode);


    }
    /// <summary>
    /// Turns a graph node into the two view models SetDialougTextAndOptions needs. The node's first
    /// event is kept as event1 and its second as event2, and events past the second are ignored.
    /// Only Choice nodes among its connections become options, in connection order.
    /// </summary>
    private void ConvertorDialugeToTextAndOptions(GraphClassConfig dialougeGraph)
    {
        //---------DialougeText
        DialougeGraphTextNpcHud dialougeGraphData = new DialougeGraphTextNpcHud();
        dialougeGraphData.mainText = dialougeGraph.descibtionText;
        dialougeGraphData.nodeTypeGraph = dialougeGraph.nodeTypeGraph;
        if (dialougeGraph.eventsData.Count >= 1)
        {
            dialougeGraphData.event1 = dialougeGraph.eventsData[0];
        }
        if (dialougeGraph.eventsData.Count >= 2)
        {
            dialougeGraphData.event2 = dialougeGraph.eventsData[1];
        }
        dialougeGraphData.graphClassConfig = dialougeGraph;

        //---------OptionsText
        List<GraphClassConfig> optionenGraphClassConfig = new List<GraphClassConfig>();
        for (int i = 0; i < dialougeGraph.connectedNodesIndex.Count; i++)
        {
            GraphClassConfig singleGcConnected = allGcGraphClassConfigs[dialougeGraph.connectedNodesIndex[i]];
            // Other node types linked to this node, such as Question nodes, are not options;
            // FetchNextDialougRelatedToDialoug follows them when the "Next !" path is taken.
            if (singleGcConnected.nodeTypeGraph == NodeTypeGraph.Choice)
            {
                optionenGraphClassConfig.Add(singleGcConnected);
            }
        }

        List<OptionNpcHud> allOptionData = new List<OptionNpcHud>();
        for (int i = 0; i < optionenGraphClassConfig.Count; i++)
        {
            OptionNpcHud oh = new OptionNpcHud();
            oh.text = optionenGraphClassConfig[i].descibtionText;
            if (optionenGraphClassConfig[i].eventsData.Count >= 1)
            {
                // A choice carries at most one event of its own; only eventsData[0] is used.
                oh.onSelectedEvent = optionenGraphClassConfig[i].eventsData[0];
            }
            oh.graphClassConfig = optionenGraphClassConfig[i];
            allOptionData.Add(oh);
        }
        SetDialougTextAndOptions(dialougeGraphData, allOptionData);

    }


    /// <summary>
    /// Shows the node text and raises event1 as soon as the node is displayed. It then fills the
    /// option buttons in order, hooking each one to OnOptionSelected with its own option.
    /// </summary>
    public void SetDialougTextAndOptions(DialougeGraphTextNpcHud dialougeGraphData, List<OptionNpcHud> optionNpcData)
    {
        mainText.text = dialougeGraphData.mainText;

        _landCode.AddNewEventToList(dialougeGraphData.event1);

        // Choices whose isOn flag is false in the parsed graph are hidden. That flag is set by
        // NpcDialogueSystemComponentCode.OnEventCheckOptionEnabling and written back into
        // graphData before this HUD parses it.
        optionNpcData.RemoveAll(x => x.graphClassConfig.isOn == false);
        if (optionNpcData.Count > 0)
        {
            for (int i = 0; i < optionNpcData.Count; i++)
            {
                // Options beyond the number of optionsObjects get no button and cannot be picked.
                if (i < optionsObjects.Count)
                {
                    optionsObjects[i].SetActive(true);
                    optionsObjects[i].transform.GetChild(0).GetComponent<TMPro.TMP_Text>().text = optionNpcData[i].text;

                    // Copying into a local gives each listener its own option; the lambda would
                    // otherwise capture the shared loop variable.
                    OptionNpcHud localClick = optionNpcData[i];
                    optionsObjects[i].GetComponent<Button>().onClick.AddListener(() =>
                    {
                        OnOptionSelected(localClick, dialougeGraphData);
                    });
                }
            }

        }
        else //means we need a button for going on but no option
        {
            // Example: a node whose two choices are both disabled ends up here. Clicking "Next !"
            // passes null, so the node's own connections are searched for a Question node, and if
            // there is none the conversation closes.
            optionsObjects[0].SetActive(true);
            optionsObjects[0].transform.GetChild(0).GetComponent<TMPro.TMP_Text>().text = "Next !";

            OptionNpcHud localClick = null;
            optionsObjects[0].GetComponent<Button>().onClick.AddListener(() =>
            {
                OnOptionSelected(localClick, dialougeGraphData);
            });


        }

    }

    /// <summary>
    /// event2 of the displayed node is raised for any button, "Next !" included, and before the
    /// chosen choice's event. A null choice means "Next !" was pressed.
    /// </summary>
    public void OnOptionSelected(OptionNpcHud selectedChoice, DialougeGraphTextNpcHud dialougeGraphData)
    {
        _landCode.AddNewEventToList(dialougeGraphData.event2);


        if (selectedChoice != null)
        {
            _landCode.AddNewEventToList(selectedChoice.onSelectedEvent);
        }

        if (selectedChoice == null)
        {
            FetchNextDialougRelatedToDialoug(dialougeGraphData);
        }
        else
        {
            FetchNextDialougRelatedToChoice(selectedChoice);
        }


    }


    /// <summary>
    /// The next step is the first Question node linked from the chosen choice, looked up by its
    /// position in allGcGraphClassConfigs. If the choice links to no Question node, the
    /// conversation ends.
    /// </summary>
    void FetchNextDialougRelatedToChoice(OptionNpcHud selectedChoice)
    {
        List<GraphClassConfig> optionengc = new List<GraphClassConfig>();
        for (int i = 0; i < selectedChoice.graphClassConfig.connectedNodesIndex.Count; i++)
        {
            GraphClassConfig singleGcConnected = allGcGraphClassConfigs[selectedChoice.graphClassConfig.connectedNodesIndex[i]];
            if (singleGcConnected.nodeTypeGraph == NodeTypeGraph.Question)
            {
                optionengc.Add(singleGcConnected);
            }
        }
        if (optionengc.Count > 0)
        {
            var indexNext = allGcGraphClassConfigs.IndexOf(optionengc[0]);
            ShowNextNpcHud(indexNext);
        }
        else
        {
            ForceExitConversation();
        }

    }
    /// <summary>
    /// Same search as for a choice, but starting from the displayed node itself; used when no
    /// enabled choice was shown.
    /// </summary>
    void FetchNextDialougRelatedToDialoug(DialougeGraphTextNpcHud selectedDialouge)
    {
        List<GraphClassConfig> optionengc = new List<GraphClassConfig>();
        for (int i = 0; i < selectedDialouge.graphClassConfig.connectedNodesIndex.Count; i++)
        {
            GraphClassConfig singleGcConnected = allGcGraphClassConfigs[selectedDialouge.graphClassConfig.connectedNodesIndex[i]];
            if (singleGcConnected.nodeTypeGraph == NodeTypeGraph.Question)
            {
                optionengc.Add(singleGcConnected);
            }
        }
        if (optionengc.Count > 0)
        {
            var indexNext = allGcGraphClassConfigs.IndexOf(optionengc[0]);
            ShowNextNpcHud(indexNext);
        }
        else
        {
            ForceExitConversation();
        }

    }

    /// <summary>
    /// Each step is a new HUD instance: HomeBuilder opens one at the given node index with the
    /// stored context, and this one destroys itself afterwards.
    /// </summary>
    public void ShowNextNpcHud(int indexGraphToStart)
    {
        HomeBuilder.Instance.OpenContinueDialogHudForNpc(
     _npcDialogueSystemComponentCode,
     _dialogGraphConfig,
     _npcMeshComponentCode,
     _landCode, indexGraphToStart, loadedprite);

        Destroy(gameObject);
    }

    /// <summary>
    /// The event argument is not read; any call ends the conversation.
    /// </summary>
    public void EndConversation(EventComponent eventComponent)
    {
        ForceExitConversation();
    }


    /// <summary>
    /// Restores movement, player features and the locked hidden cursor, stamps the close time on
    /// HomeBuilder, and removes this HUD.
    /// </summary>
    public void ForceExitConversation()
    {
        HomeBuilder.Instance.lastTimeDialogHudClosed = Time.time;

        InGamePermissionManager.Instance.SetPlayerFreez(false);
        InGamePermissionManager.Instance.SetPlayerCanMove(true);
        InGamePermissionManager.Instance.SetSimplePlayerFeatures(true);
        CursorManager.InvisibleCursor();
        CursorManager.LockCursor();

        Destroy(gameObject);
    }
    private void OnDestroy()
    {

        StopAllCoroutines();
    }
}
/// <summary>
/// View model for the displayed node: event1 fires on display, event2 on any button press, and
/// graphClassConfig is the node whose links lead onward.
/// </summary>
[Serializable]
public class DialougeGraphTextNpcHud
{
    public string mainText;
    public NodeTypeGraph nodeTypeGraph;
    public EventComponent event1;
    public EventComponent event2;
    public GraphClassConfig graphClassConfig;
}
/// <summary>
/// View model for one option button; graphClassConfig is the Choice node whose links lead to the
/// next Question node.
/// </summary>
[Serializable]
public class OptionNpcHud
{
    public string text;
    public EventComponent onSelectedEvent;
    public GraphClassConfig graphClassConfig;
}
