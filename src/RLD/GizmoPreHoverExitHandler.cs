namespace RLD
{
//---------------------------------

public delegate void GizmoPreHoverExitHandler(Gizmo gizmo, int handleId);

//---------------------------------

} // end namespace
