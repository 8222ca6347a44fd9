namespace RLD
{
//-------------------------

public delegate void CameraCanProcessInputHandler(YesNoAnswer answer);

//-------------------------

} // end namespace
