using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// A room of the plan: its floor, picked in the drawing view, and its name with its area.
/// Selecting a room makes it DecorateMenuModel.curSelectRoomId and sends SelectRoom.
/// </summary>
public class RoomController : ISelect
{
    public Lanvafen.MelvoVio.Models.Room Model;
    public GameObject Obj;

    private TextMesh label;
    private bool selected;
    private float nameHeight = GlobalValue.pointYValue;

    public RoomController(Lanvafen.MelvoVio.Models.Room room, Transform parent, Transform nameParent)
    {
        Model = room;
        Obj = new GameObject(room.Id, typeof(MeshFilter), typeof(MeshRenderer));
        Obj.layer = GlobalValue.layerTo2D;
        Obj.transform.SetParent(parent, false);
        Obj.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Unlit/Color"));
        label = new GameObject(room.Id, typeof(TextMesh)).GetComponent<TextMesh>();
        label.gameObject.layer = GlobalValue.layerToName;
        label.transform.SetParent(nameParent, false);
        label.transform.rotation = Quaternion.Euler(90, 0, 0);
        label.color = GlobalValue.roomNameColor;
        Refresh();
        Obj.AddComponent<MeshCollider>();
    }

    public string RoomName
    {
        get { return Model.Name; }
        set
        {
            Model.Name = value;
            Refresh();
        }
    }

    private Vector2[] Outline
    {
        get { return Model.VertexIds.ConvertAll(id => DataController.Plan.GetVertexData(id)).ToArray(); }
    }

    /// <summary>
    /// Rebuilds the floor and the name from the model.
    /// </summary>
    internal void Refresh()
    {
        Vector2[] outline = Outline;
        Obj.GetComponent<MeshFilter>().mesh = new VertexToMesh(System.Array.ConvertAll(outline, p => p.Vec2ToVec3(GlobalValue.houseYValue))).CreateMesh(true);
        Obj.GetComponent<MeshRenderer>().material.color = selected ? GlobalValue.selectWallColor : Color.white;
        label.text = Model.Name + "\n" + DataGenerator.Area(new List<Vector2>(outline)).ToString("F2") + "㎡";
        label.transform.position = new Vector3(Model.MidVert.X, nameHeight, Model.MidVert.Y);
    }

    internal void Destroy()
    {
        Object.Destroy(Obj);
        Object.Destroy(label.gameObject);
    }

    public bool PointInRoom(Vector2 position)
    {
        return MyMathf.PointInPolygon(position, Outline);
    }

    /// <summary>
    /// Toggles the selection; in the drawing view the room's panel opens with it.
    /// </summary>
    public void Select()
    {
        if (selected)
        {
            Select(false);
            ViewHelper.Close();
        }
        else
        {
            Select(true);
            if (DataController.Instance.Editing)
            {
                ViewHelper.Open(this, Model);
            }
        }
    }

    public void Select(bool isSelect)
    {
        if (isSelect == selected)
        {
            return;
        }
        string last = DecorateMenuModel.curSelectRoomId ?? string.Empty;
        if (isSelect)
        {
            foreach (RoomController other in Singleton<RoomManager>.Instance.rooms[DataController.PlanId].Values)
            {
                other.Select(false);
            }
        }
        selected = isSelect;
        DecorateMenuModel.curSelectRoomId = isSelect ? Model.Id : string.Empty;
        Refresh();
        EventDispatcher.TriggerEvent(MyEventType.SelectRoom, last, DecorateMenuModel.curSelectRoomId);
    }

    public void UnSelect()
    {
        Select(false);
    }

    /// <summary>
    /// Shows as selected only the room that DecorateMenuModel names.
    /// </summary>
    public static void SelectCheck()
    {
        foreach (RoomController room in Singleton<RoomManager>.Instance.rooms[DataController.PlanId].Values)
        {
            room.selected = room.Model.Id == DecorateMenuModel.curSelectRoomId;
            room.Refresh();
        }
    }

    public void Delete()
    {
        ViewHelper.Close();
        Singleton<RoomManager>.Instance.DeleteRoom(Model);
    }

    [ActionName("Name")]
    public void SetName(string name)
    {
        DataController.Instance.BeginStep();
        RoomName = name;
        DataController.Instance.EndStep();
    }

    public List<Vertex> ParpaerMove()
    {
        return DataController.Instance.PrepareMove(Model.VertexIds);
    }

    /// <summary>
    /// Hides the end faces of the room's walls, which stand inside the walls they meet; their bk side, left only to
    /// cast shadows, takes no pick, which the room's wall faces (WallsSurfaces) take.
    /// </summary>
    public void HideSideFace()
    {
        foreach (Wall wall in Model.Walls)
        {
            WallController controller = Singleton<WallManager>.Instance.walls[DataController.PlanId][wall.Id];
            controller.UnVisibleWallEnabled(false, 0);
            controller.UnVisibleWallEnabled(false, 2);
            Object.Destroy(controller.Obj.transform.Find(GlobalValue.BK).GetComponent<Collider>());
        }
    }

    /// <summary>
    /// While decorating, the floor is drawn see-through so the house's own floor shows.
    /// </summary>
    public void ChangeFloorShader(bool decorate)
    {
        Obj.GetComponent<MeshRenderer>().material.shader = Shader.Find(decorate ? "Transparent/Diffuse" : "Unlit/Color");
    }

    /// <summary>
    /// The name lies over the plan for the layout camera, over the walls for the navigation
    /// camera, and is hidden with no camera.
    /// </summary>
    public void Set2DCamera()
    {
        ShowName(GlobalValue.pointYValue);
    }

    public void Set3DCamera()
    {
        ShowName(DataController.WallHeight + 0.1f);
    }

    public void SetNullCamera()
    {
        label.gameObject.SetActive(false);
    }

    private void ShowName(float height)
    {
        nameHeight = height;
        label.gameObject.SetActive(true);
        Refresh();
    }
}
