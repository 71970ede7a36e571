// Stands in for UnityEngine.Component and UnityEngine.Behaviour: a part of a GameObject, and one that can be enabled.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal System.Collections.Generic.List<System.Reflection.MemberInfo> m_LayoutMembers;

        public GameObject gameObject { get { return m_GameObject; } }
        /// <summary>
        /// With no GameObject set this gives null; in Unity every component has a transform.
        /// </summary>
        public Transform transform { get { return m_GameObject != null ? m_GameObject.m_Transform : null; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                var mb = this as MonoBehaviour;
                if (mb != null && m_GameObject != null && !m_GameObject.m_IsAsset) Scene.Sync(mb);
            }
        }
    }
}
