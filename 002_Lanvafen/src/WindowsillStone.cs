/*
 * Places a sill stone at a window opening. It resolves the wall and opening from the hit object,
 * as the window item does, and sets the stone 0.01 above the sill height. It then orients and
 * scales the stone to the opening and attaches a FurnitureItem.
 */
using System.Collections.Generic;
using UnityEngine;
using WELDAREX.Extand;

class WindowsillStone : DecorateItem,IReplaceable
{
    public override void InitItem(string hitobname, Vector3 angle, bool write,Vector3 pos)
    {
        base.InitItem(hitobname, angle, write, pos);
        this.itemtype = ItemType.im_window;
        MeshMaterial();itemangle = angle;
        GameObject walob = ExGameObject.FindChild(Common.GetPlan(decorateplan.planname).housetype.HouseObj, "Walls").FindInChildren(hitobname);
        WallItem walewitem = walob.transform.parent.parent.GetComponent<WallItem>();
        WALL ownwall = walewitem.wall;
        House.Wall.DoorWay doorway = ((House.Wall.WinDoorWall)ownwall).FindDoorway(walob.name);
        this.itemgameobj.transform.up = ownwall.b_face.Normal;
        this.itemgameobj.transform.position = doorway.doorwinbox.transform.position + new Vector3(0, doorway.sillheight + 0.01f, 0);
        // The stone is parented to the opening box only long enough to set its rotation in that
        // frame, turned 180 on z when it ends up facing against the wall normal. Then its old
        // parent is restored.
        Transform parent = this.itemgameobj.transform.parent;
        this.itemgameobj.transform.parent = doorway.doorwinbox.transform;
        this.itemgameobj.transform.localEulerAngles = new Vector3(90, 0, 0);
        if (this.itemgameobj.transform.up == ownwall.b_face.Normal * -1)
        {
            this.itemgameobj.transform.localEulerAngles = new Vector3(90, 0, 180);
        }
        this.itemgameobj.transform.parent = parent;
        // Width comes from itemsize.y and depth from itemsize.x, with the height fixed at 1. For
        // example, doorwidth 1.2 with itemsize.y 120 gives x scale 1.
        this.itemgameobj.transform.localScale = new Vector3(doorway.doorwidth / itemsize.y, doorway.doorthickness / itemsize.x, 0.01f) * 100;
        this.itemgameobj.AddComponent<FurnitureItem>().SetParam(itemsize,this);
    }
    public override void DecorateRotate()
    {
        base.DecorateRotate();
        itemgameobj.transform.position = CaculateRealPos(relativepos);
        (itemgameobj.GetComponent<FurnitureItem>()).RotateProc(Vector3.forward, 90);
        SaveParam();
    }
    public override void RenewDecorate()
    {
        base.RenewDecorate();
        Vector3 vh= this.itemgameobj.transform.position;
        vh.y = Common.CurPlan.housetype.storeyheight;
        this.itemgameobj.transform.position = vh;
    }
    public override void Replace()
    {
        itemgameobj.GetComponent<FurnitureItem>().Remove();
    }
    public override DecorateItem GetOldItem(DecorateItem ditem)
    {

        // Returns the decitem of the first layer-22 item with the same itemframe, or null if there
        // is none.
        foreach (DecorateItem dit in this.decorateplan.decorateitems)
        {
            if (dit.itemlayer == 22 && dit.itemframe == this.itemframe)
            {
                return dit.itemgameobj.GetComponent<FurnitureItem>().decitem;
            }
        }
        return null;
    }
}
