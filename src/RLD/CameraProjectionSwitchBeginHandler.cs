namespace RLD
{
//--------------------------

public delegate void CameraProjectionSwitchBeginHandler(CameraPrjSwitchTransition.Type transitionType);

//--------------------------

} // end namespace
