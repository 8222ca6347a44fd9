namespace RLD
{
//--------------------------------

public delegate void GizmoPreDragBeginHandler(Gizmo gizmo, int handleId);

//--------------------------------

} // end namespace
