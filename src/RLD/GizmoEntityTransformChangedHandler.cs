namespace RLD
{
//-----------------------------

public delegate void GizmoEntityTransformChangedHandler(GizmoTransform transform, GizmoTransform.ChangeData changeData);

//-----------------------------

} // end namespace
