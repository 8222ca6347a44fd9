namespace RLD
{
//----------------------

public delegate void ObjectGridSnapSessionEndHandler();

//----------------------

} // end namespace
