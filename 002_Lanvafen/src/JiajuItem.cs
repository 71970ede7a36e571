/*
 * Defines three scene objects used in a room plan. A furniture decoration keeps its model inside
 * allowed bounds and records a footprint. A skirting or top-line decoration rebuilds its model
 * from the room's wall faces into one combined mesh. A light wrapper switches, shows and tunes the
 * Light components under a GameObject. Both DecorateItem subclasses expect base.InitItem to have
 * set itemgameobj, itemlayer, itemsize and decorateplan. Each then attaches a FurnitureItem, which
 * later rotation and removal calls reach back through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELDAREX.Extand;
using House;
using House.Wall;

/// <summary>
/// Furniture decoration whose position is clamped by its FurnitureItem and whose floor footprint
/// can be stored in area.
/// </summary>
class JiajuItem : DecorateItem,IBoundsArea,ITransable
{
    /// <summary>
    /// Stays null until InitBounds runs.
    /// </summary>
    public Area area
    {
        get;
        set;
    }

    #region Items

    /// <summary>
    /// Sets up the item and its FurnitureItem first, because KeepInside reads baseitem. Then places
    /// the model.
    /// </summary>
    public override void InitItem(string hitobname, Vector3 angle, bool write, Vector3 pos)
    {
        base.InitItem(hitobname, angle, write, pos);
        this.itemtype = ItemType.im_jiaju;
        MeshMaterial();itemangle = angle;
        baseitem = this.itemgameobj.AddComponent<FurnitureItem>();
        baseitem.SetParam(itemsize,this);
        // Mul by (1,0,1) drops the height of the computed position, so the model starts on the
        // floor plane.
        this.itemgameobj.transform.position = CaculateRealPos(pos).Mul(new Vector3(1, 0, 1));
        // Only when write is false is the stored pos.y added back. A newly written item therefore
        // rests at height zero.
        if (!write)
        {
            itemgameobj.transform.position += new Vector3(0f, pos.y, 0f);
        }
        // Applied after the write check, so items on layer 21 get the extra 0.01 on either path.
        if (itemlayer == 21)
        {
            this.itemgameobj.transform.position += new Vector3(0, 0.01f, 0);
        }
        // KeepInside is handed to Common.Coroutine rather than called directly here.
        Common.Coroutine(KeepInside);
        // Stores the pos argument as given, not the adjusted transform position.
        this.itempos = pos;
    }
    /// <summary>
    /// Rotates 90 degrees about forward through the FurnitureItem, then re-derives the position
    /// from relativepos. KeepInside runs before SaveParam, so the clamp is applied before saving.
    /// </summary>
    public override void DecorateRotate()
    {
        base.DecorateRotate();
        (itemgameobj.GetComponent<FurnitureItem>()).RotateProc(Vector3.forward, 90);
        this.itemgameobj.transform.position = CaculateRealPos(relativepos);
        if (GameobjectManager.Instance)
        {
            GameobjectManager.Instance.UpdataObj();
        }
        KeepInside();
        SaveParam();
    }
    /// <summary>
    /// Replaces the position outright with whatever objinside.GetInsidepos returns. baseitem must
    /// be the FurnitureItem added in InitItem.
    /// </summary>
    private void KeepInside()
    {
        Vector3 vh = (baseitem as FurnitureItem).objinside.GetInsidepos();
        itemgameobj.transform.position = vh;

    }

    /// <summary>
    /// The area is centred on the pos argument, not on the object's position. Width and depth are
    /// the collider's world-space bounds on x and z. For example, bounds of 1.2 by 0.8 give
    /// Area(pos, 1.2, 0.8, 0). A Collider must exist on itemgameobj.
    /// </summary>
    public void InitBounds(Vector3 pos)
    {
        Vector3 size = this.itemgameobj.GetComponent<Collider>().bounds.size;
        Vector3 centerpos = pos;
        area = new Area(centerpos, size.x, size.z, 0);
    }
    #endregion
    

}
/// <summary>
/// Line decoration built per wall face. Layer "TJ" runs along the floor and is cut at doorways; any
/// other layer becomes a shadehorn, raised to just under the house height when the layer is "DJ".
/// </summary>
class SkirtingItem : DecorateItem, IReplaceable
{
    /// <summary>
    /// Builds one strip per wall face, or per gap between doors, from a template mesh. It
    /// optionally adds a corner piece at each face, merges everything into one object and makes
    /// that object the item.
    /// </summary>
    public override void InitItem(string hitobname, Vector3 angle, bool write, Vector3 pos)
    {
        base.InitItem(hitobname, angle, write, pos);
        string type = LayerMask.LayerToName(itemlayer);
        itemwf = type;
        itemtype = type == "TJ" ? ItemType.im_skirting : ItemType.im_shadehorn;
        itemangle = angle;
        MeshMaterial();
        Vector3 offset = Vector3.zero;
        // Only the "DJ" offset is non-zero. It is added after the meshes are combined.
        if (type == "DJ")
        {
            offset.y = HouseType.Height - 0.01f;
        }
        else
        {
            offset.y = 0;
        }
        GameObject newob1 = null;
        // With child objects present, child "1" becomes the strip template and child "2" the
        // corner template. The wrapper passes its name, parent and layer to "1".
        if (this.itemgameobj.transform.childCount != 0)
        {
            Transform parent = this.itemgameobj.transform;
            newob1 = ExGameObject.FindChild(this.itemgameobj, "2");
            this.itemgameobj = ExGameObject.FindChild(this.itemgameobj, "1");
            this.itemgameobj.name = parent.name;
            this.itemgameobj.transform.parent = parent.parent;
            this.itemgameobj.layer = parent.gameObject.layer;
            // Detaching first keeps "1" and "2" alive when the wrapper is destroyed.
            parent.DetachChildren();
            GameObject.Destroy(parent.gameObject);
        }
        // skir is always the strip about to be placed. After each placement a fresh clone replaces
        // it, so one spare clone remains after the loop.
        GameObject skir = this.itemgameobj;
        // Empty container that collects every strip and corner under the template's parent and
        // layer.
        GameObject combineob = new GameObject(this.itemgameobj.name);
        combineob.transform.parent = this.itemgameobj.transform.parent;
        combineob.layer = this.itemgameobj.layer;
        foreach (WallFace wallface in decorateplan.room.WallFaces)
        {
            float angle1 = GetAngle(wallface.Normal, Vector3.back) + 180;
            // A zero normal or NaN angle on any face aborts the whole build. The container, the
            // current strip and the corner template are destroyed, and no FurnitureItem is added.
            if (wallface.Normal == Vector3.zero || float.IsNaN(angle1))
            {
                GameObject.Destroy(combineob);
                GameObject.Destroy(skir);
                GameObject.Destroy(newob1);
                return;
            }
            // Top lines skip short walls; floor lines skip walls whose height is exactly 0.01.
            if ((wallface.ownwall.wpm.type == WallType.WallShort && type == "DJ") || (wallface.ownwall.wpm.height == 0.01f && type == "TJ"))
                continue;
            // Every wall reached here must be a WinDoorWall, or the cast throws.
            House.Wall.WinDoorWall winfooronwall = (House.Wall.WinDoorWall)wallface.ownwall;
            List<House.Wall.DoorWay> doors;
            decorateplan.GetDoors(winfooronwall, out doors);
            // A floor line on a wall with doors is split into doors.Count + 1 segments; other
            // cases take the else branch as one strip.
            if (type == "TJ" && doors.Count != 0)
            {
                Vector3 startpos = winfooronwall.inside.mapvectex1.vertex.XYZ(1);
                //按与墙体起点的距离排序
                for (int sortcount = 0; sortcount < doors.Count - 1; sortcount++)
                {
                    for (int sortcount2 = 0; sortcount2 < doors.Count - 1 - sortcount; sortcount2++)
                    {
                        // Swaps only on strictly greater distance, so doors at equal distance keep
                        // their order.
                        if (Vector3.Distance(doors[sortcount2].doorpos, startpos) > Vector3.Distance(doors[sortcount2 + 1].doorpos, startpos))
                        {
                            House.Wall.DoorWay temp = doors[sortcount2 + 1];
                            doors[sortcount2 + 1] = doors[sortcount2];
                            doors[sortcount2] = temp;
                        }
                    }
                }
                //按门洞分段生成脚线
                for (int k = 0; k <= doors.Count; k++)
                {
                    // The extra pass at k == doors.Count reuses the last door to build the stretch
                    // after it.
                    House.Wall.DoorWay tempdoorway = new House.Wall.DoorWay();
                    if (k == doors.Count)
                    {
                        tempdoorway = doors[k - 1];
                    }
                    else
                    {
                        tempdoorway = doors[k];
                    }
                    Vector3 vector1 = new Vector3();
                    Vector3 vector2 = new Vector3();
                    Vector3 _extendingVector = new Vector3();
                    // The half-width offset lies only on x for angle 0 and only on z otherwise, so
                    // the split assumes axis-aligned walls.
                    if (winfooronwall.angle == 0)
                    {
                        _extendingVector = new Vector3(tempdoorway.doorwidth * 0.5f, 0, 0);
                    }
                    else
                    {
                        _extendingVector = new Vector3(0, 0, tempdoorway.doorwidth * 0.5f);
                    }
                    // Worked example: a wall from x=0 to x=4 with one door at x=1.5, width 0.8. At
                    // k=0 the segment runs from 0 to 1.1 (length 1.1). At k=1 it runs from the
                    // wall end at 4 back to 1.9 (length 2.1).
                    if (k == 0)
                    {
                        vector1 = winfooronwall.inside.mapvectex1.vertex.XYZ(1);
                        vector2 = tempdoorway.doorpos - _extendingVector;
                    }
                    else if (k == doors.Count)
                    {
                        vector1 = winfooronwall.inside.mapvectex2.vertex.XYZ(1);
                        vector2 = tempdoorway.doorpos + _extendingVector;
                    }
                    else
                    {
                        // Middle segments run from the far edge of the previous door to the near
                        // edge of this one.
                        vector1 = doors[k - 1].doorpos + (winfooronwall.angle == 0 ? new Vector3(doors[k - 1].doorwidth * 0.5f, 0, 0) : new Vector3(0, 0, doors[k - 1].doorwidth * 0.5f));
                        vector2 = tempdoorway.doorpos - _extendingVector;
                    }
                    float length = Vector3.Distance(vector1, vector2);
                    // vector1 now holds the segment midpoint. The next step pins the coordinate
                    // across the wall to the face centre, so the strip lies on the face.
                    vector1 = (vector1 + vector2) * 0.5f;
                    if (winfooronwall.angle == 0)
                    {
                        vector1.z = wallface.facecenter.z;
                    }
                    else
                    {
                        vector1.x = wallface.facecenter.x;
                    }
                    CreateSkir(vector1, length, angle1, skir);
                    skir.transform.parent = combineob.transform;
                    // CreateSkir resets the clone's position, rotation and every vertex x, so
                    // earlier placement of the source does not carry over.
                    skir = GameObject.Instantiate(this.itemgameobj);
                    skir.transform.localScale = Vector3.one;
                }
            }
            else
            {
                // Without doors, or for non-"TJ" lines, one strip spans the wall's whole inside
                // side length, centred on the face.
                CreateSkir(wallface.facecenter, winfooronwall.inside.sidelength, angle1, skir);
                skir.transform.parent = combineob.transform;
                skir = GameObject.Instantiate(this.itemgameobj);
                skir.transform.localScale = Vector3.one;
            }
            // A corner piece is tried at every face only when a "2" template existed.
            if (newob1)
            {
                GameObject conner = CornerProcess(newob1, wallface, winfooronwall, offset);
                if (conner)
                {
                    conner.transform.parent = combineob.transform;
                }
            }
        }
        GameObject.Destroy(skir);   //清空克隆体
        GameObject.Destroy(newob1);  //清除新组件
        // Only after the merge does combineob replace the template as itemgameobj and receive the
        // offset and its FurnitureItem.
        CombineMeshes.Combine(combineob);
        this.itemgameobj = combineob;
        this.itemgameobj.transform.position += offset;
        this.itemgameobj.AddComponent<FurnitureItem>().SetParam(itemsize, this);
        // itempos is recomputed from the final world position instead of being taken from the pos
        // argument.
        itempos = decorateplan.InCaculateRealPos(itemgameobj.transform.position);
    }
    /// <summary>
    /// Removes the current FurnitureItem, then rebuilds from scratch using the first wall face's
    /// wall name. The room needs at least one wall face.
    /// </summary>
    public override void RenewDecorate()
    {
        itemgameobj.GetComponent<FurnitureItem>().Remove();
        InitItem(this.decorateplan.room.WallFaces[0].ownwall.wall.name, itemangle, false, Vector3.one);
        decorateplan.room.RefreshProbe(itemroomname);
     
        decorateplan.AddItem(this, true);
    }
    /// <summary>
    /// 删除装饰
    /// </summary>
    public override void Replace()
    {
        string type = LayerMask.LayerToName(itemlayer);
        if (type == "TJ")
        {
            foreach (DecorateItem dit in decorateplan.decorateitems)
            {
                if (dit.itemtype == ItemType.im_skirting)
                {
                    if (dit.itemgameobj.GetComponent<FurnitureItem>())
                    { dit.itemgameobj.GetComponent<FurnitureItem>().Remove(); }
                    break;
                }
            }
        }
        else if (type == "DJ")
        {
            foreach (DecorateItem dit in decorateplan.decorateitems)
            {
                if (dit.itemtype == ItemType.im_shadehorn)
                {
                    if (dit.itemgameobj.GetComponent<FurnitureItem>())
                    { dit.itemgameobj.GetComponent<FurnitureItem>().Remove(); }
                    break;
                }
            }
        }
    }
    public override void CopyItem()
    {
    }

    #region Calculate

    /// <summary>
    /// Puts the strip at the given centre with its height set to zero and yaw set to angle. It then
    /// stretches the mesh by moving each vertex to x = length/2 if its x was positive, otherwise to
    /// -length/2. Vertices at x = 0 go to the negative end.
    /// </summary>
    private void CreateSkir(Vector3 center, float length, float angle, GameObject skir)
    {
        skir.transform.position = center - new Vector3(0, center.y, 0);
        skir.transform.localEulerAngles = new Vector3(270, angle, 0);

        // MeshFilter.mesh and Renderer.material return per-object instances, so stretching one
        // strip leaves the others alone.
        Mesh mesh = skir.GetComponent<MeshFilter>().mesh;
        Vector3[] verts = mesh.vertices;
        for (int i = 0; i < verts.Length; i++)
        {
            verts[i].x = verts[i].x > 0 ? length / 2 : -length / 2;
        }
        mesh.vertices = verts;
        // Tiles the texture once per itemsize.y/100 of length. For example, itemsize.y 60 and
        // length 3 give 5 repeats.
        skir.GetComponent<Renderer>().material.mainTextureScale = new Vector2(length / (itemsize.y / 100), 1);
    }
    /// <summary>
    /// 拐角处角线处理
    /// </summary>
    private GameObject CornerProcess(GameObject _conner, WallFace wallface, House.Wall.WinDoorWall ownwall, Vector3 vh)
    {
        int count = decorateplan.room.WallFaces.FindIndex(f => f == wallface);
        int faceIndex = 0;
        if (count == decorateplan.room.WallFaces.Count - 1)
        {
            faceIndex = 0;
        }
        else
        {
            faceIndex = count + 1;
        }
        Map_Side inside1 = wallface.ownwall.inside;
        Map_Side inside2 = decorateplan.room.WallFaces[faceIndex].ownwall.inside;
        Vector3 v1 = Vector3.zero;
        Vector3 g0 = Vector3.zero; ;
        Vector3 g2 = Vector3.zero;
        decorateplan.GetCornerParam(inside1, inside2, ref v1, ref g0, ref g2);
        GameObject _part = null;
        if (v1 != Vector3.zero || g0 != Vector3.zero)
        {
            if (!IsCorner(v1, g0, g2))
            {
                _part = GameObject.Instantiate(_conner);
                _part.GetComponent<MeshRenderer>().material.SetFloat("_Glossiness", 0.1f);//解决加载外包装丢失效果，重新设置质感
                // The piece sits at v1 and is turned by the sum of the unit directions toward g0
                // and g2, the bisector of the two walls.
                Vector3 bisector = (g0 - v1).normalized + (g2 - v1).normalized;
                _part.transform.position = v1.XYZ(1);
                float angle;
                angle = 135 - WELDAREX.Extand.ExVector.Angle(Vector3.right, bisector.normalized);
                _part.transform.eulerAngles = new Vector3(-90, angle, 0);
            }
        }
        return _part;
    }
    /// <summary>
    /// 是否为拐角（内角）
    /// </summary>
    private bool IsCorner(Vector3 v1, Vector3 v2, Vector3 other)
    {

        Vector3 vertexOther = other.XYZ(1);//另外一个端点
        vertexOther -= v1.XYZ(1);
        vertexOther = Vector3.Normalize(vertexOther) + Vector3.Normalize(v2.XYZ(1) - v1.XYZ(1));
        return Common.IsInsidePolygon(vertexOther * 0.2f + v1.XYZ(1), decorateplan.room.roomvectors);
    }

    /// <summary>
    /// 合并子网格mesh
    /// </summary>
    /// <param name="combineob"></param>
    private void CombineMeshs1(GameObject combineob)
    {
        Transform tf_combine_parent = combineob.transform;

        foreach (Transform child_tf in tf_combine_parent)
        {
            // Child world positions are raised by the parent's position. Moving the parent to the
            // origin then shifts the children back, so their positions end where they began.
            child_tf.position += tf_combine_parent.position;
        }
        tf_combine_parent.position = new Vector3(0.0f, 0.0f, 0.0f);
        tf_combine_parent.rotation = Quaternion.identity;
        #region 获取子物体
        MeshFilter[] mfs = tf_combine_parent.GetComponentsInChildren<MeshFilter>();
        CombineInstance[] combine = new CombineInstance[mfs.Length];
        #endregion
        #region 获取子物体网格
        MeshRenderer[] renders = tf_combine_parent.GetComponentsInChildren<MeshRenderer>();
        Material[] mats = new Material[renders.Length];
        #endregion
        #region 网格组合
        int ii = 0;
        for (int i = 0; i < mfs.Length; i++)
        {
            // Null meshes are skipped, and ii counts only the filled entries of combine.
            if (mfs[i].sharedMesh == null)
            {
                continue;
            }
            mats[i] = renders[i].sharedMaterial;
            combine[ii].mesh = mfs[i].sharedMesh;
            combine[ii++].transform = mfs[i].transform.localToWorldMatrix;
            mfs[i].GetComponent<MeshRenderer>().enabled = false;
        }
        // The filters were collected before this MeshFilter is added, so the new mesh is not part
        // of its own input.
        combineob.AddComponent<MeshFilter>().mesh = new Mesh();
        combineob.AddComponent<MeshRenderer>();
        tf_combine_parent.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
        tf_combine_parent.GetComponent<MeshRenderer>().sharedMaterials = mats;
        #endregion
    }

    /// <summary>
    /// 拐角面处理，合并
    /// </summary>
    /// <param name="combineob"></param>
    private void CombineMeshs(GameObject combineob)
    {
        Transform combeleinParent = combineob.transform;
        MeshFilter[] mfs = combeleinParent.GetComponentsInChildren<MeshFilter>();
        CombineInstance[] combine = new CombineInstance[mfs.Length];
        for (int i = 0; i < mfs.Length; i++)
        {
            combine[i].mesh = mfs[i].sharedMesh;
            combine[i].transform = mfs[i].transform.localToWorldMatrix;
            mfs[i].gameObject.SetActive(false);
        }
        combineob.AddComponent<MeshFilter>().mesh = new Mesh();
        combineob.AddComponent<MeshRenderer>();
        combeleinParent.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
        // Reactivates the parent in case it was among the objects switched off in the loop.
        combeleinParent.gameObject.SetActive(true);

    }
    #endregion
}
/// <summary>
/// Wraps one light fixture object set by InitLight; every method acts on that object's Light
/// components or children at the moment it is called. lightid, lighttype, angle and position are
/// plain data that these methods do not read.
/// </summary>
public class LightN
{
    public GameObject mlight;
    public string lightid;
    public int lighttype;
    public Vector3 angle;
    public Vector3 position;
    public LightN()
    {

    }
    public void InitLight(GameObject lightob)
    {
        mlight = lightob;

    }
    /// <summary>
    /// 开灯
    /// </summary>
    public void EnableLight(bool enable)
    {
        // Does nothing until InitLight has set mlight. GetComponentsInChildren also covers mlight
        // itself and deeper descendants.
        if (mlight)
        {
            foreach (var t in mlight.GetComponentsInChildren<Light>())
            {
                if (t)
                {
                    t.enabled = enable;
                }
            }
        }
    }

    /// <summary>
    /// 显示灯
    /// </summary>
    public void ActiveLight(bool enable)
    {
        if (mlight)
        {
            // Only the direct children are shown or hidden; mlight itself keeps its active state.
            foreach (var t in mlight.transform)
            {
                ((Transform)t).gameObject.SetActive(enable);
            }
        }
    }
    /// <summary>
    /// 只有在光源夹具内才可以控制阴影，其余的关掉阴影
    /// </summary>
    public void EnableShadow()
    {
        // Needs mlight to have a parent. Under a parent on layer 14, only lights that are
        // currently enabled get soft shadows, and disabled ones keep their setting. Elsewhere
        // every light loses its shadows.
        if (mlight != null && mlight.transform.parent.gameObject.layer == 14)
        {

            foreach (var t in mlight.GetComponentsInChildren<Light>())
            {
                if (t.enabled)
                {
                    t.shadows = LightShadows.Soft;
                }
            }
        }
        else if (mlight)
        {
            foreach (var t in mlight.GetComponentsInChildren<Light>())
            {
                if (t)
                {
                    t.shadows = LightShadows.None;
                }
            }
        }
    }
    /// <summary>
    /// 控制光源夹具阴影
    /// </summary>
    public void EnableShadow(bool enable)
    {
        //只有在光源夹具内才可以控制阴影，其余的关掉阴影
        if (mlight != null && mlight.transform.parent.gameObject.layer == 14)
        {
            // Acts only under a layer-14 parent; for any other fixture this overload changes
            // nothing.
            if (enable)
            {
                foreach (var t in mlight.GetComponentsInChildren<Light>())
                {
                    t.shadows = LightShadows.Soft;
                }
            }
            else
            {

                foreach (var t in mlight.GetComponentsInChildren<Light>())
                {
                    if (t)
                    {
                        t.shadows = LightShadows.None;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 设置灯光倾斜度
    /// </summary>
    /// <param name="dir"></param>
    internal void SetLightDir(Vector3 dir)
    {
        if (mlight)
        {
            // Sets the local rotation of direct children only, not of deeper descendants.
            foreach (Transform t in mlight.transform)
            {
                t.localEulerAngles = dir;
            }
        }
    }

    /// <summary>
    /// 设置灯光参数
    /// </summary>
    internal void SetLightParam(string type, object param)
    {
        // Only "intensity" is handled, and param must be a boxed float or the cast throws. Other
        // keys are ignored. mlight must already be set.
        switch (type)
        {
            case "intensity":
                foreach (var t in mlight.GetComponentsInChildren<Light>())
                {
                    t.intensity = (float)param;
                }
                break;
            default:
                break;
        }
    }
}
