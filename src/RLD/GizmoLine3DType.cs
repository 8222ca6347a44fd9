/*
 * 3D line types: Thin 0, Box 1, Cylinder 2.
 */
namespace RLD
{
//------------------

public enum GizmoLine3DType
{
    Thin = 0,
    Box = 1,
    Cylinder = 2
}

//------------------

} // end namespace
