/*
 * Pauses or resumes the game by setting Unity's global timeScale to 0 or 1, then tells listeners
 * the running flag and the new scale, in that order.
 */
using System;

public static class TimeScaleHandler
{
    public static event Action<bool> ChangeStateListenters;
    public static event Action<float> ChangeStateValueListenters;

    public static void Play()
    {
        UnityEngine.Time.timeScale = 1f;
        ChangeStateListenters?.Invoke(true);
        ChangeStateValueListenters?.Invoke(UnityEngine.Time.timeScale);
    }

    public static void Stop()
    {
        UnityEngine.Time.timeScale = 0f;
        ChangeStateListenters?.Invoke(false);
        ChangeStateValueListenters?.Invoke(UnityEngine.Time.timeScale);
    }
}
