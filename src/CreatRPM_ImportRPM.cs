/*
 * An empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class CreatRPM_ImportRPM : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
