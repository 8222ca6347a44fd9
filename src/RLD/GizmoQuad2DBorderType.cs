/*
 * 2D quad border types; Thin, value 0, is the only member.
 */
namespace RLD
{
//---------------------------

public enum GizmoQuad2DBorderType
{
    Thin = 0
}

//---------------------------

} // end namespace
