using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MeadowGames.UINodeConnect4
{
    /// <summary>
    /// The NPC dialogue-graph editor opened from a conversation row: it builds one node object per
    /// entry of the row's graph string, lets nodes be added and linked port to port, and writes the
    /// graph back into the row when saved. The static converters are also used at run time to read
    /// a conversation's graph.
    /// </summary>
    public class GraphManager : MonoBehaviour
    {
        /// <summary>
        /// Separators of the graph string: every node ends with '|', every node field with '^' and
        /// every list item (linked node index, event) with '~', the same "each value followed by its
        /// separator" layout the template and component save strings use. None of them is used by
        /// the land and component save strings the graph is embedded in. Node texts are written as
        /// they are, so a text containing one of these characters breaks the graph.
        /// </summary>
        private const char NodeSeparator = '|';
        private const char FieldSeparator = '^';
        private const char ListSeparator = '~';

        public SampleConversationPartComponent masterHolder;
        public TMP_Text descriptionText;

        public List<GraphNode> localNodes = new List<GraphNode>();

        [Header("Node templates (inactive), cloned under their own parent")]
        public GraphNode beginNodeSample;
        public GraphNode questionNodeSample;
        public GraphNode choiceNodeSample;
        public GraphNode endNodeSample;

        #region Graph string conversion

        /// <summary>
        /// Null or empty data gives an empty list. Node i of the string becomes entry i, so the
        /// linked indexes point into the returned list.
        /// </summary>
        public static List<GraphClassConfig> ConvertGraphDataToGraphConfigsList(string graphData)
        {
            List<GraphClassConfig> configs = new List<GraphClassConfig>();
            if (string.IsNullOrEmpty(graphData))
            {
                return configs;
            }

            string[] nodes = graphData.Split(NodeSeparator);
            for (int i = 0; i < nodes.Length; i++)
            {
                // The piece after the last node's '|' is empty.
                if (string.IsNullOrEmpty(nodes[i]))
                {
                    continue;
                }

                string[] fields = nodes[i].Split(FieldSeparator);
                GraphClassConfig config = new GraphClassConfig();
                config.nodeTypeGraph = (NodeTypeGraph)Enum.Parse(typeof(NodeTypeGraph), fields[0]);
                config.descibtionText = fields[1];

                List<string> linked = SplitList(fields[2]);
                for (int j = 0; j < linked.Count; j++)
                {
                    config.connectedNodesIndex.Add(int.Parse(linked[j]));
                }

                // Empty event slots stay in the list as null, so eventsData[1] keeps its place
                // when eventsData[0] is not set.
                List<string> events = SplitList(fields[3]);
                for (int j = 0; j < events.Count; j++)
                {
                    config.eventsData.Add(HomeBuilder.StringToEvent(events[j]));
                }

                config.isOn = bool.Parse(fields[4]);
                config.eventToEnable = HomeBuilder.StringToEvent(fields[5]);
                config.eventToDisable = HomeBuilder.StringToEvent(fields[6]);
                configs.Add(config);
            }

            return configs;
        }

        /// <summary>
        /// The inverse of ConvertGraphDataToGraphConfigsList: node fields are type name, text, linked
        /// indexes, events, isOn, enable event and disable event.
        /// </summary>
        public static string ConvertGraphConfigsListToGraphData(List<GraphClassConfig> configs)
        {
            if (configs == null)
            {
                return "";
            }

            string data = "";
            for (int i = 0; i < configs.Count; i++)
            {
                GraphClassConfig config = configs[i];
                data += config.nodeTypeGraph.ToString() + FieldSeparator;
                data += config.descibtionText + FieldSeparator;

                for (int j = 0; j < config.connectedNodesIndex.Count; j++)
                {
                    data += config.connectedNodesIndex[j].ToString() + ListSeparator;
                }
                data += FieldSeparator;

                for (int j = 0; j < config.eventsData.Count; j++)
                {
                    data += HomeBuilder.EventToString(config.eventsData[j]) + ListSeparator;
                }
                data += FieldSeparator;

                data += config.isOn.ToString() + FieldSeparator;
                data += HomeBuilder.EventToString(config.eventToEnable) + FieldSeparator;
                data += HomeBuilder.EventToString(config.eventToDisable) + FieldSeparator;
                data += NodeSeparator;
            }

            return data;
        }

        /// <summary>
        /// Items are each followed by the separator, so the last piece of the split is dropped.
        /// </summary>
        private static List<string> SplitList(string field)
        {
            List<string> items = new List<string>(field.Split(ListSeparator));
            items.RemoveAt(items.Count - 1);
            return items;
        }

        #endregion

        #region Editor

        /// <summary>
        /// Replaces the shown nodes with the ones in graphData. A new graph starts with a single
        /// Begin node, since a conversation opens from the Begin node's first link.
        /// </summary>
        public void InitialGraph(string graphData)
        {
            for (int i = 0; i < localNodes.Count; i++)
            {
                if (localNodes[i] != null)
                {
                    Destroy(localNodes[i].gameObject);
                }
            }
            localNodes.Clear();

            List<GraphClassConfig> configs = ConvertGraphDataToGraphConfigsList(graphData);
            for (int i = 0; i < configs.Count; i++)
            {
                GraphNode node = CreateNode(configs[i].nodeTypeGraph);
                node.SetValues(configs[i]);
            }
            // Links are set once every node exists, since they point at nodes by index.
            for (int i = 0; i < configs.Count; i++)
            {
                for (int j = 0; j < configs[i].connectedNodesIndex.Count; j++)
                {
                    int target = configs[i].connectedNodesIndex[j];
                    if (target >= 0 && target < localNodes.Count)
                    {
                        localNodes[i].connectedNodes.Add(localNodes[target]);
                    }
                }
            }

            if (localNodes.Find(x => x.nodeTypeGraph == NodeTypeGraph.Begin) == null)
            {
                CreateNode(NodeTypeGraph.Begin);
            }
        }

        /// <summary>
        /// For the editor's add buttons: the value is a NodeTypeGraph (1 End, 2 Question, 3 Choice).
        /// </summary>
        public void AddNode(int nodeType)
        {
            CreateNode((NodeTypeGraph)nodeType);
        }

        private GraphNode linkFrom;

        /// <summary>
        /// A click on a node's out port: the next click on an in port links the two.
        /// </summary>
        public void LinkFrom(GraphNode from)
        {
            linkFrom = from;
        }

        /// <summary>
        /// Links are one way, from a node to the nodes that may follow it; a repeated link is ignored.
        /// </summary>
        public void LinkTo(GraphNode to)
        {
            if (linkFrom != null && linkFrom != to && !linkFrom.connectedNodes.Contains(to))
            {
                linkFrom.connectedNodes.Add(to);
            }
            linkFrom = null;
        }

        /// <summary>
        /// The graph as the editor shows it now, in the string format the conversation stores.
        /// </summary>
        private string ReturnGraphData()
        {
            List<GraphClassConfig> configs = new List<GraphClassConfig>();
            for (int i = 0; i < localNodes.Count; i++)
            {
                GraphClassConfig config = localNodes[i].ReturnValues();
                for (int j = 0; j < localNodes[i].connectedNodes.Count; j++)
                {
                    int index = localNodes.IndexOf(localNodes[i].connectedNodes[j]);
                    if (index != -1)
                    {
                        config.connectedNodesIndex.Add(index);
                    }
                }
                configs.Add(config);
            }
            return ConvertGraphConfigsListToGraphData(configs);
        }

        /// <summary>
        /// Writes the graph into the conversation row and into the conversation it edits, then closes
        /// the editor. The conversation's parsed cache is cleared so the new graph is read again.
        /// </summary>
        public void SaveAndCloseGraph()
        {
            string graphData = ReturnGraphData();
            if (masterHolder != null)
            {
                masterHolder.graphData = graphData;
                if (masterHolder.relatedDialogGraphConfig != null)
                {
                    masterHolder.relatedDialogGraphConfig.graphData = graphData;
                    masterHolder.relatedDialogGraphConfig.allGc = null;
                }
            }
            CloseGraph();
        }

        /// <summary>
        /// Gives the builder its HUD back.
        /// </summary>
        private void CloseGraph()
        {
            if (Builder.Instance != null)
            {
                Builder.Instance.SetUiForGraphMenuOpen(false);
            }
            if (HomeBuilder.Instance != null)
            {
                HomeBuilder.Instance.editingGraph = false;
            }
            if (masterHolder != null && masterHolder.currentGraphOpened == gameObject)
            {
                masterHolder.currentGraphOpened = null;
            }
            Destroy(gameObject);
        }

        private GraphNode CreateNode(NodeTypeGraph type)
        {
            GraphNode sample = beginNodeSample;
            switch (type)
            {
                case NodeTypeGraph.Question:
                    sample = questionNodeSample;
                    break;
                case NodeTypeGraph.Choice:
                    sample = choiceNodeSample;
                    break;
                case NodeTypeGraph.End:
                    sample = endNodeSample;
                    break;
            }

            GraphNode node = Instantiate(sample.gameObject, sample.transform.parent).GetComponent<GraphNode>();
            node.nodeTypeGraph = type;
            node.connectedNodes.Clear();
            node.gameObject.SetActive(true);
            localNodes.Add(node);
            return node;
        }

        #endregion
    }

    /// <summary>
    /// One node of a dialogue graph. Question nodes use eventsData[0] when shown and eventsData[1]
    /// when left; a Choice uses eventsData[0] when picked and is shown only while isOn, which its
    /// enable and disable events switch.
    /// </summary>
    [Serializable]
    public class GraphClassConfig
    {
        public NodeTypeGraph nodeTypeGraph;
        public List<int> connectedNodesIndex = new List<int>();
        public string descibtionText = "";
        public List<EventComponent> eventsData = new List<EventComponent>();
        public bool isOn = true;
        public EventComponent eventToEnable;
        public EventComponent eventToDisable;
    }
}
