/*
 * Input device kinds: Mouse 0, Touch 1, VRController 2.
 */
namespace RLD
{
//--------------------

public enum InputDeviceType
{
Mouse      = 0,
Touch      = 1,
VRController = 2
}

//--------------------

} // end namespace
