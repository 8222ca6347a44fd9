namespace RLD
{
//--------------------------------

public delegate void GizmoPreDragUpdateHandler(Gizmo gizmo, int handleId);

//--------------------------------

} // end namespace
