// Stands in for UnityEngine.RectTransform: anchors, pivot and size; the rect comes from the parent rect as in Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f), m_Pivot = new Vector2(0.5f, 0.5f);
        Vector2 m_SizeDelta = new Vector2(100f, 100f), m_AnchoredPosition;
        // The local x and y last placed from m_AnchoredPosition; a different localPosition means the
        // position was set through Transform, and anchoredPosition is taken back from it.
        Vector2 m_Placed;

        protected internal RectTransform() { }

        public Vector2 anchoredPosition
        {
            get { Pull(); return m_AnchoredPosition; }
            set { m_AnchoredPosition = value; Place(); }
        }

        public Vector2 sizeDelta { get { return m_SizeDelta; } set { Relayout(() => m_SizeDelta = value); } }
        public Vector2 pivot { get { return m_Pivot; } set { Relayout(() => m_Pivot = value); } }
        public Vector2 anchorMin { get { return m_AnchorMin; } set { Relayout(() => m_AnchorMin = value); } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { Relayout(() => m_AnchorMax = value); } }

        // The lower-left corner relative to the lower-left anchor.
        public Vector2 offsetMin
        {
            get { Vector2 a = anchoredPosition; return new Vector2(a.x - m_SizeDelta.x * m_Pivot.x, a.y - m_SizeDelta.y * m_Pivot.y); }
            set
            {
                Vector2 d = value - offsetMin;
                Relayout(() =>
                {
                    m_SizeDelta -= d;
                    m_AnchoredPosition += new Vector2(d.x * (1f - m_Pivot.x), d.y * (1f - m_Pivot.y));
                });
            }
        }

        // The upper-right corner relative to the upper-right anchor.
        public Vector2 offsetMax
        {
            get { Vector2 a = anchoredPosition; return new Vector2(a.x + m_SizeDelta.x * (1f - m_Pivot.x), a.y + m_SizeDelta.y * (1f - m_Pivot.y)); }
            set
            {
                Vector2 d = value - offsetMax;
                Relayout(() =>
                {
                    m_SizeDelta += d;
                    m_AnchoredPosition += new Vector2(d.x * m_Pivot.x, d.y * m_Pivot.y);
                });
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = Size();
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        Vector2 Size()
        {
            var canvas = GetComponent<Canvas>();
            if (canvas != null && canvas.isRoot) return canvas.Size();
            var p = m_Parent as RectTransform;
            if (p == null) return m_SizeDelta;
            Vector2 ps = p.rect.size;
            return new Vector2(ps.x * (m_AnchorMax.x - m_AnchorMin.x), ps.y * (m_AnchorMax.y - m_AnchorMin.y)) + m_SizeDelta;
        }

        // The point in the parent's rect that anchoredPosition is measured from.
        Vector2 AnchorReference()
        {
            var p = m_Parent as RectTransform;
            if (p == null) return Vector2.zero;
            Rect r = p.rect;
            float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
            float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
            return new Vector2(r.x + r.width * ax, r.y + r.height * ay);
        }

        void Pull()
        {
            if (m_LocalPosition.x == m_Placed.x && m_LocalPosition.y == m_Placed.y) return;
            m_Placed = new Vector2(m_LocalPosition.x, m_LocalPosition.y);
            m_AnchoredPosition = m_Placed - AnchorReference();
        }

        void Place()
        {
            m_Placed = AnchorReference() + m_AnchoredPosition;
            m_LocalPosition = new Vector3(m_Placed.x, m_Placed.y, m_LocalPosition.z);
        }

        // Changes this rect and keeps the anchored positions of it and the rects below it, as Unity does.
        void Relayout(System.Action change)
        {
            var rects = new List<RectTransform>();
            Collect(this, rects);
            foreach (RectTransform r in rects) r.Pull();
            change();
            foreach (RectTransform r in rects) r.Place();
        }

        static void Collect(RectTransform r, List<RectTransform> rects)
        {
            rects.Add(r);
            foreach (Transform c in r.m_Children)
            {
                var rc = c as RectTransform;
                if (rc != null) Collect(rc, rects);
            }
        }

        // After SetParent: the rect keeps its world position (taken back into anchoredPosition) or its
        // anchoredPosition, and the rects below it keep theirs.
        internal override void OnParentChanged(bool worldPositionStays)
        {
            if (worldPositionStays) m_Placed = new Vector2(float.NaN, float.NaN);
            var rects = new List<RectTransform>();
            Collect(this, rects);
            foreach (RectTransform r in rects) { r.Pull(); r.Place(); }
        }
    }
}
