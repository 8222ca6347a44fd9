/*
 * Binds the settings popup's sliders, toggles and dropdown to the Settings object and applies them
 * to the running game. OnEnable copies the stored values into the controls and caches every
 * AudioVolumeSetter, MusicComponentCode and SoundComponentCode, including inactive ones. While the
 * popup is open, FixedUpdate pushes the control values into Settings on each physics step and
 * applies them to audio sources, voice chat, camera far planes and the quality level. OnDisable,
 * and again OnDestroy, write the controls back to Settings and save them.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using RenderHeads.Media.AVProVideo;
using Cinemachine;

public class setCurrentSetting : MonoBehaviour
{
    public Slider drawDestance, Quality, PostProcess, musicVolume, soundVolume, voiceVolume, SensitivityVolume;
    public Toggle alert, camLockSkate, muteSounds;
    public TMP_Dropdown weatherTypeDp;
    /// <summary>
    /// Cached in OnEnable; objects created later are not picked up until the popup is enabled
    /// again.
    /// </summary>
    AudioVolumeSetter[] audioVolumeSetters;
    MusicComponentCode[] musicVolumeSetters;
    SoundComponentCode[] soundVolumeSetters;
    
    private void OnEnable()
    {
        var settings = Settings.Get();

        weatherTypeDp.value = settings.timeChangeType;
        // The slider holds the distance as a fraction of maxFarDistance. A FarDistance of 600 with
        // a maximum of 1200 shows as 0.5, and SetDistance and OnDisable multiply it back.
        drawDestance.value = settings.FarDistance / GameConfig.Get().maxFarDistance;
        Quality.value = settings.qualityLevel;
        SensitivityVolume.value = settings.sensitivityVolume;
        musicVolume.value = settings.musicVolume;
        soundVolume.value = settings.soundVolume;
        voiceVolume.value = settings.VoiceVolume;
        alert.isOn = settings.notificationSound;
        camLockSkate.isOn = settings.camLockSkate;
        muteSounds.isOn = settings.muteSounds;

        audioVolumeSetters = FindObjectsOfType<AudioVolumeSetter>(true);
        musicVolumeSetters = FindObjectsOfType<MusicComponentCode>(true);
        soundVolumeSetters = FindObjectsOfType<SoundComponentCode>(true);
    }
    private void OnDestroy()
    {
        OnDisable();
    }
    private void OnDisable()
    {
        var settings = Settings.Get();
        // During teardown Settings.Get may return null, and then nothing is written or saved.
        if (settings == null)
        {
            return;
        }

        settings.sensitivityVolume = SensitivityVolume.value;
        settings.timeChangeType = weatherTypeDp.value;
        settings.musicVolume = musicVolume.value;
        settings.soundVolume = soundVolume.value;
        settings.VoiceVolume = voiceVolume.value;
        settings.notificationSound = alert.isOn;
        settings.camLockSkate = camLockSkate.isOn;
        settings.muteSounds = muteSounds.isOn;
       
        settings.FarDistance = drawDestance.value * GameConfig.Get().maxFarDistance;

        settings.qualityLevel = Quality.value;

        Settings.Get().SaveSettingValues();
    }


    /// <summary>
    /// Every apply runs on each physics step. Most of them do nothing unless gamemanager has a
    /// popup open, so closing the popup through tpsController.hidePopup, which clears
    /// curentOpenPopup, stops them.
    /// </summary>
    private void FixedUpdate()
    {
        SetSound();
        SetVoice();
        SetSensitivity();
        SetMusic();
        SetDistance();
        SetNotifications();
        SetWeatherType();
        SetQuality();
    }
    #region weather type
    private void SetWeatherType()
    {
        Settings.Get().timeChangeType = weatherTypeDp.value;
        // Unlike most setters here, this one has no open-popup guard, so
        // WeatherManager.CheckSettings is called on every step while this component is active.
        WeatherManager.Instance.CheckSettings();
    }
    #endregion

    #region set sound functions
    public void SetSound()
    {
        if (gamemanager.Instance.curentOpenPopup != null)
        {
            Settings.Get().soundVolume = soundVolume.value;

            AudioSource audioSound = ReferenceManager.Instance.RP.GetComponent<AudioSource>();
            AudioSource audiorkSound = ReferenceManager.Instance.XP.GetComponent<AudioSource>();
            AudioSource msgSound = ReferenceManager.Instance.msg_board.GetComponent<AudioSource>();

            audioSound.volume = Settings.Get().soundVolume;
            audiorkSound.volume = Settings.Get().soundVolume;
            msgSound.volume = Settings.Get().soundVolume;
            // The mute toggle acts on the global listener, silencing all audio at 0, whatever the
            // individual volumes are.
            AudioListener.volume = Settings.Get().muteSounds ? 0 : 1;
        }
    }

    public void SetVoice()
    {
        if (gamemanager.Instance.curentOpenPopup != null)
        {
            Settings.Get().VoiceVolume = voiceVolume.value;
            // Set volume to all voice chat audio sources
            if (VivoxVoiceManager.Instance != null)
            {
                VivoxVoiceManager.Instance.SetVolume(Settings.Get().VoiceVolume);
            }
        }
    }

    public void SetSensitivity()
    {
        if (gamemanager.Instance.curentOpenPopup != null)
        {
            Settings.Get().sensitivityVolume = SensitivityVolume.value;
        }
    }

    public void SetMusic()
    {
        if (gamemanager.Instance.curentOpenPopup != null)
        {

            Settings.Get().musicVolume = musicVolume.value;

            for (int i = 0; i < audioVolumeSetters.Length; i++)
            {
                // isMusic is tested first, so a setter flagged both music and sound is treated as
                // music. The Unity null check skips entries destroyed since caching.
                if (audioVolumeSetters[i] && audioVolumeSetters[i].isMusic)
                {
                    if (audioVolumeSetters[i].GetComponent<MediaPlayer>())
                    {
                        // A video player's volume takes priority over an AudioSource on the same
                        // object. With musicVolume 0.8 and multiplier 0.5 the volume becomes 0.4.
                        audioVolumeSetters[i].GetComponent<MediaPlayer>().AudioVolume = (Settings.Get().musicVolume * audioVolumeSetters[i].multiplier);
                    }
                    else if (audioVolumeSetters[i].GetComponent<AudioSource>())
                    {
                        audioVolumeSetters[i].GetComponent<AudioSource>().volume = (Settings.Get().musicVolume * audioVolumeSetters[i].multiplier);
                    }
                }
                else if (audioVolumeSetters[i] && audioVolumeSetters[i].isSound)
                {
                    // Sound setters scale every AudioSource on the object, using the sound volume
                    // and not the music one.
                    var audioSource = audioVolumeSetters[i].GetComponents<AudioSource>();

                    foreach (var item in audioSource)
                    {
                        item.volume = (Settings.Get().soundVolume * audioVolumeSetters[i].multiplier);
                    }
                }
            }
            for (int i = 0; i < musicVolumeSetters.Length; i++)
            {
                if (musicVolumeSetters[i])
                {
                    musicVolumeSetters[i].UpdateVolume();
                }
            }
            for (int i = 0; i < soundVolumeSetters.Length; i++)
            {
                if (soundVolumeSetters[i])
                {
                    soundVolumeSetters[i].UpdateVolume();
                }
            }
        }
    }

    #endregion

    public void SetDistance()
    {
        if (gamemanager.Instance.curentOpenPopup != null)
        {
            float vl = drawDestance.value;
            // All four of the player's virtual cameras get the same far clip plane, so switching
            // cameras keeps the same draw distance.
            ReferenceManager.Instance.playerMovments.aimCamera.m_Lens.FarClipPlane = vl * GameConfig.Get().maxFarDistance;
            ReferenceManager.Instance.playerMovments.followCamera.m_Lens.FarClipPlane = vl * GameConfig.Get().maxFarDistance;
            ReferenceManager.Instance.playerMovments.balloonCamera.m_Lens.FarClipPlane = vl * GameConfig.Get().maxFarDistance;
            ReferenceManager.Instance.playerMovments.focuseCamera.m_Lens.FarClipPlane = vl * GameConfig.Get().maxFarDistance;
        }
    }

    public void SetQuality()
    {
        if (gamemanager.Instance.curentOpenPopup != null)
        {
            float vl = Quality.value;
            // The slider value is cut down to a whole level, so 2.7 selects level 2.
            // SetQualityLevel is called only on a change, because it also applies costly settings.
            if ((int)vl != QualitySettings.GetQualityLevel())
            {
                QualitySettings.SetQualityLevel((int)vl, true);
            }

            // Bloom on the main camera stays off only for values up to 0.2, so level 0 disables it
            // and any higher level enables it.
            bool isBloomUIActive = vl > .2f;
            Camera.main.GetComponent<Kino.Bloom>().enabled = isBloomUIActive;
        }
    }

    /// <summary>
    /// No popup guard here, so the three toggles are copied into Settings on every step.
    /// </summary>
    public void SetNotifications()
    {
        Settings.Get().notificationSound = alert.isOn;
        Settings.Get().muteSounds = muteSounds.isOn;
        Settings.Get().camLockSkate = camLockSkate.isOn;
    }
}
