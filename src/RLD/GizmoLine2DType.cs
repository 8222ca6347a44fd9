/*
 * 2D line types: Thin 0 or Box 1.
 */
namespace RLD
{
//------------------

public enum GizmoLine2DType
{
    Thin = 0,
    Box = 1
}

//------------------

} // end namespace
