/*
 * Cylinder extents, with the same names and values as ConeBaseExtent.
 */
namespace RLD
{
//-------------------

public enum CylinderExtent
{
    Right = 0,
    Back = 1,
    Left = 2,
    Forward = 3
}

//------------------

} // end namespace
