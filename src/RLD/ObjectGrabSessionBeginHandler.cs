namespace RLD
{
//-------------------

public delegate void ObjectGrabSessionBeginHandler();

//-------------------

} // end namespace
