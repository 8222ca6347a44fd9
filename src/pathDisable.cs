/*
 * On clients, when the local player walks into this trigger, the navmesh guide on gamemanager is
 * hidden and disabled and its destination is cleared. Colliders tagged "Player" that belong to
 * other players are ignored. On a server the handler returns at once.
 */
using UnityEngine;

public class pathDisable : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (GameConfig.Get().IsServer())
        {
            return;
        }
        if (other.gameObject.CompareTag("Player"))
        {
            // The tag check alone would also match remote players, so the object is compared with
            // the local player's gameObject as well.
            if (other.gameObject == ReferenceManager.Instance.playerMovments.gameObject)
            {
                if (gamemanager.Instance.navmesh != null)
                {
                    gamemanager.Instance.navmesh.gameObject.SetActive(false);
                    gamemanager.Instance.navmesh.destination = null;
                    gamemanager.Instance.navmesh.enabled = false;

                    if (gamemanager.Instance.navmesh.destination != null)
                    {
                        gamemanager.Instance.navmesh.destination.GetChild(0).gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
