// Stand-in for RLD's input and shape types that the package's delegates and interfaces name (package not available here).
namespace RLD
{
    public interface IInputDevice { }

    public enum Shape2DExtentPoint
    {
        Left = 0,
        Top = 1,
        Right = 2,
        Bottom = 3
    }
}
