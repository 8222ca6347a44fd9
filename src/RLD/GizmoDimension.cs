/*
 * Gizmo dimensions: None 0, Dim2D 1, Dim3D 2, so zero means none.
 */
namespace RLD
{
//-----------------------

public enum GizmoDimension
{
    None = 0,
    Dim2D = 1,
    Dim3D = 2
}

//-----------------------

} // end namespace
