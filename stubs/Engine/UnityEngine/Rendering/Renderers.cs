// Stand-in for Unity's SkinnedMeshRenderer, SpriteRenderer and LineRenderer (engine not available here): renderers
// that keep what is set and report it back; nothing is drawn. Their bounds come from the mesh, sprite or points.
using System;

namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] Mesh m_Mesh;
        [SerializeField] Transform[] m_Bones = new Transform[0];
        [SerializeField] Bounds m_AABB;
        [SerializeField] bool m_HasLocalBounds;

        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
        public Transform[] bones { get => (Transform[])m_Bones.Clone(); set => m_Bones = (Transform[])(value ?? new Transform[0]).Clone(); }
        public new Bounds localBounds { get => LocalBounds(); set { m_AABB = value; m_HasLocalBounds = true; } }

        protected override Bounds LocalBounds() =>
            m_HasLocalBounds ? m_AABB : m_Mesh != null ? m_Mesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
    }

    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Vector2 m_Size = Vector2.one;

        public Sprite sprite { get => m_Sprite; set { m_Sprite = value; if (value != null && drawMode == SpriteDrawMode.Simple) m_Size = (Vector2)value.bounds.size; } }
        public Color color { get; set; } = Color.white;
        public SpriteDrawMode drawMode { get; set; }
        /// <summary>The sprite's size in simple mode; the size that was set in sliced and tiled modes.</summary>
        public Vector2 size { get => m_Size; set => m_Size = value; }

        protected override Bounds LocalBounds() =>
            m_Sprite == null ? new Bounds(Vector3.zero, Vector3.zero) :
            drawMode == SpriteDrawMode.Simple ? m_Sprite.bounds : new Bounds(Vector3.zero, new Vector3(m_Size.x, m_Size.y, 0f));
    }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[0];

        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public Color startColor { get; set; } = Color.white;

        /// <summary>Growing keeps the points and adds points at the origin; shrinking drops the last ones.</summary>
        public int positionCount
        {
            get => m_Positions.Length;
            set { var p = m_Positions; Array.Resize(ref p, Math.Max(0, value)); m_Positions = p; }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) { Debug.LogError($"LineRenderer.SetPosition index {index} out of bounds!"); return; }
            m_Positions[index] = position;
        }
        public Vector3 GetPosition(int index) => index >= 0 && index < m_Positions.Length ? m_Positions[index] : Vector3.zero;

        /// <summary>Sets up to positionCount points; positionCount itself is not changed.</summary>
        public void SetPositions(Vector3[] positions)
        {
            if (positions == null) return;
            Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));
        }

        protected override Bounds LocalBounds()
        {
            if (m_Positions.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
            Vector3 Local(Vector3 p) => useWorldSpace ? transform.InverseTransformPoint(p) : p;
            var b = new Bounds(Local(m_Positions[0]), Vector3.zero);
            foreach (var p in m_Positions) b.Encapsulate(Local(p));
            return b;
        }
    }
}
