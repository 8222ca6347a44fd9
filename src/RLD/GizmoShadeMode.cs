/*
 * Gizmo shading: Lit 0 or Flat 1.
 */
namespace RLD
{
//-----------------

public enum GizmoShadeMode
{
    Lit = 0,
    Flat = 1
}

//-----------------

} // end namespace
