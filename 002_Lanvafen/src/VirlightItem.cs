/*
 * Virtual light decoration placed at the room centre at half the storey height, with a
 * FurnitureItem for rotation. Show and Hide toggle only its MeshRenderer.
 */
using UnityEngine;

class VirlightItem : DecorateItem, IEnableHidden
{
    public override void InitItem(string hitobname, Vector3 angle, bool write, Vector3 pos)
    {
        base.InitItem(hitobname, angle, write, pos);
        this.itemtype = ItemType.im_jiaju;
        itemgameobj.transform.position = this.decorateplan.room.center + new Vector3(0, Common.CurPlan.housetype.storeyheight * 0.5f, 0);
        itemgameobj.AddComponent<FurnitureItem>().SetParam(this.itemsize,this);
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
        // After the base renewal, the height is set to the full storey height while x and z are
        // kept.
        Vector3 vh = itemgameobj.transform.position;
        vh.y = Common.CurPlan.housetype.storeyheight;
        itemgameobj.transform.position = vh;
    }
    public void Show()
    {
        itemgameobj.GetComponent<MeshRenderer>().enabled = true;
    }
    public void Hide()
    {
        itemgameobj.GetComponent<MeshRenderer>().enabled = false;
    }
}
