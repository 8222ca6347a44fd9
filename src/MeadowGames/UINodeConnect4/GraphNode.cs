using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MeadowGames.UINodeConnect4
{
    /// <summary>
    /// Editor object for one dialogue-graph node: its text and event fields, an optional on/off
    /// toggle and enable/disable fields for choices, and its links to the nodes that follow it.
    /// </summary>
    public class GraphNode : MonoBehaviour
    {
        public NodeTypeGraph nodeTypeGraph;
        public TMP_InputField descriptionFiled;
        /// <summary>
        /// One field per event slot, in eventsData order.
        /// </summary>
        public List<TMP_InputField> eventFiles = new List<TMP_InputField>();
        public TMP_InputField enableEventFiled;
        public TMP_InputField disableEventFiled;
        public TogglePartComponent isOnToggle;
        public List<GraphNode> connectedNodes = new List<GraphNode>();

        private bool isOn = true;

        /// <summary>
        /// Fills the fields from a stored node; event slots beyond the node's fields are dropped.
        /// </summary>
        public void SetValues(GraphClassConfig config)
        {
            nodeTypeGraph = config.nodeTypeGraph;
            isOn = config.isOn;
            if (descriptionFiled != null)
            {
                descriptionFiled.text = config.descibtionText;
            }
            for (int i = 0; i < eventFiles.Count && i < config.eventsData.Count; i++)
            {
                if (HomeBuilder.EventIsValied(config.eventsData[i]))
                {
                    eventFiles[i].text = config.eventsData[i].id;
                }
            }
            if (enableEventFiled != null && HomeBuilder.EventIsValied(config.eventToEnable))
            {
                enableEventFiled.text = config.eventToEnable.id;
            }
            if (disableEventFiled != null && HomeBuilder.EventIsValied(config.eventToDisable))
            {
                disableEventFiled.text = config.eventToDisable.id;
            }
            if (isOnToggle != null)
            {
                isOnToggle.SetOnOrOff(config.isOn);
            }
        }

        /// <summary>
        /// The node's values without its links, which the graph fills in by index. Empty event
        /// fields keep their slot as null.
        /// </summary>
        public GraphClassConfig ReturnValues()
        {
            GraphClassConfig config = new GraphClassConfig();
            config.nodeTypeGraph = nodeTypeGraph;
            config.descibtionText = descriptionFiled != null ? descriptionFiled.text : "";
            for (int i = 0; i < eventFiles.Count; i++)
            {
                config.eventsData.Add(HomeBuilder.InputFieldToEvent(eventFiles[i]));
            }
            config.isOn = isOnToggle != null ? isOnToggle.isOn : isOn;
            config.eventToEnable = HomeBuilder.InputFieldToEvent(enableEventFiled);
            config.eventToDisable = HomeBuilder.InputFieldToEvent(disableEventFiled);
            return config;
        }
    }
}
