/*
 * Camera focus modes: Instant 0, Constant 1 and Smooth 2.
 */
namespace RLD
{
//---------------------

public enum CameraFocusMode
{
    Instant = 0,
    Constant = 1,
    Smooth = 2
}

//---------------------

} // end namespace
