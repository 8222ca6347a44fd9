/*
 * 3D cap shapes Cone, Pyramid, Box, Sphere and TriangPrism, numbered 0 to 4.
 */
namespace RLD
{
//-------------------

public enum GizmoCap3DType
{
    Cone = 0,
    Pyramid = 1,
    Box = 2,
    Sphere = 3,
    TriangPrism = 4
}

//-------------------

} // end namespace
