/*
 * Client-only trigger that tells ZombieEvent the local player entered the lobby. It ignores other
 * colliders and does nothing until ReferenceManager holds a player.
 */
using UnityEngine;

public class ZombieLobbyEntery : MonoBehaviour
{
    public ZombieEvent ZombieEvent;

    private void OnTriggerEnter(Collider other)
    {
        if (GameConfig.Get().IsServer())
            return;

        if (ReferenceManager.Instance == null || ReferenceManager.Instance.playerMovments == null)
            return;

        if (other.gameObject != ReferenceManager.Instance.playerMovments.gameObject)
            return;

        ZombieEvent.EnteredLobby();
    }
}
