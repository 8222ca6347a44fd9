/*
 * 2D polygon border controller: parameterless handle, epsilon and transform updates.
 */
namespace RLD
{
//
public interface IGizmoPolygon2DBorderController
{
void UpdateHandles();

void UpdateEpsilons();

void UpdateTransforms();
}
//
} // end namespace
