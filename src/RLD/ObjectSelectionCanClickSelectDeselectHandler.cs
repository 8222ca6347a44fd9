namespace RLD
{
//---------------------------------------

public delegate void ObjectSelectionCanClickSelectDeselectHandler(YesNoAnswer answer);

//---------------------------------------

} // end namespace
