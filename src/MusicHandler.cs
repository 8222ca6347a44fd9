/*
 * Starts a random non-looping track. Every 10 seconds of scaled time it checks the source and
 * starts another random track if the last one has ended. Focus, pause and quit events reset that
 * countdown.
 */
using UnityEngine;

public class MusicHandler : MonoBehaviour
{
    [SerializeField] private AudioPlayer player;

    private float timer;
    private float changeMusicChecker = 10;

    private void Start()
    {
        player.PlayMusic(false);
    }

    private void Update()
    {
        timer += Time.deltaTime;

        if (timer > changeMusicChecker)
        {
            timer = 0;
            if (!player.Source.isPlaying)
            {
                player.PlayMusic(false);
            }
        }
    }

    private void OnApplicationFocus(bool focus)
    {
        timer = 0;
    }

    private void OnApplicationQuit()
    {
        timer = 0;
    }

    private void OnApplicationPause(bool pause)
    {
        timer = 0;
    }
}
