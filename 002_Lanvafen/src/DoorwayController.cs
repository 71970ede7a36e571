using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// A door or window of the plan: a widget lying on its wall, as long as the doorway is wide and as
/// deep as the wall. It is dragged along the walls, and its panel (DoorwayControlView) runs the
/// actions below through ViewHelper.Execute.
/// </summary>
public class DoorwayController : ISelect
{
    public Doorway Model;
    public GameObject Obj;

    private bool selected;
    private WallController wall;

    public DoorwayController(Doorway doorway, Transform parent)
    {
        Model = doorway;
        Obj = new GameObject(doorway.Id, typeof(BoxCollider));
        Obj.layer = GlobalValue.layerTo2D;
        Obj.transform.SetParent(parent, false);
        Refresh();
    }

    private Wall Wall
    {
        get { return DataController.Plan.Walls.Find(w => w.Id == Model.WallId); }
    }

    /// <summary>
    /// Lays the widget on its wall and lists it with the wall.
    /// </summary>
    internal void Refresh()
    {
        Wall w = Wall;
        WallController owner = null;
        if (w != null)
        {
            Singleton<WallManager>.Instance.walls[DataController.PlanId].TryGetValue(w.Id, out owner);
        }
        if (wall != owner)
        {
            if (wall != null) wall.RemoveWidget(Model.Id);
            if (owner != null) owner.AddWidget(this);
            wall = owner;
        }
        Obj.transform.position = new Vector3(Model.Position.X, GlobalValue.widgetYValue, Model.Position.Y);
        Obj.transform.rotation = Quaternion.Euler(0, w != null ? -w.Angle : 0, 0);
        SetWidgetWidth(w != null ? w.Width : GlobalValue.wallWidth);
    }

    internal void Destroy()
    {
        if (wall != null)
        {
            wall.RemoveWidget(Model.Id);
        }
        Object.Destroy(Obj);
    }

    public void SetWidgetWidth(float width)
    {
        Obj.transform.localScale = new Vector3(Model.Size.X, 0.01f, width);
    }

    /// <summary>
    /// Lays the widget on its wall again; the floor height limits are the caller's.
    /// </summary>
    public void SetDockPosition(float floorHeight)
    {
        Refresh();
    }

    public void Select()
    {
        if (selected)
        {
            ViewHelper.Close();
            return;
        }
        Wall w = Wall;
        selected = true;
        ViewHelper.Open(this, Model, w != null ? Vector2.Distance(DataController.Plan.GetVertexData(w.StartId), DataController.Plan.GetVertexData(w.EndId)) : Model.Size.X);
    }

    public void UnSelect()
    {
        selected = false;
    }

    #region 拖动
    public void ParpaerMove()
    {
        DataController.Instance.BeginStep();
    }

    /// <summary>
    /// Follows the mouse along the nearest wall.
    /// </summary>
    public void UpdatePosition()
    {
        Singleton<DoorwayManager>.Instance.Dock(Model, DataController.Instance.MousePoint());
        Refresh();
    }

    public void MoveEndAction()
    {
        DataController.Instance.EndStep();
    }
    #endregion

    #region 面板
    public void Delete()
    {
        ViewHelper.Close();
        Singleton<DoorwayManager>.Instance.DeleteDoorway(Model);
    }

    /// <summary>
    /// Height above the floor.
    /// </summary>
    public void Distance(float sill)
    {
        Change(() => Model.Distance = sill);
    }

    public void Width(float width)
    {
        Change(() =>
        {
            Model.Size = new IVector2(width, Model.Size.Y);
            Wall w = Wall;
            if (w != null)
            {
                Singleton<DoorwayManager>.Instance.Dock(Model, w, Model.Position);
            }
        });
    }

    public void Height(float height)
    {
        Change(() => Model.Size = new IVector2(Model.Size.X, height));
    }

    [ActionName("Type")]
    public void SetType(int type)
    {
        Change(() => Model.Type = type);
    }

    public void Mirror()
    {
        Change(() => Model.Mirror = !Model.Mirror);
    }

    /// <summary>
    /// Turns the door a quarter round.
    /// </summary>
    public void Rotate()
    {
        Change(() => Model.AngleRotate = (Model.AngleRotate + 1) % 4);
    }

    private void Change(System.Action change)
    {
        DataController.Instance.BeginStep();
        change();
        Refresh();
        DataController.Instance.EndStep();
    }
    #endregion
}
