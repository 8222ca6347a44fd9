/*
 * Shows one named group of GameObjects and then hides another, switching one object every 0.05
 * seconds. Callers pick the groups through objNamesShow and objNamesHide and then set start, which
 * Update turns into one coroutine run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CallManager : MonoBehaviour
{
    
    public objs[] objs;
    

    public bool start;
    public string objNamesShow,objNamesHide;
    // Update is called once per frame
    void Update()
    {
        if (start)
        {
            StartCoroutine( Active());
            
            // Clearing the flag at once stops the coroutine from being started again on every
            // frame.
            start=false;
        }
        
    }
    public IEnumerator Active()
    {
        for (int j = 0; j < objs.Length; j++)
        {
            // Every group whose name matches is shown in turn, so groups with duplicate names are
            // all processed.
            if (objs[j].name==objNamesShow)
            {
                for (int i=0;i<objs[j].objects.Length;i++)
                {
                    
                    objs[j].objects[i].SetActive(true);
                    
                    yield return new WaitForSeconds(0.05f);
                }
                
            }
        }
        // The hide pass begins only after the show pass has finished all its waits.
        for (int j = 0; j < objs.Length; j++)
        {
            if (objs[j].name==objNamesHide)
            {
                
                foreach (var item in objs[j].objects)
                {
                    item.SetActive(false);
                    yield return new WaitForSeconds(0.05f);
                }
            }
        }
    }
}

/// <summary>
/// Serializable so the named groups can be filled in from the inspector.
/// </summary>
[System.Serializable]
public class objs
{
    public string name;
    public GameObject[] objects;
}
