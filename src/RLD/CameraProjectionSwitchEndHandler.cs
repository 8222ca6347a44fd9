namespace RLD
{
//-----------------------

public delegate void CameraProjectionSwitchEndHandler(CameraPrjSwitchTransition.Type transitionType);

//-----------------------

} // end namespace
