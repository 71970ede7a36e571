// Stands in for UnityEngine.UI.InputField: text with its events, focus, and the number content types.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler
    {
        public enum ContentType { Standard, IntegerNumber, DecimalNumber }

        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }

        static InputField s_Focused;

        string m_Text = "";
        Text m_TextComponent;
        Graphic m_Placeholder;
        ContentType m_ContentType;
        SubmitEvent m_OnEndEdit = new SubmitEvent();
        OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        bool m_Focused;

        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; Show(); } }
        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; Show(); } }
        public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; } }
        public bool isFocused { get { return m_Focused; } }

        // Kept to what the content type lets through; onValueChanged when it changes.
        public string text
        {
            get { return m_Text; }
            set
            {
                string t = Filter(value ?? "");
                if (t == m_Text) return;
                m_Text = t;
                Show();
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        string Filter(string s)
        {
            if (m_ContentType == ContentType.Standard) return s;
            var b = new System.Text.StringBuilder();
            foreach (char c in s)
                if (char.IsDigit(c) || c == '-' && b.Length == 0
                    || c == '.' && m_ContentType == ContentType.DecimalNumber && b.ToString().IndexOf('.') < 0)
                    b.Append(c);
            return b.ToString();
        }

        void Show()
        {
            if (m_TextComponent != null) m_TextComponent.text = m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = m_Text.Length == 0;
        }

        public void ActivateInputField()
        {
            // Unity's field takes focus on its next update, so isFocused turns true a frame later,
            // but this stub focuses at once.
            if (!IsActive() || !IsInteractable() || m_Focused) return;
            EndFocusedEdit(gameObject);
            m_Focused = true;
            s_Focused = this;
        }

        internal void EndEdit()
        {
            if (!m_Focused) return;
            m_Focused = false;
            if (s_Focused == this) s_Focused = null;
            m_OnEndEdit.Invoke(m_Text);
        }

        // A press elsewhere than the focused field ends its edit, as the field loses the selection.
        internal static void EndFocusedEdit(GameObject pressed)
        {
            if (s_Focused == null) return;
            Selectable own = pressed != null ? pressed.GetComponentInParent<Selectable>() : null;
            if (own != s_Focused) s_Focused.EndEdit();
        }

        /// <summary>
        /// Any pointer button activates this stub's field, whereas Unity's field ignores presses
        /// other than the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { ActivateInputField(); }

        protected override void OnDisable() { EndEdit(); }
    }
}
