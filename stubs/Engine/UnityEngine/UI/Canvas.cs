// Stand-in for Unity's UI canvas types (engine not available here): Canvas, CanvasGroup, CanvasRenderer and Font
// hold what is set; nothing is drawn.
using System;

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
        /// <summary>
        /// Empty body: nothing here holds geometry to clear, whereas Unity's call removes the
        /// renderer's vertices.
        /// </summary>
        public void Clear() { }
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public int fontSize { get; set; } = 14;
        /// <summary>
        /// Always true, even for a font that Unity would report as not dynamic.
        /// </summary>
        public bool dynamic => true;
        public Material material { get; set; }
    }
}
