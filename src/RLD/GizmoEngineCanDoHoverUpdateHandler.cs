namespace RLD
{
//---------------------------------

public delegate void GizmoEngineCanDoHoverUpdateHandler(YesNoAnswer answer);

//---------------------------------

} // end namespace
