/*
 * Snap modes: Relative 0 or Absolute 1.
 */
namespace RLD
{
//------------------

public enum GizmoSnapMode
{
    Relative = 0,
    Absolute = 1
}

//------------------

} // end namespace
