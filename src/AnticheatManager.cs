using UnityEngine;

/// <summary>
/// Holds no logic; Start and Update are empty.
/// </summary>
public class AnticheatManager : MonoBehaviour
{
 
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
