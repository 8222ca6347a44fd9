// Stand-in for Unity's UnityEngine.Camera (engine not available here): keeps its settings, nothing is drawn;
// the screen/viewport/world conversions and rays follow the camera's transform, field of view and pixel size.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        // Cameras in the order they woke up; Camera.main takes the first enabled one tagged "MainCamera".
        static readonly List<Camera> awake = new List<Camera>();
        static Camera() => Engine.Resetting += () => awake.Clear();

        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] float m_NearClipPlane = 0.3f;
        [SerializeField] float m_FarClipPlane = 1000f;
        [SerializeField] Rect m_NormalizedViewPortRect = new Rect(0f, 0f, 1f, 1f);
        [SerializeField] float m_Aspect = -1f;

        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = Mathf.Clamp(value, 1e-5f, 179f); }
        public float nearClipPlane { get => m_NearClipPlane; set => m_NearClipPlane = value; }
        public float farClipPlane { get => m_FarClipPlane; set => m_FarClipPlane = value; }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get => m_NormalizedViewPortRect; set => m_NormalizedViewPortRect = value; }

        public static Camera main
        {
            get
            {
                awake.RemoveAll(c => c == null);
                foreach (var c in awake)
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        void Awake() { if (!awake.Contains(this)) awake.Add(this); }

        // ---- size ----
        int TargetWidth => targetTexture != null ? targetTexture.width : Screen.width;
        int TargetHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public Rect pixelRect
        {
            get
            {
                var r = m_NormalizedViewPortRect;
                return new Rect(r.x * TargetWidth, r.y * TargetHeight, r.width * TargetWidth, r.height * TargetHeight);
            }
        }
        public int pixelWidth => Mathf.Max(1, Mathf.RoundToInt(pixelRect.width));
        public int pixelHeight => Mathf.Max(1, Mathf.RoundToInt(pixelRect.height));
        /// <summary>Width over height of the pixel rect until a script sets it; ResetAspect goes back to that.</summary>
        public float aspect { get => m_Aspect > 0f ? m_Aspect : (float)pixelWidth / pixelHeight; set => m_Aspect = value; }
        public void ResetAspect() => m_Aspect = -1f;

        /// <summary>Nothing is drawn: the target texture is cleared to the background colour so a ReadPixels sees something.</summary>
        public void Render()
        {
            var t = targetTexture;
            if (t == null || t.pixels == null) return;
            Color32 c = backgroundColor;
            for (int i = 0; i < t.pixels.Length; i++) t.pixels[i] = c;
        }

        // ---- conversions ----
        // Camera space here: +x right, +y up, +z forward (the direction the camera looks), in world units.
        Vector3 Position => transform.position;
        Quaternion Rotation => transform.rotation;
        float TanHalfFov => Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);

        Vector3 ViewportToCamera(Vector3 v)
        {
            float x = v.x * 2f - 1f, y = v.y * 2f - 1f;
            if (orthographic) return new Vector3(x * orthographicSize * aspect, y * orthographicSize, v.z);
            float h = TanHalfFov * v.z;
            return new Vector3(x * h * aspect, y * h, v.z);
        }

        Vector3 CameraToViewport(Vector3 c)
        {
            float hx, hy;
            if (orthographic) { hy = orthographicSize; hx = hy * aspect; }
            else { hy = TanHalfFov * c.z; hx = hy * aspect; }
            float vx = hx == 0f ? 0.5f : (c.x / hx + 1f) * 0.5f;
            float vy = hy == 0f ? 0.5f : (c.y / hy + 1f) * 0.5f;
            return new Vector3(vx, vy, c.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            var r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            var r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        /// <summary>z of the result is the distance in front of the camera along its forward axis.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position) =>
            CameraToViewport(Quaternion.Inverse(Rotation) * (position - Position));

        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));

        /// <summary>The ray starts on the near clip plane and goes through the viewport point.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            var near = ViewportToCamera(new Vector3(position.x, position.y, m_NearClipPlane));
            var dir = orthographic ? Vector3.forward : near;
            return new Ray(Position + Rotation * near, Rotation * dir);
        }

        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
    }
}
