/*
 * Component with an empty Start and a private AudioClip field.
 */
using UnityEngine;
using UnityEngine.Networking;

public class musicDownloadPlay : MonoBehaviour
{
    AudioClip myClip;
    void Start()
    {
       
    }

    
}
