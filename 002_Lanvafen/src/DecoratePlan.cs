/*
 * Holds the decorations of one room within a named plan. It builds typed decoration items from
 * stored or default goods records, runs their creation or replacement through the plan's command
 * manager, and persists each item as a Goods record through DataManager. Loading runs ReadConfig,
 * then GetItemData, then DecorateItemGenerator1 for each record, while LoadFinished counts items
 * as they finish. A coroutine waits for the loaded and failed counts to reach the record count
 * before the one-key pass and a probe refresh. Saving, deleting, rotating and doorway updates all
 * walk the decorateitems list, and positions are stored relative to the room's largest rectangle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Lanvafen.MelvoVio.Models;
using DG.Tweening;
using System.IO;
using House;
using House.Wall;
using WELDAREX.Extand;
using Debug = UnityEngine.Debug;

public class DecoratePlan
{
    /// <summary>
    /// Indexed by the integer value of a DoorType. UpdateDoorway1 treats indices below 10 as doors
    /// and the rest as windows, and looks the entry up as a default good name.
    /// </summary>
    private string[] doorwintype = { "单开门", "双开门", "移门", "门洞", "", "", "", "", "", "", "普通窗", "落地窗", "飘窗", "窗洞" };
    /// <summary>
    /// Static, so it is shared by every plan. While it is false, the one-argument RemoveAItem drops
    /// an item from the list but keeps its stored record and light.
    /// </summary>
    public static bool changplan = true;

    public Room room;
    public List<DecorateItem> decorateitems = new List<DecorateItem>();
    public float decorateangle;
    public bool AKeyDecorate;
    public string planname;
    private AKeyDecorate ak;
    /// <summary>
    /// Counts generator calls that got a null type, so that LoadsFinished can still reach its
    /// total. ReadConfig does not reset it; it is cleared only once a load completes.
    /// </summary>
    private int errorcound;
    private int rotatetimes;
    /// <summary>
    /// Reset by ReadConfig and raised once per item by LoadFinished.
    /// </summary>
    private int loadedcound;
    /// <summary>
    /// Both prefixes have a wall id appended in GetGoodsParam: the first leads to the wall objects
    /// under the house root, the second to this plan's wall-surface objects.
    /// </summary>
    public string housewalls;
    public string housewallfaces;

    public DecoratePlan()
    {
    }

    public DecoratePlan(Room _room)
    {
        room = _room;
        // The house id doubles as the plan name. It is used to look the plan up through
        // Common.GetPlan and is compared with the current plan id in LoadFinished.
        planname = room.roommanager.housetype.houseid;
        housewalls = HouseType.House + "/Walls/";
        housewallfaces = "PlanRoot/" + planname + "/WallsSurfaces/";
    }

    #region 初始化部分

    /// <summary>
    /// Builds the item class from the loaded asset's runtime type and registers it directly through
    /// AddItem, without the command manager. A record is written only when write is true.
    /// </summary>
    public void Inititem(UnityEngine.Object obj, int type, string name, string path,string goodid, Vector3 size, Vector3 scale, Vector3 pos, Vector3 angle, GameObject hitob, string wallface,bool write)
    {
        DecorateItem ditem = DecorateFactory(obj.GetType(), type);
        ditem.CreateItem(obj, type, name, path, goodid, wallface, size, scale, this);
        AddItem(ditem, write);
    }

    /// <summary>
    /// 装饰物生成器
    /// </summary>
    public Command DecorateItemGenerator(DecoData data,Type type,bool write)
    {
        // A null type means no resource class was found for the goods; it is counted as an error
        // so the pending load can still finish.
        if (type == null)
        {
            errorcound++;
            return null;
        }
        DecorateItem ditem = DecorateFactory(type, data.itemlayer);
        ditem.InitData(data);
        ditem.decorateplan = this;
        Command cmd;
        // Texture items are run as one MacroCommand: first the removal of the item the frame
        // component already holds, if any, then the creation of the new one.
        if (type == typeof(Texture2D))
        {
            cmd = new MacroCommand();
            var decorateItem = ditem.GetItemComponent(ditem.itemframe).decitem;
            // Layer 23 never removes an existing item, so that texture is added alongside whatever
            // the frame holds.
            if (data.itemlayer == 23)
                decorateItem = null;
            if (decorateItem != null)
            {
                ((MacroCommand)cmd).AddCommand(new RemoveItemCommand(ObjBehaviour.Remove, room.roomname,
                    decorateItem.itemid, null, null));
            }
            ((MacroCommand) cmd).AddCommand(new CreateItemCommand(ObjBehaviour.Create, ditem,ditem.itemid, null, write));
        }
        else
        {
            cmd = new CreateItemCommand(ObjBehaviour.Create, ditem, ditem.itemid, null, write);
        }

        // The command runs through the command manager of the plan named by planname, which need
        // not be the current plan.
        Common.GetPlan(planname).commandmanager.ExeBehavious(cmd);
        return cmd;
    }

    /// <summary>
    /// Unlike DecorateItemGenerator, this asks the item itself, through IReplaceable, for an
    /// existing item to replace; it runs ReplaceItem1Command when one is found and
    /// CreateItemCommand otherwise. Loading calls it with write false and default decoration calls
    /// it with write true.
    /// </summary>
    public Command DecorateItemGenerator1(DecoData data, Type type, bool write)
    {
        if (type == null)
        {
            errorcound++;
            return null;
        }
        DecorateItem ditem = DecorateFactory(type, data.itemlayer);
        ditem.InitData(data);
        ditem.decorateplan = this;

        DecorateItem olditem = GetOldItem(ditem);

        Command cmd;
        if ((ditem is IReplaceable) && olditem != null)
        {
            cmd = new ReplaceItem1Command(ObjBehaviour.Replace, ditem, olditem, null, write);
            
        }
        else
        {
            cmd = new CreateItemCommand(ObjBehaviour.Create, ditem,ditem.itemid, null, write);
        }
        
        Common.GetPlan(planname).commandmanager.ExeBehavious(cmd);
        return cmd;
    }

    /// <summary>
    /// 装饰物工厂
    /// </summary>
    private DecorateItem DecorateFactory(Type objtype, int layer)
    {
        // The result starts as a plain DecorateItem, so an unlisted layer yields the base class
        // instead of null; only a null type returns null. For example, a Texture2D on layer 11
        // gives a DecorateItem, while a non-texture object on layer 11 or 13 gives a WinDoorItem.
        var ditem = new DecorateItem();
        if (objtype == null)
            return null;
        if (objtype == typeof(Texture2D) || objtype == typeof(Material))
        {
            // The same layer number means a different item class depending on resource type. Layer
            // 10, for example, gives FloortileItem for a texture or material and JiajuItem for
            // anything else.
            if (layer == 10)
                ditem = new FloortileItem();
            else if (layer == 12)
                ditem = new WallpaperItem();
            else if (layer == 14)
                ditem = new HungCeiling();
            else if (layer == 23)
                ditem = new PingHuaItem();
            else if(layer == 100 || layer == 102)
                ditem = new DoorHeadItem();
        }
        else
        {
            switch (layer)
            {
                case 10:
                    ditem = new JiajuItem();
                    break;
                case 11:
                    ditem = new WinDoorItem();
                    break;
                case 12:
                case 20:
                    ditem = new WalldecorItem();
                    break;
                case 13:
                    ditem = new WinDoorItem();
                    break;
                case 14:
                    ditem = new CeildecorItem();
                    break;
                case 16:
                    ditem = new SkirtingItem();
                    break;
                case 17:
                    ditem = new SkirtingItem();
                    break;
                case 21:
                    ditem = new JiajuItem();
                    break;
                case 22:
                    ditem = new WindowsillStone();
                    break;
                case 110:
                    ditem = new VirlightItem();
                    break;
            }
        }
        return ditem;
    }

    private DecorateItem GetOldItem(DecorateItem ditem)
    {
        // A null item already fails the is test, so it returns null here.
        if (!(ditem is IReplaceable) || ditem == null)
        {
            return null;
        }
        return (ditem as IReplaceable).GetOldItem(ditem);
    }

    #endregion

    #region 操作部分

    /// <summary>
    /// 增加装饰文件
    /// </summary>
    public void AddItem(DecorateItem ditem, bool write)
    {
        // Items are appended with no duplicate check.
        decorateitems.Add(ditem);
        if (write)
        {
            WriteConfig(ditem,"write");
        }
    }

    /// <summary>
    /// 写文件
    /// </summary>
    public void WriteConfig(DecorateItem ditem, string type)
    {
        // A fresh Goods record is built from the item's current fields each time; the type string
        // only decides which DataManager call receives it.
        Goods data = new Goods();
        data.Id = ditem.itemid;
        data.GoodsId = ditem.itemgoodsid;
        data.RoomId = ditem.itemroomname;
        data.AttachId = ditem.itemframe;
        // Position and angle are recorded as zero when the item has no scene object.
        data.Position = ditem.itemgameobj == null ? Vector3.zero : (Vector3)ditem.itempos;
        data.Angle = ditem.itemgameobj == null ? Vector3.zero : (Vector3)ditem.itemangle;
        data.Scale = ditem.itemscale;
        data.Size = ditem.itemsize;
        data.Path = ditem.itempath;
        data.Layer = ditem.itemlayer;
        data.ResType = ditem.itemobjtype;
        data.Param = ditem.itemwf;
        data.StyleId = ditem.styleid;
        data.ModelConfig = ditem.modelconfig;
        // "write" and "save" go to different DataManager calls. Any other string builds the
        // record but persists nothing.
        if (type == "write")
        {
            DataManager.WriteAItem(data);
        }
        if (type == "save")
        {
            DataManager.SaveAItem(data);
        }
    }

    /// <summary>
    /// 根据装饰方案读取商品信息
    /// </summary>
    public void ReadConfig(List<Goods> decoratelist) 
    {
        // Only the loaded counter is reset here; the error counter keeps its value until
        // LoadsFinished clears it.
        loadedcound = 0;
        for (int i = 0; i < decoratelist.Count; i++)
        {
            GetItemData(decoratelist[i]);
        }
        // The wait starts after every generator call has returned, so items that already reported
        // themselves loaded are counted. For example, with 5 records and one null type, the wait
        // ends once 4 items have loaded.
        Common.Coroutine(LoadsFinished(decoratelist.Count));
    }

    /// <summary>
    /// 等待所有物品加载完毕
    /// </summary>
    IEnumerator LoadsFinished(int count)
    {
        // Polls once per frame until the loaded and failed counts together equal the record count.
        while (loadedcound + errorcound != count)
        {
            yield return null;
        }
        if (loadedcound + errorcound == count)
        {
            // The error counter is cleared only after a completed load, so the next ReadConfig
            // starts from zero.
            errorcound = 0;
            if (AKeyDecorate == true)
            {
                // The flag is cleared before the one-key pass runs, so the pass happens only once
                // per flagged load.
                AKeyDecorate = false;
                AKeyObscuredProc();
            }
            // The final probe refresh comes one second after the one-key pass has been started.
            yield return new WaitForSeconds(1);
            room.RefreshProbe(room.roomname);
        }
        else
        {
            Debug.Log("方案加载错误!");
        }
    }

    /// <summary>
    /// 加载完成后的操作
    /// </summary>
    internal void LoadFinished(DecorateItem item)
    {
        loadedcound++;
        // The probe is refreshed after every single item as well as once at the end of the load.
        room.RefreshProbe(room.roomname);
        // For an item loaded into a plan that is not the current one, the scene object of a
        // door-or-later item type, other than a door or window, is shifted 1000 units along z.
        if (planname != Common.CurPlan.planid)
        {
            if (item.itemtype >= ItemType.im_door)
            {
                if(item.itemtype != ItemType.im_door && item.itemtype != ItemType.im_window)
                 item.itemgameobj.transform.position += new Vector3(0, 0, 1000);
            }
            
        }
    }

    #endregion

    #region 请求获取默认量

    /// <summary>
    /// 传入默认商品信息自动生成装饰物
    /// </summary>
    public void DefauleDecorate(Goods good)
    {
        // LayerMaping returning 0 means the goods id has no decoration layer, so nothing is
        // created.
        var layer = DecorateManager.LayerMaping(good.Id);
        if (layer == 0)
        {
            return;
        }
        string param = string.Empty;
        string frame = good.AttachId;
        Vector3 pos = Vector3.zero;
        Vector3 angel = Vector3.zero;
        GameObject attach = null;
        if (layer == (int)DecorateLayerType.it_floortile)
        {
            attach = GameObject.Find(HouseType.House + "/Floor/floor_" + frame);
        }
        else if (layer == (int)DecorateLayerType.it_door || layer == (int)DecorateLayerType.it_window)
        {
            // Doors and windows attach to the object named "doorbox_" plus the frame, and its
            // world position is made room-relative.
            attach = GameObject.Find("doorbox_" + frame);
            pos = InCaculateRealPos(attach.transform.position);
        }
        else if (layer == (int)DecorateLayerType.it_wallpaper)
        {
            // attach takes the last face whose wallid matches, and param is that face's facetype.
            foreach (var item in room.WallFaces)
            {
                if (item.wallid == frame)
                {
                    attach = item.faceobj.transform.parent.gameObject;
                    param = item.facetype.ToString();
                }
            }
        }
        else if (layer == (int)DecorateLayerType.it_tjskirting || layer == (int)DecorateLayerType.it_djskirting)
        {
            // Rooms of type YanTai, ChuFang or WeiShenJian get no skirting.
            if (room.GetRoomType() == Room.RoomType.YanTai ||
                room.GetRoomType() == Room.RoomType.ChuFang ||
                room.GetRoomType() == Room.RoomType.WeiShenJian)
                return;
            // Skirting attaches to the wall of the room's first face. The "TJ" or "DJ" parameter
            // later makes GetGoodsParam choose layer 16 or 17.
            attach = room.WallFaces[0].ownwall.wall;
            param = layer == (int)DecorateLayerType.it_tjskirting ?  "TJ" : "DJ";
        }
        else if (layer == (int)DecorateLayerType.it_ceiling)
        {
            attach = GameObject.Find(HouseType.House + "/Ceiling/ceiling_" + frame);
            // The ceiling is placed at the centre of the room's largest rectangle, at house
            // height, then converted to room-relative coordinates.
            pos = room.maxrectarea._center;
            pos.y = HouseType.Height;
            pos = InCaculateRealPos(pos);
        }

        // This zero also replaces the door and ceiling positions worked out above whenever ResType
        // is below 3.
        if (good.ResType < 3) //饰线类非放置性加载
            pos = Vector3.zero;

        DecoData data = new DecoData();
        // The attach id stored is the found object's name, not good.AttachId, and the item id is
        // left empty. A missing scale defaults to one.
        data.CreateItem(good.GoodsId, layer, good.ResType, good.Path, string.Empty, attach.name, param,
            room.roomname, (Vector3)good.Size, (Vector3)(good.Scale ?? Vector3.one), pos, angel,good.StyleId,good.ModelConfig);
        // Write is true here, so newly placed default items are persisted.
        DecorateItemGenerator1(data, DecorateManager.GetGoodstype(good.ResType), true);
    }

    /// <summary>
    /// 根据物品信息生成装饰器
    /// </summary>
    private void GetItemData(Goods goods)
    {
        // A record with layer 0 has its layer and face suffix worked out from the attach id by
        // GetGoodsParam. Otherwise the stored Param is used as the face.
        var frame = goods.AttachId;
        var wf = string.Empty;
        var layer = goods.Layer;
        if (layer == 0)
        {
            GetGoodsParam(ref frame, ref layer, ref wf);
        }
        else
        {
            wf = goods.Param;
        }

        DecoData data = new DecoData();
        data.CreateItem(goods.GoodsId, layer, goods.ResType, goods.Path, goods.Id, frame, wf, goods.RoomId,
            (Vector3)goods.Size,(Vector3)goods.Scale,(Vector3)goods.Position, (Vector3)goods.Angle,goods.StyleId,goods.ModelConfig);
        // Write is false because these records already come from storage.
        DecorateItemGenerator1(data, DecorateManager.GetGoodstype(goods.ResType),false);
    }

    /// <summary>
    /// 获取配置文件中好需要的参数
    /// </summary>
    void GetGoodsParam(ref string frame, ref int layer, ref string wf)
    {
        // An attach id of the form "doorbox,<wall>" takes the layer of the first child under that
        // wall's doors object. Any other doorbox id takes the layer of the object it names.
        GameObject attach;
        if (frame.Contains("doorbox"))
        {
            if (frame.Contains("doorbox,"))
            {
                frame = frame.Split(',')[1];
                attach = Singleton<DataController>.Instance.WallSurfacesParent.Find(frame).gameObject;
                if (attach)
                {
                    layer = GameObject.Find(housewalls + frame + "/doors").transform.GetChild(0).gameObject.layer;
                }
            }
            else
            {
                attach = GameObject.Find(frame);
                layer = attach.layer;
            }
        }
        else
        {
            // Strips a trailing face tag. For example, "w3,BK" gives wf "BK" and frame "w3", since
            // the last two characters are the tag and the last three include the comma.
            if (frame.Contains(",FR") || frame.Contains(",BK") || frame.Contains(",TJ") || frame.Contains(",DJ"))
            {
                wf = frame.Substring(frame.Length - 2);
                frame = frame.Substring(0, frame.Length - 3);
            }
            // The frame is mapped to a wall face id before the scene lookup.
            frame = DataManager.GetWallfaceId(frame);
            attach = GameObject.Find(frame);
            // A wall under a Walls parent in the Homes root is swapped for this plan's
            // wall-surface object of the same id.
            if (attach.transform.parent.name == "Walls" && attach.transform.root.name == "Homes")
            {
                attach = GameObject.Find(housewallfaces + frame);
            }
            // An FR or BK tag selects the child named by the lowercase tag. With no tag, the first
            // room face on that wall is used and its facetype becomes wf.
            if (attach.transform.parent.name == "WallsSurfaces" && wf != string.Empty && wf != "TJ" && wf != "DJ")
            {
                attach = attach.FindChild(wf.ToLower());
            }
            else if (attach.transform.parent.name == "WallsSurfaces" && wf == string.Empty)
            {
                foreach (var item in room.WallFaces)
                {
                    if (item.wallid == attach.name)
                    {
                        attach = item.faceobj;
                        wf = item.facetype.ToString();
                        break;
                    }
                }
            }
            if (attach)
            {
                layer = attach.layer;
            }
            // TJ and DJ override whatever layer the attach object had with 16 and 17, which
            // DecorateFactory turns into SkirtingItem.
            if (wf == "TJ") //阳台封窗。地脚线不一样
            {
                layer = 16;
            }
            else if (wf == "DJ")
            {
                layer = 17;
            }
        }
    }

    /// <summary>
    /// 实时保存位置信息
    /// </summary>
    public void SaveParam(DecorateItem decorateItem)
    {
        if (decorateItem.itemtype == ItemType.im_jiaju || decorateItem.itemtype == ItemType.im_ceiling)
        {
            var roomname = decorateItem.itemroomname;
            if (decorateItem.itemroomname != roomname) //判断是否重绑定房间
            {
                decorateItem.itemroomname = roomname;
                if (decorateItem.itemtype == ItemType.im_jiaju)
                    decorateItem.itemframe = "floor_" + roomname;
                else
                    decorateItem.itemframe = "ceiling_" + roomname;
                decorateItem.itemgameobj.Parent(HouseType.House + "/Rooms/" + roomname);

                var roomMgr = ISingleton<PlansManager>.Instance.curplan.roomsmanager;
                var room = roomMgr.FindRoom(roomname);
                decorateItem.itempos = room.decorateplan.InCaculateRealPos(decorateItem.itemgameobj.transform.position);
                room.decorateplan.AddItem(decorateItem, false);
                decorateitems.Remove(decorateItem);
            }
        }
        // Wall decor sets its own position from the scene object. Other types from jiaju upward
        // get a room-relative position, and the record is then saved over the stored one.
        if (decorateItem.itemtype == ItemType.im_walldecor)
        {
            ((WalldecorItem) decorateItem).SetPos(decorateItem.itemgameobj.transform.position);
        }
        else
        {
            // The Contains test skips any item no longer in this plan's list.
            if (decorateItem.itemtype >= ItemType.im_jiaju && decorateitems.Contains(decorateItem))
                decorateItem.itempos = this.InCaculateRealPos(decorateItem.itemgameobj.transform.position);
        }
        WriteConfig(decorateItem, "save");
    }

    /// <summary>
    /// Type 1 creates the default door or window good for a doorway, type 2 does nothing, and type
    /// 3 realigns the door and window items already on it. Types 1 and 3 need a non-null doorway.
    /// Every call ends by renewing the first skirting item.
    /// </summary>
    public void UpdateDoorway1(int type, DoorWay doorway = null)
    {
        switch (type)
        {
            case 1:
                // Doorways of type MDDoor or CDWin get no default good.
                if (doorway.doortype == DoorType.MDDoor || doorway.doortype == DoorType.CDWin)
                {
                    break;
                }
                int index = (int)doorway.doortype;
                // The default good is looked up by the name at the doortype index, falling back to
                // the entry at index 0 when none is found.
                var good = DefaultDecorateData.GetDefaultGood(doorwintype[index]);
                if (good == null)
                {
                    good = DefaultDecorateData.GetDefaultGood(doorwintype[0]);
                }
                // "MD" or "CK" becomes the id that DefauleDecorate maps to a layer. AttachId is
                // the text after the first underscore; for example, doorway id "door_5" gives "5",
                // which is then found as "doorbox_5".
                good.Id = index < 10 ? "MD" : "CK";
                good.AttachId = doorway.doorwayid.Split('_')[1];
                DefauleDecorate(good);
                break;
            case 2:
                break;
            case 3:
                foreach (DecorateItem item in decorateitems)
                {
                    if (item.itemtype == ItemType.im_door || item.itemtype == ItemType.im_window)
                    {
                        if (item.itemgameobj.transform.parent.name == doorway.doorwayid) //找到门窗
                        {
                            //计算对齐方式
                            if ((item as WinDoorItem).toward != ((doorway.doorangle == 0) ? false : true)) //左右对其 （旋转）
                            {
                                // The door is turned 180 degrees when its toward flag disagrees
                                // with whether the doorway angle is non-zero.
                                item.itemgameobj.GetComponent<DoorItem>().RotateDoor(180);
                            }
                            (item as WinDoorItem).SetDoorAnglePos();
                            // Scale x is made positive before the mirror is applied, so repeated
                            // updates do not flip it back and forth. For example, -1.2 becomes
                            // 1.2, then becomes -1.2 again only if the doorway is mirrored.
                            item.itemscale.x = Mathf.Abs(item.itemscale.x);
                            var scale = 1;
                            if (doorway.mirror) //内外对齐 
                            {
                                item.itemscale.x *= -1;
                                scale = -1;
                            }
                            
                            (item as WinDoorItem).DoorScale(item, doorway, scale);
                            (item as WinDoorItem).OutHomePro(doorway.doorwinbox);
                            doorway.roomid = room.roomname;
                            WriteConfig(item, "save");
                        }
                    }
                }
                break;
        }
        // Only the first skirting item is renewed; the break stops at it.
        for (int i = 0; i < decorateitems.Count; i++)
        {
            if (decorateitems[i].itemtype == ItemType.im_skirting)
            {
                decorateitems[i].RenewDecorate();
                break;
            }
        }
        
    }

    #endregion

    #region 删除操作

    /// <summary>
    /// 删除单个物品
    /// </summary>
    public void DeleteAItem(DecorateItem ditem)
    {
        // The item's own DeleteItem runs before it is dropped from the list and from storage.
        ditem.DeleteItem();
        RemoveAItem(ditem);
    }

    /// <summary>
    /// 移除一个物品
    /// </summary>
    public void RemoveAItem(DecorateItem ditem)
    {
        // The stored record and light are deleted only while the shared changplan flag is true.
        decorateitems.Remove(ditem);
        if (changplan)
        {
            RemoveAData(ditem);
        }
        ditem = null;
        room.RefreshProbe(room.roomname);
    }

    /// <summary>
    /// 删除单个物品
    /// </summary>
    public void RemoveAItem(DecorateItem ditem,bool ischange)
    {
        // Sets the shared flag from ischange for this call only.
        decorateitems.Remove(ditem);
        changplan = ischange;
        if (changplan)
        {
            RemoveAData(ditem);
        }
        // Leaves the static flag as the opposite of ischange. That changes whether later
        // one-argument RemoveAItem calls, in any plan, delete stored data.
        changplan =!changplan;
        ditem = null;
        room.RefreshProbe(room.roomname);
    }

    /// <summary>
    /// 批量删除数据
    /// </summary>
    public void DeleteItems()
    {
        // Walks from the end of the list. Stored records are kept during a one-key load, and also
        // for any item no longer in the list after its DeleteItem call.
        for (int i = decorateitems.Count - 1; i >= 0; i--)
        {
            DecorateItem ditem = decorateitems[i];
            ditem.DeleteItem();
            if (!AKeyDecorate && decorateitems.Contains(ditem))
            {
                RemoveAData(ditem);
            }
            ditem = null;
        }
        decorateitems.Clear();
        // The probe is refreshed only while the plan still exists, its house object is present and
        // the room's refresh delegate is set.
        if ((ISingleton<PlansManager>.Instance.FindPlan(planname) != null) 
            && ISingleton<PlansManager>.Instance.FindPlan(planname).housetype.HouseObj &&
            (room.RefreshProbe != null))
            room.RefreshProbe(room.roomname);
    }

    /// <summary>
    /// Takes an item into this plan's room, clears its frame and face, and writes it as a new
    /// record.
    /// </summary>
    public void ChangeItemRoom(DecorateItem item)
    {
        item.itemroomname = room.roomname;
        item.decorateplan = this;
        item.itemframe = string.Empty;
        item.itemwf = string.Empty;
        AddItem(item, true);
    }
    /// <summary>
    /// 删除一条数据
    /// </summary>
    private void RemoveAData(DecorateItem ditem)
    {
        // The item's light, if present, is removed together with its record.
        DataManager.DeleteAItem(ditem.itemid);
        if (ditem.itemlight != null)
        {
            ditem.itemlight.DeleteLight();
        }
    }

    #endregion

    /// <summary>
    /// AKEY加载处理
    /// </summary>
    private void AKeyObscuredProc()
    {
        // The one-key helper is created once per plan and reused, always called with mode 0.
        if (ak == null)
        {
            ak = new AKeyDecorate(room);
        }
        ak.AKeyObscuredProc(0);
    }

    /// <summary>
    /// 修改方案窗帘重复
    /// </summary>
    void _TestModifyPlan()
    {
        // For each item, collects the ids of other items of a type below door on the same frame,
        // spares the last id found and queues the rest. Queued items are removed from the list and
        // from DataManager only, without DeleteItem. Since hisid carries over between items, for
        // A, B and C on one frame the queue is B, A, A and only C survives.
        string hisid = string.Empty;
        List<string> removelist = new List<string>();
        foreach (DecorateItem item in decorateitems)
        {
            List<string> samelist = new List<string>();
            foreach (DecorateItem item1 in decorateitems)
            {
                if (item1 != item)
                {
                    if (item1.itemtype < ItemType.im_door && item.itemframe == item1.itemframe)
                    {
                        samelist.Add(item1.itemid);
                        hisid = item1.itemid;
                    }
                }
            }
            if (samelist.Count != 0)
            {
                if (samelist.Contains(hisid))
                {
                    samelist.Remove(hisid);
                }
                removelist.AddRange(samelist);
                samelist.Clear();
            }
        }
        foreach (string id in removelist)
        {
            DecorateItem item = decorateitems.Find(
                delegate(DecorateItem d)
                {
                    return d.itemid == id;
                }
                );
            if (item != null)
            {
                Debug.Log(item.itemid);
                decorateitems.Remove(item);
                DataManager.DeleteAItem(item.itemid);
                item = null;
            }
        }
    }

    /// <summary>
    /// 旋转房间
    /// </summary>
    public void DecorateRotate()
    {
        // The angle grows by Global.DecorateTowardAngle per call and wraps only at exactly 360 or
        // -360. For example, with a step of 90 it goes 90, 180, 270, then 360, which becomes 0.
        decorateangle += Global.DecorateTowardAngle;
        foreach (DecorateItem item in decorateitems)
        {
            item.DecorateRotate();
        }
        if (decorateangle == 360 || decorateangle == -360)
        {
            decorateangle = 0;
        }
    }

    /// <summary>
    /// 找到窗户的门
    /// </summary>
    public void GetDoors(WinDoorWall ownwall, out List<DoorWay> doors)
    {
        // Checks the own wall plus its close walls. Doors are collected only if at least one of
        // these walls is of type WallDoor, and then only doortypes below 10 that lie on the own
        // wall's side.
        bool owndoor = false;
        List<WinDoorWall> checkwalls = new List<WinDoorWall>();
        checkwalls.Add(ownwall);
        foreach (var id in ownwall.closewallids)
        {
            checkwalls.Add((WinDoorWall)(Common.GetPlan(planname).housetype.FindWall(id)));
        }
        foreach (var item in checkwalls)
        {
            if (item.walltype == WinDoorType.WallDoor)
            {
                owndoor = true;
            }
        }
        doors = new List<DoorWay>();
        if (owndoor)
        {
            foreach (var item in checkwalls)
            {
                foreach (var door in item.doors)
                {
                    if ((int)door.doortype < 10)
                    {
                        if (DecorateManager.IsBelongToWall(door.doorpos, ownwall.mside))
                        {
                            doors.Add(door);
                        }
                    }
                }
            }
        }
    }

    #region 位置计算

    /// <summary>
    /// 计算物体相对于房间的报名圆上的位置。
    /// </summary>
    public Vector3 InCaculateRealPos(Vector3 position)
    {
        // For version above 1 the position is mapped against the room's largest rectangle while
        // its height is kept as given; otherwise Vector3.one is returned.
        if (HousePlanHelper.Version > 1f)
        {
            var subh = position.y;
            position = Common.InCaculateRealPos(position, room.maxrectarea._center, room.maxrectarea._size);
            position.y = subh;
            return position;
        }
        return Vector3.one; 
    }

    /// <summary>
    /// Normalises a point on an axis-aligned face: the horizontal offset from the face centre is
    /// divided by half the width, the height by the full height, and z is always 0. For example,
    /// with normal along x, centre z of 2 and size (4, 3), the point (z 3, y 1.5) gives (0.5, 0.5,
    /// 0).
    /// </summary>
    public Vector3 InCaculateRealWallPos(Vector3 v3, WallFace wf)
    {
        Vector3 _v3;
        _v3 = new Vector3();
        if (ExMath.NumCorrection(Mathf.Abs(wf.Normal.x)) == 1)
        {
            _v3 = new Vector3(v3.z - wf.facecenter.z, v3.y, 0);
        }
        else if (ExMath.NumCorrection(Mathf.Abs(wf.Normal.z)) == 1)
        {
            _v3 = new Vector3(v3.x - wf.facecenter.x, v3.y, 0);
        }
        return new Vector3(_v3.x / (wf.facesize.x * 0.5f), _v3.y / (wf.facesize.y), _v3.z / (wf.facesize.z * 0.5f));
    }
    
    /// <summary>
    /// 计算从任意角度位置到某角度位置到某物体的实际位置。
    /// </summary>
    public Vector3 CaculateRealPos(Vector3 relative)
    {
        // Maps a room-relative position back through Common.CaculateRealPos with the same
        // rectangle, without the version check that InCaculateRealPos has.
        Vector3 real = relative;
        real = Common.CaculateRealPos(real, room.maxrectarea._center, room.maxrectarea._size);
        return real;
    }

    #endregion

    /// <summary>
    /// 获取平行墙参数
    /// </summary>
    public void GetCornerParam(Map_Side ms1, Map_Side ms2, ref Vector3 v1, ref Vector3 v2, ref Vector3 v3)
    {
        // Finds the corner shared by the two sides: v1 is the shared vertex, v2 the other end of
        // ms1 and v3 the other end of ms2. When no vertices meet, the refs are left unchanged.
        if (GetDis(ms1.vertex1, ms2.vertex1))
        {
            v1 = ms1.vertex1;
            v2 = ms1.vertex2;
            v3 = ms2.vertex2;
        }
        else if (GetDis(ms1.vertex2, ms2.vertex1))
        {
            v1 = ms1.vertex2;
            v2 = ms1.vertex1;
            v3 = ms2.vertex2;
        }
        else if (GetDis(ms1.vertex1, ms2.vertex2))
        {
            v1 = ms1.vertex1;
            v2 = ms1.vertex2;
            v3 = ms2.vertex1;
        }
        else if (GetDis(ms1.vertex2, ms2.vertex2))
        {
            v1 = ms1.vertex2;
            v2 = ms1.vertex1;
            v3 = ms2.vertex1;
        }
        else
        {
            Debug.Log("return");
            return;
        }
    }

    /// <summary>
    /// Two points count as the same corner only when they are strictly less than 0.1 apart.
    /// </summary>
    bool GetDis(Vector3 v1, Vector3 v2)
    {
        float mindis = 0.1f;
        float a2b = Vector3.Distance(v1, v2);
        return a2b < mindis;
    }

    /// <summary>
    /// 删除单个物品
    /// </summary>
    public void DeleteAItem(DecorateItem ditem, bool write)
    {
        // Removes the first other item on the same frame and type that is a door, window, floor
        // tile or hung ceiling, or a wallpaper with the same direction or face. The break is
        // needed because changing a List during foreach throws. The shared flag ends up false
        // afterwards.
        if (write && !AKeyDecorate)
        {
            foreach (DecorateItem item in decorateitems)
            {
                if (item.itemframe == ditem.itemframe &&
                    item.itemtype == ditem.itemtype)
                {
                    if (item.itemid != ditem.itemid)
                    {
                        if (item.itemtype == ItemType.im_door ||
                            item.itemtype == ItemType.im_window ||
                            (item.itemtype == ItemType.it_wallpaper &&
                             (item.itemdir == ditem.itemdir || item.itemwf == ditem.itemwf)) ||
                            item.itemtype == ItemType.it_floortile ||
                            item.itemtype == ItemType.it_hungceiling)
                        {
                            RemoveAItem(item, true);
                            break;
                        }
                    }
                }
            }
        }
    }

    public void LoadCustomItem(Type objtype, int layer, string attachid)
    {
        int itemlayer;
        string wf, frame, path;
        Vector3 pos, angel;
        GameObject attach;
        List<Goods> decoratelist = (List<Goods>)DataManager.GetData("GetRoomItems", room.roomname);
        for (int i = 0; i < decoratelist.Count; i++)
        {
            GetItemData(decoratelist, i, out pos, out angel, out frame, out path, out wf, out itemlayer, out attach);
            if (frame == attachid && itemlayer == layer)
            {
            }
        }
    }

    /// <summary>
    /// 保存方案内数据
    /// </summary>
    public void SaveAllItems()
    {
        Debug.Log(decorateitems.Count);
        foreach (DecorateItem ditem in decorateitems)
        {
            // Each record is saved over its stored one through WriteConfig, which keeps its material edits.
            WriteConfig(ditem,"save");
        }
    }

    /// <summary>
    /// 加载1.0版本数据
    /// </summary>
    public void UpdateVersionData()
    {
        // Scales each stored position by half the room size with ExVector.Mul, shifts it by the
        // room centre, makes it room-relative again, and saves it by id.
        List<Goods> decoratelist = (List<Goods>)DataManager.GetData("GetRoomItems", room.roomname);
        for (int i = 0; i < decoratelist.Count; i++)
        {
            Vector3 pos = (Vector3)decoratelist[i].Position;
            pos = WELDAREX.Extand.ExVector.Mul(pos, room.roomsize * 0.5f);
            pos = room.center + pos;
            pos = InCaculateRealPos(pos);
            DataManager.SaveItem(decoratelist[i].Id, pos);            
        }
    }

    /// <summary>
    /// 拷贝物体
    /// </summary>
    public void CreateAItem(Goods good)
    {
        int itemlayer;
        string wf, frame, path;
        Vector3 pos, angel;
        GameObject attach;
        GetItemData(good, out pos, out angel, out frame, out path, out wf,out itemlayer, out attach);
        if (Room.Filter.Count != 0 && (Room.Filter.Contains(itemlayer)))
           return;
    }

    /// <summary>
    /// 根据物品信息生成装饰器
    /// </summary>
    private void GetItemData(List<Goods> decoratelist, int i, out Vector3 pos, out Vector3 angle, out string frame, out string path, out string wf, out int type, out GameObject attach)
    {
        // Unlike GetGoodsParam, this splits any attach id containing "doorbox" on the comma. An
        // object on layer QM is swapped for the same-named wall under the current plan's Walls.
        pos = (Vector3)decoratelist[i].Position;
        angle = (Vector3)decoratelist[i].Angle;
        frame = decoratelist[i].AttachId;
        path = decoratelist[i].Path;
        type = 0;
        wf = string.Empty;
        if (frame.Contains("doorbox"))
        {
            frame = frame.Split(',')[1];
            attach = Singleton<DataController>.Instance.WallSurfacesParent.Find(frame).gameObject;
            if (attach)
            {
                type = GameObject.Find(HouseType.House + "/Walls/" + frame + "/doors").transform.GetChild(0).gameObject.layer;
            }
        }
        else
        {
            if (frame.Contains(",FR") || frame.Contains(",BK") || frame.Contains(",TJ") || frame.Contains(",DJ"))
            {
                wf = frame.Substring(frame.Length - 2);
                frame = frame.Substring(0, frame.Length - 3);
            }
            attach = GameObject.Find(frame);
            if (attach.layer == LayerMask.NameToLayer("QM"))
            {
                attach = GameObject.Find("PlanRoot/" + ISingleton<PlansManager>.Instance.curplan.planid + "/Walls/" + frame);
            }
            if (attach.transform.parent.name == "Walls" && wf != string.Empty && wf != "TJ" && wf != "DJ")
            {
                attach = attach.transform.Find(wf.ToLower()).gameObject;
            }
            else if (attach.transform.parent.name == "Walls" && wf == string.Empty)
            {
                foreach (var item in room.WallFaces)
                {
                    if (item.wallid == attach.name)
                    {
                        // With no face tag, picks the child named by the first matching room
                        // face's lowercase facetype.
                        attach = attach.transform.Find(item.facetype.ToString().ToLower()).gameObject;
                        break;
                    }
                }
            }
            if (attach)
            {
                type = attach.layer;
            }
            if (wf == "TJ") //地脚线与顶角线位置不一致。
            {
                type = 16;
            }
            else if (wf == "DJ")
            {
                type = 17;
            }
        }
    }

    /// <summary>
    /// 根据物品信息生成装饰器
    /// </summary>
    private void GetItemData(Goods good, out Vector3 pos, out Vector3 angle, out string frame, out string path, out string  wf, out int type, out GameObject attach)
    {
        // Same parsing as the list version, except that a plain doorbox id is looked up directly,
        // a tagged face is found by full path in the current plan, and an untagged face uses the
        // matching face object.
        pos = (Vector3)good.Position;
        angle = (Vector3)good.Angle;
        frame = good.AttachId;
        path = good.Path;
        type = 0;
        wf = string.Empty;
        if (frame.Contains("doorbox"))
        {
            if (frame.Contains("doorbox,"))
            {
                frame = frame.Split(',')[1];
                attach = Singleton<DataController>.Instance.WallSurfacesParent.Find(frame).gameObject;
                if (attach)
                {
                    type = GameObject.Find(HouseType.House + "/Walls/" + frame + "/doors").transform.GetChild(0).gameObject.layer;
                }
            }
            else
            {
                attach = GameObject.Find(frame);
                type = attach.layer;
            }
        }
        else
        {
            if (frame.Contains(",FR") || frame.Contains(",BK") || frame.Contains(",TJ") || frame.Contains(",DJ"))
            {
                wf = frame.Substring(frame.Length - 2);
                frame = frame.Substring(0, frame.Length - 3);
            }
            attach = GameObject.Find(frame);
            if (attach.layer == LayerMask.NameToLayer("QM"))
            {
                attach = GameObject.Find("PlanRoot/" + ISingleton<PlansManager>.Instance.curplan.planid + "/Walls/" + frame);
            }
            if (attach.transform.parent.name == "Walls" && wf != string.Empty && wf != "TJ" && wf != "DJ")
            {
                attach = GameObject.Find("PlanRoot/" + ISingleton<PlansManager>.Instance.curplan.planid + "/Walls/" + frame + "/" + wf.ToLower());
            }
            else if (attach.transform.parent.name == "Walls" && wf == string.Empty)
            {
                foreach (var item in room.WallFaces)
                {
                    if (item.wallid == attach.name)
                    {
                        attach = item.faceobj;
                        break;
                    }
                }
            }
            if (attach)
            {
                type = attach.layer;
            }
            if (wf == "TJ") //地脚线与顶角线位置不一致。
            {
                type = 16;
            }
            else if (wf == "DJ")
            {
                type = 17;
            }
        }
    }

    /// <summary>
    /// 设置房间
    /// </summary>
    public void SetRoom(Room ro)
    {
        // Only the room changes; the plan name and path prefixes keep the values set by the
        // constructor.
        room = ro;
    }

    //内存释放
    public void Destroyob()
    {
        // Empties the list without deleting items, records or lights.
        decorateitems.Clear();
    }

    /// <summary>
    /// 找到物体
    /// </summary>
    private DecorateItem FindCurItem(DecorateItem ditem, bool write)
    {
        // Returns the first door or window on the same frame and type with a different id, and
        // only when write is true.
        if (write)
        {
            foreach (DecorateItem item in decorateitems)
            {
                if (item.itemframe == ditem.itemframe &&
                    item.itemtype == ditem.itemtype)
                {
                    if (item.itemtype == ItemType.im_door || item.itemtype == ItemType.im_window)
                    {
                        if (item.itemid == ditem.itemid)
                        {
                            continue;
                        }
                        return item;
                    }
                }
            }
        }
        return null;
    }


    /// <summary>
    /// 获取指定物体
    /// </summary>
    private DecorateItem GetItem(Type type, string pram)
    {
        // Only a Texture2D type can match; it returns the first item whose frame equals pram.
        foreach (DecorateItem item in decorateitems)
        {
            if (type == typeof(Texture2D) && item.itemframe == pram)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// 根据两个向量求角度
    /// </summary>
    private float GetAngle(Vector3 v1, Vector3 v2)
    {
        // The acos angle is unsigned, and it is negated when the cross product points up in y,
        // giving a signed value from -180 to 180. For example, (1,0,0) against (0,0,1) has a cross
        // y of -1 and stays at 90.
        float angle = Mathf.Acos(Vector3.Dot(v1, v2) / (v1.magnitude * v2.magnitude)) * Mathf.Rad2Deg;
        if (Vector3.Cross(v1, v2).y > 0)
        {
            angle *= -1;
        }
        return angle;
    }
}
