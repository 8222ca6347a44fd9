/*
 * 2D line slider controller: parameterless handle, transform and epsilon updates.
 */
namespace RLD
{
//
public interface IGizmoLineSlider2DController
{
void UpdateHandles();

void UpdateTransforms();

void UpdateEpsilons();
}
//
} // end namespace
