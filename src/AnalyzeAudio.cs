using UnityEngine;

/// <summary>
/// Reads the loudness of an audio source each frame from its spectrum: Amplitude follows it at once,
/// AmplitudeBuffer rises with it and falls back slowly.
/// </summary>
public class AnalyzeAudio : MonoBehaviour
{
    public AudioSource audioSource;
    public float bufferDecrease = 0.005f;

    public float Amplitude { get; private set; }
    public float AmplitudeBuffer { get; private set; }

    private readonly float[] samples = new float[512];
    private float highestAmplitude = 0.0001f;

    private void Update()
    {
        audioSource.GetSpectrumData(samples, 0, FFTWindow.Blackman);
        float sum = 0f;
        for (int i = 0; i < samples.Length; i++)
        {
            sum += samples[i];
        }

        highestAmplitude = Mathf.Max(highestAmplitude, sum);
        Amplitude = sum / highestAmplitude;
        AmplitudeBuffer = Amplitude > AmplitudeBuffer ? Amplitude : Mathf.Max(0f, AmplitudeBuffer - bufferDecrease);
    }
}
