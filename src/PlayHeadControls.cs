/*
 * Binds a slider to an audio clip's play position, measured as time × frequency × channels. Update
 * pushes the position to the slider, and Scrub converts the slider value back to seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayHeadControls : MonoBehaviour
{
    public AudioSource audioSource;
    public Slider slider;

    void Start()
    {
        slider.minValue = 0;
        // Example: a 10 s, 44100 Hz stereo clip gives a maximum of 881999.
        slider.maxValue = audioSource.clip.length * audioSource.clip.frequency * audioSource.clip.channels - 1;
    }

    void Update()
    {
        slider.value = audioSource.time * audioSource.clip.frequency * audioSource.clip.channels;
    }

    public void Scrub()
    {
        audioSource.time = slider.value / (audioSource.clip.frequency * audioSource.clip.channels);
    }
}
