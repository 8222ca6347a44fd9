/*
 * Drag channels: None 0, then Offset, Rotation and Scale as 1 to 3.
 */
namespace RLD
{
//------------------------

public enum GizmoDragChannel
{
    None = 0,
    Offset = 1,
    Rotation = 2,
    Scale = 3
}

//------------------------

} // end namespace
