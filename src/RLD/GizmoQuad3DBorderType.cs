/*
 * 3D quad border types: Thin 0 or Box 1.
 */
namespace RLD
{
//---------------------------

public enum GizmoQuad3DBorderType
{
    Thin = 0,
    Box = 1
}

//---------------------------

} // end namespace
