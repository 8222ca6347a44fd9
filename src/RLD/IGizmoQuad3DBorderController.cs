/*
 * 3D quad border controller, whose epsilon and transform updates take a zoom factor.
 */
namespace RLD
{
//
public interface IGizmoQuad3DBorderController
{
void UpdateHandles();

void UpdateEpsilons(float zoomFactor);

void UpdateTransforms(float zoomFactor);
}
//
} // end namespace
