/*
 * On a mobile platform that is not the server, deactivates this object, disables its Light, or
 * both, as set by the two flags.
 */
using UnityEngine;
using UnityEngine.UI;
public class DisableOnMobile : MonoBehaviour
{
    public bool disableObject=true;
    public bool disableLight;
    void Start()
    {
        if(GameConfig.Get().IsServer()==false&&GameConfig.Get().IsMobilePlatform())
        {
            if(disableObject==true)
            {
                this.gameObject.SetActive(false);
            }
            if(disableLight==true)
            {
                // Needs a Light component on this GameObject.
                this.GetComponent<Light>().enabled = false;
            }
        }
    }
}
