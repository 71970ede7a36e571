/*
 * Manages one placed item of a decoration plan: its loaded asset, the scene object it binds to or
 * instantiates, and its placement data. Creation loads the resource through
 * DataManager.LoadResByPath, and the work continues in the callback. The callback stores the
 * asset, runs one of two InitItem overloads, then registers the item with the plan. Texture-like
 * items bind to an existing piece of the house, while other items get a new instance under the
 * room. Placement is later rebuilt from a stored relative offset by CaculateRealPos, which rotates
 * it by the plan angle, scales it against room sizes and adjusts items near the walls.
 */
using System;
using UnityEngine;
using WELDAREX.Extand;
using UnityEngine.EventSystems;

public class DecorateItem : DecorateBase
{
    public DecoratePlan decorateplan;//装修布局
    /// <summary>
    /// Set by CreateItem and the loaders; its exact runtime type decides whether the
    /// material/texture path of InitItem does anything.
    /// </summary>
    public UnityEngine.Object itemobj;//物品在内存中的镜像
    public GameObject itemgameobj;//物品(可修改信息的）
    public Material itemmat;//如果是材质
    public Texture itemtex;//如果是贴图
    public Vector3 itempos;//物品 世界位置
    public Vector3 itemdir;//朝向
    public LightItem itemlight;//如果是灯光物品
    public ItemType itemtype;//物件类型
    public BaseItemComponent baseitem;//物件对应组件
    /// <summary>
    /// Changed in steps of Global.DecorateTowardAngle by DecorateRotate; CaculateRealPos turns it
    /// into radians.
    /// </summary>
    public float decorateangle;//当前布局布局后整体的角度偏移
    /// <summary>
    /// When true, the loaders skip loading, reshow itemgameobj, re-add the item to the plan and
    /// clear the flag.
    /// </summary>
    internal bool Recoverable;
    /// <summary>
    /// Child names tested by IsLight; finding any one of them marks the item as a light.
    /// </summary>
    private string[] lightpointnames = new string[] { "linghtpoint", "lightpoint", "lightpoint " };

    /// <summary>
    /// 创建一个新物品
    /// </summary>
    /// <param name="obj">物品对象</param>
    /// <param name="type">物品层级位置</param>
    /// <param name="path">物品绝对路径</param>
    /// <param name="_decorateplan">物品所属装修布局</param>
    public void CreateItem(UnityEngine.Object obj, int _type, string _itemname, string path, string goodid, string wf, Vector3 size, Vector3 scale, DecoratePlan _decorateplan)
    {
        this.itemobj = obj;
        // Empty or "default" names get a fresh id from Common.SetID; any other name becomes the
        // id, which the instantiating InitItem also uses as the object's name.
        if (_itemname == string.Empty || _itemname == "default")
        {
            this.itemid = Common.SetID();
        }
        else
        {
            this.itemid = _itemname;
        }
        this.itemsize = size;
        this.itemscale = scale;
        this.itempath = path;
        this.itemgoodsid = goodid;
        // Starts empty; InitItem fills it in once the piece the item sits on is known.
        this.itemframe = string.Empty;
        this.itemlayer = _type;
        this.itemwf = wf;
        this.decorateplan = _decorateplan;
        // Needs a plan with a room; this overload doesn't test decorateplan for null.
        itemroomname = decorateplan.room.roomname;
    }

    /// <summary>
    /// 创建新物品新接口
    /// </summary>
    /// <param name="itempath"></param>
    /// <param name="action">资源加载后执行的操作</param>
    public void CreateItem(string itempath, bool write, Action action)
    {
        // Only the given action runs in the callback; the loaded object and path are not kept and
        // write is not used.
        DataManager.LoadResByPath(itempath, this.decorateplan == null ? string.Empty : this.decorateplan.planname, (obj, path) => {
                    action();
                    return false;
                });
    }

