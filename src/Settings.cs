/*
 * Holds the player's settings in one asset loaded from Resources, with PlayerPrefs keeping them
 * between runs. LoadSettingValues reads each key back and falls back to the value already on the
 * asset, and SaveSettingValues writes every field and flushes.
 */
using UnityEngine;

/// <summary>
/// The player's settings (view distance, quality, volumes, toggles), one asset reached through Get();
/// LoadSettingValues and SaveSettingValues keep them in PlayerPrefs between runs.
/// </summary>
[CreateAssetMenu(fileName = "Settings", menuName = "Configs/Settings")]
public class Settings : ScriptableObject
{
    /// <summary>
    /// These field values are the fallbacks that LoadSettingValues uses for any key that was never
    /// saved.
    /// </summary>
    public float FarDistance = 500f;
    public float qualityLevel = 2f;
    public float sensitivityVolume = 0.5f;
    public float musicVolume = 0.5f;
    public float soundVolume = 0.5f;
    public float VoiceVolume = 0.5f;
    public bool notificationSound = true;
    public bool camLockSkate;
    public bool muteSounds;
    public int timeChangeType;

    public static Settings Get()
    {
        return Resources.Load<Settings>("Settings");
    }

    /// <summary>Values never saved keep the asset's defaults.</summary>
    public void LoadSettingValues()
    {
        // Each key is the field's own name and must match the key written in SaveSettingValues, or
        // a saved value is never read back.
        FarDistance = PlayerPrefs.GetFloat("FarDistance", FarDistance);
        qualityLevel = PlayerPrefs.GetFloat("qualityLevel", qualityLevel);
        sensitivityVolume = PlayerPrefs.GetFloat("sensitivityVolume", sensitivityVolume);
        musicVolume = PlayerPrefs.GetFloat("musicVolume", musicVolume);
        soundVolume = PlayerPrefs.GetFloat("soundVolume", soundVolume);
        VoiceVolume = PlayerPrefs.GetFloat("VoiceVolume", VoiceVolume);
        // Bools are stored as 1 or 0, and any stored number other than 1 reads as false.
        notificationSound = PlayerPrefs.GetInt("notificationSound", notificationSound ? 1 : 0) == 1;
        camLockSkate = PlayerPrefs.GetInt("camLockSkate", camLockSkate ? 1 : 0) == 1;
        muteSounds = PlayerPrefs.GetInt("muteSounds", muteSounds ? 1 : 0) == 1;
        timeChangeType = PlayerPrefs.GetInt("timeChangeType", timeChangeType);
    }

    public void SaveSettingValues()
    {
        PlayerPrefs.SetFloat("FarDistance", FarDistance);
        PlayerPrefs.SetFloat("qualityLevel", qualityLevel);
        PlayerPrefs.SetFloat("sensitivityVolume", sensitivityVolume);
        PlayerPrefs.SetFloat("musicVolume", musicVolume);
        PlayerPrefs.SetFloat("soundVolume", soundVolume);
        PlayerPrefs.SetFloat("VoiceVolume", VoiceVolume);
        PlayerPrefs.SetInt("notificationSound", notificationSound ? 1 : 0);
        PlayerPrefs.SetInt("camLockSkate", camLockSkate ? 1 : 0);
        PlayerPrefs.SetInt("muteSounds", muteSounds ? 1 : 0);
        PlayerPrefs.SetInt("timeChangeType", timeChangeType);
        // Save writes the preferences to disk now instead of waiting for the application to quit.
        PlayerPrefs.Save();
    }
}
