/*
 * Plays an intro once. The object destroys itself unless the intro is enabled in GameConfig, a
 * clip is set and that clip's name has no PlayerPrefs flag. Otherwise it sets the flag, hides
 * canvasgObj for the clip's length plus one second, then shows it again and removes itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class IntroVideoPlayer : MonoBehaviour
{
    public GameObject canvasgObj;
    public VideoPlayer videoPlayer;

    private IEnumerator Start()
    {
        if (!GameConfig.Get().ShowIntro)
        {
            Destroy(gameObject);
            yield break;
        }
        if (videoPlayer.clip == null)
        {
            Destroy(gameObject);
            yield break;
        }
        // The flag is keyed by clip name, so assigning a different clip shows that intro once
        // more.
        if (PlayerPrefs.GetInt(videoPlayer.clip.name) == 1)
        {
            Destroy(gameObject);
            yield break;
        }
        PlayerPrefs.SetInt(videoPlayer.clip.name, 1);
        canvasgObj.SetActive(false);
        yield return new WaitForSeconds((float)(videoPlayer.clip.length + 1.0f));
        canvasgObj.SetActive(true);
        Destroy(gameObject);
    }
    int skipCounter;
    void Update()
    {
        if (Input.anyKeyDown)
        {
            // The third key press in total skips the intro.
            skipCounter++;
            if (skipCounter >= 3)
            {
                canvasgObj.SetActive(true);
                Destroy(gameObject);
            }
        }
    }
}
