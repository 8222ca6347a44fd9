namespace RLD
{
//----------------------

public delegate void ObjectSelectionEnabled();

//----------------------

} // end namespace