    public void CreateItem(string itempath, bool write)
    {
        // Recovery path: the scene object still exists, so no reload happens; itemgameobj and
        // decorateplan must both be set.
        if (this.Recoverable)
        {
            this.itemgameobj.SetActive(true);
            this.decorateplan.AddItem(this, write);
            this.Recoverable = false;
            return;
        }

        // An empty plan name is passed when the item has no plan.
        DataManager.LoadResByPath(itempath, this.decorateplan == null ? string.Empty : this.decorateplan.planname, (obj, path) => {
                    if (obj == null)
                    {
                        Debug.Log("error:资源加载失败，请重试！");
                        return false;
                    }
                    //资源加载成功正常流程
                    this.itemobj = obj;

                    // ITexture items use the three-argument InitItem to bind to a house piece; all
                    // other items are instantiated at relativepos.
                    if (this is ITexture)
                    {
                        this.InitItem(this.itemframe, this.itemangle, write);
                    }
                    else
                    {
                        this.InitItem(this.itemframe, this.itemangle, write, this.relativepos);
                    }

                    // Without a plan the item is initialized but not registered or reported as
                    // loaded.
                    if (this.decorateplan != null)
                    {
                        this.decorateplan.AddItem(this, write);
                        this.decorateplan.LoadFinished(this);
                    }


                    // Runs after registration; it returns at once unless copy mode is on.
                    CopyItem();
                    return false;
                });
    }

    public void CreateItem1(string itempath, bool write)
    {
        if (this.Recoverable)
        {
            this.itemgameobj.SetActive(true);
            this.decorateplan.AddItem(this, write);
            this.Recoverable = false;
            return;
        }

        DataManager.LoadResByPath(itempath, this.decorateplan == null ? string.Empty : this.decorateplan.planname, (obj, path) =>
        {
            if (obj == null)
            {
                Debug.Log("error:资源加载失败，请重试！");
                return false;
            }
            // The requested path is kept so the "local" case can still be recognized after
            // itempath takes the path the loader reports.
            string oldpath = itempath;
            //更新路径
            itempath = path;
            this.itemobj = obj;

            if (this is ITexture)
            {
                this.InitItem(this.itemframe, this.itemangle, write);
            }
            else
            {
                this.InitItem(this.itemframe, this.itemangle, write, this.relativepos);
            }

            if (this.decorateplan != null)
            {
                //类型为local为编辑器设计初始化空间
                if (oldpath == "local")
                {
                    // In the "local" case the item is written with "save" instead of being added
                    // and reported as loaded; unlike CreateItem, no CopyItem step follows.
                    this.decorateplan.WriteConfig(this, "save");
                }
                else
                {
                    this.decorateplan.AddItem(this, write);
                    this.decorateplan.LoadFinished(this);
                }
            }
            return false;
        });
    }

    #region "物品方法"
    /// <summary>
    /// 只创建一次物品
    /// </summary>
    public virtual void InitItem(string hitobname, Vector3 angle, bool write)
    {
        // Exact type checks: a Material is copied, so later edits don't reach the source asset; a
        // Texture2D is used as is; any other type, subclasses included, stops here.
        if (this.itemobj.GetType() == typeof(Material))
        {
            this.itemmat = new Material(this.itemobj as Material);
        }
        else if (this.itemobj.GetType() == typeof(Texture2D))
        {
            this.itemtex = this.itemobj as Texture2D;
        }
        else
        {
            return;
        }

        //根据实例化的osbect对象得到其下的物体信息；
        if (hitobname == string.Empty)
        {
            // Without a target piece name nothing is bound.
            return;
        }
        // FindItemgameobj searches only while itemgameobj is null, so an object that is already
        // set is kept.
        FindItemgameobj(hitobname);

        if (itemgameobj)
        {
            // For bound pieces the position is just the stored relative offset.
            this.itempos = this.relativepos;
            //在这里根据组件设置参数，或者分写根据组件的需求
            this.GetItemComponent(hitobname).SetParam(this.itemsize, this);
            // Layers 100 and above (door-box pieces such as 100 and 102) keep the given name as
            // frame; lower layers record the found object's name.
            if (this.itemlayer >= 100)
            {
                this.itemframe = hitobname;
            }
            else
            {
                this.itemframe = itemgameobj.name;
            }
        }
    }

    public virtual void InitItem(string hitobname, Vector3 angle, bool write, Vector3 pos)
    {
        // Assumes itemobj is a GameObject; the copy is named by itemid and placed on layer 8.
        this.itemgameobj = UnityEngine.Object.Instantiate(this.itemobj) as GameObject;
        this.itemgameobj.name = this.itemid;
        this.itemgameobj.layer = 8;
        // Parented under the room's object when there is a plan, otherwise left at the scene root.
        this.itemgameobj.transform.parent = this.decorateplan == null ? null : this.decorateplan.room.room.transform;

        this.itemframe = hitobname;
        this.itemangle = angle;
        this.relativepos = pos;

        // IsLight checks children of the new instance, so it has to come after Instantiate.
        if (this.IsLight())
        {
            //处理或者记录当前房间的灯光参数，根据当前灯光类型
            itemlight = new LightItem(this, write);
            // Registration uses the plan's room name, so a light item needs a plan at this point.
            ISingleton<LightManager>.Instance.AddRoomLightitem(this.decorateplan.room.roomname, itemlight);
        }
    }

