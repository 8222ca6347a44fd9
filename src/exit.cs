/*
 * Quits the application, or opens the panel's login page in a browser.
 */
using UnityEngine;

public class exit : MonoBehaviour
{

    public void exitGame()
    {
        Application.Quit(); 
    }

    public void LoadRegisterLink()
    {


        Application.OpenURL(GameConfig.Get().panelBaseURL + "login.aspx?s");

    }



}
