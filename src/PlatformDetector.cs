/*
 * Records, as currentCollisionObject, an object on layer 19 that enters this trigger and carries a
 * TransformComponentCode, RotateAroundComponentCode or FollowComponentCode. A later qualifying
 * entry replaces it.
 */
using UnityEngine;

public class PlatformDetector : MonoBehaviour
{
    public GameObject currentCollisionObject;

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer != 19) return;
        bool hasComponenttransform = other.GetComponent<TransformComponentCode>()
                                     || other.GetComponent<RotateAroundComponentCode>();
        bool hasComponentFollow = other.GetComponent<FollowComponentCode>();

        // Objects with none of these components are ignored and leave the stored object unchanged.
        if(!hasComponenttransform && !hasComponentFollow) return;
        currentCollisionObject = other.gameObject;
        
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.gameObject.layer != 19) return;
        // Only the exit of the recorded object clears it.
        if(other.gameObject != currentCollisionObject) return;
        currentCollisionObject = null;
    }
}
