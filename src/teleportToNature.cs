/*
 * Moves the local player straight to the object tagged "natureteleport" after taking it off any
 * platform. There is no server check here.
 */
using UnityEngine;

public class teleportToNature : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject != ReferenceManager.Instance.playerMovments.gameObject)
        {
            return;
        }
        ReferenceManager.Instance.playerMovments.DisableOnPlatform();
        // Sets the transform directly instead of going through PlayerFeaturesManager's teleport.
        ReferenceManager.Instance.playerMovments.transform.position = GameObject.FindGameObjectWithTag("natureteleport").transform.position;
    }
}
