// Stands in for Unity's prefab loading: builds an asset GameObject tree from a JSON layout (see DESIGN.md section 6).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LitJson;

namespace UnityEngine
{
    internal static class Layout
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Builds the layout (a JSON object, or a JSON string holding one) into an asset GameObject: not in the scene, no messages.</summary>
        public static GameObject Build(string json)
        {
            JsonData d = JsonMapper.ToObject(json);
            if (d.IsString) d = JsonMapper.ToObject((string)d);
            var later = new List<Action>();
            GameObject root = null;
            root = Node(d, null, later, () => root);
            foreach (Action a in later) a();
            return root;
        }

        static GameObject Node(JsonData d, Transform parent, List<Action> later, Func<GameObject> root)
        {
            var go = new GameObject(Has(d, "name") ? (string)d["name"] : "", true);
            if (parent != null) { go.m_Transform.m_Parent = parent; parent.m_Children.Add(go.m_Transform); }
            if (Has(d, "active")) go.m_ActiveSelf = (bool)d["active"];
            if (Has(d, "layer")) go.layer = (int)d["layer"];
            if (Has(d, "tag")) go.tag = (string)d["tag"];
            var used = new List<Component>();
            if (Has(d, "components"))
                foreach (JsonData c in d["components"])
                {
                    Type type = Types.Find((string)c["type"]);
                    Component comp = go.m_Components.FirstOrDefault(x => x.GetType() == type && !used.Contains(x)) ?? go.AddComponent(type);
                    used.Add(comp);
                    if (Has(c, "fields"))
                    {
                        JsonData fields = c["fields"];
                        later.Add(() => Assign(comp, fields, root()));
                    }
                }
            Transform t = go.m_Transform;
            if (Has(d, "position")) t.m_LocalPosition = (Vector3)Convert(d["position"], typeof(Vector3), null);
            if (Has(d, "rotation")) t.m_LocalRotation = (Quaternion)Convert(d["rotation"], typeof(Quaternion), null);
            if (Has(d, "scale")) t.m_LocalScale = (Vector3)Convert(d["scale"], typeof(Vector3), null);
            if (Has(d, "children"))
                foreach (JsonData child in d["children"]) Node(child, t, later, root);
            return go;
        }

        static bool Has(JsonData d, string key) { return d.IsObject && d.ContainsKey(key) && d[key] != null; }

        /// <summary>Sets the fields of an object (a ScriptableObject read from a file) from a JSON object.</summary>
        internal static void Fill(object target, string json) { Assign(target, JsonMapper.ToObject(json), null); }

        static void Assign(object target, JsonData fields, GameObject root)
        {
            foreach (string key in fields.Keys)
            {
                MemberInfo m = Member(target.GetType(), key);
                if (m == null) throw new ArgumentException("Layout: " + target.GetType().Name + " has no field or settable property '" + key + "'");
                var f = m as FieldInfo;
                var p = m as PropertyInfo;
                Type type = f != null ? f.FieldType : p.PropertyType;
                JsonData v = fields[key];
                object value;
                if (v != null && v.IsObject && !type.IsValueType && !typeof(Object).IsAssignableFrom(type))
                {
                    value = f != null ? f.GetValue(target) : p.GetValue(target, null);
                    if (value == null) value = Activator.CreateInstance(type, true);
                    Assign(value, v, root);
                }
                else value = Convert(v, type, root);
                if (f != null) f.SetValue(target, value);
                else p.SetValue(target, value, null);
                var comp = target as Component;
                if (comp != null && !(comp.m_LayoutMembers ?? (comp.m_LayoutMembers = new List<MemberInfo>())).Contains(m)) comp.m_LayoutMembers.Add(m);
            }
        }

