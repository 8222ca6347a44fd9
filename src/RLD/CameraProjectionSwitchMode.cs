/*
 * Projection switch modes: Transition 0 or Instant 1.
 */
namespace RLD
{
//---------------------

public enum CameraProjectionSwitchMode
{
    Transition = 0,
    Instant = 1
}

//---------------------

} // end namespace
