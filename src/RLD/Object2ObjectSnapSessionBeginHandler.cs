namespace RLD
{
//-------------------

public delegate void Object2ObjectSnapSessionBeginHandler();

//-------------------

} // end namespace
