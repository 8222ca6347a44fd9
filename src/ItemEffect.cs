/// <summary>
/// Item effects Pulsing, Fade and None; the zero default is Pulsing, not None.
/// </summary>
public enum ItemEffect
{
    Pulsing,
    Fade,
    None
}
