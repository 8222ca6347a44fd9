/*
 * Hides a list of GameObjects one by one when the scene starts. It can show or hide them again
 * from public methods or from the inspector context menu. Each call starts a new coroutine that
 * steps through the array with a fixed delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CallInteriorEvent : MonoBehaviour
{
    public GameObject[] objects;
    public float delay=0.1f;
    void Start()
    {
      StartCoroutine( DeActive());
    }
    [ContextMenu("ObjActive")]
    public void ObjActive()
    {
        
        StartCoroutine( Active());
    }
    
    [ContextMenu("ObjDeActive")]
    public void ObjDeActive()
    {
        StartCoroutine( DeActive());
    }
    public IEnumerator Active()
    {
        
       foreach (GameObject item in objects)
        {
            // The inner loop runs once for each array element, so 3 objects are switched on 3
            // times over, with 9 waits.
            for (int i = 0; i <objects.Length; i++)
            { 
                objects[i].SetActive(true);
                yield return new WaitForSeconds(delay);
            }
        }
    }
    public IEnumerator DeActive()
    {
        print("DeActive");
        for (int i = 0; i <objects.Length; i++)
            { 
                objects[i].SetActive(false);
                yield return new WaitForSeconds(delay);
            }
    }
}
