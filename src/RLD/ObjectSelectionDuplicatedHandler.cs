namespace RLD
{
//--------------------------------

public delegate void ObjectSelectionDuplicatedHandler(ObjectSelectionDuplicationResult result);

//--------------------------------

} // end namespace
