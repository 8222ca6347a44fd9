namespace RLD
{
//-----------------------------------

public delegate void GizmoPostHoverEnterHandler(Gizmo gizmo, int handleId);

//-----------------------------------

} // end namespace
