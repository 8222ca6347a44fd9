/*
 * Gizmo spaces: Global 0 or Local 1.
 */
namespace RLD
{
//-------------------

public enum GizmoSpace
{
    Global = 0,
    Local = 1
}

//-------------------

} // end namespace
