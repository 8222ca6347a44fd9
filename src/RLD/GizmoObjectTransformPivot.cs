/*
 * Transform pivot choices: object group center, mesh pivot, center pivot, custom world pivot or
 * custom object-local pivot, numbered 0 to 4.
 */
namespace RLD
{
//------------------------------

public enum GizmoObjectTransformPivot
{
    ObjectGroupCenter = 0,
    ObjectMeshPivot = 1,
    ObjectCenterPivot = 2,
    CustomWorldPivot = 3,
    CustomObjectLocalPivot = 4
}

//------------------------------

} // end namespace
