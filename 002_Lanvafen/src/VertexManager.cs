using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// The vertex marks of the plan under "Vertexs", one per plan vertex and named by its id; a drag
/// of a mark moves the vertex.
/// </summary>
public class VertexManager : Singleton<VertexManager>
{
    /// <summary>
    /// Shows every mark unselected again.
    /// </summary>
    public void CloseView()
    {
        Transform parent = DataController.Instance.VertexsParent;
        if (parent == null)
        {
            return;
        }
        foreach (Transform mark in parent)
        {
            mark.GetComponent<MeshRenderer>().material.color = GlobalValue.main2DWallColor;
        }
    }

    /// <summary>
    /// Puts the marks where the vertices are once a drag is let go (vertices may have joined).
    /// </summary>
    public void DrawDownVertexSet()
    {
        Sync();
        CloseView();
    }

    internal void Sync()
    {
        Transform parent = DataController.Instance.VertexsParent;
        HashSet<string> ids = new HashSet<string>();
        foreach (Vertex v in DataController.Plan.Vertexs)
        {
            ids.Add(v.Id);
            Transform mark = parent.Find(v.Id);
            if (mark == null)
            {
                GameObject go = new GameObject(v.Id, typeof(MeshRenderer), typeof(BoxCollider));
                go.layer = GlobalValue.layerTo2D;
                go.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Unlit/Color"));
                go.GetComponent<BoxCollider>().size = new Vector3(0.3f, 0.01f, 0.3f);
                mark = go.transform;
                mark.SetParent(parent, false);
            }
            mark.position = ((Vector2)v.Data).Vec2ToVec3(GlobalValue.pointYValue);
        }
        foreach (Transform mark in parent)
        {
            if (!ids.Contains(mark.name))
            {
                Object.Destroy(mark.gameObject);
            }
        }
    }
}
