namespace RLD
{
//---------------------------------

public delegate void ObjectSelectionManipSessionEndHandler(ObjectSelectionManipSession session);

//---------------------------------

} // end namespace
