namespace RLD
{
//-----------------

public delegate void Object2ObjectSnapSessionEndHandler();

//-----------------

} // end namespace
