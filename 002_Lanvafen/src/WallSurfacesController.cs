/*
 * Builds the meshes of one wall from its two plan vertices and keeps them in step: a six-point top
 * outline on the wall object and four child side faces. VertexUpdate computes the corner quad
 * Vert. ResetPoint maps those corners into wallVertArray slots and records the mapping in vertDic.
 * CheckWallVertArray then orders the slots and writes the top mesh. CreateWallFace extrudes
 * wallVertArray to the floor for the side faces, triangulating faces 1 and 3 together with
 * polygon_bk and polygon_fr. The class also tracks doorways, changes the wall length through
 * DataController and handles selection.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;

public class WallSurfacesController:ISelect {
    /// <summary>
    /// Selects which end SetLength moves; Both splits the change evenly between the two ends.
    /// </summary>
    public enum AdjustType {
        Both,
        Start,
        End
    }
    public Wall Model;
    public GameObject Obj;

    /// <summary>
    /// This is read from the plan on every access, so it follows vertex moves without caching;
    /// EndData works the same way.
    /// </summary>
    public Vector2 StartData{
        get{ return HousePlanExtension.GetVertexData(HousePlanHelper.Plan,Model.StartId);}
    }

    public Vector2 EndData{
        get{ return HousePlanExtension.GetVertexData(HousePlanHelper.Plan,Model.EndId);}
    }

    public float WallWidth{
        get{ return Model.Width; }
        // The value is clamped to 0.01–0.4, so 0.5 becomes 0.4, and the clamped width goes to each
        // doorway. Only Vert is recomputed; wallVertArray and the meshes keep the old width until
        // VertexUpdate and CreateWallFace run.
        set {
            Model.Width = value;
            Model.Width = Mathf.Clamp(Model.Width, 0.01f, 0.4f);

            for (int i = 0; i < doorways.Count; i++) {
                doorways[i].SetWidgetWidth(Model.Width);
            }

            if (mesh != null) {
                Vert = MyMesh.LineVertices(StartData,EndData, Model.Height, Model.Width);//计算顶点坐标
            }
        }
    }

    public List<DoorwayController> doorways { get; private set;}//线段上创建的物体列表
    /// <summary>
    /// Extra polygons triangulated together with face 3's outline; polygon_bk plays the same part
    /// for face 1. WallFaceReset empties both lists.
    /// </summary>
    public List<Polygon> polygon_fr;
    public List<Polygon> polygon_bk;

    /// <summary>
    /// Copied from face 3's MyPlane at the end of CreateWallFace.
    /// </summary>
    public Vector3 normal;

    private ChiCunController chicun;
    private bool isMainWall = false;
    private bool isLowWall = false;//是否矮墙（隔断墙）

    private Color curColor;
    private Mesh mesh;
    private Material wallFaceMat;
		

    /// <summary>
    /// Holds 0 when Vert[0] lies left of start→end and 1 otherwise; it is set and read only in
    /// ResetPoint.
    /// </summary>
    private int leftIndex = 0;//左侧第一个点
    /// <summary>
    /// The outline corners from LineVertices. Vert[0] and Vert[2] lie on one long side and Vert[1]
    /// and Vert[3] on the other, as the side line in UpdateWallVertArray and the polygon in
    /// PointInWall assume.
    /// </summary>
    public Vector3[] Vert { get; private set; }
    public float Angle_360{ get; private set; }
    public Vector2 MidVert2 { get; private set; }
    public Vector3 MidVert3 { get; private set; }
    /// <summary>
    /// The top outline slots: 1 and 2 are the start and end corners left of start→end, and 5 and 4
    /// are the start and end corners on the other side. Slots 0 and 3 are the midpoints of 1–5 and
    /// 2–4.
    /// </summary>
    public Vector3[] wallVertArray;
    /// <summary>
    /// wallVertArray dropped to y = 0; these points form the bottom edges of the side faces.
    /// </summary>
    private Vector3[] downSideVertArray;
    /// <summary>
    /// Maps slots 1, 2, 4 and 5 of wallVertArray to the Vert index each was last taken from, with
    /// -1 meaning not yet set. UpdateWallVertArray uses it to find the slot a dragged corner
    /// belongs to.
    /// </summary>
    private Dictionary<int,int> vertDic;
    /// <summary>
    /// A 0.005 step perpendicular to the wall, added to face 3 by CheckWallOffset when
    /// HousePlanHelper.OldWall is set.
    /// </summary>
    private Vector3 wallOffset;
    private MeshFilter[] wallBoundMesh;
    private RaycastHit hit;

    public bool selected;
    private GameObject errorSelectObj;
    public bool errorSelected;

    public WallSurfacesController(Wall wall, GameObject view) {
        Model = wall;
        Obj = view;
        Obj.layer = 15;
        wallFaceMat = Resources.Load<Material>("Line/Materials/wall");
        mesh = new Mesh();
        Obj.GetComponent<MeshFilter>().mesh = mesh;
        mesh.name = "wall";

        doorways = new List<DoorwayController>();

        wallVertArray = new Vector3[6];
        downSideVertArray = new Vector3[6];
        vertDic = new Dictionary<int,int>(){
            {1,-1},{2,-1},{4,-1},{5,-1}
        };

        wallBoundMesh = new MeshFilter[4];
        // The four child faces in index order: 0 and 2 are the start and end caps, and 1 and 3 are
        // the long sides, judging by the vertices CreateWallFace gives them.
        string[] wallSideName = new string[]{ "lf", "bk", "rt", "fr" };
        for (int i =0; i<wallBoundMesh.Length; i++) {
            var go = new GameObject(wallSideName[i],typeof(MeshRenderer), typeof(MeshFilter));
            go.layer = 12;
            go.transform.parent = Obj.transform;
            // Each face gets its own copy of the wall material, so changing one face's material
            // leaves the others as they are.
            go.GetComponent<MeshRenderer>().material = new Material(wallFaceMat);
            wallBoundMesh[i] = go.GetComponent<MeshFilter>();
            wallBoundMesh[i].mesh = new Mesh();

            // In both modes face 1 only casts shadows and face 3 carries a MyPlane; with OldWall
            // off, face 3 also starts inactive.
            if (!HousePlanHelper.OldWall) {
                if(i == 1) {
                    go.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly;
                } else if(i==3) {
                    go.AddComponent<MyPlane>();
                    go.SetActive(false);
                }
            } else {
                if(i == 1) {
                    go.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly;
                }  else if(i==3) {
                    go.AddComponent<MyPlane>();
                }
            }
        }

        polygon_fr = new List<Polygon>();
        polygon_bk = new List<Polygon>();

        // Builds Vert and the top mesh now, writing through the mesh created above.
        VertexUpdate();
        // Then reads the filter's mesh back into the field, taking sharedMesh when
        // DataController.executeEditor is set.
        if(DataController.executeEditor){
            mesh = Obj.GetComponent<MeshFilter>().sharedMesh;
        }else{
            mesh = Obj.GetComponent<MeshFilter>().mesh;
        }
    }

    public void Reverse() {
        // Flips the wall's faces in the plan data, then rebuilds Vert and the top outline from the
        // result.
        HousePlanHelper.ReverseWallFace(Model.Id);
        VertexUpdate();
    }

    public void VertexUpdate() {
        Vector2 v_start = StartData;
        Vector2 v_end = EndData;
        // Slots 0 and 3 start at the endpoints raised to wall height; CheckWallVertArray later
        // overwrites them with slot midpoints.
        wallVertArray[0] = v_start.Vec2ToVec3(Model.Height);
        wallVertArray[3] = v_end.Vec2ToVec3(Model.Height);
        Vert = MyMesh.LineVertices(v_start, v_end, Model.Height, Model.Width);
        MidVert2 = new Vector2((v_start.x + v_end.x) * 0.5f, (v_start.y + v_end.y) * 0.5f);
        MidVert3 = new Vector3(MidVert2.x, Model.Height, MidVert2.y);

        // Model.Angle is written back into the wall data; Angle_360 keeps the full-circle value
        // used for wallOffset.
        Model.Angle = MyMathf.GetDegree(v_start, v_end, Vector2.right);
        Angle_360 = MyMathf.GetDegree_360(v_start, v_end, Vector2.right);

        // This is the perpendicular (-sin, 0, cos) of the wall direction scaled by 0.005, so
        // Angle_360 = 0 gives (0, 0, 0.005) and 90 gives (-0.005, 0, 0).
        wallOffset = new Vector3(-0.005f * Mathf.Sin(Angle_360 * Mathf.Deg2Rad), 0,
            0.005f * Mathf.Cos(Angle_360 * Mathf.Deg2Rad));

        // Passing both flags as true refreshes all four corner slots before CheckWallVertArray
        // orders them and writes the mesh.
        ResetPoint(true, true);
        CheckWallVertArray();
    }

    /// <summary>
    /// Moves onto p the outline slot whose source corner is nearest to p; only wallVertArray
    /// changes, and the mesh is not rewritten here.
    /// </summary>
    public void UpdateWallVertArray(Vector3 p) {
        // For Type 2 walls the point is lifted to wall height to match the top outline.
        if(Model.Type == 2) {
            p.y = Model.Height;
        }

        // The Vert[0]–Vert[2] side serves as the classifying line. A result of 0 picks the nearer
        // of Vert[0] and Vert[2]; any other result picks between Vert[1] and Vert[3].
        Line2D line = new Line2D(Vert[0].Vec3ToVec2(),Vert[2].Vec3ToVec2());

        int positionVertIndex = -1;

        float distanceA = 0f;
        float distanceB = 0f;

        //约束图元拖动范围为矩形
        if((int)line.ClassifyPoint(p.Vec3ToVec2()) == 0) {
            distanceA = Vector3.Distance(p,Vert[0]);
            distanceB = Vector3.Distance(p,Vert[2]);
            if(distanceA < distanceB) {
                positionVertIndex = 0;//Vert[0]
            } else{
                positionVertIndex = 2;//Vert[2]
            }

            // Only the first slot mapped to that corner moves; if ResetPoint never mapped it, no
            // slot matches and nothing changes.
            foreach(KeyValuePair<int,int> pair in vertDic) {
                if(pair.Value == positionVertIndex) {
                    wallVertArray[pair.Key] = p;
                    break;
                }
            }
        } else{//Vert[1,3]
            distanceA = Vector3.Distance(p,Vert[1]);
            distanceB = Vector3.Distance(p,Vert[3]);
            if(distanceA < distanceB) {
                positionVertIndex = 1;//Vert[1]
            } else{
                positionVertIndex = 3;//Vert[3]
            }

            foreach(KeyValuePair<int,int> pair in vertDic) {
                if(pair.Value == positionVertIndex) {
                    wallVertArray[pair.Key] = p;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Assigns Vert corners to top slots. The long side left of start→end fills slots 1 and 2 and
    /// the other side fills 5 and 4, and on each side the corner nearer the start point takes the
    /// start slot. updateStart covers slots 1 and 5, updateEnd covers slots 2 and 4, and vertDic
    /// records each choice.
    /// </summary>
    public void ResetPoint(bool updateStart,bool updateEnd) {
        leftIndex = 0;
        // The pair holding Vert[0] counts as the left side when Vert[0] lies left of start→end;
        // otherwise the pair holding Vert[1] does.
        if(MyMathf.PointLeftSideLine(StartData,EndData,Vert[0].Vec3ToVec2())) {
            leftIndex = 0;
        } else {
            leftIndex = 1;
        }

        Vector2 sd = StartData;
        // For example, with start (0,0), end (4,0) and leftIndex 0, if Vert[0] is 0.1 from the
        // start and Vert[2] is about 4 away, slot 1 takes Vert[0] and slot 2 takes Vert[2].
        float distanceA = Vector2.Distance(sd , Vert[0].Vec3ToVec2());
        float distanceB = Vector2.Distance(sd , Vert[2].Vec3ToVec2());
        float distanceC = Vector2.Distance(sd , Vert[1].Vec3ToVec2());
        float distanceD = Vector2.Distance(sd , Vert[3].Vec3ToVec2());
        if(leftIndex == 0) {//左内墙面
            if(distanceA < distanceB) {//距离较近为6,外墙面较近的是4
                if(updateStart) {
                    wallVertArray[1] = Vert[0];
                    vertDic[1] = 0;
                }
                if(updateEnd) {
                    wallVertArray[2] = Vert[2];
                    vertDic[2] = 2;
                }
            } else {
                if(updateStart) {
                    wallVertArray[1] = Vert[2];
                    vertDic[1] = 2;
                }
                if(updateEnd) {
                    wallVertArray[2] = Vert[0];
                    vertDic[2] = 0;
                }
            }

            if(distanceC < distanceD) {//左外墙面
                if(updateEnd) {
                    wallVertArray[4] = Vert[3];
                    vertDic[4] = 3;
                }
                if(updateStart) {
                    wallVertArray[5] = Vert[1];
                    vertDic[5] = 1;
                }
            } else {
                if(updateEnd) {
                    wallVertArray[4] = Vert[1];
                    vertDic[4] = 1;
                }
                if(updateStart) {
                    wallVertArray[5] = Vert[3];
                    vertDic[5] = 3;
                }
            }
        } else {//右内墙面
            if(distanceC < distanceD) {//距离较近为7，内墙面较近的是5
                if(updateStart) {
                    wallVertArray[1] = Vert[1];
                    vertDic[1] = 1;
                }
                if(updateEnd) {
                    wallVertArray[2] = Vert[3];
                    vertDic[2] = 3;
                }
            } else {
                if(updateStart) {
                    wallVertArray[1] = Vert[3];
                    vertDic[1] = 3;
                }
                if(updateEnd) {
                    wallVertArray[2] = Vert[1];
                    vertDic[2] = 1;
                }
            }

            if(distanceA < distanceB) {//右外墙面
                if(updateEnd) {
                    wallVertArray[4] = Vert[2];
                    vertDic[4] = 2;
                }
                if(updateStart) {
                    wallVertArray[5] = Vert[0];
                    vertDic[5] = 0;
                }
            } else {
                if(updateEnd) {
                    wallVertArray[4] = Vert[0];
                    vertDic[4] = 0;
                }
                if(updateStart) {
                    wallVertArray[5] = Vert[2];
                    vertDic[5] = 2;
                }
            }
        }
    }

    /// <summary>
    /// Orders the top outline and writes it to the wall mesh; a wall shorter than 0.05 returns
    /// early and keeps its previous mesh.
    /// </summary>
    public void CheckWallVertArray() {
        Vector2 start = StartData;
        Vector2 end = EndData;

        if(Vector2.Distance(StartData,end) < 0.05f) {
            return;
        }

        // A slot 1 that is not left of start→end swaps with slot 5, and slot 2 likewise swaps with
        // slot 4. This corrects a side assignment ResetPoint got backwards.
        if(!MyMathf.PointLeftSideLine(start,end,wallVertArray[1].Vec3ToVec2())) {
            Vector3 tempVert = wallVertArray[1];//内墙面右侧点
            wallVertArray[1] = wallVertArray[5];
            wallVertArray[5] = tempVert;
        }

        if(!MyMathf.PointLeftSideLine(start,end,wallVertArray[2].Vec3ToVec2())) {
            Vector3 tempVert = wallVertArray[2];//外墙面墙左侧点
            wallVertArray[2] = wallVertArray[4];
            wallVertArray[4] = tempVert;
        }

        // Slots 0 and 3 become the midpoints of the start and end edges; for example, slots 1 and
        // 5 at z = 0.1 and z = -0.1 give slot 0 at z = 0.
        wallVertArray[0] = (wallVertArray[1] + wallVertArray[5]) / 2f;
        wallVertArray[3] = (wallVertArray[2] + wallVertArray[4]) / 2f;

        if(wallVertArray.Length == 6) {
            for(int i = 0;i < 6;i++) {
                downSideVertArray[i] = new Vector3(wallVertArray[i].x,0,wallVertArray[i].z);
            }

            // Vertices are set before triangles so that indices 0–5 are valid when the triangle
            // list is assigned.
            mesh.vertices = wallVertArray;
            mesh.uv = MyMesh.PloygonUV(wallVertArray);
            mesh.uv2 = mesh.uv;
            // A fan from slot 0 through slots 1–5 covers the hexagon with four triangles.
            mesh.triangles = new int[] { 0,1,2,0,2,3,0,3,4,0,4,5 };
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
        }
    }

    //重新划分墙体
    public void WallFaceReset() {
        // Emptying both polygon lists makes faces 1 and 3 rebuild as plain quads.
        polygon_bk.Clear();
        polygon_fr.Clear();
        CreateWallFace();
    }

    //墙体清零
    public void WallFaceClear() {
        Mesh mesh = wallBoundMesh[0].mesh;
        mesh.Clear();

        mesh = wallBoundMesh[1].mesh;
        mesh.Clear();

        mesh = wallBoundMesh[2].mesh;
        mesh.Clear();

        mesh = wallBoundMesh[3].mesh;
        mesh.Clear();
    }

    public void CreateWallFace() {
        // Extrudes the top outline to the floor. Each slot is set to wall height and copied at y =
        // 0, then each face's mesh is cleared and rebuilt, and faces 1 and 3 get new
        // MeshColliders.
        for(int i = 0;i < 6;i++) {
            wallVertArray[i].y = Model.Height;
            downSideVertArray[i] = new Vector3(wallVertArray[i].x,0,wallVertArray[i].z);
        }

        Mesh mesh = wallBoundMesh[0].sharedMesh;
        mesh.Clear();
        // Face 0 is the start cap between slots 5 and 1, top then bottom; the triangles
        // {0,2,1,0,3,2} split the quad in two.
        mesh.vertices = new Vector3[] { wallVertArray[5],wallVertArray[1],downSideVertArray[1],downSideVertArray[5] };
        mesh.uv = DelaunayHelper.PolygonUV(mesh.vertices,MidVert3);
        mesh.uv2 = mesh.uv;
        mesh.triangles = new int[] { 0,2,1,0,3,2 };
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        mesh.UploadMeshData(false);

        mesh = wallBoundMesh[1].sharedMesh;
        mesh.Clear();
        List<Polygon> polygons = new List<Polygon>();
        // Face 1 is the side between slots 1 and 2; its outline and polygon_bk go to the
        // triangulator together.
        Vector3[] lf_vertex = new Vector3[] { wallVertArray[1],wallVertArray[2],downSideVertArray[2],downSideVertArray[1] };
        Polygon polygon = new Polygon(lf_vertex);
        polygons.Add(polygon);
        if(polygon_bk != null && polygon_bk.Count > 0)
            polygons.AddRange(polygon_bk);
        // The returned indices refer to all polygons' vertices joined in list order, which is how
        // vertex3 is built below. With no indices the mesh stays cleared, but the collider is
        // still replaced.
        int[] indexes = Delaunay.Instance.CreateDelaunary(polygons,MidVert3).ToArray();
        if(indexes != null && indexes.Length > 0) {
            List<Vector3> vertex3 = new List<Vector3>();
            foreach(Polygon pg in polygons)
                vertex3.AddRange(pg.vertex3);

            mesh.vertices = vertex3.ToArray();
            mesh.uv = DelaunayHelper.PolygonUV(mesh.vertices,MidVert3);
            mesh.uv2 = mesh.uv;
            mesh.triangles = indexes;
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            mesh.UploadMeshData(false);
        }
        UpdateCollider(wallBoundMesh[1].transform);

        mesh = wallBoundMesh[2].sharedMesh;
        mesh.Clear();
        // Face 2 is the end cap between slots 2 and 4.
        mesh.vertices = new Vector3[] { wallVertArray[2],wallVertArray[4],downSideVertArray[4],downSideVertArray[2] };
        mesh.uv = DelaunayHelper.PolygonUV(mesh.vertices,MidVert3);
        mesh.uv2 = mesh.uv;
        mesh.triangles = new int[] { 0,2,1,0,3,2 };
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        mesh.UploadMeshData(false);

        mesh = wallBoundMesh[3].sharedMesh;
        mesh.Clear();
        polygons.Clear();
        Vector3[] rt_vertex;
        // Face 3 is the side between slots 4 and 5, shifted by wallOffset in OldWall mode.
        CheckWallOffset(out rt_vertex);
        polygon = new Polygon(rt_vertex);
        polygons.Add(polygon);
        if(polygon_fr != null && polygon_fr.Count > 0)
            polygons.AddRange(polygon_fr);
        indexes = Delaunay.Instance.CreateDelaunary(polygons,MidVert3).ToArray();
        if(indexes != null && indexes.Length > 0) {
            List<Vector3> vertex3 = new List<Vector3>();
            foreach(Polygon pg in polygons) {
                vertex3.AddRange(pg.vertex3);
            }
            mesh.vertices = vertex3.ToArray();
            mesh.uv = DelaunayHelper.PolygonUV(mesh.vertices, MidVert3);
            mesh.uv2 = mesh.uv;
            mesh.triangles = indexes;
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            // The plane comes from the first triangle, so it is updated only when triangulation
            // yields indices.
            wallBoundMesh[3].GetComponent<MyPlane>().SetPlane(mesh.vertices[mesh.triangles[0]],mesh.vertices[mesh.triangles[1]],mesh.vertices[mesh.triangles[2]]);
            mesh.UploadMeshData(false);
        }
        UpdateCollider(wallBoundMesh[3].transform);

        // When triangulation yielded nothing, normal takes whatever plane the MyPlane already
        // held.
        normal = wallBoundMesh[3].GetComponent<MyPlane>().normal;
    }

    private void CheckWallOffset(out Vector3[] v) {
        // Without OldWall, face 3 sits exactly on slots 4 and 5; with it, all four corners move by
        // wallOffset.
        if(!HousePlanHelper.OldWall) {
            v = new Vector3[] { wallVertArray[4],wallVertArray[5],
            downSideVertArray[5],downSideVertArray[4]};
        } else {
            v = new Vector3[] { wallVertArray[4] + wallOffset,wallVertArray[5] + wallOffset,
            downSideVertArray[5]+ wallOffset,downSideVertArray[4]+ wallOffset};
        }
    }

    public void Wall3DEnabled(bool isActive) {
        // Shows or hides the four side faces together; the top mesh on the wall object is not
        // touched.
        wallBoundMesh[0].gameObject.SetActive(isActive);
        wallBoundMesh[1].gameObject.SetActive(isActive);
        wallBoundMesh[2].gameObject.SetActive(isActive);
        wallBoundMesh[3].gameObject.SetActive(isActive);
    }

    public void UnVisibleWallEnabled(bool isActive,int index) {
        wallBoundMesh[index].gameObject.SetActive(isActive);
        if(isActive) {
            // When activating with a BoxCollider present, the face's first Collider is destroyed
            // at once before a new BoxCollider is added. Face 3's first Collider is queued for
            // destruction on every call, whatever index is given.
            if(wallBoundMesh[index].gameObject.GetComponent<BoxCollider>() != null) {
                GameObject.DestroyImmediate(wallBoundMesh[index].gameObject.GetComponent<Collider>());
            }

            wallBoundMesh[index].gameObject.AddComponent<BoxCollider>();
        }
        GameObject.Destroy(wallBoundMesh[3].gameObject.GetComponent<Collider>());
    }

    public bool PointInWall(Vector2 position) {
        // Tests the point against the quad Vert[0], Vert[2], Vert[3], Vert[1] in 2D plan
        // coordinates.
        Vector2[] p = new Vector2[] { Vert[0].Vec3ToVec2() , Vert[2].Vec3ToVec2() , Vert[3].Vec3ToVec2() , Vert[1].Vec3ToVec2() };
        return MyMathf.PointInPolygon(position,p);
    }

    public void AddWidget(DoorwayController widget) {
        // A widget already on the list is not added twice.
        if(!doorways.Contains(widget)) {
            doorways.Add(widget);
        }
    }

    public void RemoveWidget(string widgetId) {
        // Removes only the first doorway with that model id; an unknown id changes nothing.
        for (int i = 0; i< doorways.Count; i++) {
            if (doorways[i].Model.Id == widgetId) {
                doorways.RemoveAt(i);
                break;
            }
        }
    }

    private void SetLength(float value,AdjustType type) {
        Vector2 start = StartData;
        Vector2 end = EndData;
        // Sets the wall length to value, clamped to 0.1–100, by moving start, end or both along
        // the wall direction. It then applies the new endpoints through DataController to this
        // wall and to any wall on the same old segment.
        value = Mathf.Clamp(value,0.1f,100.0f);
        float disDif = value - Vector2.Distance(start,end);

        float dx = end.x - start.x;
        float dy = end.y - start.y;
        float radian = 0;
        // Atan returns angles in the range -90° to 90°. So (cos, sin) of radian points from start
        // to end only when dx > 0, or when dx is 0 and dy > 0; isOutside marks those cases, and
        // the else branch reverses the signs. For example, start (0,0), end (3,4) and value 7 give
        // disDif 2, cos 0.6 and sin 0.8; End then moves end by (1.2, 1.6) to (4.2, 5.6), a length
        // of 7.
        if(dx == 0) {
            radian = Mathf.PI / 2f;
        } else {
            radian = Mathf.Atan(dy / dx);
        }
        bool isOutside = false;
        if(dx > 0) {
            isOutside = true;
        } else if(dx == 0) {
            if(dy > 0) {
                isOutside = true;
            } else {
                isOutside = false;
            }
        } else {
            isOutside = false;
        }
        if(isOutside) {
            switch(type) {
                case AdjustType.Start:
                start -= new Vector2(disDif * Mathf.Cos(radian),disDif * Mathf.Sin(radian));
                break;
                case AdjustType.End:
                end += new Vector2(disDif * Mathf.Cos(radian),disDif * Mathf.Sin(radian));
                break;
                case AdjustType.Both:
                start -= new Vector2(disDif * 0.5f * Mathf.Cos(radian),disDif * 0.5f * Mathf.Sin(radian));
                end += new Vector2(disDif * 0.5f * Mathf.Cos(radian),disDif * 0.5f * Mathf.Sin(radian));
                break;
            }
        } else {
            switch(type) {
                case AdjustType.Start:
                start += new Vector2(disDif * Mathf.Cos(radian),disDif * Mathf.Sin(radian));
                break;
                case AdjustType.End:
                end -= new Vector2(disDif * Mathf.Cos(radian),disDif * Mathf.Sin(radian));
                break;
                case AdjustType.Both:
                start += new Vector2(disDif * 0.5f * Mathf.Cos(radian),disDif * 0.5f * Mathf.Sin(radian));
                end -= new Vector2(disDif * 0.5f * Mathf.Cos(radian),disDif * 0.5f * Mathf.Sin(radian));
                break;
            }
        }
        // ws and we are read before EdgeAdjustLength runs, so they hold the wall's old endpoints
        // for the overlap lookup below.
        Vector2 ws = HousePlanExtension.GetVertexData(HousePlanHelper.Plan,Model.StartId);
        Vector2 we = HousePlanExtension.GetVertexData(HousePlanHelper.Plan,Model.EndId);
        List<Vertex> vs = DataController.Instance.PrepareEdgeAdjustLength(Model.StartId,Model.EndId);
        // vertexMoves keeps the first list prepared since it was last cleared.
        if(vertexMoves == null) {
            vertexMoves = vs;
        }
        DataController.Instance.EdgeAdjustLength(start,end);
        Debug.Log("setWallFaceLength");
        List<Wall> doubles = DataController.GetWall(new MyVector2<Vector2>(ws,we));
        // A wall found on the old segment gets the same new endpoints. Its move list is prepared
        // starting from whichever of its ends matches the old start.
        if(doubles.Count > 0) {
            DataController.Instance.MoveInfoClear();
            
            if((Vector2)doubles[0].StartVertex.Data == ws) {
                vs = DataController.Instance.PrepareEdgeAdjustLength(doubles[0].StartId,doubles[0].EndId);
            } else {
                vs = DataController.Instance.PrepareEdgeAdjustLength(doubles[0].EndId,doubles[0].StartId);
            }
            vertexMoves = vs;
            DataController.Instance.EdgeAdjustLength(start,end);
        }

        // Refreshes all vertex lists and the floor colliders, then clears the move state.
        DataGenerator.Instance.UpdateAllVertexList();
        DataController.Instance.UpdateCollider(DataController.Instance.FloorParent);
        DataController.Instance.MoveInfoClear();
    }

    private void UpdateCollider(Transform trf) {
        // The old MeshCollider is removed immediately so the added one is built from the rebuilt
        // mesh.
        GameObject.DestroyImmediate(trf.GetComponent<MeshCollider>());
        if(trf != null) {
            trf.gameObject.AddComponent<MeshCollider>();
        }
    }

    public void ShowAB() {
        // Both endpoints are passed with 3 as the height argument before going to WallManager
        // along with the wall id; UpdateAB does the same.
        Vector3 s = Helper.Vec2ToVec3(StartData,3);
        Vector3 e = Helper.Vec2ToVec3(EndData,3);
        WallManager.Instance.ShowAB(Model.Id,s,e);
    }

    public void UpdateAB() {
        Vector3 s = Helper.Vec2ToVec3(StartData,3);
        Vector3 e = Helper.Vec2ToVec3(EndData,3);
        WallManager.Instance.UpdateAB(Model.Id,s,e);
    }

    public static void SelectCheck(string id) {
        // Calls OnUnSelect on every wall controller of the current plan except the one with the
        // given id.
        foreach(KeyValuePair<string,WallController> entry in WallManager.Instance.walls[HousePlanHelper.PlanInfo.Id]) {
            if(entry.Key != id) {
                entry.Value.OnUnSelect();
            }
        }
    }

    public void Modify(Wall wall) {

    }

    //计算改变后的线中线
    private void RefreshMesh(Wall item) {
        // Reapplies the wall's current endpoints through DataController, replacing vertexMoves
        // with a fresh list, then clears the move state.
        List<Vertex> vs = DataController.Instance.PrepareEdgeAdjustLength(item.StartId,item.EndId);
        vertexMoves = vs;
        DataController.Instance.EdgeAdjustLength((Vector2)item.StartVertex.Data,(Vector2)item.EndVertex.Data);
        DataController.Instance.MoveInfoClear();
    }

    public void UnSelect() {
    }

    public void Select() {
        // Selecting a wall already marked selected closes the view. Otherwise, unless copySetting
        // is on, it resets vertexMoves, opens the view for this wall and unselects the other
        // walls.
        if (selected) {
            ViewHelper.Close();
        } else {
            if (GlobalValue.copySetting) {
                return;
            }
            vertexMoves = null;
            ViewHelper.Open(this,Model);
            SelectCheck(Model.Id);
        }
    }

    /*/-施工图线顶点-/*/
    private List<Vertex> vertexMoves;
}
