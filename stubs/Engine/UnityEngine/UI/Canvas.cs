// Stand-in for Unity's UI canvas types (engine not available here): Canvas, CanvasGroup, CanvasRenderer, Font,
// CanvasScaler and GraphicRaycaster hold what is set; nothing is drawn. CanvasScaler sets the canvas scale factor
// and a root screen-space canvas takes the screen size divided by it, as Unity's layout does.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] int m_SortingOrder;
        [SerializeField] float m_ScaleFactor = 1f;
        [SerializeField] float m_ReferencePixelsPerUnit = 100f;

        public RenderMode renderMode { get => m_RenderMode; set => m_RenderMode = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public float referencePixelsPerUnit { get => m_ReferencePixelsPerUnit; set => m_ReferencePixelsPerUnit = value; }
        public float scaleFactor { get => m_ScaleFactor; set { if (value > 0) m_ScaleFactor = value; } }

        public bool isRootCanvas
        {
            get
            {
                for (var t = transform.parent; t != null; t = t.parent)
                    if (t.GetComponent<Canvas>() is Canvas c && c.isActiveAndEnabled) return false;
                return true;
            }
        }
        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_BlocksRaycasts = true;
        [SerializeField] bool m_IgnoreParentGroups;

        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
        public bool ignoreParentGroups { get => m_IgnoreParentGroups; set => m_IgnoreParentGroups = value; }

        // Walks the groups from the object up: a group that is off decides; ignoreParentGroups stops the walk.
        internal static bool Allows(GameObject go, Func<CanvasGroup, bool> flag)
        {
            for (var t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!flag(g)) return false;
                    if (g.ignoreParentGroups) stop = true;
                }
                if (stop) return true;
            }
            return true;
        }
    }

    public sealed class CanvasRenderer : Component
    {
        [NonSerialized] Color m_Color = Color.white;
        [NonSerialized] float m_Alpha = 1f;

        public int materialCount { get; set; }
        public void SetColor(Color color) => m_Color = color;
        public Color GetColor() => m_Color;
        public void SetAlpha(float alpha) => m_Alpha = alpha;
        public void Clear() { }
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public int fontSize { get; set; } = 14;
        public bool dynamic => true;
        public Material material { get; set; }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
        public enum Unit { Centimeters, Millimeters, Inches, Points, Picas }

        [SerializeField] ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] float m_ScaleFactor = 1f;
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800, 600);
        [SerializeField] ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        [SerializeField] float m_ReferencePixelsPerUnit = 100f;
        [SerializeField] Unit m_PhysicalUnit = Unit.Points;

        public float scaleFactor { get => m_ScaleFactor; set { m_ScaleFactor = Mathf.Max(0.01f, value); Handle(); } }
        public float referencePixelsPerUnit { get => m_ReferencePixelsPerUnit; set => m_ReferencePixelsPerUnit = value; }

        protected override void OnEnable() { base.OnEnable(); Handle(); }
        protected virtual void Update() => Handle();

        protected virtual void Handle()
        {
            if (!isActiveAndEnabled) return;
            var canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.isRootCanvas || canvas.renderMode == RenderMode.WorldSpace) return;
            float factor = m_ScaleFactor;
            var screen = new Vector2(Screen.width, Screen.height);
            if (m_UiScaleMode == ScaleMode.ScaleWithScreenSize && m_ReferenceResolution.x > 0 && m_ReferenceResolution.y > 0)
            {
                float sx = screen.x / m_ReferenceResolution.x, sy = screen.y / m_ReferenceResolution.y;
                switch (m_ScreenMatchMode)
                {
                    case ScreenMatchMode.Expand: factor = Mathf.Min(sx, sy); break;
                    case ScreenMatchMode.Shrink: factor = Mathf.Max(sx, sy); break;
                    default:
                        factor = sx;
                        break;
                }
            }
            else if (m_UiScaleMode == ScaleMode.ConstantPhysicalSize)
            {
                float perUnit = m_PhysicalUnit switch { Unit.Centimeters => 2.54f, Unit.Millimeters => 25.4f, Unit.Inches => 1f, Unit.Points => 72f, _ => 6f };
                factor = Screen.dpi / perUnit;
            }
            canvas.scaleFactor = factor;
            canvas.referencePixelsPerUnit = m_ReferencePixelsPerUnit;
            if (transform is RectTransform rt)
            {
                rt.sizeDelta = screen / factor;
                rt.localScale = new Vector3(factor, factor, factor);
                rt.anchoredPosition = screen / 2f;
            }
        }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public override int sortOrderPriority { get { var c = GetComponent<Canvas>(); return c != null && c.renderMode == RenderMode.ScreenSpaceOverlay ? c.sortingOrder : base.sortOrderPriority; } }
    }
}
