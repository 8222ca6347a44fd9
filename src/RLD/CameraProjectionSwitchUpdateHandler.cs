namespace RLD
{
//--------------------------

public delegate void CameraProjectionSwitchUpdateHandler(CameraPrjSwitchTransition.Type transitionType);

//--------------------------

} // end namespace
