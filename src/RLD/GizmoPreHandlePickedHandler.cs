namespace RLD
{
//----------------------------------

public delegate void GizmoPreHandlePickedHandler(Gizmo gizmo, int handleId);

//----------------------------------

} // end namespace
