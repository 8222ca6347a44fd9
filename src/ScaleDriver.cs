/// <summary>
/// Scale drivers: Amplitude 0 or AudioBand 1.
/// </summary>
public enum ScaleDriver
{
    Amplitude,
    AudioBand
}
