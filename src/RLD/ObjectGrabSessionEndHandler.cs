namespace RLD
{
//-----------------

public delegate void ObjectGrabSessionEndHandler();

//-----------------

} // end namespace
