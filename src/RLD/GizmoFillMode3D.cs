/*
 * 3D fill modes: Filled 0 or Wire 1.
 */
namespace RLD
{
//---------------------

public enum GizmoFillMode3D
{
    Filled = 0,
    Wire = 1
}

//---------------------

} // end namespace
