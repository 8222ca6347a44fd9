namespace RLD
{
//-------------------------

public delegate void CameraCanUseScrollWheelHandler(YesNoAnswer answer);

//-------------------------

} // end namespace
