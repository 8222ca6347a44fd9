/*
 * Trigger volume at the zombie game entrance. While the local player stays inside, the client
 * requests entry on every physics step. On entering, the client disables weapon fire through
 * ZombieEvent, while the server marks that player's gun manager as untargetable so zombies skip it
 * in their target search.
 */
using StarterAssets;
using UnityEngine;

public class ZombieGameEntery : MonoBehaviour
{
    public ZombieEvent ZombieEvent;

    private void OnTriggerStay(Collider other)
    {
        if (GameConfig.Get().IsServer())
            return;

        PlayerMovments player = other.GetComponent<PlayerMovments>();

        if (player == null)
            return;

        // Replicas of other players also carry PlayerMovments, so only the local player's own
        // character is accepted.
        if (player.gameObject != ReferenceManager.Instance.playerMovments.gameObject)
            return;

        ZombieEvent.RequestToEnterZombieGame();
    }
    private void OnTriggerEnter(Collider other)
    {
        PlayerMovments player = other.GetComponent<PlayerMovments>();

        if (player == null)
            return;

        if (!GameConfig.Get().IsServer())
        {
            if (player.gameObject != ReferenceManager.Instance.playerMovments.gameObject)
                return;

            ZombieEvent.Instance.canFireWeapons = false;
        }
        else
        {
            player.GetComponent<PlayerGunManager>().canBeTargetedByZombies = false;//Gersanti zombieleri player gora bilmez
        }
    }
}
