/*
 * Fits a door or window model into a wall opening. InitItem resolves the hit object to its wall
 * and DoorWay and parents the model under the opening. It then sets the opening's collider, the
 * model's position, its exterior status and its scale, and attaches a DoorItem. The DoorWay is
 * shared with the wall and is written here (roomid, isouthome). toward records which side the
 * model faces; DoorRotate flips it and SetDoorAnglePos reapplies the position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELDAREX.Extand;
using House.Wall;
using House;

class WinDoorItem : DecorateItem, IReplaceable
{
    public WALL wall;
    public House.Wall.DoorWay doorway;
    public int doorrotatecount;
    public bool toward;
    public override void InitItem(string hitobname, Vector3 angle, bool write, Vector3 pos)
    {
        base.InitItem(hitobname, angle, write, pos);
        // Layer 11 makes a window; every other layer makes a door.
        itemtype = itemlayer == 11 ? ItemType.im_window : ItemType.im_door;
        string name = string.Empty;
        if (itemgameobj.transform.childCount > 0)
        {
            name = itemgameobj.transform.GetChild(0).name;
        }
        MeshMaterial();
        GameObject walob = ExGameObject.FindChild(Common.GetPlan(decorateplan.planname).housetype.HouseObj, "Walls").FindInChildren(hitobname);
        // When not writing and the hit object is not a doorbox, the first child of that wall's
        // "doors" object is used as the opening instead.
        if (!write && !walob.name.Contains("doorbox"))
        {
            walob = GameObject.Find("Homes/" + this.decorateplan.planname + "/Walls/" + walob.name + "/doors").transform.GetChild(0).gameObject;
        }
        WallItem walewitem = walob.transform.parent.parent.GetComponent<WallItem>();
        wall = walewitem.wall;
        doorway = ((House.Wall.WinDoorWall)wall).FindDoorway(walob.name);
        doorway.roomid = decorateplan.room.roomname;
        itemangle = angle;
        this.itemgameobj.name = "door";
        this.itemgameobj.transform.parent = walob.transform;

        // Depends on the name of the model's first child, read before MeshMaterial.
        if (name == "yk")
        {
            walob.GetComponent<Collider>().isTrigger = true;
        }
        else
        {
            walob.GetComponent<Collider>().isTrigger = false;
        }
        // toward is true whenever doorangle is non-zero.
        toward = doorway.doorangle == 0 ? false : true;
        itemgameobj.transform.localEulerAngles -= new Vector3(0, itemgameobj.transform.localEulerAngles.y, 0);
        SetDoorAnglePos();
        OutHomePro(walob);
        if (write)
        {   // 镜像门
            itemscale.x *= doorway.mirror ? -1 : 1;//如果为正则为1，反之-1
        }
        DoorScale(this, doorway, 1);
        // A negative x scale after DoorScale mirrors the model's local x.
        if (itemscale.x < 0)
        {
            itemgameobj.transform.localScale = itemgameobj.transform.localScale.Mul(new Vector3(-1, 1, 1));
        }
        this.itemgameobj.AddComponent<DoorItem>().SetParam(itemsize, this);
    }
    public void OutHomePro(GameObject hitob)
    {
        if (itemtype == ItemType.im_door)
        {
           
            // A door counts as exterior when a PickerManager.RayHit on mask 1<<10, aimed 0.2 in
            // front of or behind the opening, reaches an object named "floor". Its animation is
            // then turned off.
            if (GetNearby(hitob, 0.2f).name == "floor" || GetNearby(hitob, -0.2f).name == "floor")
            {
                if (itemgameobj.GetComponent<Animation>())
                {
                    itemgameobj.GetComponent<Animation>().enabled = false;
                }
                doorway.isouthome = true;
            }
            else
            {
                if (itemgameobj.GetComponent<Animation>())
                {
                    itemgameobj.GetComponent<Animation>().enabled = true;
                }
                doorway.isouthome = false;
            }
        }
    }
    public void DoorScale(DecorateItem item, DoorWay doorway, int f)
    {
        // Heights are truncated to tens unless the remainder exceeds 3: 202 becomes 200, while 205
        // stays 205. Door scale is doorwidth over the truncated depth times f, times 100. For
        // example, doorwidth 0.9 with itemsize.y 90 gives x scale 1. For windows, y scale is
        // always 1.
        int height = (int)item.itemsize.z / 10 * 10;
        if (item.itemsize.z - height > 3)
        {
            height = (int)item.itemsize.z;
        }
        int thickness = (int)item.itemsize.y / 10 * 10;
        int width = (int)item.itemsize.x;
        Vector3 vh = item.itemtype == ItemType.im_door ? new Vector3(doorway.doorwidth / thickness * f, doorway.doorthickness / width, doorway.doorheight / height) * 100 : new Vector3(doorway.doorwidth / item.itemsize.y * f, 0.01F, doorway.doorheight / item.itemsize.z) * 100;
        item.itemgameobj.transform.localScale = vh;
    }
    public void DoorRotate()
    {
        toward = !toward;
        SetDoorAnglePos();
    }
    public void SetDoorAnglePos()
    {
        Debug.Log(this.doorway.doortype);
        // Windows other than LDWin are raised by the sill height.
        this.itemgameobj.transform.position = doorway.doorwinbox.transform.position + ((this.itemtype == ItemType.im_window && this.doorway.doortype != DoorType.LDWin) ? new Vector3(0, doorway.sillheight, 0) : new Vector3());
        if (doorway.doortype == DoorType.PCWin)
        {
            Vector3 backup = this.wall.b_face.Normal;
            if (toward)
            {
                backup *= -1;
            }
            // PCWin windows are shifted along the wall normal, reversed when toward is set, by
            // half the gap between itemsize.x/100 and the opening depth. For example, 30 and 0.2
            // give 0.05.
            float offset = (itemsize.x / 100 - doorway.doorthickness) * 0.5f;
            itemgameobj.transform.position+=backup * offset;
        }
    }
    private Transform GetNearby(GameObject cenob, float dis)
    {
        Vector3 vh = cenob.transform.position + cenob.transform.forward * dis;
        return PickerManager.RayHit(1 << 10, new Vector3(0,100,0), vh - new Vector3(0, 100, 0));
    }
    public override void RenewDecorate()
    {
        decorateplan.room.RefreshProbe(itemroomname);
    }
    public override void DeleteItem()
    {
        if (itemgameobj)
        {
            // Sets the opening's collider back to trigger unless the door is exterior, then
            // destroys the model at once.
            if (!doorway.isouthome)
            {
                itemgameobj.transform.parent.GetComponent<Collider>().isTrigger = true;
            }
            GameObject.DestroyImmediate(this.itemgameobj);
            itemgameobj = null;
        }
    }

    public override void Replace()
    {
        if (doorway != null)
        {
            // Relies on the model being named "door" under doorwinbox, as InitItem sets.
            doorway.doorwinbox.transform.Find("door").GetComponent<BaseItemComponent>().Remove();
        }
    }

    public override void CopyItem()
    {
    }
    /// <summary>
    /// 门是否被旋转
    /// </summary>
    /// <returns></returns>
    internal bool IsDoorRotate()
    {
        // True when whether the model's up differs from the wall normal disagrees with toward.
        // Unity's Vector3 equality is approximate.
        if ((this.wall.b_face.Normal != this.itemgameobj.transform.up) != this.toward)
        {
            return true;
        }
        return false;
    }
}
