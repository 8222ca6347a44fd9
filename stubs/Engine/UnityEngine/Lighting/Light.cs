// Stand-in for Unity's UnityEngine.Light (engine not available here): keeps what is set and reports it back; nothing is lit.
namespace UnityEngine
{
    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3, Rectangle = 3, Disc = 4 }
    public enum LightRenderMode { Auto = 0, ForcePixel = 1, ForceVertex = 2 }

    public sealed class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public Color color { get; set; } = Color.white;
        public float spotAngle { get; set; } = 30f;
        public LightRenderMode renderMode { get; set; } = LightRenderMode.Auto;
        public float bounceIntensity { get; set; } = 1f;
        public int cullingMask { get; set; } = -1;
    }
}
