/*
 * 3D circle border controller, whose epsilon and transform updates take a zoom factor.
 */
namespace RLD
{
//
public interface IGizmoCircle3DBorderController
{
void UpdateHandles();

void UpdateEpsilons(float zoomFactor);

void UpdateTransforms(float zoomFactor);
}
//
} // end namespace
