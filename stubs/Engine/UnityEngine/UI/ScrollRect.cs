// Stand-in for Unity UI's ScrollRect and layout components (engine not available here). ScrollRect's
// normalized positions are computed from the content and viewport rects and move the content when set; velocity
// decays with inertia. Layout groups hold their settings; nothing is laid out.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IScrollHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IInitializePotentialDragHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] bool m_Inertia = true;
        [SerializeField] float m_DecelerationRate = 0.135f;
        [SerializeField] float m_ScrollSensitivity = 1f;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] Scrollbar m_VerticalScrollbar;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        [NonSerialized] Vector2 m_Velocity;
        [NonSerialized] bool m_Dragging;
        [NonSerialized] Vector2? m_PrevPosition;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public bool inertia { get => m_Inertia; set => m_Inertia = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public Scrollbar verticalScrollbar { get => m_VerticalScrollbar; set => m_VerticalScrollbar = value; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }

        RectTransform viewRect => m_Viewport != null ? m_Viewport : transform as RectTransform;

        // Content bounds in the viewport's local space.
        bool Bounds(out Rect view, out Rect contentRect)
        {
            view = default; contentRect = default;
            var vr = viewRect;
            if (m_Content == null || vr == null) return false;
            view = vr.rect;
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue);
            foreach (var c in corners)
            {
                var p = vr.InverseTransformPoint(c);
                min = Vector2.Min(min, p); max = Vector2.Max(max, p);
            }
            contentRect = Rect.MinMaxRect(min.x, min.y, max.x, max.y);
            return true;
        }

        float GetNormalized(int axis)
        {
            if (!Bounds(out var view, out var c)) return 0f;
            float viewMin = axis == 0 ? view.xMin : view.yMin, contentMin = axis == 0 ? c.xMin : c.yMin;
            float hidden = (axis == 0 ? c.width - view.width : c.height - view.height);
            if (hidden <= 0.0001f) return viewMin > contentMin + 0.001f ? 1f : 0f;
            return (viewMin - contentMin) / hidden;
        }

        void SetNormalized(float value, int axis)
        {
            if (!Bounds(out var view, out var c)) return;
            float hidden = axis == 0 ? c.width - view.width : c.height - view.height;
            float viewMin = axis == 0 ? view.xMin : view.yMin, contentMin = axis == 0 ? c.xMin : c.yMin;
            float newContentMin = viewMin - value * hidden;
            float offset = newContentMin - contentMin;
            if (Mathf.Abs(offset) < 0.001f) return;
            var delta = Vector3.zero;
            delta[axis] = offset;
            m_Content.position += viewRect.TransformVector(delta);
        }

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }
        public float horizontalNormalizedPosition { get => GetNormalized(0); set => SetNormalized(value, 0); }
        public float verticalNormalizedPosition { get => GetNormalized(1); set => SetNormalized(value, 1); }

        public virtual void Rebuild(int executing) { }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || m_Content == null) return;
            var delta = data.scrollDelta;
            delta.y *= -1;
            if (m_Vertical && !m_Horizontal) { if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) delta.y = delta.x; delta.x = 0; }
            if (m_Horizontal && !m_Vertical) { if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x)) delta.x = delta.y; delta.y = 0; }
            // No clamping or elastic pull-back follows, so the content can stay scrolled past its
            // bounds; Unity's default elastic movement springs it back.
            var pos = m_Content.anchoredPosition + delta * m_ScrollSensitivity;
            if (!m_Horizontal) pos.x = m_Content.anchoredPosition.x;
            if (!m_Vertical) pos.y = m_Content.anchoredPosition.y;
            m_Content.anchoredPosition = pos;
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => m_Velocity = Vector2.zero;
        public virtual void OnBeginDrag(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left && IsActive()) m_Dragging = true; }
        public virtual void OnEndDrag(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) m_Dragging = false; }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            // Adds the raw screen-pixel pointer delta, with no elastic limit; Unity maps the
            // pointer into the viewport's local space from where the drag began, so under canvas
            // scaling the distance moved differs.
            var pos = m_Content.anchoredPosition;
            if (m_Horizontal) pos.x += eventData.delta.x;
            if (m_Vertical) pos.y += eventData.delta.y;
            m_Content.anchoredPosition = pos;
        }

        protected override void OnDisable()
        {
            m_Dragging = false;
            m_Velocity = Vector2.zero;
            base.OnDisable();
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            float dt = Time.unscaledDeltaTime;
            // Velocity is never measured from dragging, so a released drag does not coast; Unity
            // derives velocity from drag movement for inertia to carry on.
            if (!m_Dragging && m_Velocity != Vector2.zero && dt > 0)
            {
                if (m_Inertia)
                {
                    var pos = m_Content.anchoredPosition;
                    if (m_Horizontal) pos.x += m_Velocity.x * dt; else m_Velocity.x = 0;
                    if (m_Vertical) pos.y += m_Velocity.y * dt; else m_Velocity.y = 0;
                    m_Content.anchoredPosition = pos;
                    m_Velocity *= Mathf.Pow(m_DecelerationRate, dt);
                    if (m_Velocity.magnitude < 1) m_Velocity = Vector2.zero;
                }
                else m_Velocity = Vector2.zero;
            }
            var now = m_Content.anchoredPosition;
            if (m_PrevPosition.HasValue && m_PrevPosition.Value != now) m_OnValueChanged.Invoke(normalizedPosition);
            m_PrevPosition = now;
            // Only the bar's value is set; Unity also sizes the bar from the visible fraction of
            // the content.
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.SetValueWithoutNotify(verticalNormalizedPosition);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        protected RectTransform rectTransform => transform as RectTransform;
        /// <summary>
        /// These are empty, so children keep whatever position and size they are given; Unity's
        /// layout groups arrange them.
        /// </summary>
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;

        public float spacing { get => m_Spacing; set => m_Spacing = value; }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Axis { Horizontal, Vertical }

        [SerializeField] Vector2 m_Spacing;

        public Vector2 spacing { get => m_Spacing; set => m_Spacing = value; }
    }
}
