namespace RLD
{
//------------------------

public delegate void ObjectGridSnapSessionBeginHandler();

//------------------------

} // end namespace
