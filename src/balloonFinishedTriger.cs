/*
 * On a client, resets the stored balloon seat to 0 when the local player enters this trigger.
 */
using UnityEngine;

public class balloonFinishedTriger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (GameConfig.Get().IsServer())
        {
            return;
        }

        if (other.gameObject == ReferenceManager.Instance.playerMovments.gameObject)
        {
            gamemanager.Instance.myBallonLoc = 0;
        }

    }
}
