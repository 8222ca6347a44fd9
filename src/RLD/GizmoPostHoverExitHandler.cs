namespace RLD
{
//----------------------------------

public delegate void GizmoPostHoverExitHandler(Gizmo gizmo, int handleId);

//----------------------------------

} // end namespace
