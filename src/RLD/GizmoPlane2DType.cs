/*
 * 2D plane shapes: Quad 0, Circle 1, Polygon 2.
 */
namespace RLD
{
//---------------------

public enum GizmoPlane2DType
{
    Quad = 0,
    Circle = 1,
    Polygon = 2
}

//---------------------

} // end namespace
