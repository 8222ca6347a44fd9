namespace RLD
{
//------------------------------

public delegate void GizmoPreDragEndHandler(Gizmo gizmo, int handleId);

//------------------------------

} // end namespace
