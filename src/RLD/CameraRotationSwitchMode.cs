/*
 * Rotation switch modes: Constant 0, Smooth 1, Instant 2; Instant is 0 in CameraFocusMode instead.
 */
namespace RLD
{
//------------------------

public enum CameraRotationSwitchMode
{
    Constant = 0,
    Smooth = 1,
    Instant = 2
}

//------------------------

} // end namespace
