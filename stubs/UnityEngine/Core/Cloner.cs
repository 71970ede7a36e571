// Stands in for Unity's Instantiate: a deep copy of the hierarchy, component fields copied, references inside the copy remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly ours = typeof(Object).Assembly;

        sealed class ByReference : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
        }

        internal static Object Clone(Object original) { return Clone(original, true); }

        internal static Object Clone(Object original, bool enterScene)
        {
            if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var comp = original as Component;
            GameObject go = original as GameObject ?? (comp != null ? comp.m_GameObject : null);
            if (go == null)
            {
                Object o = original.ShallowCopy();
                o.m_Name = original.m_Name + "(Clone)";
                return o;
            }
            var map = new Dictionary<object, object>(new ByReference());
            GameObject copy = CopyTree(go, null, map);
            copy.m_Name = go.m_Name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map.ToArray())
                if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            if (enterScene) Scene.Enter(copy);
            return comp != null ? (Object)map[comp] : copy;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.m_Name, true) { layer = src.layer, tag = src.tag, hideFlags = src.hideFlags };
            dst.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = dst;
            Transform st = src.m_Transform;
            if (st.GetType() != typeof(Transform)) dst.m_Transform.ReplaceWith(st.GetType());
            Transform dt = dst.m_Transform;
            dt.m_LocalPosition = st.m_LocalPosition;
            dt.m_LocalRotation = st.m_LocalRotation;
            dt.m_LocalScale = st.m_LocalScale;
            map[st] = dt;
            if (parent != null) { dt.m_Parent = parent; parent.m_Children.Add(dt); }
            foreach (Component c in src.m_Components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_GameObject = dst;
                dst.m_Components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in st.m_Children) CopyTree(child.m_GameObject, dt, map);
            return dst;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(Transform) || t == typeof(MonoBehaviour)) continue;
                if (t == typeof(Behaviour)) { ((Behaviour)dst).m_Enabled = ((Behaviour)src).m_Enabled; continue; }
                bool standIn = t.Assembly == ours;
                foreach (FieldInfo f in t.GetFields(Members))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!standIn && !Serialized(f) && (src.m_LayoutMembers == null || !src.m_LayoutMembers.Contains(f))) continue;
                    f.SetValue(dst, Copy(f.GetValue(src), map, 0));
                }
            }
            if (src.m_LayoutMembers == null) return;
            dst.m_LayoutMembers = src.m_LayoutMembers;
            foreach (PropertyInfo p in src.m_LayoutMembers.OfType<PropertyInfo>())
                if (p.DeclaringType.Assembly != ours) p.SetValue(dst, Copy(p.GetValue(src, null), map, 0), null);
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral || f.IsStatic) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            Type t = f.FieldType;
            if (t.IsArray) t = t.GetElementType();
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.Assembly == ours || typeof(Object).IsAssignableFrom(t)
                || (t.IsSerializable && !t.IsGenericType && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t));
        }

        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            object mapped;
            if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            var array = v as Array;
            if (array != null && array.Rank == 1)
            {
                Array n = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) n.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)v) list.Add(Copy(x, map, depth + 1));
                return list;
            }
            // Every UnityEvent comes out as a new empty event; Unity's copy keeps the event's
            // persistent listeners, the ones set up in the inspector.
            if (v is UnityEventBase) return Activator.CreateInstance(t, true);
            if (depth < 7 && t.Assembly != ours && t.IsSerializable && !t.IsGenericType && !(v is Delegate))
            {
                object n = FormatterServices.GetUninitializedObject(t);
                for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                    foreach (FieldInfo f in b.GetFields(Members))
                        if (!f.IsStatic) f.SetValue(n, Serialized(f) ? Copy(f.GetValue(v), map, depth + 1) : f.GetValue(v));
                return n;
            }
            return v;
        }
    }
}
