/*
 * Contract for updating the viewport of a given RTSceneGizmoCamera.
 */
namespace RLD
{
//
public interface ISceneGizmoCamViewportUpdater
{
void Update(RTSceneGizmoCamera sceneGizmoCamera);
}
//
} // end namespace
