/*
 * 2D fill modes: Filled 0, Border 1, or FilledAndBorder 2.
 */
namespace RLD
{
//---------------------

public enum GizmoFillMode2D
{
    Filled = 0,
    Border = 1,
    FilledAndBorder = 2
}

//---------------------

} // end namespace
