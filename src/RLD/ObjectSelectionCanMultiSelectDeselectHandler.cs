namespace RLD
{
//--------------------------------------------

public delegate void ObjectSelectionCanMultiSelectDeselectHandler(YesNoAnswer answer);

//--------------------------------------------

} // end namespace
