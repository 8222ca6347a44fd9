/*
 * Waits one frame after Start and then activates every object in objectsToActive; nothing here
 * ever deactivates them again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActiveOnEnable : MonoBehaviour
{
    public GameObject[] objectsToActive;

    IEnumerator Start()
    {
        yield return null;
        for (int i = 0; i < objectsToActive.Length; i++)
        {
            objectsToActive[i].SetActive(true);
        }
    }
}
