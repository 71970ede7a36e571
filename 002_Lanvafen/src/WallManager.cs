using System.Collections.Generic;
using HousePlanTool;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// The walls of each plan (by plan id, then wall id) under "Walls", and the face of each wall (by
/// its WallFaceId) under "WallsSurfaces"; the A/B marks show the ends of the selected wall.
/// </summary>
public class WallManager : Singleton<WallManager>
{
    public Dictionary<string, Dictionary<string, WallController>> walls = new Dictionary<string, Dictionary<string, WallController>>();
    public Dictionary<string, Dictionary<string, WallSurfacesController>> wallSurfaces = new Dictionary<string, Dictionary<string, WallSurfacesController>>();

    private GameObject[] ab;
    private string abWallId;

    public void ShowAB(string wallId, Vector3 s, Vector3 e)
    {
        if (ab == null || ab[0] == null)
        {
            ab = new GameObject[] { Mark("A"), Mark("B") };
        }
        abWallId = wallId;
        PlaceAB(s, e);
    }

    public void UpdateAB(string wallId, Vector3 s, Vector3 e)
    {
        if (wallId == abWallId)
        {
            PlaceAB(s, e);
        }
    }

    public void CloseAB()
    {
        abWallId = null;
        if (ab != null && ab[0] != null)
        {
            ab[0].SetActive(false);
            ab[1].SetActive(false);
        }
    }

    private void PlaceAB(Vector3 s, Vector3 e)
    {
        ab[0].transform.position = s;
        ab[1].transform.position = e;
        ab[0].SetActive(true);
        ab[1].SetActive(true);
    }

    private static GameObject Mark(string text)
    {
        GameObject mark = new GameObject(text, typeof(TextMesh));
        mark.GetComponent<TextMesh>().text = text;
        mark.layer = GlobalValue.layerTo2D;
        mark.transform.SetParent(GlobalValue._2DParent, false);
        mark.transform.rotation = Quaternion.Euler(90, 0, 0);
        return mark;
    }

    /// <summary>
    /// Makes, updates or removes the wall and face objects so they match the plan's walls; the
    /// face model is a copy of its wall under the id WallFaceId.
    /// </summary>
    internal void Sync()
    {
        HousePlan plan = DataController.Plan;
        Dictionary<string, WallController> controllers = walls[DataController.PlanId];
        Dictionary<string, WallSurfacesController> faces = wallSurfaces[DataController.PlanId];
        HashSet<string> wallIds = new HashSet<string>(), faceIds = new HashSet<string>();
        foreach (Wall wall in plan.Walls)
        {
            wall.StartVertex = plan.GetVertex(wall.StartId);
            wall.EndVertex = plan.GetVertex(wall.EndId);
            wall.Angle = MyMathf.GetDegree(wall.StartVertex.Data, wall.EndVertex.Data, Vector2.right);
            if (string.IsNullOrEmpty(wall.WallFaceId))
            {
                wall.WallFaceId = GUIDUtility.GUID;
            }
            wallIds.Add(wall.Id);
            faceIds.Add(wall.WallFaceId);

            WallController controller;
            if (controllers.TryGetValue(wall.Id, out controller))
            {
                controller.Model = wall;
                controller.VertexUpdate();
            }
            else
            {
                controllers[wall.Id] = new WallController(wall, NewObject(wall.Id, DataController.Instance.WallsParent));
            }

            WallSurfacesController face;
            Wall model = faces.TryGetValue(wall.WallFaceId, out face) ? face.Model : new Wall();
            model.Id = wall.WallFaceId;
            // A face turned round (HousePlanHelper.ReverseWallFace) keeps its direction; another runs as its room's
            // corners do (round with the room on their left, as bk lies), so the face of a wall drawn the other way
            // round its only room, as a rectangle's, is turned to face into it.
            if (model.StartId != wall.EndId || model.EndId != wall.StartId)
            {
                bool turned = !plan.Rooms.Exists(r => Runs(r, wall.StartId, wall.EndId)) && plan.Rooms.Exists(r => Runs(r, wall.EndId, wall.StartId));
                model.StartId = turned ? wall.EndId : wall.StartId;
                model.EndId = turned ? wall.StartId : wall.EndId;
            }
            model.StartVertex = plan.GetVertex(model.StartId);
            model.EndVertex = plan.GetVertex(model.EndId);
            model.Width = wall.Width;
            model.Height = wall.Height;
            model.Angle = wall.Angle;
            model.Type = wall.Type;
            if (face != null)
            {
                face.VertexUpdate();
            }
            else
            {
                faces[model.Id] = new WallSurfacesController(model, NewObject(model.Id, DataController.Instance.WallSurfacesParent));
            }
        }
        Remove(controllers, wallIds);
        Remove(faces, faceIds);
    }

    // The room's corners go from a straight to b.
    private static bool Runs(Lanvafen.MelvoVio.Models.Room room, string a, string b)
    {
        return room.VertexIds.Contains(a) && room.VertexIds.IndexOf(b) == (room.VertexIds.IndexOf(a) + 1) % room.VertexIds.Count;
    }

    private static void Remove<T>(Dictionary<string, T> controllers, HashSet<string> keep) where T : WallSurfacesController
    {
        foreach (string id in new List<string>(controllers.Keys))
        {
            if (!keep.Contains(id))
            {
                Object.Destroy(controllers[id].Obj);
                controllers.Remove(id);
            }
        }
    }

    private static GameObject NewObject(string name, Transform parent)
    {
        GameObject go = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer));
        go.transform.SetParent(parent, false);
        go.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Unlit/Color"));
        return go;
    }

    /// <summary>
    /// Takes a wall out of the plan with its doorways and the vertices it leaves alone.
    /// </summary>
    internal void RemoveWall(Wall wall)
    {
        HousePlan plan = DataController.Plan;
        plan.Walls.RemoveAll(w => w.Id == wall.Id);
        plan.Doorways.RemoveAll(d => d.WallId == wall.Id);
        plan.Vertexs.RemoveAll(v => !plan.Walls.Exists(w => w.StartId == v.Id || w.EndId == v.Id));
    }
}
