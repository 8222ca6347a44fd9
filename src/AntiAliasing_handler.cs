/*
 * Keeps the anti-aliasing sample count, its saved PlayerPrefs entries and a group of five UI
 * toggles in step. Each setter writes QualitySettings.antiAliasing, stores the count under
 * AntiAliasing_Value, writes AntiAliasing_Default (1 for a count, 0 for none) and turns on exactly
 * one toggle. On Start the saved state is replayed: Start reads the default flag, and
 * SetAntiAliasingValue maps the stored count back to its setter.
 */
using UnityEngine;
using UnityEngine.UI;

public class AntiAliasing_handler : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the instance that woke last, so other scripts reach the handler through it.
    /// </summary>
    public static AntiAliasing_handler Instance;
    public Toggle none;
    public Toggle x2;
    public Toggle x4;
    public Toggle x6;
    public Toggle x8;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // GetInt returns 0 for a missing key, so a first run with nothing saved lands here and
        // selects none.
        if (PlayerPrefs.GetInt("AntiAliasing_Default") == 0)
        {
            setAntialisingTo_None();
        }
        else
        {
            SetAntiAliasingValue();
        }
    }

    public void SetAntiAliasing_2x()
    {
        QualitySettings.antiAliasing = 2;
        PlayerPrefs.SetInt("AntiAliasing_Value", 2);
        PlayerPrefs.SetInt("AntiAliasing_Default", 1);
        none.isOn = false;
        x2.isOn = true;
        x4.isOn = false;
        x6.isOn = false;
        x8.isOn = false;
    }

    public void SetAntiAliasing_4x()
    {
        QualitySettings.antiAliasing = 4;
        PlayerPrefs.SetInt("AntiAliasing_Value", 4);
        PlayerPrefs.SetInt("AntiAliasing_Default", 1);
        none.isOn = false;
        x2.isOn = false;
        x4.isOn = true;
        x6.isOn = false;
        x8.isOn = false;
    }


    public void SetAntiAliasing_6x()
    {
        QualitySettings.antiAliasing = 6;
        PlayerPrefs.SetInt("AntiAliasing_Value", 6);
        PlayerPrefs.SetInt("AntiAliasing_Default", 1);
        none.isOn = false;
        x2.isOn = false;
        x4.isOn = false;
        x6.isOn = true;
        x8.isOn = false;
    }

    public void SetAntiAliasing_8x()
    {
        QualitySettings.antiAliasing = 8;
        PlayerPrefs.SetInt("AntiAliasing_Value", 8);
        PlayerPrefs.SetInt("AntiAliasing_Default", 1);
        none.isOn = false;
        x2.isOn = false;
        x4.isOn = false;
        x6.isOn = false;
        x8.isOn = true;
    }

    /// <summary>
    /// Replays the saved count by calling the matching setter, so the toggles and the quality
    /// setting are rewritten too. A stored value other than 0, 2, 4, 6 or 8 matches no branch and
    /// changes nothing.
    /// </summary>
    public void SetAntiAliasingValue()
    {
        if (PlayerPrefs.GetInt("AntiAliasing_Value") == 0)
        {
            setAntialisingTo_None();
            return;
        }

        if (PlayerPrefs.GetInt("AntiAliasing_Value") == 2)
        {
            SetAntiAliasing_2x();
            return;
        }

        if (PlayerPrefs.GetInt("AntiAliasing_Value") == 4)
        {
            SetAntiAliasing_4x();
            return;
        }

        if (PlayerPrefs.GetInt("AntiAliasing_Value") == 6)
        {
            SetAntiAliasing_6x();
            return;
        }

        if (PlayerPrefs.GetInt("AntiAliasing_Value") == 8)
        {
            SetAntiAliasing_8x();
            return;
        }
    }

    /// <summary>
    /// Also resets the default flag to 0, so the next Start takes the none path without reading
    /// AntiAliasing_Value.
    /// </summary>
    public void setAntialisingTo_None()
    {
        QualitySettings.antiAliasing = 0;
        PlayerPrefs.SetInt("AntiAliasing_Value", 0);
        PlayerPrefs.SetInt("AntiAliasing_Default", 0);
        none.isOn = true;
        x2.isOn = false;
        x4.isOn = false;
        x6.isOn = false;
        x8.isOn = false;
    }
}
