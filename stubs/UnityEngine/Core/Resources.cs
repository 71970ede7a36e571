// Stands in for UnityEngine.Resources, TextAsset and ScriptableObject: assets read from Application.dataPath/Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object { }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public byte[] bytes { get { return m_Bytes; } }
        public string text { get { return new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF'); } }
    }

    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".json", ".bytes" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        static string Folder { get { return Path.Combine(Application.dataPath, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        internal static Object Load(string path, Type type)
        {
            if (type == typeof(Object)) return Load(path, typeof(GameObject)) ?? Load(path, typeof(TextAsset));
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = Load(path, typeof(GameObject)) as GameObject;
                return go != null ? go.Find(type) : null;
            }
            string key = type.FullName + "|" + path;
            Object o;
            if (cache.TryGetValue(key, out o) && o != null) return o;
            o = Read(Path.Combine(Folder, path), Path.GetFileName(path), type);
            if (o != null) cache[key] = o;
            return o;
        }

        static Object Read(string file, string name, Type type)
        {
            if (type == typeof(GameObject))
            {
                if (!File.Exists(file + ".prefab")) return null;
                GameObject go = Layout.Build(File.ReadAllText(file + ".prefab"));
                if (go.m_Name.Length == 0) go.m_Name = name;
                return go;
            }
            if (type == typeof(TextAsset))
            {
                foreach (string ext in textExtensions)
                    if (File.Exists(file + ext)) return new TextAsset(File.ReadAllBytes(file + ext)) { name = name };
                return null;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                // A ScriptableObject is made even when neither file exists, keeping its default
                // fields; Unity's Resources.Load gives null for a missing asset.
                var so = (ScriptableObject)Activator.CreateInstance(type, true);
                so.name = name;
                foreach (string ext in new[] { ".json", ".asset" })
                    if (File.Exists(file + ext)) { Layout.Fill(so, File.ReadAllText(file + ext)); break; }
                return so;
            }
            // Any other type gives a blank object named after the path, whether or not a file
            // exists, where Unity returns null for a path with no asset.
            return Blank(type, name);
        }

        internal static Object Blank(Type type, string name)
        {
            if (type.IsAbstract) return null;
            Object o = null;
            foreach (ConstructorInfo c in type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(c => c.GetParameters().Length))
            {
                try
                {
                    o = (Object)c.Invoke(c.GetParameters().Select(p => p.ParameterType == typeof(int) ? 2 : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
                    break;
                }
                catch (TargetInvocationException) { }
            }
            if (o == null) o = (Object)FormatterServices.GetUninitializedObject(type);
            o.name = name;
            return o;
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Folder, path);
            var list = new List<Object>();
            if (!Directory.Exists(dir)) return list.ToArray();
            foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                if (f.EndsWith(".meta")) continue;
                string rel = f.Substring(Folder.Length + 1).Replace('\\', '/');
                rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                Object o = Load(rel, systemTypeInstance);
                if (o != null && !list.Contains(o)) list.Add(o);
            }
            return list.ToArray();
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).OfType<T>().ToArray(); }

        /// <summary>
        /// Does nothing here; Unity unloads unreferenced assets and returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }

        internal static void Clear() { cache.Clear(); }
    }
}
