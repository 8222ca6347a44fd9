namespace RLD
{
//-----------------------------------

public delegate void GizmoPostUpdateEndHandler(Gizmo gizmo);

//-----------------------------------

} // end namespace
