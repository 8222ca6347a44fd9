/*
 * Four cone base extents: Right 0, Back 1, Left 2, Forward 3.
 */
namespace RLD
{
//-------------------

public enum ConeBaseExtent
{
    Right = 0,
    Back = 1,
    Left = 2,
    Forward = 3
}

//------------------

} // end namespace
