/*
 * Ceiling decoration item. On init it marks itself as a ceiling type, sets up mesh and material,
 * attaches a FurnitureItem and places the object at storey height above the floor point computed
 * from pos. A coroutine later snaps it inside the room through the furniture's keep-inside
 * behaviour. Rotating returns it to storey height and turns it 90 degrees about forward, then
 * saves.
 */
using WELDAREX.Extand;
using UnityEngine;
class CeildecorItem: DecorateItem, ITransable
{
    public override void InitItem(string hitobname, Vector3 angle, bool write, Vector3 pos)
    {
        base.InitItem(hitobname, angle, write, pos); 
        itemtype = ItemType.im_ceiling;
        MeshMaterial();
        itemangle = angle;
        itemgameobj.layer = 14;
        baseitem = itemgameobj.AddComponent<FurnitureItem>();
        baseitem.SetParam(itemsize, this);
        if (itemlight!=null)
        {
            itemlight.IsPrimary();
        }
        itemgameobj.transform.position =GetPosition(write, pos);
        Common.Coroutine(KeepInside);
        //为了切换还原
        itempos = pos;
    }
    Vector3 GetPosition(bool write, Vector3 pos)
    {
        Vector3 posit = Vector3.zero;
        // Keeps x and z of the converted point and drops y, so the result sits at exactly
        // storeyheight; write is not read.
        posit = CaculateRealPos(pos).Mul(new Vector3(1, 0, 1));
        posit += new Vector3(0, Common.CurPlan.housetype.storeyheight, 0);
        return posit;
    }
    void KeepInside()
    {
        // Depends on objinside, which FurnitureItem creates only when the object has a Collider.
        Vector3 pos= (this.baseitem as FurnitureItem).objinside.GetInsidepos();
        itemgameobj.transform.position = pos;
    }
    public override void DecorateRotate()
    {
        base.DecorateRotate();
        itemgameobj.transform.position = GetPosition(false, relativepos);
        itemgameobj.GetComponent<FurnitureItem>().RotateProc(Vector3.forward, 90);
        //不主动调用需要存储文件一次
        SaveParam();
    }
    public override void RenewDecorate()
    {
        base.RenewDecorate();
        Vector3 loc = itemgameobj.transform.position;
        // Pins the height to the storey height after the base renew, keeping x and z.
        loc.y = Common.CurPlan.housetype.storeyheight;
        itemgameobj.transform.position = loc;
    }

}
