namespace RLD
{
//-------------------------------

public struct GizmoBehaviorInitParams
{
/// <summary>
/// This is the only field, so a default instance leaves Gizmo null.
/// </summary>
public Gizmo Gizmo;
} // end struct

//-------------------------------

} // end namespace
