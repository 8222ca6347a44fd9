/*
 * Turns a fixed list of GameObjects on or off, either all at once at Start or one per delay
 * interval through two coroutines that a caller must start with StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CallInterior : MonoBehaviour
{
    public GameObject[] objects;
    public float delay=0.1f;
    void Start()
    {
        for (int i = 0; i <objects.Length; i++)
            { 
                objects[i].SetActive(true);
            }
    }
    public IEnumerator Active()
    {
        
        for (int i = 0; i <objects.Length; i++)
            { 
                objects[i].SetActive(true);
                // Waits after every object, so 4 objects at 0.1 take 0.4 seconds before the
                // component removes itself.
                yield return new WaitForSeconds(delay);
            }
        Destroy(this);
    }
    public IEnumerator DeActive()
    {
        
        for (int i = 0; i <objects.Length; i++)
            { 
                objects[i].SetActive(false);
            yield return new WaitForSeconds(delay);
            }
    }
}
