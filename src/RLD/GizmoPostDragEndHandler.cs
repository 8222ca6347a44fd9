namespace RLD
{
//-------------------------------

public delegate void GizmoPostDragEndHandler(Gizmo gizmo, int handleId);

//-------------------------------

} // end namespace
