/*
 * Applies and remembers a 30 or 60 frame-rate cap. Start reads the stored choice: 0 (an unset key
 * reads as 0) or 30 selects 30, and any other value selects 60. Each activate method syncs both
 * toggles, saves the choice and sets Application.targetFrameRate.
 */
using UnityEngine;

public class FPS_Handler : MonoBehaviour
{
    public UnityEngine.UI.Toggle fps60;
    public UnityEngine.UI.Toggle fps30;

    void Start()
    {
        if (PlayerPrefs.GetInt("Fps_Default") == 0)
        {
            Acitivate_fps30();
        }
        else if (PlayerPrefs.GetInt("Fps_Default") == 30)
        {
            Acitivate_fps30();
        }
        else
        {
            Acitivate_fps60();
        }
    }

    public void Acitivate_fps30()
    {
        fps30.isOn = true;
        fps60.isOn = false;
        PlayerPrefs.SetInt("Fps_Default", 30);
        Application.targetFrameRate = 30;
    }

    public void Acitivate_fps60()
    {
        fps30.isOn = false;
        fps60.isOn = true;
        PlayerPrefs.SetInt("Fps_Default", 60);
        Application.targetFrameRate = 60;
    }
}
