/*
 * 3D line slider controller: zoom-aware transform and epsilon updates, plus its real size along a
 * direction.
 */
using UnityEngine;

namespace RLD
{
//
public interface IGizmoLineSlider3DController
{
void UpdateHandles();

void  UpdateTransforms(float zoomFactor);
void  UpdateEpsilons(float zoomFactor);
float GetRealSizeAlongDirection(Vector3 direction, float zoomFactor);
}
//
} // end namespace
