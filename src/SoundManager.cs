/*
 * Client-side audio hub: server builds destroy it, and clients publish it as Instance. One-shot
 * effects play through soundPlayer. ChangeMusic fades the music out, swaps the clip and fades back
 * in to musicVolume.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;
    public float soundVolume;
    public float musicVolume;
    public AudioSource soundPlayer;
    public AudioSource musicPlayer;
    Coroutine changeMusicCo;
    GameConfig _gameConfig;
    SceneContent _sceneContent;
    public void Start()
    {
        _gameConfig = GameConfig.Get();
        _sceneContent = SceneContent.Get();

        if (_gameConfig.IsServer())
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    void SetupInitialSoundAndMusicValues()
    {
        soundVolume = 1;
        musicVolume = 1;
    }

    public void PlayOneShotSoundEffect(AudioClip audioClip, float volume = -1)
    {
        if (audioClip == null)
        {
            return;
        }
        // A volume of -1 means the default, full volume 1.
        float final_volume = volume == -1 ? 1f : volume;
        soundPlayer.PlayOneShot(audioClip, final_volume);
    }
    public void ChangeMusic(AudioClip musicClip)
    { 
        // Any running fade is stopped so two fades never compete; the new one starts from the
        // current volume.
        if(changeMusicCo != null)
        {
            StopCoroutine(changeMusicCo);
        }
        changeMusicCo = StartCoroutine(ChangeMusicIE(musicClip));
    }

    IEnumerator ChangeMusicIE(AudioClip musicClip)
    {
        while (musicPlayer.volume > 0)
        {
            // Volume moves by one unit per second, so fading from 1 to 0 takes about a second; a
            // null clip still fades in with nothing playing.
            musicPlayer.volume -= Time.deltaTime;
            yield return null;
        }
        musicPlayer.Stop();
        musicPlayer.clip = musicClip;
        if (musicClip != null)
        {
            musicPlayer.Play();
        }
        while (musicPlayer.volume < musicVolume)
        {
            musicPlayer.volume += Time.deltaTime;
            yield return null;
        }
        // Snaps any overshoot back, for example 0.51 down to a musicVolume of 0.5.
        musicPlayer.volume = musicVolume;
    }
}
