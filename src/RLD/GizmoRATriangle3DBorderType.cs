/*
 * RATriangle 3D border types; Thin, value 0, is the only member.
 */
namespace RLD
{
//------------------------------------

public enum GizmoRATriangle3DBorderType
{
    Thin = 0
}

//------------------------------------

} // end namespace