    /// <summary>
    /// 替换当前物品
    /// </summary>
    public virtual void Replace()
    {
        // Replacing here is only removal from the plan with the flag set to true.
        this.decorateplan.RemoveAItem(this, true);
    }
	
    public virtual void CopyItem()
    {
        // Nothing is copied unless GameobjectManager.CopyProcess is in copy mode.
        if (!GameobjectManager.CopyProcess.IsCopyModel)
        {
            return;
        }
        // Texture items have no model style to copy.
        if (this is TextureItem)
        {
            return;
        }
        // copy modelstyle information
        DecorateItem _copyItem = GameobjectManager.furniture.decitem;
        this.itemscale = _copyItem.itemscale;
        this.itemangle = _copyItem.itemangle;
        //如果已经添加组件实例化之后后续处理
        this.itemgameobj.GetComponent<FurnitureItem>().SetParam(this.itemsize, this);

        //拷贝灯光组件
        if (_copyItem.itemlight != null)
        {
            // Needs this item to have its own itemlight; its id is switched to this item's id
            // before the source lighting is copied onto it.
            this.itemlight.lightid = this.itemid;
            this.itemlight.CopyLightToCom(_copyItem.itemlight.lighting);

        }
        //拷贝材质组件
        MaterialControl.CopyMaterials(this.itemgameobj, _copyItem.itemid, this.itemid);
    }

    /// <summary>
    /// 替换当前物品
    /// </summary>
    public virtual DecorateItem GetOldItem(DecorateItem ditem)
    {
        // Stays null when nothing matches.
        DecorateItem decitem = null;
        //主题模板处理
        if (this.itemlayer == 16)
        {
            for (int i = 0; i < decorateplan.decorateitems.Count; i++)
            {
                DecorateItem di = decorateplan.decorateitems[i];
                if (di.itemtype == ItemType.im_skirting)
                {
                    if (di.itemgameobj.GetComponent<FurnitureItem>())
                    {
                        decitem = di.itemgameobj.GetComponent<FurnitureItem>().decitem;
                    }
                    break;
                }
            }
        }
        else if (this.itemlayer == 17)
        {
            for (int i = 0; i < decorateplan.decorateitems.Count; i++)
            {
                DecorateItem di = decorateplan.decorateitems[i];
                if (di.itemtype == ItemType.im_shadehorn)
                {
                    if (di.itemgameobj.GetComponent<FurnitureItem>())
                    {
                        decitem = di.itemgameobj.GetComponent<FurnitureItem>().decitem;
                    }
                    break;
                }
            }
        }
        else if (GetItemComponent(this.itemframe))
        {
            decitem = GetItemComponent(this.itemframe).decitem;
        }
        return decitem;
    }

    /// <summary>
    /// 更新
    /// </summary>
    public virtual void RenewDecorate()
    {
        //刷新反射球
        this.decorateplan.room.RefreshProbe(this.itemroomname);

        // Only item types ordered after im_shadehorn are moved back to their
        // stored offset. Types ordered earlier stay where they are.
        if (this.itemtype > ItemType.im_shadehorn)
        {
            //重置位置
            this.ResetPos();
        }
    }

    /// <summary>
    /// 删除物品
    /// </summary>
    public virtual void DeleteItem()
    {
        // Only instantiated models are destroyed; for material or texture items itemgameobj is a
        // piece of the house and stays in place.
        if (itemgameobj && this.itemobj.GetType() == typeof(GameObject))
        {
            GameObject.DestroyImmediate(itemgameobj);
            itemgameobj = null;
        }
        if (itemlight != null)
        {
            // The light is unregistered by room name and light id.
            ISingleton<LightManager>.Instance.RemoveAlight(itemroomname, itemlight.lightid);
        }
    }

