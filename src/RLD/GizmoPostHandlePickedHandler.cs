namespace RLD
{
//-----------------------------------

public delegate void GizmoPostHandlePickedHandler(Gizmo gizmo, int handleId);

//-----------------------------------

} // end namespace
