/*
 * 2D plane slider controller: handle, transform and epsilon updates, plus real extent points.
 */
using UnityEngine;

namespace RLD
{
//
public interface IGizmoPlaneSlider2DController
{
void UpdateHandles();

void UpdateTransforms();

void UpdateEpsilons();

Vector2 GetRealExtentPoint(Shape2DExtentPoint extentPt);
}
//
} // end namespace
