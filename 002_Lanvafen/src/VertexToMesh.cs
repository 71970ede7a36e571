using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mesh of a level outline (a floor or a ceiling), with UVs running 0 to 1 over its bounds.
/// </summary>
public class VertexToMesh
{
    private Vector3[] vertices;

    public VertexToMesh(Vector3[] outline)
    {
        vertices = outline;
    }

    /// <summary>
    /// up: the faces look up (a floor), else down (a ceiling).
    /// </summary>
    public Mesh CreateMesh(bool up)
    {
        Vector3 center = Common.GetCenter(vertices);
        Vector3 size = Common.GetSize(vertices);
        Vector3 min = center - size * 0.5f;
        Vector2[] uv = new Vector2[vertices.Length];
        for (int i = 0; i < vertices.Length; i++)
        {
            uv[i] = new Vector2((vertices[i].x - min.x) / size.x, (vertices[i].z - min.z) / size.z);
        }
        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.triangles = Delaunay.Instance.CreateDelaunary(new List<Polygon> { new Polygon(vertices) }, center + (up ? Vector3.down : Vector3.up)).ToArray();
        mesh.uv = uv;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        return mesh;
    }

    public GameObject ManualCreadGameObject(string name, bool up)
    {
        GameObject go = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer));
        go.GetComponent<MeshFilter>().mesh = CreateMesh(up);
        go.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
        return go;
    }
}
