/*
 * 3D plane shapes: Quad 0, RATriangle 1, Circle 2.
 */
namespace RLD
{
//---------------------

public enum GizmoPlane3DType
{
    Quad = 0,
    RATriangle = 1,
    Circle = 2
}

//---------------------

} // end namespace
