/*
 * Deactivates every GameObject listed in objs once, when Start runs.
 */
using UnityEngine;
using UnityEngine.UI;
public class DisactiveOnEnable : MonoBehaviour
{
    public GameObject[] objs;
    void Start()
    {
        for(int i=0;i<objs.Length;i++)
        {
            objs[i].SetActive(false);
        }
    }
}
