/*
 * Each frame scales the object uniformly to amplitude × maxScale + startScale, taken from the raw
 * or the buffered amplitude.
 */
using UnityEngine;

public class ScaleOnAmplitude : MonoBehaviour
{
    public AnalyzeAudio audioData;
    public bool useBuffer;

    public float startScale;
    public float maxScale;

    // Update is called once per frame
    void Update()
    {
        // Example: amplitude 0.5, maxScale 2, startScale 1 gives a scale of 2.
        float scale = (audioData.Amplitude * maxScale) + startScale;
        float scaleBuffer = (audioData.AmplitudeBuffer * maxScale) + startScale;
        if (!useBuffer)
        {
            transform.localScale = new Vector3(1, 1, 1) * scale;
        }
        else
        {
            transform.localScale = new Vector3(1, 1, 1) * scaleBuffer;
        }
    }
}
