// Stands in for UnityEngine.Renderer, MeshRenderer, MeshFilter, LineRenderer and TextMesh (data only).
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];

        public bool enabled { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Material material
        {
            get { return m_Materials.Length > 0 ? Instance(0) : null; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) Instance(i);
                return sharedMaterials;
            }
            set { sharedMaterials = value; }
        }

        // The renderer's own copy of a material, made on first access as Unity does.
        Material Instance(int i)
        {
            Material m = m_Materials[i];
            if (m == null || m.m_Owner == this) return m;
            m = new Material(m);
            m.name = m_Materials[i].name + " (Instance)";
            m.m_Owner = this;
            return m_Materials[i] = m;
        }

        public Bounds bounds { get { return ComputeBounds(); } }

        internal virtual Bounds ComputeBounds()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            Mesh mesh = filter != null ? filter.sharedMesh : null;
            return mesh != null ? WorldBounds(mesh.bounds, transform.localToWorldMatrix) : new Bounds(transform.position, Vector3.zero);
        }

        internal static Bounds WorldBounds(Bounds local, Matrix4x4 m)
        {
            Vector3 c = m.MultiplyPoint3x4(local.center), e = local.extents;
            Vector3 w = new Vector3(
                Mathf.Abs(m.m00) * e.x + Mathf.Abs(m.m01) * e.y + Mathf.Abs(m.m02) * e.z,
                Mathf.Abs(m.m10) * e.x + Mathf.Abs(m.m11) * e.y + Mathf.Abs(m.m12) * e.z,
                Mathf.Abs(m.m20) * e.x + Mathf.Abs(m.m21) * e.y + Mathf.Abs(m.m22) * e.z);
            return new Bounds(c, w * 2f);
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }

        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null)
                    mesh = new Mesh();
                else if (m_Mesh.m_Owner != this)
                {
                    m_Mesh = m_Mesh.Copy(m_Mesh.name + " Instance");
                    m_Mesh.m_Owner = this;
                }
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                if (value != null) value.m_Owner = this;
            }
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool loop { get; set; }

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { System.Array.Resize(ref m_Positions, value); }
        }

        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }

        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < m_Positions.Length; i++) m_Positions[i] = positions[i];
        }

        /// <summary>
        /// Only the points count here; Unity's line bounds also take in the line's width.
        /// </summary>
        internal override Bounds ComputeBounds()
        {
            if (m_Positions.Length == 0) return new Bounds(transform.position, Vector3.zero);
            Bounds b = new Bounds(m_Positions[0], Vector3.zero);
            foreach (Vector3 p in m_Positions) b.Encapsulate(p);
            return b;
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
