/// <summary>
/// Times of day, with MidNight as the zero default.
/// </summary>
public enum TimeOfDayType
{
    MidNight,
    Day,
    Dawn,
    Evening,
    Night
}
