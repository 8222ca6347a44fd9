/*
 * On the player's entry, activates the enter detector and deactivates itself, handing over
 * detection.
 */
using UnityEngine;

public class Exit_detector : MonoBehaviour
{
    [SerializeField] GameObject EnterDetector;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == ReferenceManager.Instance.playerMovments.gameObject)
        {
            EnterDetector.SetActive(true);
            this.gameObject.SetActive(false);
        }
    }
}
