using UnityEngine;

namespace UIs.Helper
{
    /// <summary>
    /// Converts positions between world, screen and canvas spaces.
    /// </summary>
    public static class RectHelper
    {
        /// <summary>
        /// Point in canvasRect's local space where worldPosition appears on screen. The screen is
        /// stretched over the rect's size, measured from the rect's pivot.
        /// </summary>
        public static Vector2 WorldToCanvasPoint(Camera camera, Vector3 worldPosition, RectTransform canvasRect)
        {
            if (!camera)
            {
                camera = Camera.main;
            }

            Vector3 screenPoint = camera ? camera.WorldToScreenPoint(worldPosition) : worldPosition;
            Vector2 size = canvasRect.rect.size;
            Vector2 viewport = new Vector2(screenPoint.x / Screen.width, screenPoint.y / Screen.height);

            return new Vector2((viewport.x - canvasRect.pivot.x) * size.x,
                (viewport.y - canvasRect.pivot.y) * size.y);
        }
    }
}
