namespace RLD
{
//----------------------------------------

public delegate void GizmoPreDragBeginAttemptHandler(Gizmo gizmo, int handleId);

//----------------------------------------

} // end namespace
