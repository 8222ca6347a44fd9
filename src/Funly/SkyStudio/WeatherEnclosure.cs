/*
 * Holds near and far texture tiling values for an object that must carry a MeshRenderer.
 */
using UnityEngine;

namespace Funly.SkyStudio
{
    /// <summary>
    /// Clouds container.
    /// </summary>
    [RequireComponent(typeof(MeshRenderer))]
    public class WeatherEnclosure : MonoBehaviour
    {
        public Vector2 nearTextureTiling = new Vector3(1, 1);
        public Vector2 farTextureTiling = new Vector2(1, 1);
    }
}
