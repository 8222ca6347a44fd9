namespace RLD
{
//------------------------------

public delegate void GizmoHandleCanHoverHandler(int handleId, Gizmo ownerGizmo, GizmoHandleHoverData handleHoverData,
    YesNoAnswer answer);

//------------------------------

} // end namespace