    /// <summary>
    /// 保存数据
    /// </summary>
    public virtual void SaveParam()
    {
        this.decorateplan.SaveParam(this);
    }
    /// <summary>
    /// 旋转设计
    /// </summary>
    public virtual void DecorateRotate()
    {
        // Example: with a step of 90, four calls give 90, 180, 270, 360, and the last one resets
        // to 0. The reset needs exact equality, so a sum that never lands on ±360 keeps growing.
        this.decorateangle += Global.DecorateTowardAngle;
        if (this.decorateangle == 360 || this.decorateangle == -360)
        {
            this.decorateangle = 0;
        }
    }
    #endregion

    #region "功能独立方法"
    /// <summary>
    /// 合并网格对象加材质淡入淡出
    /// </summary>
    public void MeshMaterial()
    {
        // Doors, windows, skirting and shadehorn items keep their separate meshes; all other items
        // are merged by CombineMeshes.Combine.
        if (this.itemtype != ItemType.im_door && this.itemtype != ItemType.im_window && this.itemtype != ItemType.im_skirting
           && this.itemtype != ItemType.im_shadehorn)
        {
            CombineMeshes.Combine(this.itemgameobj);
            //提速关键
            if (this.itemgameobj.GetComponent<MeshFilter>())
            {
                // Bounds are recalculated on the merged mesh when the root has a MeshFilter.
                this.itemgameobj.GetComponent<MeshFilter>().mesh.RecalculateBounds();
            }
        }

        // Collected after merging, so the renderers that remain are the ones processed.
        MeshRenderer[] ms = itemgameobj.GetComponentsInChildren<MeshRenderer>();

        //转换材质==》避免带入其他参数
        foreach (MeshRenderer m in ms)
        {
            for (int i = 0; i < m.materials.Length; i++)
            {
                // "Standard (Specular setup)" is looked up again by its own name; every other
                // shader is replaced by Standard.
                if (m.materials[i].shader.name == "Standard (Specular setup)")
                {
                    //解决sketchup里面带进来的问题
                    m.materials[i].shader = Shader.Find(m.materials[i].shader.name);
                }
                else
                {
                    m.materials[i].shader = Shader.Find("Standard");
                }

                // _Mode 3 is the Standard shader's Transparent mode, so these materials move to
                // render queue 3000, the transparent queue.
                if (m.materials[i].GetFloat("_Mode") == 3)
                {
                    m.materials[i].renderQueue = 3000;
                }
            }
        }

        // Material setup runs after the shader swap.
        this.InitMaterial();

        //ceil等处理阴影属性
        if (IsLight() && itemtype == ItemType.im_ceiling)
        {
            // Lit ceiling items stop casting shadows; this needs a MeshRenderer on the root
            // object.
            itemgameobj.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        }
    }

    /// <summary>
    /// 初始化材质球
    /// </summary>
    public void InitMaterial()
    {
        // Needs a plan for its name.
        MaterialControl.InitMaterials(itemgameobj, itemid, itempath, this.decorateplan.planname, this.modelconfig, this.styleid);
    }

    /// <summary>
    /// 执行指令
    /// </summary>
    /// <param name="behavType"></param>
    public void ExeBehaviour(ObjBehaviour behavType)
    {
        // Wallpaper forwards the command to the wall named by itemframe; other items forward it to
        // their own component, and nothing happens if they have none.
        if (this.itemtype == ItemType.it_wallpaper)
        {
            FindWall(this.itemframe, 0).GetComponent<BaseItemComponent>().ExeBehaviour(behavType);
        }
        else if (this.itemgameobj.GetComponent<BaseItemComponent>())
        {
            this.itemgameobj.GetComponent<BaseItemComponent>().ExeBehaviour(behavType);
        }
    }
    #endregion

    #region "待分类"
    /// <summary>
    /// The argument p is not used.
    /// </summary>
    public void RemoveAItem(string p)
    {
        this.decorateplan.RemoveAItem(this);
    }

    /// <summary>
    /// 重置位置
    /// </summary>
    public void ResetPos()
    {
        //解决物品漂移
        Vector3 realPos = CaculateRealPos(this.itempos);
        // Moves the object to the world position derived from itempos.
        this.itemgameobj.transform.position = realPos;
    }

    public object Clone()
    {
        // Shallow copy: decorateplan, itemgameobj, itemlight and other references are shared with
        // the clone.
        return MemberwiseClone();
    }

    #endregion

