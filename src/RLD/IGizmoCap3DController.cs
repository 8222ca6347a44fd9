/*
 * 3D counterpart of IGizmoCap2DController using Vector3, where every method except UpdateHandles
 * also takes a zoom factor.
 */
using UnityEngine;

namespace RLD
{
//
public interface IGizmoCap3DController
{
void UpdateHandles();

void UpdateTransforms(float zoomFactor);

void  CapSlider3D(Vector3 sliderDirection, Vector3 sliderEndPt, float zoomFactor);
void  CapSlider3DInvert(Vector3 sliderDirection, Vector3 sliderEndPt, float zoomFactor);
float GetSliderAlignedRealLength(float zoomFactor);
}
//
} // end namespace
