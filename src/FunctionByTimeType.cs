/// <summary>
/// Four actions chosen by time: disable, destroy, or enable or disable on active.
/// </summary>
public enum FunctionByTimeType
{
    Disable,
    Destroy,
    EnableOnActive,
    DisableOnActive
}
