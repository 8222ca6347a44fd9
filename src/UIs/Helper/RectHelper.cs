using UnityEngine;

namespace UIs.Helper
{
    /// <summary>
    /// Converts positions between world and canvas spaces.
    /// </summary>
    public static class RectHelper
    {
        /// <summary>
        /// Point in canvasRect's local space where worldPosition appears through the camera: the
        /// camera's view is stretched over the rect, measured from the rect's pivot.
        /// </summary>
        public static Vector2 WorldToCanvasPoint(Camera camera, Vector3 worldPosition, RectTransform canvasRect)
        {
            Vector2 viewport = camera.WorldToViewportPoint(worldPosition);
            return Vector2.Scale(viewport - canvasRect.pivot, canvasRect.rect.size);
        }
    }
}
