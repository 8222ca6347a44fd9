namespace RLD
{
//-----------------------

public delegate void ObjectSelectionDisabled();

//-----------------------

} // end namespace
