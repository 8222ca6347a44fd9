namespace RLD
{
//----------------------------------

public delegate void GizmoPreHoverEnterHandler(Gizmo gizmo, int handleId);

//----------------------------------

} // end namespace
