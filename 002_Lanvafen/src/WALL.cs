/*
 * Holds one wall's parameters, its mesh vertex index sets and its two faces, and reshapes wall
 * ends where two walls meet. InitWallParm copies sizes from a map side and creates empty faces.
 * After the wall object, vertices and index lists exist, SetWallFace fills each face and points
 * its normal away from the other face. CornerProgress visits the side's two end nodes and, at a
 * node joining two walls, has both walls move their end vertices to suit the joint angle. WallFace
 * wraps either the front or back of a wall mesh or a separate face object, keeping its material,
 * centre, size and normal for wallpaper and room lookup.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using System;
public class WALL
{
    #region Property
    public static int WallIndex = 0;
    public const float WallHeight = 2.9f;
    public const float WallWidth = 0.2f;
    public static int SideLength = 512;
    public WallParameter wpm;
    #region Mesh
    public GameObject wall;
    #endregion

    #region Date
    public Map_Side mside;
    public Map_Side inside;
    public Vector3 wallposition;
    public float walllenth;
    public float wallwidth;
    public float wallheight;
    #endregion

    #region angle
    public float angle;
    public float doorwidth;
    public float doorheight = 1f;
    #endregion

    public Vector3[] vertices;


    /// <summary>
    /// These vertex index sets split the wall mesh by side. WallFace.Init reads front, back and
    /// bottom, and AdjustWallCorner reads left, right, front and back.
    /// </summary>
    public List<int> left = new List<int>();
    public List<int> right = new List<int>();
    public List<int> top = new List<int>();
    public List<int> bottom = new List<int>();
    public List<int> front = new List<int>();
    public List<int> back = new List<int>();

    #region WallFace
    public WallFace f_face;
    public WallFace b_face;
    #endregion

    #endregion

    #region Function

    #region api
    public WALL()
    {
        // A fresh WallParameter lets wpm be read before InitWallParm replaces it.
        wpm = new WallParameter();
    }


    
    //创建普通墙   3d 
    public virtual void CreateWall()
    {
    }

    //删除墙体
    public virtual void Destroy()
    {
        MonoBehaviour.DestroyImmediate(wall);
    }
    #endregion

    #region assembly

    public void InitWallParm(Map_Side ms)
    {
        mside = ms;
        wpm = ms.wpm;
        wpm.type = ms.wpm.type;
        angle = ms.wpm.angle;
        wallposition = ms.wpm.position;
        walllenth = ms.wpm.length;
        wallwidth = ms.wpm.width;
        wallheight = ms.wpm.height;
        // The faces are only allocated here; SetWallFace fills them.
        f_face = new WallFace();
        b_face = new WallFace();
    }

    public void SetWallFace()
    {
        // Both centres must exist before either normal is set, so both Init calls come first.
        // Faces built by Init have no faceobj, so each normal points from the other face's centre:
        // front (0,0,0.1) and back (0,0,-0.1) give front normal (0,0,1).
        f_face.Init(this, WallFaceType.FR);
        b_face.Init(this, WallFaceType.BK);
        f_face.GetNormal(b_face.facecenter);
        b_face.GetNormal(f_face.facecenter);
    }
    /// <summary>
    /// 获取墙体截面中心
    /// </summary>
    public Vector3 GetFaceCenter(List<int> b)
    {
        // Takes the midpoint of the first two listed vertices in local space and returns it in
        // world space; b needs at least two indices.
        Vector3 p = (vertices[b[0]] + vertices[b[1]]) / 2;
        return wall.transform.TransformPoint(p);
    }

    public WallFace IsRoomFace(string roomid)
    {
        // Each probe starts 1 above a face centre and 0.1 out along its normal, then casts down
        // with mask 1024. The front face is tried first; the face whose probe lands on
        // floor_<roomid> is returned, or null if neither does.
        Vector3 faceF_p = f_face.facecenter + new Vector3(0, 1f, 0) + f_face.Normal * 0.1f;
        Transform floor=PickerManager.RayHit(1024, faceF_p, Vector3.down);
        if (floor!=null && floor.name == "floor_"+roomid)
        {
            return f_face;
        }

        Vector3 faceB_p = b_face.facecenter + new Vector3(0, 1f, 0) + b_face.Normal * 0.1f;
        floor = PickerManager.RayHit(1024, faceB_p, Vector3.down);
        if (floor!=null && floor.name == "floor_" + roomid)
        {
            return b_face;
        }

        return null;
    }




    //修改相邻墙体顶点
    public void CornerProgress()
    {
        Map_Node[] nodes = { mside.mapvectex1, mside.mapvectex2 };
        for (int i = 0; i < 2; i++)
        {
            Map_Node node = nodes[i];
            // Nodes already marked IsT are skipped; marking one here keeps the neighbouring wall's
            // own call from adjusting the same joint again.
            if (node.IsT) continue;
            // Only nodes shared by exactly two sides are joined.
            if (node.belongtos.Count == 2)
            {
                node.IsT = true;
                Map_Side otherside = node.belongtos[0] == mside ? node.belongtos[1] : node.belongtos[0];
                // The neighbour's WALL is reached through the WallItem on the object named after
                // its id under Walls.
                WALL otherwall = GameObject.Find("Walls/" + otherside.wpm.id).GetComponent<WallItem>().wall;
                Vector3 normal = GetSideVector(mside, node).normalized;
                Vector3 normal2 = GetSideVector(otherside, node).normalized;
                float wallangle = Vector3.Angle(normal, normal2);
                // A straight joint needs no change, and return ends the whole call, so the other
                // node is not visited.
                if (wallangle==180) return;
                // Each wall is adjusted against the other's direction and width.
                AdjustWallCorner(node.vertex, normal2, otherwall.wallwidth, wallangle);
                otherwall.AdjustWallCorner(node.vertex, normal, wallwidth, wallangle);
            }
        }
    }

    public void AdjustWallCorner(Vector3 nodepoint, Vector3 normal2, float wall2width, float wallangle)
    {

        List<int> front = new List<int>();
        List<int> back = new List<int>();
        // Map node coordinates keep the ground plane in x and y, so y moves to z to give a world
        // point on the floor.
        nodepoint.z = nodepoint.y;
        nodepoint.y = 0;
        // The node's side in local x picks which end of the wall changes. The local front and back
        // lists collect that end's vertices from the wall's front and back sets.
        if (wall.transform.InverseTransformPoint(nodepoint).x > 0)
        {
            for (int i = 0; i < right.Count; i++)
            {
                if (this.front.Contains(right[i]))
                {
                    front.Add(right[i]);
                }
                else if (this.back.Contains(right[i]))
                {
                    back.Add(right[i]);
                }
            }
        }                                            
        else                                         
        {                                            
            for (int i = 0; i < left.Count; i++)
            {                                        
                if (this.front.Contains(left[i]))    
                {                                    
                    front.Add(left[i]);              
                }                                    
                else if (this.back.Contains(left[i]))
                {                                    
                    back.Add(left[i]);               
                }                                    
            }                                        
        }

        // This is the horizontal direction across the wall, from a back vertex to a front vertex.
        Vector3 wallnomal = (VAlign(wall.transform.TransformPoint(vertices[front[0]])) -
                             VAlign(wall.transform.TransformPoint(vertices[back[0]]))).normalized;
        float angle = Vector3.Angle(wallnomal, normal2);
        // 0.01745329 converts degrees to radians. The offset is half the other wall's width over
        // the tangent of half the joint angle, so width 0.2 at 90 degrees gives 0.1 / 1 = 0.1.
        float ang = Mathf.Tan((wallangle / 2) * 0.01745329f);
        float x = wall2width / 2 / ang;
        //计算angle是否在90到180 在90角度则反 
        if (angle >= 0 && angle < 90)
        {
            // When the other wall runs toward the front side, front vertices move inward by x and
            // back vertices outward; at x 2.0 the front becomes 1.9 and the back 2.1. Otherwise
            // the reverse applies. Only the vertices array changes.
            foreach (var f in front)
            {
                vertices[f].x += vertices[f].x > 0 ? -x : x;
            }
            foreach (var f in back)
            {
                vertices[f].x += vertices[f].x > 0 ? x : -x;
            }
        }
        else
        {
            foreach (var f in front)
            {
                vertices[f].x += vertices[f].x > 0 ? x : -x;
            }
            foreach (var f in back)
            {
                vertices[f].x += vertices[f].x > 0 ? -x : x;
            }
        }
    }

    private Vector3 VAlign(Vector3 v3)
    {
        Vector3 v = v3;
        v.y = 0;
        return v;
    }

    private Vector3 GetSideVector(Map_Side side, Map_Node node)
    {
        Vector3 v = Vector3.zero;
        if (side.mapvectex1 == node)
        {
            // Returns the vector from the node to the side's far end, flattened into the XZ plane,
            // or zero if the node is not on this side.
            v = side.mapvectex2.vertex - node.vertex;
        }
        else if (side.mapvectex2 == node)
        {
            v = side.mapvectex1.vertex - node.vertex;
        }
        v.z = v.y;
        v.y = 0;
        return v;
    }

    public Material GetMaterial(GameObject hitob, string ma_name)
    {
        // Renderer.materials gives instanced materials, so names carry the (Instance) suffix. The
        // first exact match is returned, or null.
        foreach (Material m in hitob.GetComponent<Renderer>().materials)
        {
            if (m.name == ma_name)
            {
                return m;
            }
        }
        return null;
    }

    public void SetMaterial(string ma_name)
    {
        Material walltopma = GetMaterial(wall, ma_name);
        walltopma.shader = Shader.Find("Standard");
    }

    public void SetWallpater(Vector3 size, Texture itemtex, Material wallma)
    {
        // Tiling is wall size over texture size times 90; length 4, height 2.9 and size (100,100)
        // give (3.6, 2.61).
        wallma.mainTextureScale = new Vector2(walllenth / size.x, wallheight / size.y) * 100 * 0.9f;
        // The default wall texture clears the map, and a null texture leaves the current one.
        if (itemtex!=null && itemtex.name == Global.defaultwalltex)
        {
            wallma.mainTexture = null;
        }
        else if (itemtex!=null)
        {
            wallma.mainTexture = itemtex;   
        } 
    }
    #endregion


    #endregion
}
/// <summary>
/// One side of a wall, built by Init from the wall mesh's front or back vertices, or by Init1 and
/// Init2 from a separate face object.
/// </summary>
public class WallFace
{
    [SerializeField]
    private Vector3 normal;

    public string wallid;

    public Vector3 facecenter;
    public Vector3 facesize;

    public GameObject faceobj;
    public Material facemal;
    public Texture2D wallpaper;
    public WALL ownwall;

    //point
    public List<int> points = new List<int>();
     
    public WallFaceType facetype;
    public Vector3 Normal
    {
        get { return normal; }
        set { normal = value; }
    }

    public WallFace() { }

    public void Init(WALL _wall, WallFaceType type)
    {
        ownwall = _wall;
        wallid = _wall.wpm.id;
        facetype = type;
        // points is the wall's own list, not a copy, so later changes to the wall's front or back
        // list show up here.
        if (type == WallFaceType.FR)
        {
            facemal = _wall.GetMaterial(_wall.wall, "FR (Instance)");
            //需要顶点数组 来计算面的中心 点
            points = _wall.front;
        }
        else
        {
            facemal = _wall.GetMaterial(_wall.wall, "BK (Instance)");
            points = _wall.back;
        }
        // The centre is taken from the face's bottom vertices, so facecenter lies at the bottom of
        // the face.
        List<int> bottomlst = new List<int>();
        foreach (var v in points)
        {
            if (_wall.bottom.Contains(v))
            {
                bottomlst.Add(v);
            }
        }
        facecenter = _wall.GetFaceCenter(bottomlst);
    }

    public void Init1(WALL _wall,GameObject _wallface, WallFaceType _type)
    {
        ownwall = _wall;
        faceobj = _wallface;
        facetype = _type;
        wallid = _wall.wpm.id;
        // Renderer.material gives this renderer its own material instance, so the shader change
        // affects only this face.
        facemal = _wallface.GetComponent<Renderer>().material;
        facemal.shader = Shader.Find("Standard");
        Vector3 c = Common.GetCenter(_wallface.GetComponent<MeshFilter>().mesh.vertices);
        facecenter = _wallface.transform.TransformPoint(c);
        // The size comes from the owning wall's length and height, not from the face mesh; Normal
        // is not set here.
        facesize = new Vector3(ownwall.walllenth, ownwall.wallheight,1);
    }

    public void Init2(GameObject _wallface, WallFaceType _type)
    {
        faceobj = _wallface;
        facetype = _type;
        // Faces without a wall get an empty id. Their size uses the mesh extent's x and z as width
        // and height, and their normal comes from the mesh.
        wallid = string.Empty;
        facemal = _wallface.GetComponent<Renderer>().material;
        facemal.shader = Shader.Find("Standard");
        Vector3 c = Common.GetCenter(_wallface.GetComponent<MeshFilter>().mesh.vertices);
        facecenter = _wallface.transform.TransformPoint(c);
        facesize = Common.GetSize(_wallface.GetComponent<MeshFilter>().mesh.vertices);
        facesize = new Vector3(facesize.x, facesize.z, 1);
        GetNormal(new Vector3());
    }

    /// <summary>
    /// Without faceobj, the normal points from the given centre towards this face's centre.
    /// Otherwise the argument is ignored. The normal is taken from the first mesh normal, and it is left
    /// unchanged when faceobj has no mesh normals.
    /// </summary>
    public void GetNormal(Vector3 _center)
    {
        if (faceobj == null)
        {
            normal = (facecenter - _center).normalized;
            return;
        }
        MeshFilter f = faceobj.GetComponent<MeshFilter>();
        if (f && f.mesh.normals.Length != 0)
        {
            normal = f.mesh.normals[0];
            return;
        }
    }

    public void SetWallpater(Vector3 size, Texture itemtex)
    {
        ownwall.SetWallpater(size,itemtex,facemal);
    }

    internal void SetMaterial(Vector3 size,Material itemmat)
    {
        // The renderer and facemal share the new material; size is not read.
        faceobj.GetComponent<Renderer>().material = itemmat;
        facemal = itemmat;
    }

    internal void SetMaterialOffset(Vector2 s)
    {
        // Shifts the texture on whichever material facemal currently holds.
        facemal.mainTextureOffset = s;
    }
}