    #region "基础方法"
    public BaseItemComponent GetItemComponent(string hitobname)
    {
        // The name is mapped before the search, and the mapped name decides the door-box test
        // below.
        hitobname = DataManager.GetWallfaceId(hitobname);

        FindItemgameobj(hitobname);

        if (itemgameobj)
        {
            // Layer 12 items other than door boxes use the component of the whole wall (FindWall
            // type 0).
            if (itemlayer == 12 && !hitobname.Contains("doorbox")) //如果判定挂画等操作
            {
                return FindWall(hitobname, 0).GetComponent<BaseItemComponent>();
            }
            else if (this.itemgameobj.GetComponent<BaseItemComponent>())
            {
                return this.itemgameobj.GetComponent<BaseItemComponent>();
            }
        }
        // Null when no object was found or it lacks the component.
        return null;
    }

    /// <summary>
    /// 获取到对应的piece
    /// </summary>
    /// <param name="hitobname"></param>
    private void FindItemgameobj(string hitobname)
    {
        // The search runs once; after itemgameobj is set, later names are ignored.
        if (this.itemgameobj == null)
        {
            if (hitobname.Contains("doorbox"))
            {
                // The part after the first '_' is the box id; for example "doorbox_5" gives
                // PlanRoot/<planid>/DoorwayBoxs/5/box.
                string[] idnum = hitobname.Split('_');
                hitobname = "PlanRoot/" + Common.CurPlan.planid + "/DoorwayBoxs/" + idnum[1] + "/box";
                // Layer 102 binds the box's Top, layer 100 its Buttom, and other layers bind the
                // door found under the house's Walls.
                if (this.itemlayer == 102)
                {
                    this.itemgameobj = GameObject.Find(hitobname + "/Top");
                }
                else if (this.itemlayer == 100)
                {
                    this.itemgameobj = GameObject.Find(hitobname + "/Buttom");
                }
                else
                {
                    this.itemgameobj = Common.GetPlan(decorateplan.planname).housetype.HouseObj.FindChild("Walls").FindInChildren(hitobname).FindChild("door");
                }
            }
            else if (this.itemlayer == 12)
            {
                // Layer 12 binds the child of the wall face object that is named by itemwf in
                // lower case.
                this.itemgameobj = FindWall(hitobname, 1).Child(this.itemwf.ToLower());
            }
            else
            {
                this.itemgameobj = Common.GetPlan(decorateplan.planname).housetype.HouseObj.FindInChildren(hitobname);
            }
        }
    }

    //找到当前面集合对应的信息
    public WallFace GetAttchedWallface(GameObject hitob)
    {
        // A new empty WallFace is returned when no case matches.
        WallFace item = new WallFace();
        // A hit on an fr or bk child resolves through its parent's name.
        if (hitob.name == "fr" || hitob.name == "bk")
        {
            item = this.decorateplan.room.roommanager.FindFace(hitob.transform.parent.name);
        }
        else if (hitob.transform.parent.name == "Walls")
        {
            // Without itemwf, the face whose center is nearer the room center is chosen; on a tie
            // f_face wins.
            if (this.itemwf == string.Empty)
            {
                WALL wa = GameObject.Find(decorateplan.housewalls + this.itemframe).GetComponent<WallItem>().wall;
                //需要两个计算的点！
                if (Vector3.Distance(wa.f_face.facecenter, decorateplan.room.center) > Vector3.Distance(wa.b_face.facecenter, decorateplan.room.center))
                {
                    item = wa.b_face;
                }
                else
                {
                    item = wa.f_face;
                }
            }
            else
            {
                foreach (WallFace w in this.decorateplan.room.WallFaces)
                {
                    // itemwf must name a WallFaceType value, or Enum.Parse throws.
                    if (w.wallid == this.itemframe && w.facetype == (WallFaceType)Enum.Parse(typeof(WallFaceType), this.itemwf))
                    {
                        item = w;
                        break;
                    }
                }
            }
        }
        return item;
    }


