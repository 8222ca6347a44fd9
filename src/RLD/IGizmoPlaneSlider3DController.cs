/*
 * 3D plane slider controller, whose transform and epsilon updates take a zoom factor.
 */
namespace RLD
{
//
public interface IGizmoPlaneSlider3DController
{
void UpdateHandles();

void UpdateTransforms(float zoomFactor);

void UpdateEpsilons(float zoomFactor);
}
//
} // end namespace
