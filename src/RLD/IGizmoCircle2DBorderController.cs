/*
 * 2D circle border controller: parameterless handle, epsilon and transform updates.
 */
namespace RLD
{
//
public interface IGizmoCircle2DBorderController
{
void UpdateHandles();

void UpdateEpsilons();

void UpdateTransforms();
}
//
} // end namespace
