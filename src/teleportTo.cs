/*
 * On clients, when the local player enters this trigger, the player is taken off any platform and
 * teleported to the first object tagged with location.
 */
using UnityEngine;

public class teleportTo : MonoBehaviour
{
    public string location = "";
    private void OnTriggerEnter(Collider other)
    {
        if (GameConfig.Get().IsServer())
        {
            return;
        }
        if (other.gameObject != ReferenceManager.Instance.playerMovments.gameObject)
        {
            return;
        }
        ReferenceManager.Instance.playerMovments.DisableOnPlatform();
        // location is used as a tag name. FindGameObjectWithTag throws for a tag that is not
        // defined and returns null when nothing carries the tag.
        GameObject tmpplatform = GameObject.FindGameObjectWithTag(location);
        PlayerFeaturesManager.Instance.TeleportToPosition(tmpplatform.transform.position, true);
    }
}
