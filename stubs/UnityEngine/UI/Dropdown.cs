// Stands in for UnityEngine.UI.Dropdown: options and the chosen index; no list is shown.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData(string text) { this.text = text; }

            public string text { get; set; }
        }

        public class DropdownEvent : UnityEvent<int> { }

        Text m_ItemText;
        int m_Value;
        List<OptionData> m_Options = new List<OptionData>();
        DropdownEvent m_OnValueChanged = new DropdownEvent();

        public Text itemText { get { return m_ItemText; } set { m_ItemText = value; } }
        public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }
        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        // Clamped to the options; onValueChanged when it changes.
        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || m_Options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        /// <summary>
        /// Unity's AddOptions also refreshes the shown caption, but this stub has no caption and
        /// only appends to the list.
        /// </summary>
        public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
        }
    }
}
