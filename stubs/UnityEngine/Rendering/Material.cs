// Stands in for UnityEngine.Material, ProceduralMaterial and Shader: properties kept in dictionaries.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly List<string> propertyNames = new List<string>();

        internal Shader() { }

        /// <summary>
        /// Any name gives a shader here, made and kept on first use; Unity returns null when no
        /// shader has that name.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!shaders.TryGetValue(name, out s))
            {
                s = new Shader();
                s.name = name;
                shaders[name] = s;
            }
            return s;
        }

        public static int PropertyToID(string name)
        {
            int id = propertyNames.IndexOf(name);
            if (id < 0) { id = propertyNames.Count; propertyNames.Add(name); }
            return id;
        }

        internal static string IDToProperty(int id) { return propertyNames[id]; }
    }

    public class Material : Object
    {
        Dictionary<string, Color> m_Colors = new Dictionary<string, Color> { { "_Color", Color.white } };
        Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();
        Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
        HashSet<string> m_Keywords = new HashSet<string>();
        // The renderer that made this material as its own copy.
        internal Renderer m_Owner;

        // A blank material, as Resources gives for missing art, has the Standard shader as a new material does.
        internal Material() { shader = Shader.Find("Standard"); }

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader { get; set; }
        /// <summary>
        /// Starts at 2000 whatever the shader is in this stub; Unity reports the shader's own queue
        /// until a queue is set.
        /// </summary>
        public int renderQueue { get; set; } = 2000;

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

        static T Get<T>(Dictionary<string, T> d, string name, T fallback)
        {
            T v;
            return d.TryGetValue(name, out v) ? v : fallback;
        }

        public Color GetColor(string name) { return Get(m_Colors, name, new Color(0f, 0f, 0f, 0f)); }
        public void SetColor(string name, Color value) { m_Colors[name] = value; }
        public float GetFloat(string name) { return Get(m_Floats, name, 0f); }
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public void SetFloat(int nameID, float value) { SetFloat(Shader.IDToProperty(nameID), value); }
        public void SetInt(string name, int value) { m_Floats[name] = value; }
        public void SetVector(string name, Vector4 value) { m_Vectors[name] = value; }
        public Texture GetTexture(string name) { return Get(m_Textures, name, null); }
        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
        public Vector2 GetTextureScale(string name) { return Get(m_Scales, name, Vector2.one); }
        public void SetTextureScale(string name, Vector2 value) { m_Scales[name] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(m_Offsets, name, Vector2.zero); }
        public void SetTextureOffset(string name, Vector2 value) { m_Offsets[name] = value; }
        public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }
        /// <summary>
        /// Sets up no pass here and always answers true; Unity activates that shader pass for
        /// drawing and can return false.
        /// </summary>
        public bool SetPass(int pass) { return true; }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            m_Colors = new Dictionary<string, Color>(mat.m_Colors);
            m_Floats = new Dictionary<string, float>(mat.m_Floats);
            m_Vectors = new Dictionary<string, Vector4>(mat.m_Vectors);
            m_Textures = new Dictionary<string, Texture>(mat.m_Textures);
            m_Scales = new Dictionary<string, Vector2>(mat.m_Scales);
            m_Offsets = new Dictionary<string, Vector2>(mat.m_Offsets);
            m_Keywords = new HashSet<string>(mat.m_Keywords);
            renderQueue = mat.renderQueue;
        }
    }

    public class ProceduralMaterial : Material
    {
        internal ProceduralMaterial() { }
    }
}
