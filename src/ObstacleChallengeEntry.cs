/*
 * Compares each collider entering this trigger against the player's movement object.
 */
using UnityEngine;

public class ObstacleChallengeEntry : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject == ReferenceManager.Instance.playerMovments.gameObject)
        {
        }
    }
}
