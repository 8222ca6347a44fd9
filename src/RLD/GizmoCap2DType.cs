/*
 * 2D cap shapes: Quad 0, Circle 1, Arrow 2.
 */
namespace RLD
{
//-------------------

public enum GizmoCap2DType
{
    Quad = 0,
    Circle = 1,
    Arrow = 2
}

//-------------------

} // end namespace
