/*
 * 2D polygon border types: Thin 0 or Thick 1.
 */
namespace RLD
{
//----------------------------

public enum GizmoPolygon2DBorderType
{
    Thin = 0,
    Thick = 1
}

//----------------------------

} // end namespace
