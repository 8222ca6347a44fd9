namespace RLD
{
//-----------------------------------

public delegate void ObjectSelectionManipSessionBeginHandler(ObjectSelectionManipSession session);

//-----------------------------------

} // end namespace
