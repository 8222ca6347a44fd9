using UnityEngine;
using UnityEngine.EventSystems;

namespace Smiles
{
    /// <summary>
    /// Scales this RectTransform so that it matches the dimensions of its parent RectTransform.
    /// </summary>
    /// <remarks>
    /// Useful when using a <see cref="GridLayoutGroup"/> component and content size fitters where the parent needs to resize to the
    /// content. This addresses <see href="https://forum.unity.com/threads/content-size-fitter-and-nested-grid-layout-groups-dont-work.1251145/">Content Size Fitter and nested Grid Layout Groups don't work</see> 
    /// and <see href="https://forum.unity.com/threads/grid-layout-not-updating-properly.760542/">Grid layout not updating properly</see>.
    /// </remarks>
    [ExecuteAlways]
    public class ParentFitter : UIBehaviour
    {
        /// <summary>
        /// Re-checks the scale every frame.
        /// </summary>
        void LateUpdate()
        {
            // Runs the handler every frame, so the scale also follows parent resizes that do not
            // change this rect.
            this.OnRectTransformDimensionsChange();
        }

        /// <summary>
        /// Updates the scale when the dimensions of the RectTransform change.
        /// </summary>
        protected override void OnRectTransformDimensionsChange()
        {
            if (transform is not RectTransform rt) return;
            if (rt.parent is not RectTransform prt) return;

            // Note - the parent must use Anchor Min and Max to fill the entire parent.
            var rect = rt.rect;
            var prect = prt.rect;
            // A zero width or height would divide by zero, so the scale is left unchanged.
            if (rect.width == 0 || rect.height == 0) return;

            // A 200x100 rect inside a 400x300 parent gets scale (2, 3, 1). Scaling does not change
            // rect, so the ratio stays stable from frame to frame.
            var newScale = new Vector3(prect.width / rect.width, prect.height / rect.height, 1);
            // Writing only on change keeps the per-frame call from touching the transform when
            // nothing moved.
            if (rt.localScale == newScale) return;

            rt.localScale = newScale;
        }
    }
}
