/*
 * Sits on the trigger clone built by TriggerComponentCode and forwards its contacts to that
 * component's senders. With targetType 0 only the local player object counts, and server instances
 * ignore it. With targetType 1 an object on layer 19 or 4 counts when the GameObject tag of its
 * DefaultComponentCode is in tcc.tagsList.
 */
using System.Collections.Generic;
using UnityEngine;
using Mirror;

public class TriggerComponentColliderCode : MonoBehaviour
{
    /// <summary>
    /// Set by TriggerComponentCode right after adding this script.
    /// </summary>
    public TriggerComponentCode tcc;
    bool mainPlayerEntered;
    private void OnTriggerEnter(Collider other)
    {
        if (tcc.targetType == 0)
        {
            if (other.gameObject != ReferenceManager.Instance.playerMovments.gameObject) { return; }
            if (GameConfig.Get().IsServer())
            {
                return;
            }
            mainPlayerEntered = true;
            if (other.gameObject != ReferenceManager.Instance.playerMovments.gameObject) { return; }
            tcc.SenOnTriggerEnterEvent(other);
        }
        else if (tcc.targetType == 1)
        {
            if (other.gameObject.layer != 19 && other.gameObject.layer != 4) { return; }

            List<string> tags = tcc.tagsList;
            DefaultComponentCode impactedComponent = other.GetComponent<DefaultComponentCode>();
            if (impactedComponent == null) { return; }
            // Component.tag is the Unity tag of the hit GameObject, matched exactly against list
            // entries.
            string impactedTag = impactedComponent.tag;

            if (tags.Contains(impactedTag))
            {
                tcc.SenOnTriggerEnterEvent(other);
            }
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (tcc.targetType == 0)
        {
            // Unlike enter, the server check comes before the player check, so on a client any
            // exit clears mainPlayerEntered.
            if (GameConfig.Get().IsServer())
            {
                return;
            }
            mainPlayerEntered = false;
            if (other.gameObject != ReferenceManager.Instance.playerMovments.gameObject) { return; }
            tcc.SenOnTriggerExitEvent(other);
        }
        else if (tcc.targetType == 1)
        {

            if (other.gameObject.layer != 19 && other.gameObject.layer != 4) { return; }
            List<string> tags = tcc.tagsList;
            DefaultComponentCode impactedComponent = other.GetComponent<DefaultComponentCode>();
            if (impactedComponent == null) { return; }
            string impactedTag = impactedComponent.tag;

            if (tags.Contains(impactedTag))
            {
                tcc.SenOnTriggerExitEvent(other);
            }
        }
    }
}
