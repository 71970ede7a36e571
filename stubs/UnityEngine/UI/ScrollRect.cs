// Stands in for UnityEngine.UI.ScrollRect: the scroll state as numbers; content is not moved.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        float m_ScrollSensitivity = 1f;
        float m_HorizontalNormalizedPosition;
        float m_VerticalNormalizedPosition = 1f;

        public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
        public float horizontalNormalizedPosition { get { return m_HorizontalNormalizedPosition; } set { m_HorizontalNormalizedPosition = value; } }
        public float verticalNormalizedPosition { get { return m_VerticalNormalizedPosition; } set { m_VerticalNormalizedPosition = value; } }
        public Vector2 velocity { get; set; }
    }
}
