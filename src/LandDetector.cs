/*
 * Turns a player-attached trigger into load-queue requests: entering a land's collider adds that
 * land to HomeBuilder's load queue, and leaving removes it unless the main player is on it, it is
 * fully loaded, or it isn't queued. Nothing happens while building.
 */
using UnityEngine;

public class LandDetector : MonoBehaviour
{
    StarterAssets.PlayerMovments _playerMovments;
    private void Start() {
        _playerMovments = transform.GetComponentInParent<StarterAssets.PlayerMovments>();
    }
    private void OnTriggerEnter(Collider other)
    {
        // Detectors on other players' copies ignore triggers; only the local player's detector
        // feeds the queue.
        if(_playerMovments != ReferenceManager.Instance.playerMovments) return; 
        // Colliders belonging to any player are ignored.
        if (other.transform.GetComponentInParent<StarterAssets.PlayerMovments>()) return;
        // Land colliders sit as children of the LandCode object, so the land is read from the
        // collider's parent.
        if (other.transform.parent.GetComponent<LandCode>() == null)
            return;

        if (InGamePermissionManager.Instance.IsBuildingOnLand)
        {
            return;
        }

        HomeBuilder.Instance.AddLandToLoadQeue(other.transform.parent.GetComponent<LandCode>());
    }

    private void OnTriggerExit(Collider other)
    {
        if(_playerMovments != ReferenceManager.Instance.playerMovments) return;
        if (other.transform.GetComponentInParent<StarterAssets.PlayerMovments>()) return;
        LandCode currentLandCode = other.transform.parent.GetComponent<LandCode>();
        // A land the player is standing in, one already fully loaded, or one no longer in the queue is
        // left alone.
        if (currentLandCode == null || currentLandCode.mainPlayerEnteredLand)
        {
            return;
        }

        if (InGamePermissionManager.Instance.IsBuildingOnLand)
        {
            return;
        }

        if (currentLandCode.landFullyLoaded == true)
        {
            return;
        }

        if (!HomeBuilder.Instance.LandIsInQeue(currentLandCode))
        {
            return;
        }

        HomeBuilder.Instance.RemoveLandFromLoadQeue(other.transform.parent.GetComponent<LandCode>());
    }
}
