using UnityEngine;

namespace RLD
{
//--------------------------------

public delegate void InputDeviceDoubleTapHandler(IInputDevice inputDevice, Vector2 position);

//--------------------------------

} // end namespace
