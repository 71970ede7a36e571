// Stands in for UnityEngine.UI.Selectable, Button, Toggle, ToggleGroup and Slider.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        bool m_Interactable = true;
        Image m_Image;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        // The graphic that shows the control's state; its own Image unless the layout names another.
        public Image image { get { return m_Image != null ? m_Image : GetComponent<Image>(); } set { m_Image = value; } }

        /// <summary>
        /// Unity also checks whether its enclosing CanvasGroups allow interaction, which this stub
        /// passes to CanvasGroup.Allows.
        /// </summary>
        public virtual bool IsInteractable() { return m_Interactable && CanvasGroup.Allows(transform, true, false); }

        // A control takes the press itself, so handlers above it don't (it shows its pressed state, nothing else here).
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // This stub's button answers a click of any pointer button, whereas Unity's Button
            // reacts to the left button only.
            if (IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool m_IsOn;
        ToggleGroup m_Group;

        ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                if (m_Group != null && IsActive()) m_Group.RegisterToggle(this);
            }
        }

        // In a group, turning one on turns the others off; in a group that doesn't allow all off, the
        // last one on stays on. The group's changes come before this toggle's own event.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (m_Group != null && IsActive() && (m_IsOn || !m_Group.allowSwitchOff && !m_Group.AnyTogglesOn()))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
                m_OnValueChanged.Invoke(m_IsOn);
            }
        }

        protected override void OnEnable() { if (m_Group != null) m_Group.RegisterToggle(this); }
        protected override void OnDisable() { if (m_Group != null) m_Group.UnregisterToggle(this); }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // A click of any pointer button flips this stub's toggle, whereas Unity's Toggle
            // reacts to the left button only.
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        bool m_AllowSwitchOff;
        readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
        internal void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in m_Toggles.ToArray())
                if (t != toggle) t.isOn = false;
        }

        public bool AnyTogglesOn() { return m_Toggles.Exists(t => t.isOn); }

        public void SetAllTogglesOff()
        {
            bool allow = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            foreach (Toggle t in m_Toggles.ToArray()) t.isOn = false;
            m_AllowSwitchOff = allow;
        }
    }

    public class Slider : Selectable, IDragHandler
    {
        public class SliderEvent : UnityEvent<float> { }

        float m_MinValue;
        float m_MaxValue = 1f;
        bool m_WholeNumbers;
        float m_Value;
        RectTransform m_HandleRect;

        SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        /// <summary>
        /// Unity moves the handle's anchors to match the value, but this stub only stores the rect
        /// and never moves it.
        /// </summary>
        public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; } }

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value); } }

        // Clamped to the range (and rounded for whole numbers); onValueChanged when it changes.
        public float value { get { return m_Value; } set { Set(value); } }

        // A press or a drag puts the value where the pointer is along the slider, left to right.
        public override void OnPointerDown(PointerEventData eventData) { Follow(eventData); }
        public virtual void OnDrag(PointerEventData eventData) { Follow(eventData); }

        /// <summary>
        /// This stub's slider follows any pointer button and measures along its own rect, whereas
        /// Unity's slider takes only the left button and measures along the handle's parent rect,
        /// keeping the offset of the press on the handle.
        /// </summary>
        void Follow(PointerEventData eventData)
        {
            var rt = transform as RectTransform;
            Vector2 local;
            if (!IsActive() || !IsInteractable() || rt == null || rt.rect.width <= 0f
                || !RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out local)) return;
            value = Mathf.Lerp(m_MinValue, m_MaxValue, (local.x - rt.rect.xMin) / rt.rect.width);
        }

        void Set(float input)
        {
            float v = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }
}
