/*
 * A trigger zone that blocks the local player's jetpack. Entering removes any worn jetpack, shows
 * the disabled notice and revokes the jetpack NFT permission. Leaving removes the jetpack again
 * and restores the permission.
 */
using UnityEngine;
using StarterAssets;

public class JetPackCanceler : MonoBehaviour
{
    public void OnTriggerEnter(Collider other)
    {
        if (ReferenceManager.Instance == null) return;
        // Colliders are matched through the PlayerMovments on their root object, and only the
        // instance held by ReferenceManager counts, so other characters are ignored.
        var pml = other.transform.root.GetComponent<PlayerMovments>();
        if (pml == null) return;
        if (ReferenceManager.Instance.playerMovments != pml) return;
        if (ReferenceManager.Instance.playerMovments.currentJetPack != null)
        {
            ReferenceManager.Instance.playerMovments.SetJetPackOnCharacter(-1);
            ReferenceManager.Instance.jetPackDisabled.SetActive(true);

        }
        InGamePermissionManager.Instance.SetJetPackNftPermission(false);
    }

    public void OnTriggerExit(Collider other)
    {
        if (ReferenceManager.Instance == null) return;
        var pml = other.transform.root.GetComponent<PlayerMovments>();
        if (pml == null) return;
        if (ReferenceManager.Instance.playerMovments != pml) return;
        if (ReferenceManager.Instance.playerMovments.currentJetPack != null)
        {
            ReferenceManager.Instance.playerMovments.SetJetPackOnCharacter(-1);
        }
        InGamePermissionManager.Instance.SetJetPackNftPermission(true);
    }
}
