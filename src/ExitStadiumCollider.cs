/*
 * On clients only, filters trigger entry and exit down to the local player's object; both handlers
 * return early on the server or for any other collider.
 */
using StarterAssets;
using UnityEngine;

public class ExitStadiumCollider : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if(GameConfig.Get().IsServer())
        {
            return;
        }

        if (other.gameObject != ReferenceManager.Instance.playerMovments.gameObject)
        {
            return;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (GameConfig.Get().IsServer())
        {
            return;
        }

        if (other.gameObject != ReferenceManager.Instance.playerMovments.gameObject)
        {
            return;
        }

    }
}
