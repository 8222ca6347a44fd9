/*
 * Trigger zone that marks the zombie game as started for a player who enters. On a client it lets
 * the local player fire weapons; on the server it flags the entering player as started and
 * targetable by zombies.
 */
using StarterAssets;
using UnityEngine;

public class GameStartedOnServer : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (!GameConfig.Get().IsServer())
        {
            // Entries before the local player exists are ignored.
            if (ReferenceManager.Instance == null || ReferenceManager.Instance.playerMovments == null) return;
            if (other.gameObject == ReferenceManager.Instance.playerMovments.gameObject)
                ZombieEvent.Instance.canFireWeapons = true;
        }
        else
        {
            var plManager = other.GetComponent<PlayerMovments>();
            if(plManager == null) return;
            plManager.zombieGameStartedOnServer = true;
            plManager.GetComponent<PlayerGunManager>().canBeTargetedByZombies = true;
        }


       
    }
}