    /// <summary>
    /// 获取面朝向
    /// </summary>
    public Vector3 GetForward()
    {
        GameObject go = GameObject.Find(this.itemframe);
        if (!go)
        {
            // Vector3.one is returned when no object has the frame name.
            return Vector3.one;
        }
        if (go.transform.parent.name == "Walls" && go.transform.root.name == "Homes")//墙集合
        {
            // A wall under Homes is swapped for its surface object.
            go = GameObject.Find(decorateplan.housewallfaces + this.itemframe);
        }

        // The face codes TJ and DJ are not looked up as child objects.
        if (go.transform.parent.name == "WallsSurfaces" && this.itemwf != string.Empty && this.itemwf != "TJ" && this.itemwf != "DJ")
        {
            go = go.FindChild(this.itemwf.ToLower());
        }
        else if (go.transform.parent.name == "WallsSurfaces" && this.itemwf == string.Empty)
        {
            foreach (WallFace wf in decorateplan.room.WallFaces)
            {
                if (wf.wallid == go.name)
                {
                    go = wf.faceobj;
                    break;
                }
            }
        }
        if (this.itemgameobj != null)
        {
            // The direction is the first normal of the face mesh, replaced by up for a door and by
            // down on the DD layer. If itemgameobj is null, the previous itemdir is returned
            // unchanged.
            this.itemdir = go.GetComponent<MeshFilter>().mesh.normals[0];
            if (this.itemgameobj.name == "door")
            {
                this.itemdir = Vector3.up;
            }
            if (go.layer == LayerMask.NameToLayer("DD"))
            {
                this.itemdir = Vector3.down;
            }
        }
        return this.itemdir;
    }


    /// <summary>
    /// 计算角度
    /// </summary>
    /// <param name="v1"></param>
    /// <param name="v2"></param>
    /// <returns></returns>
    public float GetAngle(Vector3 v1, Vector3 v2)
    {
        // Example: v1=(1,0,0), v2=(0,0,1) gives 90°; the cross product's y is -1, so the result
        // stays 90, and swapping the inputs gives -90. Zero-length input gives NaN.
        float angle = Mathf.Acos(Vector3.Dot(v1, v2) / (v1.magnitude * v2.magnitude)) * Mathf.Rad2Deg;//获取两个向量夹角
        float dir = Vector3.Cross(v1, v2).y;
        if (dir > 0)
        {
            angle *= -1;
        }
        return angle;
    }

