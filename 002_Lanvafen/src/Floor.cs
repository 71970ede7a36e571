using UnityEngine;
using WELDAREX.Extand;

/// <summary>
/// Floor of a room: "floor_&lt;room&gt;" under the house's "Floor", on layer 10, with a collider
/// for the room-face probes and a FrameItem for the floor tiles.
/// </summary>
public class Floor
{
    public static GameObject floor;

    public GameObject mfloor;
    public string roomid;
    private Vector3 roomsize;

    public Floor(Vector3[] vectors, string _roomid)
    {
        FloorInit(vectors, _roomid);
    }

    public void FloorInit(Vector3[] vectors, string _roomid)
    {
        roomid = _roomid;
        roomsize = Common.GetSize(vectors);
        VertexToMesh vm = new VertexToMesh(vectors);
        if (mfloor == null)
        {
            mfloor = vm.ManualCreadGameObject("floor_" + roomid, true);
            mfloor.layer = 10;
            mfloor.Parent(HouseType.House + "/Floor");
            mfloor.AddComponent<FrameItem>().roomid = roomid;
        }
        else
        {
            mfloor.GetComponent<MeshFilter>().mesh = vm.CreateMesh(true);
            Object.DestroyImmediate(mfloor.GetComponent<MeshCollider>());
        }
        mfloor.AddComponent<MeshCollider>();
        floor = mfloor;
    }

    public void Destroy()
    {
        Object.Destroy(mfloor);
        mfloor = null;
    }

    public void SetMaterial(Material mat)
    {
        mfloor.GetComponent<Renderer>().material = mat;
    }

    /// <summary>
    /// Tile size in centimetres, room size in metres: 80 cm tiles on a 4 m floor repeat 5 times.
    /// </summary>
    public void SetFloorTexture(Texture tex, Vector3 tilesize, Vector3 size)
    {
        Material mat = mfloor.GetComponent<Renderer>().material;
        if (tex != null)
        {
            mat.mainTexture = tex;
        }
        mat.mainTextureScale = new Vector2(size.x / tilesize.x, size.z / tilesize.y) * 100;
    }

    public void SetFloorTexture(Vector3 tilesize)
    {
        SetFloorTexture(null, tilesize, roomsize);
    }
}
