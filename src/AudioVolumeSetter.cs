using System.Collections;
using Mirror;
using RenderHeads.Media.AVProVideo;
using UnityEngine;

/// <summary>
/// Just a little hack to set AudioSource volume on enable
/// </summary>
public class AudioVolumeSetter : MonoBehaviour
{
    /// <summary>
    /// Scales the setting, e.g. musicVolume 0.8 with multiplier 0.5 gives volume 0.4.
    /// </summary>
    public float multiplier = 1f;
    public bool isMusic;
    public bool isSound;
    public bool isZombieHouseSound;

    private void OnEnable()
    {
        if (GameConfig.Get().IsServer())
        {
            if (GetComponent<MediaPlayer>()) Destroy(GetComponent<MediaPlayer>());

            if (GetComponent<AudioSource>()) GetComponent<AudioSource>().enabled = false;
        }
        else
        {
            StopAllCoroutines();
            StartCoroutine(SetVoluem());
        }
    }

    /// <summary>
    /// Waits a frame at a time until gamemanager.Instance exists, then sets volumes once; settings
    /// changed later apply only on the next enable.
    /// </summary>
    private IEnumerator SetVoluem()
    {
        while (gamemanager.Instance == null) yield return null;
        var allsounds = GetComponents<AudioSource>();
        // isMusic takes precedence over isSound; with neither set, volumes stay unchanged.
        if (isMusic)
        {
            if (allsounds.Length > 0)
                for (var i = 0; i < allsounds.Length; i++)
                    allsounds[i].volume = Settings.Get().musicVolume * multiplier;
        }
        else if (isSound)
        {
            if (allsounds.Length > 0)
                for (var i = 0; i < allsounds.Length; i++)
                    allsounds[i].volume = Settings.Get().soundVolume * multiplier;
        }
    }

    /// <summary>
    ///     Method to toggle the spooky room sound on or off.
    ///     This is to avoid unity loading the music and playing it the whole map.
    /// </summary>
    public void SetSoundEffectForZombieHouse(bool set)
    {
        // Requires an AudioSource on this object.
        GetComponent<AudioSource>().enabled = set;
    }
}
