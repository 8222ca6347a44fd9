namespace RLD
{
//---------------------------------

public delegate void GizmoPostDragBeginHandler(Gizmo gizmo, int handleId);

//---------------------------------

} // end namespace
