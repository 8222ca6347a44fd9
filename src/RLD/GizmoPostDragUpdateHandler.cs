namespace RLD
{
//---------------------------------

public delegate void GizmoPostDragUpdateHandler(Gizmo gizmo, int handleId);

//---------------------------------

} // end namespace
