/*
 * Grab surface flags as bits 1, 2 and 4, so they can be combined bitwise.
 */
namespace RLD
{
//--------------------

public enum ObjectGrabSurfaceFlags
{
Mesh    = 1 << 0,
Terrain = 1 << 1,
Grid    = 1 << 2
}

//--------------------

} // end namespace
