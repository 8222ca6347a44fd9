/*
 * Checks whether a collider entering this trigger is the player's movement object.
 */
using UnityEngine;

public class obstacleChallengeEnd : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == ReferenceManager.Instance.playerMovments.gameObject)
        {
        }
    }
}