        internal static MemberInfo Member(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Members);
                if (f != null) return f;
                PropertyInfo p = t.GetProperty(name, Members);
                if (p != null && p.GetSetMethod(true) != null) return p;
            }
            return null;
        }

        static object Convert(JsonData v, Type type, GameObject root)
        {
            if (v == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(GameObject)) return At(root, (string)v);
            if (typeof(Component).IsAssignableFrom(type) || (type.IsInterface && v.IsString))
            {
                GameObject go = At(root, (string)v);
                Component c = go.Find(type);
                if (c == null) throw new ArgumentException("Layout: no " + type.Name + " on '" + (string)v + "'");
                return c;
            }
            // A mesh named after a primitive (Cube, Plane) is Unity's built-in one.
            if (type == typeof(Mesh) && Enum.IsDefined(typeof(PrimitiveType), (string)v))
            {
                // Each reference builds its own mesh, so two fields naming Cube get different
                // objects; Unity's built-in Cube is one shared mesh.
                GameObject primitive = GameObject.CreatePrimitive((PrimitiveType)Enum.Parse(typeof(PrimitiveType), (string)v));
                Mesh mesh = primitive.GetComponent<MeshFilter>().sharedMesh;
                Object.DestroyImmediate(primitive);
                return mesh;
            }
            if (typeof(Object).IsAssignableFrom(type)) return Resources.Load((string)v, type);
            if (type == typeof(string)) return v.IsString ? (string)v : v.ToString();
            if (type == typeof(bool)) return (bool)v;
            if (type.IsEnum) return v.IsString ? Enum.Parse(type, (string)v, true) : Enum.ToObject(type, (long)Num(v));
            if (type.IsPrimitive || type == typeof(decimal)) return System.Convert.ChangeType(Num(v), type);
            if (type.IsArray)
            {
                Type e = type.GetElementType();
                Array a = Array.CreateInstance(e, v.Count);
                for (int i = 0; i < v.Count; i++) a.SetValue(Convert(v[i], e, root), i);
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                for (int i = 0; i < v.Count; i++) list.Add(Convert(v[i], type.GetGenericArguments()[0], root));
                return list;
            }
            float[] n = new float[v.IsArray ? v.Count : 0];
            for (int i = 0; i < n.Length; i++) n[i] = (float)Num(v[i]);
            if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
            if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0f);
            if (type == typeof(Vector4)) return new Vector4(n[0], n[1], n[2], n[3]);
            if (type == typeof(Quaternion)) return Quaternion.Euler(n[0], n[1], n[2]);
            if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
            if (type == typeof(Color32)) return new Color32((byte)n[0], (byte)n[1], (byte)n[2], n.Length > 3 ? (byte)n[3] : (byte)255);
            if (type == typeof(Rect)) return new Rect(n[0], n[1], n[2], n[3]);
            throw new ArgumentException("Layout: can't set a value of type " + type.Name + " from " + v.ToJson());
        }

        static double Num(JsonData v)
        {
            if (v.IsDouble) return (double)v;
            if (v.IsInt) return (int)v;
            if (v.IsLong) return (long)v;
            if (v.IsString) return double.Parse((string)v, System.Globalization.CultureInfo.InvariantCulture);
            return (bool)v ? 1 : 0;
        }

        static GameObject At(GameObject root, string path)
        {
            if (root == null) throw new ArgumentException("Layout: object reference '" + path + "' outside a layout");
            if (path.Length == 0) return root;
            Transform t = root.m_Transform.Find(path);
            if (t == null) throw new ArgumentException("Layout: no object at '" + path + "' in '" + root.m_Name + "'");
            return t.m_GameObject;
        }
    }

    // Component classes by simple or full name, across the loaded assemblies and the ones they reference.
    internal static class Types
    {
        static Dictionary<string, List<Type>> byName;
        static Dictionary<string, Type> byFull;

        internal static Type Find(string name)
        {
            for (int pass = 0; pass < 2; pass++)
            {
                if (byName == null || pass == 1) Index();
                List<Type> found;
                if (byName.TryGetValue(name, out found))
                {
                    if (found.Count == 1) return found[0];
                    throw new ArgumentException("Layout: type name '" + name + "' is ambiguous (" + string.Join(", ", found.Select(t => t.FullName)) + "); give the full name");
                }
                Type full;
                if (byFull.TryGetValue(name, out full)) return full;
            }
            throw new ArgumentException("Layout: no component class '" + name + "'");
        }

        static void Index()
        {
            byName = new Dictionary<string, List<Type>>();
            byFull = new Dictionary<string, Type>();
            var seen = new HashSet<Assembly>();
            var queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            string ours = typeof(Object).Assembly.GetName().Name;
            while (queue.Count > 0)
            {
                Assembly a = queue.Dequeue();
                if (a.IsDynamic || !seen.Add(a) || IsFramework(a.GetName().Name)) continue;
                AssemblyName[] refs = a.GetReferencedAssemblies();
                foreach (AssemblyName r in refs)
                    if (!IsFramework(r.Name))
                        try { queue.Enqueue(Assembly.Load(r)); } catch (Exception) { }
                if (a.GetName().Name != ours && !refs.Any(r => r.Name == ours)) continue;
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types)
                {
                    if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t.IsGenericTypeDefinition) continue;
                    List<Type> list;
                    if (!byName.TryGetValue(t.Name, out list)) byName[t.Name] = list = new List<Type>();
                    list.Add(t);
                    byFull[t.FullName] = t;
                }
            }
        }

        static bool IsFramework(string name)
        {
            return name.StartsWith("System") || name.StartsWith("Microsoft") || name == "netstandard" || name == "mscorlib";
        }
    }
}
