/*
 * 2D cap controller: refreshes handles and transforms, places the cap at a slider end, normally or
 * inverted, and reports its aligned length.
 */
using UnityEngine;

namespace RLD
{
//
public interface IGizmoCap2DController
{
void UpdateHandles();

void UpdateTransforms();

void  CapSlider2D(Vector2 sliderDirection, Vector2 sliderEndPt);
void  CapSlider2DInvert(Vector2 sliderDirection, Vector2 sliderEndPt);
float GetSliderAlignedRealLength();
}
//
} // end namespace
