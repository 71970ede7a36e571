// Stands in for UnityEngine.GameObject: components, active state, Find and primitives.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only Cube and Plane exist here; Unity's enum also has Sphere, Capsule, Cylinder and Quad.
    /// </summary>
    public enum PrimitiveType { Cube = 3, Plane = 4 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool asset)
        {
            m_Name = name;
            m_IsAsset = asset;
            var t = new Transform();
            t.m_GameObject = this;
            m_Transform = t;
            m_Components.Add(t);
            if (!asset) Scene.roots.Add(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is stored here; Unity accepts only layers 0 to 31 and reports an error for
        /// others.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is stored here; Unity throws for a tag not defined in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy { get { return !m_IsAsset && !m_Destroyed && ActiveChain; } }

        internal bool ActiveChain
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            if (!m_IsAsset) Scene.SyncTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (!type.IsInstanceOfType(m_Transform)) m_Transform.ReplaceWith(type);
                return m_Transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { r.m_Type0, r.m_Type1 })
                    if (req != null && !req.IsAbstract && Find(req) == null) AddComponent(req);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            var mb = c as MonoBehaviour;
            if (mb != null && !m_IsAsset) { Scene.Register(mb); Scene.Sync(mb); }
        }

        internal Component Find(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T) return (T)(object)c;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_Components)
                if (c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            if (includeInactive || ActiveChain) Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            foreach (Component c in go.m_Components)
                if (c is T) list.Add((T)(object)c);
            foreach (Transform child in go.m_Transform.m_Children)
                if (includeInactive || child.m_GameObject.m_ActiveSelf) Collect(child.m_GameObject, includeInactive, list);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.ActiveChain) continue;
                T c = t.m_GameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            if (name.StartsWith("/"))
            {
                string[] parts = name.Substring(1).Split(new[] { '/' }, 2);
                foreach (GameObject root in Scene.roots.ToArray())
                    if (root.m_Name == parts[0] && root.activeInHierarchy)
                    {
                        Transform t = parts.Length > 1 ? root.m_Transform.Find(parts[1]) : root.m_Transform;
                        if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
                    }
                return null;
            }
            string[] split = name.Split(new[] { '/' }, 2);
            foreach (GameObject root in Scene.roots.ToArray())
            {
                GameObject found = FindBelow(root, split[0], split.Length > 1 ? split[1] : null);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject FindBelow(GameObject go, string first, string rest)
        {
            if (!go.m_ActiveSelf) return null;
            if (go.m_Name == first)
            {
                Transform t = rest == null ? go.m_Transform : go.m_Transform.Find(rest);
                if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                GameObject found = FindBelow(child.m_GameObject, first, rest);
                if (found != null) return found;
            }
            return null;
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            bool plane = type == PrimitiveType.Plane;
            float h = plane ? 5f : 0.5f;
            var mesh = new Mesh();
            mesh.name = type.ToString();
            // The cube here has 8 shared corners and the plane a single quad; Unity's built-in
            // cube has 24 vertices and its plane a 10 by 10 grid of 121.
            mesh.vertices = plane
                ? new[] { new Vector3(-h, 0f, -h), new Vector3(h, 0f, -h), new Vector3(h, 0f, h), new Vector3(-h, 0f, h) }
                : new[] { new Vector3(-h, -h, -h), new Vector3(h, -h, -h), new Vector3(h, h, -h), new Vector3(-h, h, -h),
                          new Vector3(-h, -h, h), new Vector3(h, -h, h), new Vector3(h, h, h), new Vector3(-h, h, h) };
            mesh.triangles = plane
                ? new[] { 0, 2, 1, 0, 3, 2 }
                : new[] { 0, 2, 1, 0, 3, 2, 4, 5, 6, 4, 6, 7, 0, 1, 5, 0, 5, 4, 3, 7, 6, 3, 6, 2, 0, 4, 7, 0, 7, 3, 1, 2, 6, 1, 6, 5 };
            mesh.RecalculateBounds();
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>();
            // A Plane gets a flat BoxCollider here, where Unity gives it a MeshCollider.
            go.AddComponent<BoxCollider>().size = plane ? new Vector3(10f, 0f, 10f) : Vector3.one;
            return go;
        }
    }
}
