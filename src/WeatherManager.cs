using Funly.SkyStudio;
using Kino;
using UnityEngine;

/// <summary>
/// Applies local time-of-day lighting presets; the server instance destroys this object.
/// </summary>
public class WeatherManager : MonoBehaviour
{
    private Settings _settings; //for changing the time of day for local player

    public TimeOfDayController timeOfDayController; //for changing the time of day for local player
    public Light moonObject; //for changing the time of day for local player
    public Light sunObject; //for changing the time of day for local player
    public MobilePostProcessing postProcess; //for changing the time of day for local player
    public Bloom bloom; //for changing the time of day for local player
    public static WeatherManager Instance;

    private void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    /// <summary>
    /// Waits one second before reading settings and checking for the server.
    /// </summary>
    private System.Collections.IEnumerator Start()
    {
        yield return new WaitForSeconds(1);
        _settings = Settings.Get();
        if (GameConfig.Get().IsServer())
        {
            Destroy(this.gameObject);
        }
    }

    public void CheckSettings()
    {
        _settings = Settings.Get();
        // A land with its own time of day, any value other than -1, overrides the player's
        // setting.
        if (ReferenceManager.Instance.mainPlayerEnteredLand != null &&
            ReferenceManager.Instance.mainPlayerEnteredLand.timeOfDayNumber != -1)
        {
            return;
        }

        // Setting values map to presets as 0 Day, 1 Evening, 2 Night, 3 MidNight, 4 Dawn; any
        // other value changes nothing.
        if (_settings.timeChangeType == 0)
        {
            CustomSettime(TimeOfDayType.Day);
        }
        else if (_settings.timeChangeType == 1)
        {
            CustomSettime(TimeOfDayType.Evening);
        }
        else if (_settings.timeChangeType == 3)
        {
            CustomSettime(TimeOfDayType.MidNight);
        }
        else if (_settings.timeChangeType == 2)
        {
            CustomSettime(TimeOfDayType.Night);
        }
        else if (_settings.timeChangeType == 4)
        {
            CustomSettime(TimeOfDayType.Dawn);
        }
    }

    //this is only local and just settings for ligts and post-process
    //Do not refactor this
    public void CustomSettime(TimeOfDayType timeOfDayType)
    {
        timeOfDayController.UpdateSkyForCurrentTime();
        // Find returns null when no config matches, and the next line would then throw, so every
        // used type needs an entry.
        var value = timeOfDayConfigs.Find(x => x.timeOfDayType == timeOfDayType);
        timeOfDayController.skyTime = value.timeOfDayValue;
        sunObject.gameObject.SetActive(value.sunEnable);
        sunObject.intensity = value.sunIntensity;
        sunObject.color = value.sunColor;
        moonObject.gameObject.SetActive(value.moonEnable);
        moonObject.intensity = value.moonIntensity;
        moonObject.color = value.moonColor;
        bloom.enabled = value.bloomEnabled;
        // Threshold and intensity are only written while bloom is enabled.
        if (bloom.enabled)
        {
            bloom.thresholdGamma = value.bloomThreshold;
            bloom.intensity = value.bloomIntensity;
        }

        postProcess.Saturation = value.saturation;
        RenderSettings.ambientSkyColor = value.skyColor;
        RenderSettings.ambientEquatorColor = value.equatorColor;
        RenderSettings.ambientGroundColor = value.groundColor;
        RenderSettings.fogColor = value.fogColor;
    }

    public void DisableWeatherSystem()
    {
        timeOfDayController.gameObject.SetActive(false);
    }

    public void EnableWeatherSystem()
    {
        timeOfDayController.gameObject.SetActive(true);
    }

    public System.Collections.Generic.List<TimeOfDayConfig> timeOfDayConfigs = new();
}
