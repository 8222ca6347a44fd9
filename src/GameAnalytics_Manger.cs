/*
 * A MonoBehaviour with empty Awake and analytics ATT listener callbacks; Start reads the current
 * Application.platform into a local variable and does nothing else with it.
 */
using UnityEngine;

public class GameAnalytics_Manger : MonoBehaviour
{
    private void Awake()
    {
        
    }

    // Start is called before the first frame update
    void Start()
    {
        var plateform = Application.platform;

    }
    public void GameAnalyticsATTListenerNotDetermined()
    {
        
    }

    public void GameAnalyticsATTListenerRestricted()
    {
        

    }

    public void GameAnalyticsATTListenerDenied()
    {
        
    }

    public void GameAnalyticsATTListenerAuthorized()
    {
       
    }


}
