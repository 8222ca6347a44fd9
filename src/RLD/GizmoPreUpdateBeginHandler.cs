namespace RLD
{
//------------------------------------

public delegate void GizmoPreUpdateBeginHandler(Gizmo gizmo);

//------------------------------------

} // end namespace
