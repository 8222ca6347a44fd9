using UnityEngine;

public class mynickname : MonoBehaviour
{
    public string nick="",ava="";
    // Start is called before the first frame update
    void Start()
    {
        // Keeps this object, with its nick and ava values, alive across scene loads.
        DontDestroyOnLoad(this.gameObject);
        
    }

    
}
