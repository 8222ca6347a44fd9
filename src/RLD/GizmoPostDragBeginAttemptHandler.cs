namespace RLD
{
//-----------------------------------------

public delegate void GizmoPostDragBeginAttemptHandler(Gizmo gizmo, int handleId);

//-----------------------------------------

} // end namespace
