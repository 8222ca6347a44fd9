namespace RLD
{
//-------------------------------

public delegate void GizmoPostEnabledHandler(Gizmo gizmo);

//-------------------------------

} // end namespace
