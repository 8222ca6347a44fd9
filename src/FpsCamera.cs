/*
 * Detaches its object from the parent when it starts, so afterward it no longer follows that
 * parent's transform.
 */
using UnityEngine;

public class FpsCamera : MonoBehaviour
{
    void Start()
    {
        transform.parent = null;
    }

    private void OnEnable()
    {
    }


    private void OnDisable()
    {
    }
}
