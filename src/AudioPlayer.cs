/*
 * Plays a random clip from a serialized array through one AudioSource, either as a one-shot effect
 * at the effect volume or as the source's main clip at the music volume. Both volumes are static,
 * so a change reaches every instance on its next play, and OnEnable can start either kind on its
 * own.
 */
using UnityEngine;

public class AudioPlayer : MonoBehaviour
{
    public static float MusicVolume { get; private set; } = 1;
    public static float AudioVolume { get; private set; } = 0.7f;

    [SerializeField] private AudioClip[] clips = null;
    [field: SerializeField] public AudioSource Source { get; private set; }

    public static void SetMusicVolume(float volume)
    {
        MusicVolume = volume;
    }

    public static void SetAudioVolume(float volume)
    {
        AudioVolume = volume;
    }
    
    [SerializeField] private bool playAudioOnEnable;
    [SerializeField] private bool playMusicOnEnable;

    private void OnEnable()
    {
        if (playAudioOnEnable)
        {
            PlayAudio();
        }
        
        if (playMusicOnEnable)
        {
            PlayMusic();
        }
    }

    public void PlayAudio()
    {
        // Returns early on an empty array, since index 0 would be out of range.
        if (clips.Length == 0)
        {
            return;
        }


        Source.volume = AudioVolume;

        
        // The int form of Random.Range excludes its upper bound, so any index from 0 to Length - 1
        // can be picked.
        Source.PlayOneShot(clips[Random.Range(0, clips.Length)]);
    }

    public void PlayMusic(bool loop = true)
    {
        if (clips.Length == 0)
        {
            return;
        }


        Source.clip = clips[Random.Range(0, clips.Length)];

        
        Source.volume = MusicVolume;
        Source.loop = loop;
        Source.Play();
    }
}
