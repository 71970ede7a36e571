// Stands in for Unity's scene bookkeeping: root objects, live scripts, their messages and end-of-frame destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class Messages
    {
        static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();

        /// <summary>
        /// Unity also sends OnMouseEnter, OnMouseOver, OnMouseExit and OnMouseUpAsButton, but this
        /// stub never looks them up, so scripts that define them get no calls.
        /// </summary>
        public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationQuit, OnApplicationPause,
            OnMouseDown, OnMouseDrag, OnMouseUp;

        internal static Messages For(Type type)
        {
            Messages m;
            if (cache.TryGetValue(type, out m)) return m;
            m = new Messages
            {
                Awake = Find(type, "Awake", 0), OnEnable = Find(type, "OnEnable", 0), Start = Find(type, "Start", 0),
                Update = Find(type, "Update", 0), LateUpdate = Find(type, "LateUpdate", 0), FixedUpdate = Find(type, "FixedUpdate", 0),
                OnDisable = Find(type, "OnDisable", 0), OnDestroy = Find(type, "OnDestroy", 0),
                OnApplicationQuit = Find(type, "OnApplicationQuit", 0), OnApplicationPause = Find(type, "OnApplicationPause", 1),
                OnMouseDown = Find(type, "OnMouseDown", 0), OnMouseDrag = Find(type, "OnMouseDrag", 0), OnMouseUp = Find(type, "OnMouseUp", 0)
            };
            cache[type] = m;
            return m;
        }

        internal static MethodInfo Find(Type type, string name, int parameters)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(flags))
                    if (m.Name == name && m.GetParameters().Length == parameters && !m.ContainsGenericParameters) return m;
            return null;
        }
    }

    internal static class Scene
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> pending = new List<Object>();
        static GameObject mouseDown;

        internal static object Send(MonoBehaviour b, MethodInfo m, params object[] args)
        {
            if (m == null) return null;
            try { return m.Invoke(b, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.Uncaught(e.InnerException ?? e); return null; }
        }

        internal static void Register(MonoBehaviour b)
        {
            if (b.m_Registered) return;
            b.m_Registered = true;
            behaviours.Add(b);
        }

        internal static void Sync(MonoBehaviour b)
        {
            if (b.m_Destroyed || b.m_GameObject == null || b.m_GameObject.m_IsAsset) return;
            bool active = b.m_GameObject.activeInHierarchy;
            if (active && !b.m_Awoken)
            {
                b.m_Awoken = true;
                Send(b, b.messages.Awake);
                if (b.m_Destroyed) return;
                active = b.m_GameObject.activeInHierarchy;
            }
            bool want = active && b.m_Enabled;
            if (want && !b.m_EnabledState) { b.m_EnabledState = true; Send(b, b.messages.OnEnable); }
            else if (!want && b.m_EnabledState) { b.m_EnabledState = false; Send(b, b.messages.OnDisable); }
            if (!active) Coroutines.Stop(b, c => true);
        }

        internal static List<GameObject> Tree(GameObject go)
        {
            var list = new List<GameObject>();
            AddTree(go, list);
            return list;
        }

        static void AddTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform c in go.m_Transform.m_Children) AddTree(c.m_GameObject, list);
        }

        static List<MonoBehaviour> Scripts(GameObject go)
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject g in Tree(go))
                foreach (Component c in g.m_Components)
                    if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
            return list;
        }

        internal static void SyncTree(GameObject go)
        {
            foreach (MonoBehaviour b in Scripts(go)) Sync(b);
        }

        internal static void SetAsset(GameObject go, bool asset)
        {
            List<MonoBehaviour> scripts = Scripts(go);
            if (asset)
                foreach (MonoBehaviour b in scripts)
                {
                    if (b.m_EnabledState) { b.m_EnabledState = false; Send(b, b.messages.OnDisable); }
                    Coroutines.Stop(b, c => true);
                    Unregister(b);
                }
            foreach (GameObject g in Tree(go)) g.m_IsAsset = asset;
            if (asset) return;
            foreach (MonoBehaviour b in scripts) Register(b);
            foreach (MonoBehaviour b in scripts) Sync(b);
        }

        // Puts asset trees into the scene as roots; they wake once all of them are in.
        internal static void Enter(params GameObject[] gos)
        {
            var scripts = new List<MonoBehaviour>();
            foreach (GameObject go in gos)
            {
                roots.Add(go);
                foreach (GameObject g in Tree(go)) g.m_IsAsset = false;
                scripts.AddRange(Scripts(go));
            }
            foreach (MonoBehaviour b in scripts) Register(b);
            foreach (MonoBehaviour b in scripts) Sync(b);
        }

        internal static void DestroyLater(Object obj)
        {
            if ((object)obj != null && !obj.m_Destroyed && !pending.Contains(obj)) pending.Add(obj);
        }

        internal static void DestroyPending()
        {
            for (int pass = 0; pending.Count > 0 && pass < 100; pass++)
            {
                Object[] now = pending.ToArray();
                pending.Clear();
                foreach (Object o in now) DestroyNow(o);
            }
        }

        /// <summary>
        /// An Object that is neither a GameObject nor a Component is only marked destroyed here.
        /// Unity would send a ScriptableObject its OnDisable and OnDestroy, and this stub does not.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed || obj.m_Dying) return;
            var go = obj as GameObject;
            var comp = obj as Component;
            if (go != null) DestroyObject(go);
            else if (comp is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (comp != null)
            {
                comp.m_Dying = true;
                var b = comp as MonoBehaviour;
                if (b != null) Retire(b);
                if (comp.m_GameObject != null) comp.m_GameObject.m_Components.Remove(comp);
                comp.m_Destroyed = true;
                if (b != null) Unregister(b);
            }
            else obj.m_Destroyed = true;
        }

        static void DestroyObject(GameObject go)
        {
            List<GameObject> tree = Tree(go);
            foreach (GameObject g in tree) g.m_Dying = true;
            List<MonoBehaviour> scripts = Scripts(go);
            foreach (MonoBehaviour b in scripts)
                if (b.m_EnabledState) { b.m_EnabledState = false; Send(b, b.messages.OnDisable); }
            foreach (MonoBehaviour b in scripts) Retire(b);
            go.m_Transform.Unlink();
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components) c.m_Destroyed = true;
                g.m_Destroyed = true;
            }
            foreach (MonoBehaviour b in scripts) Unregister(b);
        }

        static void Retire(MonoBehaviour b)
        {
            if (b.m_EnabledState) { b.m_EnabledState = false; Send(b, b.messages.OnDisable); }
            Coroutines.Stop(b, c => true);
            if (b.m_Awoken) Send(b, b.messages.OnDestroy);
        }

        static void Unregister(MonoBehaviour b)
        {
            if (b.m_Registered) { behaviours.RemoveAt(behaviours.FindIndex(x => ReferenceEquals(x, b))); b.m_Registered = false; }
        }

        internal static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour b in behaviours.ToArray())
                {
                    if (b.m_Started || !b.m_EnabledState || b.m_Destroyed) continue;
                    b.m_Started = true;
                    any = true;
                    var r = Send(b, b.messages.Start) as IEnumerator;
                    if (r != null && !b.m_Destroyed) Coroutines.Start(b, r, "Start");
                }
                if (!any) return;
            }
        }

        internal static void Call(Func<Messages, MethodInfo> message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.m_Started && b.m_EnabledState && !b.m_Destroyed) Send(b, message(b.messages));
        }

        // Unity's mouse messages: the left button's press sends OnMouseDown to the scripts of the object whose collider the main
        // camera's ray under the mouse hits first, OnMouseDrag goes to that object each later frame the button is held, OnMouseUp on release.
        internal static void SendMouse()
        {
            Camera cam = Camera.main;
            RaycastHit hit;
            if (Input.GetMouseButtonDown(0))
            {
                mouseDown = cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, cam.cullingMask & Physics.DefaultRaycastLayers) ? hit.collider.gameObject : null;
                SendTo(mouseDown, m => m.OnMouseDown);
            }
            else if (!Input.GetMouseButton(0)) { SendTo(mouseDown, m => m.OnMouseUp); mouseDown = null; }
            else SendTo(mouseDown, m => m.OnMouseDrag);
        }

        static void SendTo(GameObject go, Func<Messages, MethodInfo> message)
        {
            if (go != null && go.activeInHierarchy)
                foreach (Component c in go.m_Components.ToArray())
                    if (c is MonoBehaviour && !c.m_Destroyed) Send((MonoBehaviour)c, message(((MonoBehaviour)c).messages));
        }

        internal static void Clear()
        {
            for (int pass = 0; roots.Count > 0 && pass < 10; pass++)
            {
                foreach (GameObject go in roots.ToArray()) DestroyNow(go);
                DestroyPending();
            }
            roots.Clear();
            behaviours.Clear();
            pending.Clear();
            mouseDown = null;
        }
    }
}
