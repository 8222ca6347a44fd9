namespace RLD
{
//----------------------------

public delegate void ObjectSelectionChangedHandler(ObjectSelectionChangedEventArgs args);

//----------------------------

} // end namespace
