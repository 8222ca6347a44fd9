namespace RLD
{
//-------------------------------

public delegate void ObjectSelectionDeletedHandler();

//-------------------------------

} // end namespace
