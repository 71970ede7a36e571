// Stands in for UnityEngine.Mesh: vertex data with real bounds, normals and combining.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
        Vector2[] m_Uv = new Vector2[0], m_Uv2 = new Vector2[0];
        List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
        // The filter whose own copy this mesh is.
        internal MeshFilter m_Owner;

        public Mesh() { }

        public Bounds bounds { get; set; }

        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = (Vector3[])value.Clone(); RecalculateBounds(); }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])m_Normals.Clone(); }
            set { m_Normals = (Vector3[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])m_Uv.Clone(); }
            set { m_Uv = (Vector2[])value.Clone(); }
        }

        public Vector2[] uv2
        {
            get { return (Vector2[])m_Uv2.Clone(); }
            set { m_Uv2 = (Vector2[])value.Clone(); }
        }

        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                foreach (int[] t in m_SubMeshes) all.AddRange(t);
                return all.ToArray();
            }
            // No index is checked against the vertex count here; Unity rejects triangles that
            // point past the vertices.
            set { m_SubMeshes = new List<int[]> { (int[])value.Clone() }; RecalculateBounds(); }
        }

        /// <summary>
        /// Channels above 1 are dropped in this stub; Unity keeps them as further UV sets.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> uvs)
        {
            if (channel == 0) m_Uv = uvs.ToArray();
            else if (channel == 1) m_Uv2 = uvs.ToArray();
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Uv = new Vector2[0]; m_Uv2 = new Vector2[0];
            m_SubMeshes = new List<int[]> { new int[0] };
            bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }

        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[m_Vertices.Length];
            int[] t = triangles;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 a = m_Vertices[t[i]], face = Vector3.Cross(m_Vertices[t[i + 1]] - a, m_Vertices[t[i + 2]] - a);
                n[t[i]] += face; n[t[i + 1]] += face; n[t[i + 2]] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }

        /// <summary>
        /// Does nothing here, so the mesh stays readable; Unity uploads it to the GPU and, when
        /// asked, frees the readable copy.
        /// </summary>
        public void UploadMeshData(bool markNoLongerReadable) { }

        public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true); }

        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes)
        {
            List<Vector3> verts = new List<Vector3>(), norms = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>(), uvs2 = new List<Vector2>();
            List<int[]> subs = new List<int[]>();
            foreach (CombineInstance ci in combine)
            {
                Mesh m = ci.mesh;
                if (m == null) continue;
                int offset = verts.Count, n = m.m_Vertices.Length;
                for (int i = 0; i < n; i++)
                {
                    verts.Add(ci.transform.MultiplyPoint3x4(m.m_Vertices[i]));
                    norms.Add(i < m.m_Normals.Length ? ci.transform.MultiplyVector(m.m_Normals[i]).normalized : Vector3.zero);
                    uvs.Add(i < m.m_Uv.Length ? m.m_Uv[i] : Vector2.zero);
                    uvs2.Add(i < m.m_Uv2.Length ? m.m_Uv2[i] : Vector2.zero);
                }
                foreach (int[] t in m.m_SubMeshes)
                {
                    int[] s = new int[t.Length];
                    for (int i = 0; i < t.Length; i++) s[i] = t[i] + offset;
                    subs.Add(s);
                }
            }
            m_Vertices = verts.ToArray(); m_Normals = norms.ToArray(); m_Uv = uvs.ToArray(); m_Uv2 = uvs2.ToArray();
            if (mergeSubMeshes || subs.Count == 0)
            {
                List<int> all = new List<int>();
                foreach (int[] s in subs) all.AddRange(s);
                subs = new List<int[]> { all.ToArray() };
            }
            m_SubMeshes = subs;
            RecalculateBounds();
        }

        internal Mesh Copy(string copyName)
        {
            Mesh m = new Mesh();
            m.m_Vertices = m_Vertices; m.m_Normals = m_Normals; m.m_Uv = m_Uv; m.m_Uv2 = m_Uv2;
            m.m_SubMeshes = new List<int[]>(m_SubMeshes);
            m.bounds = bounds;
            m.name = copyName;
            return m;
        }
    }
}
