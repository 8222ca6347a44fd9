/*
 * Client-only trigger that reports the local player leaving the lobby by calling
 * ExitedLobby(false). It ignores other colliders and waits until ReferenceManager holds a player.
 */
using UnityEngine;

public class ZombieLobbyExitery : MonoBehaviour
{
    public ZombieEvent ZombieEvent;

    private void OnTriggerEnter(Collider other)
    {
        if (GameConfig.Get().IsServer())
            return;

        if (ReferenceManager.Instance == null || ReferenceManager.Instance.playerMovments == null)
            return;

        if(other.gameObject != ReferenceManager.Instance.playerMovments.gameObject)
            return;

        ZombieEvent.ExitedLobby(false);
    }
}
