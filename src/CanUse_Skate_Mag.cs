/*
 * On the client only, when the local player's object enters this trigger, it asks
 * InGamePermissionManager whether skating is allowed and, if not, shows the skate lobby's
 * cannot-enter object. This class only ever switches that object on.
 */
using UnityEngine;

public class CanUse_Skate_Mag : MonoBehaviour
{
    private bool canUseSkate;

    private void OnTriggerEnter(Collider other)
    {
        if (ReferenceManager.Instance == null || GameConfig.Get().IsServer())
        {
            return;
        }

        if (other.gameObject == ReferenceManager.Instance.playerMovments.gameObject)
        {
            canUseSkate = InGamePermissionManager.Instance.CanUseSkate();
            
            SetCanEnterLobbyMsg(canUseSkate);
        }
    }

    private void SetCanEnterLobbyMsg(bool canEnter)
    {
        if (ReferenceManager.Instance == null || GameConfig.Get().IsServer())
        {
            return;
        }

        if (!canEnter)
        {
            ReferenceManager.Instance.skateLobbyCantEnter.SetActive(true);
        }
    }
}
