/*
 * 3D circle border styles: Thin 0, Torus 1, CylindricalTorus 2.
 */
namespace RLD
{
//---------------------------

public enum GizmoCircle3DBorderType
{
    Thin = 0,
    Torus = 1,
    CylindricalTorus = 2
}

//---------------------------

} // end namespace
