/*
 * Four circle extent points: Up 0, Right 1, Bottom 2, Left 3.
 */
namespace RLD
{
//--------------------

public enum CircleExtent
{
    Up = 0,
    Right = 1,
    Bottom = 2,
    Left = 3
}

//--------------------

} // end namespace