    /// <summary>
    /// 是否包含灯
    /// </summary>
    public bool IsLight()
    {
        // Transform.Find with a plain name checks direct children only; itemgameobj must be set.
        foreach (string str in lightpointnames)
        {
            if (this.itemgameobj.transform.Find(str))
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    /// <summary>
    /// Type 0 looks under the plan's walls prefix and any other value under the wall-faces prefix;
    /// the id is added to the prefix directly.
    /// </summary>
    public GameObject FindWall(string wallid, int type)
    {
        if (type == 0)
        {
            return GameObject.Find(this.decorateplan.housewalls + wallid);
        }
        else
        {
            return GameObject.Find(this.decorateplan.housewallfaces + wallid);
        }
    }

    /// <summary>
    ///  计算物品真实世界位置
    /// </summary>
    /// <param name="relative"></param>
    /// <returns></returns>
    public Vector3 CaculateRealPos(Vector3 relative)
    {
        Vector3 result = relative; // 如果偏移值是（1，0，1）方便运算
        float A = this.decorateangle * Mathf.Deg2Rad;//角度转弧度
        result = result.Rotate(A);   // 让相对位置偏移的索引跟着旋转
        Vector3 refSize = Vector3.zero;
        Vector3 maxSize = Vector3.zero;
        // There are three cases. One-key decoration uses the room's sample size as reference and
        // the current rect as limit. A renewed room uses the old rect as reference and the new one
        // as limit. Otherwise the reference is the current rect and the limit is that rect rotated
        // by A, made positive per axis.
        refSize = this.decorateplan.room.maxrectarea._size;
        if (decorateplan.AKeyDecorate)
        {
            refSize = this.decorateplan.room.samplesize; // room update 
            maxSize = decorateplan.room.maxrectarea._size; // 保障物体不超出当前房间面积
        }
        else if (decorateplan.room.isrenew)
        {
            refSize = decorateplan.room.oldmaxrectarea._size;
            maxSize = decorateplan.room.maxrectarea._size;
        }
        else
        {
            maxSize = ExVector.Abs(refSize.VectorRotate(A));
        }

        // The side correction works from the unrotated relative offset and then rotates its own
        // result by A.
        result = KeepToTheSide(relative, result, refSize, maxSize, A);
        //计算偏移量（偏移索引*偏移大小）
        if (decorateplan.AKeyDecorate || decorateplan.room.isrenew)
        {
            // In these two cases relativepos is overwritten with the corrected offset before it is
            // scaled.
            relativepos = result;
            result = result.Mul(maxSize * 0.5f);
        }
        else
        {
            result = result.Mul(refSize * 0.5f);
        }

        // The offset is measured from the centre of the room's current rect.
        result = decorateplan.room.maxrectarea._center + result;//加上中心点向量
        return result;
    }


    //高度不变、
    private Vector3 KeepToTheSide(Vector3 relative, Vector3 pos, Vector3 sizeA, Vector3 sizeB, float A)
    {
        Vector3 siderelative = SideRelative(relative, sizeA);
        pos = KeepToTheSide(relative, pos, siderelative, sizeA, sizeB);
        // The corrected offset is turned by the plan angle.
        pos = pos.VectorRotate(A);
        return pos;
    }

    //计算物品实际偏移方向的
    private Vector3 KeepToTheSide(Vector3 relative, Vector3 pos, Vector3 siderelative, Vector3 sizeA, Vector3 sizeB)
    {
        //偏移最大范围矫正
        Vector3 _co = Vector3.one;
        Vector3 _va = Vector3.zero;
        //重新计算偏移量高度不变
        float extremums = 0.85f;
        // An axis counts as touching the side when the object's outer edge index reaches ±0.85.
        // Example: siderelative.x 0.9, sizeB.x 12 and sizeA.x 10 give a ratio of 1.2 and a
        // widening of 0.2; with relative.x 0.8 the sum is 1.0, which is then passed through Mul
        // with 1/1.2.
        if (siderelative.x >= extremums || siderelative.x <= -extremums)
        {
            _co.x = sizeB.x / sizeA.x;
            _va += (_co.x - 1) * Vector3.right;
        }
        if (siderelative.z >= extremums || siderelative.z <= -extremums)
        {
            _co.z = sizeB.z / sizeA.z;
            _va += (_co.z - 1) * Vector3.forward;
        }

        // The widening is mirrored for negative offsets; y is never changed, so height stays the
        // same.
        if (relative.x < 0)
        {
            _va.x *= -1;
        }
        if (relative.z < 0)
        {
            _va.z *= -1;
        }
        pos = (relative + _va).Mul(new Vector3((1 / _co.x), 1, (1 / _co.z)));
        return pos;
    }

    //按比例重新计算当前偏移量
    private Vector3 KeepToInside(Vector3 pos)
    {
        // Needs a Collider on itemgameobj.
        Bounds gameobjBounds = this.itemgameobj.GetComponent<Collider>().bounds;
        Vector3 maxHalfSize = decorateplan.room.maxrectarea._size / 2;//偏移向量范围
        float outDistanceVector = Mathf.Abs(pos.x) + gameobjBounds.size.x / 2f;//偏移向量大小+物体大小的一半得到大小
        // Example: pos.x 1.8, an object width of 1 and a half room of 2 give an overshoot of 0.3,
        // so pos.x becomes 1.5.
        if ((outDistanceVector = (outDistanceVector - maxHalfSize.x)) > 0)
        {
            pos.x += (pos.x > 0 ? -outDistanceVector : outDistanceVector);
        }

        outDistanceVector = Mathf.Abs(pos.z) + gameobjBounds.size.z / 2f;//偏移向量大小+物体大小的一半得到大小
        if ((outDistanceVector = (outDistanceVector - maxHalfSize.z)) > 0)
        {
            pos.z += (pos.z > 0 ? -outDistanceVector : outDistanceVector);
        }
        return pos;
    }

    //计算偏移方向索引
    private Vector3 SideRelative(Vector3 relative, Vector3 sizeA)
    {
        // Example: relative.x 0.8, collider half-width 0.5 and sizeA.x 10 give 0.5/5 = 0.1, so the
        // edge index is 0.9; y keeps only the ratio.
        Vector3 gameobjectSize = this.itemgameobj.GetComponent<Collider>().bounds.size * 0.5f;
        Vector3 result = new Vector3(gameobjectSize.x / (sizeA.x * 0.5f), gameobjectSize.y / (sizeA.y * 0.5f),
            gameobjectSize.z / (sizeA.z * 0.5f));
        if (relative.x < 0)
        {
            result.x = relative.x - result.x;
        }
        else
        {
            result.x = relative.x + result.x;
        }
        if (relative.z < 0)
        {
            result.z = relative.z - result.z;
        }
        else
        {
            result.z = relative.z + result.z;
        }
        return result;
    }
}
