/*
 * 2D quad border controller: parameterless handle, epsilon and transform updates.
 */
namespace RLD
{
//
public interface IGizmoQuad2DBorderController
{
void UpdateHandles();

void UpdateEpsilons();

void UpdateTransforms();
}
//
} // end namespace
