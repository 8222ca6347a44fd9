/*
 * Edits an NpcDialogueSystemComponentCode from a properties panel, with one row per conversation
 * cloned from a hidden template row. OnComponentConfigPartOpen copies the component's values into
 * the fields and rebuilds the rows. OnComponentValueChange writes the fields back, recreating the
 * whole conversation list in row order. The configOpenChecked flag blocks write-backs while fields
 * are being filled in code. Adding and deleting conversations keep rows and the component's list
 * in step. OpenGraph loads a graph editor prefab for one row's conversation.
 */
using System;
using System.Collections.Generic;
using MeadowGames.UINodeConnect4;
using TMPro;
using UnityEngine;


public class NpcDialogueSystemComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    #region IComponentCodeUI
    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }

    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; }
    [field: SerializeField] public GameObject configPartObject { get; set; }
    [field: SerializeField] public ComponentArrow arrowController { get; set; }
    #endregion

    public TogglePartComponent enableToggle;
    public TMP_InputField eventToEnable;
    public TMP_InputField eventToDisable;

    public TMP_InputField npcNameFiled;

    public SampleConversationPartComponent sampleConversationPartComponent;

    public List<SampleConversationPartComponent> _allConversationPartComponent = new List<SampleConversationPartComponent>();

    /// <summary>
    /// False while fields and rows are being rebuilt by OnComponentConfigPartOpen or
    /// DeleteConversation; OnComponentValueChange does nothing until it is true again.
    /// </summary>
    bool configOpenChecked;

    public void OnComponentValueChange()
    {
        if (!configOpenChecked)
        {
            return;
        }
        for (int i = 0; i < _allConversationPartComponent.Count; i++)
        {
            _allConversationPartComponent[i].SetTrashRedColor(Color.white);
        }

        NpcDialogueSystemComponentCode toChangeCode = relatedCodeComponent as NpcDialogueSystemComponentCode;
        try
        {
            toChangeCode.isOn = enableToggle.isOn;
            toChangeCode.eventToEnable = HomeBuilder.InputFieldToEvent(eventToEnable);
            toChangeCode.eventToDisable = HomeBuilder.InputFieldToEvent(eventToDisable);
            toChangeCode.npcName = npcNameFiled.text;
            // The list is rebuilt with new DialogGraphConfig objects, so cached allGc data is
            // dropped. Each row is re-linked to its new object so later deletes and graph edits
            // reach the live entry.
            toChangeCode.dialogGraphConfigs.Clear();
            for (int i = 0; i < _allConversationPartComponent.Count; i++)
            {
                DialogGraphConfig toAddDialogGraph = new DialogGraphConfig();
                toAddDialogGraph.description = _allConversationPartComponent[i].describtionFiled.text;
                toAddDialogGraph.eventToActivate = HomeBuilder.InputFieldToEvent(_allConversationPartComponent[i].eventToActivateField);
                toAddDialogGraph.graphData = _allConversationPartComponent[i].graphData;
                _allConversationPartComponent[i].relatedDialogGraphConfig = toAddDialogGraph;
                toChangeCode.dialogGraphConfigs.Add(toAddDialogGraph);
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
        NpcDialogueSystemComponentCode toLoadCode = relatedCodeComponent as NpcDialogueSystemComponentCode;
        if (toLoadCode.isOn)
        {
            enableToggle.SetOn();
        }
        else
        {
            enableToggle.SetOff();
        }

        npcNameFiled.text = toLoadCode.npcName;
        // An invalid event leaves the input field's existing text unchanged rather than clearing
        // it.
        if (HomeBuilder.EventIsValied(toLoadCode.eventToEnable))
        {
            eventToEnable.text = toLoadCode.eventToEnable.id;
        }
        if (HomeBuilder.EventIsValied(toLoadCode.eventToDisable))
        {
            eventToDisable.text = toLoadCode.eventToDisable.id;
        }
        npcNameFiled.text = toLoadCode.npcName;


        // All old rows are destroyed and one clone of the template row is made per conversation,
        // under the template's parent.
        for (int i = 0; i < _allConversationPartComponent.Count; i++)
        {
            Destroy(_allConversationPartComponent[i].gameObject);
        }
        _allConversationPartComponent.Clear();


        for (int i = 0; i < toLoadCode.dialogGraphConfigs.Count; i++)
        {
            SampleConversationPartComponent spc = Instantiate(sampleConversationPartComponent.gameObject, sampleConversationPartComponent.transform.parent).GetComponent<SampleConversationPartComponent>();

            spc.describtionFiled.text = toLoadCode.dialogGraphConfigs[i].description;

            if (HomeBuilder.EventIsValied(toLoadCode.dialogGraphConfigs[i].eventToActivate))
            {
                spc.eventToActivateField.text = toLoadCode.dialogGraphConfigs[i].eventToActivate.id;
            }
            if (HomeBuilder.EventIsValied(toLoadCode.dialogGraphConfigs[i].eventToActivate))
            {
                spc.eventToActivateField.text = toLoadCode.dialogGraphConfigs[i].eventToActivate.id;
            }
            spc.gameObject.SetActive(true);

            spc.graphData = toLoadCode.dialogGraphConfigs[i].graphData;
            // The row holds the component's own config object, so DeleteConversation can remove it
            // by reference.
            spc.relatedDialogGraphConfig = toLoadCode.dialogGraphConfigs[i];

            _allConversationPartComponent.Add(spc);
        }

        configOpenChecked = true;

    }

    #region ForDialogues
    /// <summary>
    /// A row and a new empty DialogGraphConfig are added together and linked, which keeps rows and
    /// the component's list the same length.
    /// </summary>
    public void AddNewConversation()
    {
        SampleConversationPartComponent newConversation = Instantiate(sampleConversationPartComponent.gameObject, sampleConversationPartComponent.transform.parent).GetComponent<SampleConversationPartComponent>();
        newConversation.gameObject.SetActive(true);
        _allConversationPartComponent.Add(newConversation);

        NpcDialogueSystemComponentCode toAddCode = relatedCodeComponent as NpcDialogueSystemComponentCode;
        DialogGraphConfig toAddGraph = new DialogGraphConfig();
        toAddCode.dialogGraphConfigs.Add(toAddGraph);
        newConversation.relatedDialogGraphConfig = toAddGraph;

        PropertiesCode.Instance.ResetLayouts();
    }



    /// <summary>
    /// Removes the row's config from the component by reference, then rebuilds every row from what
    /// is left, with write-backs blocked during the rebuild.
    /// </summary>
    public void DeleteConversation(SampleConversationPartComponent scc)
    {
        configOpenChecked = false;


        NpcDialogueSystemComponentCode toDeleteCode = relatedCodeComponent as NpcDialogueSystemComponentCode;


        toDeleteCode.dialogGraphConfigs.Remove(scc.relatedDialogGraphConfig);

        for (int i = 0; i < _allConversationPartComponent.Count; i++)
        {
            Destroy(_allConversationPartComponent[i].gameObject);
        }
        _allConversationPartComponent.Clear();

        print(toDeleteCode.dialogGraphConfigs.Count);
        for (int i = 0; i < toDeleteCode.dialogGraphConfigs.Count; i++)
        {
            SampleConversationPartComponent newConversation = Instantiate(sampleConversationPartComponent.gameObject, sampleConversationPartComponent.transform.parent).GetComponent<SampleConversationPartComponent>();
            newConversation.describtionFiled.text = toDeleteCode.dialogGraphConfigs[i].description;
            print(newConversation.describtionFiled.text);

            if (HomeBuilder.EventIsValied(toDeleteCode.dialogGraphConfigs[i].eventToActivate))
            {
                newConversation.eventToActivateField.text = toDeleteCode.dialogGraphConfigs[i].eventToActivate.id;
            }
            if (HomeBuilder.EventIsValied(toDeleteCode.dialogGraphConfigs[i].eventToActivate))
            {
                newConversation.eventToActivateField.text = toDeleteCode.dialogGraphConfigs[i].eventToActivate.id;
            }
            newConversation.gameObject.SetActive(true);

            newConversation.graphData = toDeleteCode.dialogGraphConfigs[i].graphData;
            newConversation.relatedDialogGraphConfig = toDeleteCode.dialogGraphConfigs[i];

            _allConversationPartComponent.Add(newConversation);

        }

        configOpenChecked = true;

        PropertiesCode.Instance.ResetLayouts();
    }

    /// <summary>
    /// Keeps one graph window per row: an existing one is destroyed before the prefab is loaded
    /// from Resources and filled with the row's graph data and description.
    /// </summary>
    public void OpenGraph(SampleConversationPartComponent scc)
    {
        if (scc.currentGraphOpened != null)
        {
            Destroy(scc.currentGraphOpened);
        }

        GameObject openedGraghUI = Instantiate(Resources.Load("HomeBuilder/Graph") as GameObject);

        GraphManager gm = openedGraghUI.GetComponent<GraphManager>();
        gm.InitialGraph(scc.relatedDialogGraphConfig.graphData);
        gm.masterHolder = scc;
        gm.descriptionText.text = scc.relatedDialogGraphConfig.description;


        scc.currentGraphOpened = openedGraghUI;

        Builder.Instance.SetUiForGraphMenuOpen(true);
        HomeBuilder.Instance.editingGraph = true;
    }

    #endregion

    #region IComponentCodeUI

    /// <summary>
    /// Opening resets each row's delete counter and trash colour before reloading all values from
    /// the component.
    /// </summary>
    public void ToggleOpeningConfigPart()
    {
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);
        if (IsOpen)
        {
            for (int i = 0; i < _allConversationPartComponent.Count; i++)
            {
                _allConversationPartComponent[i].SetTrashRedColor(Color.white);
                _allConversationPartComponent[i].deleteCounter = 0;
            }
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
    /// Shows the custom name when one is set. Otherwise it shows the component type's name, "#" and
    /// orderName, so an orderName of "2" gives "&lt;type name&gt;#2".
    /// </summary>
    void UpdateFieldName()
    {
        if (!string.IsNullOrEmpty(relatedCodeComponent.customName))
        {
            nameFiled.text = relatedCodeComponent.customName;
        }
        else
        {
            nameFiled.text = relatedCodeComponent.ComponentType.ToString() + "#" + relatedCodeComponent.orderName;
        }
    }

    public void OnOpenDo()
    {
    }
    #endregion
}
