using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// A wall of the plan: the wall surface of its own model (top cap and faces), picked by its
/// collider in the drawing view, coloured by state, and deleted with the rooms it closed.
/// </summary>
public class WallController : WallSurfacesController, ISelect
{
    public Vector3[] outWallArray = new Vector3[4];

    private Color color;

    public WallController(Wall wall, GameObject view) : base(wall, view)
    {
        view.AddComponent<MeshCollider>();
        CurColor = GlobalValue.normal2DWallColor;
    }

    public Color CurColor
    {
        get { return color; }
        set
        {
            color = value;
            Obj.GetComponent<MeshRenderer>().material.color = value;
        }
    }

    public float GetWallLength()
    {
        return Vector2.Distance(StartData, EndData);
    }

    public void UpdateHeight(float height)
    {
        Model.Height = height;
        VertexUpdate();
    }

    public new void Select()
    {
        bool was = selected;
        base.Select();
        if (!was && !GlobalValue.copySetting)
        {
            selected = true;
            CurColor = GlobalValue.selectWallColor;
        }
    }

    public new void UnSelect()
    {
        OnUnSelect();
    }

    public void OnUnSelect()
    {
        selected = false;
        CurColor = GlobalValue.normal2DWallColor;
    }

    /// <summary>
    /// Removes the wall, its doorways and the vertices it leaves alone; rooms it closed go too.
    /// </summary>
    public void Delete()
    {
        ViewHelper.Close();
        Singleton<WallManager>.Instance.CloseAB();
        DataController.Instance.BeginStep();
        Singleton<WallManager>.Instance.RemoveWall(Model);
        Singleton<DataGenerator>.Instance.Generate();
    }
}
