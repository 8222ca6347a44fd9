namespace RLD
{
//--------------------------------

public delegate void GizmoPostDisabledHandler(Gizmo gizmo);

//--------------------------------

} // end namespace
