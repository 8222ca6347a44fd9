using UnityEngine;

/// <summary>
/// Both callbacks are empty, so this component has no runtime effect.
/// </summary>
public class football : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
