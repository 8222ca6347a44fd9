/*
 * 2D circle border types; Thin, value 0, is the only member.
 */
namespace RLD
{
//---------------------------

public enum GizmoCircle2DBorderType
{
    Thin = 0
}

//---------------------------

} // end namespace
