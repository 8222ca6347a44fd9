/*
 * A trigger that acts on clients only: it shows the balloon lobby prompt when the local player
 * enters and blocks jetpacks while the player stays inside.
 */
using UnityEngine;

public class baloon_msg_handler : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if(GameConfig.Get().IsServer())
            return;
        if (other.gameObject == ReferenceManager.Instance.playerMovments.gameObject)
        {
            SetCanEnterLobbyMsg();
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if(GameConfig.Get().IsServer())
            return;
        if (other.gameObject == ReferenceManager.Instance.playerMovments.gameObject)
        {
            // Set on every stay callback so the block holds, and SetJetPackOnCharacter is called
            // with -1 while a jetpack is on.
            InGamePermissionManager.Instance.jetPackBlock = true;
            if (ReferenceManager.Instance.playerMovments.currentJetPack != null)
            {
                ReferenceManager.Instance.playerMovments.SetJetPackOnCharacter(-1);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(GameConfig.Get().IsServer())
            return;
        if (other.gameObject == ReferenceManager.Instance.playerMovments.gameObject)
        {
            // Leaving lifts the block; the lobby prompt is not hidden here.
            InGamePermissionManager.Instance.jetPackBlock = false;
        }
    }

    private void SetCanEnterLobbyMsg()
    {
        ReferenceManager.Instance.baloonLobbyEnter.SetActive(true);
    }
}
