/*
 * Builds a room's ceiling mesh from its outline lifted to HouseType.Height and sets its material
 * and texture tiling. The first CeilingInit creates the object; later calls swap in a new mesh and
 * collider on it. The static ceiling holds whichever was built last.
 */
using UnityEngine;
using WELDAREX.Extand;

/// <summary>
/// Ceiling of a room at the house height: "ceiling_&lt;room&gt;" under the house's "Ceiling", on
/// layer 14, facing down.
/// </summary>
public class Ceiling
{
    public static GameObject ceiling;

    public GameObject mceiling;
    public string roomid;
    private Vector3 roomsize;

    public Ceiling(Vector3[] vectors, string _roomid)
    {
        CeilingInit(vectors, _roomid);
    }

    public void CeilingInit(Vector3[] vectors, string _roomid)
    {
        roomid = _roomid;
        roomsize = Common.GetSize(vectors);
        Vector3[] top = new Vector3[vectors.Length];
        for (int i = 0; i < vectors.Length; i++)
        {
            top[i] = new Vector3(vectors[i].x, HouseType.Height, vectors[i].z);
        }
        VertexToMesh vm = new VertexToMesh(top);
        if (mceiling == null)
        {
            mceiling = vm.ManualCreadGameObject("ceiling_" + roomid, false);
            mceiling.layer = 14;
            mceiling.Parent(HouseType.House + "/Ceiling");
            mceiling.AddComponent<FrameItem>().roomid = roomid;
        }
        else
        {
            mceiling.GetComponent<MeshFilter>().mesh = vm.CreateMesh(false);
            // DestroyImmediate drops the old collider at once, so the MeshCollider added below is
            // the only one and takes the new mesh.
            Object.DestroyImmediate(mceiling.GetComponent<MeshCollider>());
        }
        mceiling.AddComponent<MeshCollider>();
        ceiling = mceiling;
    }

    public void Destroy()
    {
        Object.Destroy(mceiling);
        mceiling = null;
    }

    public void SetMaterial(Material mat)
    {
        mceiling.GetComponent<Renderer>().material = mat;
    }

    /// <summary>
    /// Tile size in centimetres, room size in metres, as for the floor.
    /// </summary>
    public void SetFloorTexture(Texture tex, Vector3 tilesize, Vector3 size)
    {
        Material mat = mceiling.GetComponent<Renderer>().material;
        if (tex != null)
        {
            mat.mainTexture = tex;
        }
        // Tiling counts tiles across the room, metres turned to centimetres: a 4 by 3 m room with
        // 50 by 50 cm tiles gives (4/50, 3/50) * 100 = (8, 6); tilesize.y serves the z side.
        mat.mainTextureScale = new Vector2(size.x / tilesize.x, size.z / tilesize.y) * 100;
    }

    public void SetFloorTexture(Vector3 tilesize)
    {
        SetFloorTexture(null, tilesize, roomsize);
    }
}
