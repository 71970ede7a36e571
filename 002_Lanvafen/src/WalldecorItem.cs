/*
 * Decoration attached to a wall face. Its itempos is either a room-level point or, once placed, a
 * face-relative position in half-extents with regfactor added to z, and any z above 500 marks that
 * second form. Init resolves the face and its room, orients the object against the face normal,
 * places it and attaches a FurnitureItem. Rotating steps to the previous wall face in the room
 * list and rebuilds the world position from relativepos. RenewDecorate does the same on the
 * current face after walls change.
 */
using System;
using UnityEngine;
using House.Wall;
using House;
using WELDAREX.Extand;
class WalldecorItem : DecorateItem, IBoundsArea, ITransable
{
    public WallFace wf;
    Vector3 pos1;
    /// <summary>
    /// Added to itempos.z to mark face-relative positions; values above 500 are read that way and
    /// have it subtracted.
    /// </summary>
    float regfactor = 1000;
    public Area area { get; set; }
    public override void InitItem(string hitobname, Vector3 angle, bool write, Vector3 pos)
    {
        base.InitItem(hitobname, angle, write, pos);
        itemtype = ItemType.im_walldecor;
        MeshMaterial();
        hitobname = DataManager.GetWallfaceId(hitobname);
        ChangeRoom(hitobname);
        WallItemParam(hitobname, write, pos);
        itemgameobj.AddComponent<FurnitureItem>().SetParam(itemsize, this);
    }
    public void WallItemParam(string hitobname, bool write, Vector3 pos)
    {
        // Orients the object by the angle between the face normal and back, less 180, about y,
        // with x fixed at 270.
        itemgameobj.transform.localEulerAngles = new Vector3(270, GetAngle(wf.Normal, Vector3.back) - 180, 0);
        Vector3 vector = new Vector3();
        if (pos.z < 500)
        {
            vector = CaculateRealPos(pos);
        }
        // New placements convert through the room's largest rectangle and keep the object's
        // current height.
        if (write&&itempos.z<500)
        {
            vector = Common.CaculateRealPos(pos, decorateplan.room.maxrectarea._center, decorateplan.room.maxrectarea._size);
            vector.y = itemgameobj.transform.position.y;
            itemgameobj.transform.position = vector;
        }
        else if (pos.z > 500||itempos.z>500)
        {
            // Face-relative input: regfactor is removed if present, then the face maps it back to
            // world space.
            if (pos.z > 500)
            {
                pos -= new Vector3(0, 0, regfactor);
            }
            vector = RenewPosition(pos);
            itemgameobj.transform.position = vector;
        }
        else
        {
            itemgameobj.transform.position = CaculateRealPos(pos);
        }
        // relativepos and itempos are always re-derived from the resulting point.
        SetPos(vector);
    }
    public void ChangeRoom(string hitobname)
    {
        // Finds the face object by path: housewallfaces, then the face id, '/', and lowercased
        // itemwf.
        GameObject hitfaceobj = GameObject.Find(decorateplan.housewallfaces + hitobname + '/' + itemwf.ToLower());
        wf = GetAttchedWallface(hitfaceobj);
        //若墙面更换换一份drect
        string newroomid=(wf.ownwall as SimpleWall1).Roomid;
        //为了防止切换面时room为原来的
        if (newroomid != itemroomname)
        {
            // When the face belongs to another room, the item switches to that room's decorate
            // plan.
            itemroomname = newroomid;
            //找房间的计划
            decorateplan = decorateplan.room.roommanager.FindRoom(itemroomname).decorateplan;
        }
        itemframe = wf.wallid;
        itemdir = wf.Normal;
    }
    public override void RenewDecorate()
    {
        foreach (WallFace _wf in decorateplan.room.WallFaces)
        {
            // Rebinds wf to the room's current face with the same wall id before repositioning.
            if (wf.wallid == _wf.wallid)
            {
                wf = _wf;
                break;
            }
        }
        RenewPosition();
    }
    public override void DecorateRotate()
    {
        base.DecorateRotate();
        GetNextWallface();
        itemwf = wf.facetype.ToString();
        itemframe = wf.wallid;
        itemdir = wf.Normal;
        //不知为何需要此处旋转
        itemgameobj.transform.localEulerAngles = new Vector3(270, GetAngle(wf.Normal, Vector3.back) - 180, 0);
        RenewPosition();
        SaveParam();
    }
    void GetNextWallface()
    {
        // Steps backward through the room's faces, wrapping from the first to the last; with 4
        // faces, index 0 becomes 3.
        int index = decorateplan.room.WallFaces.IndexOf(wf);
        if (index == 0)
        {
            index = decorateplan.room.WallFaces.Count - 1;
        }
        else
        {
            index--;
        }
        wf = decorateplan.room.WallFaces[index];
    }
    public void SetPos(Vector3 v3)
    {
        Vector3 actpos = new Vector3();
        // Projects the offset from the face center onto the face axes, swapping x and z for
        // x-facing faces; if the normal lies along neither axis the offset stays zero.
        if (ExMath.NumCorrection(Mathf.Abs(wf.Normal.x)) == 1)
        {
            actpos = new Vector3(v3.z - wf.facecenter.z, v3.y - wf.facecenter.y, v3.x - wf.facecenter.x);
        }
        else if (ExMath.NumCorrection(Mathf.Abs(wf.Normal.z)) == 1)
        {
            actpos = new Vector3(v3.x - wf.facecenter.x, v3.y - wf.facecenter.y, v3.z - wf.facecenter.z);
        }
        // Each part is divided by half the face size, so a point half a face width from the center
        // gives 1.
        relativepos = new Vector3(actpos.x / (wf.facesize.x * 0.5f), actpos.y / (wf.facesize.y * 0.5f), actpos.z / (wf.facesize.z * 0.5f));
        itempos = relativepos + new Vector3(0, 0, regfactor);
    }
    void RenewPosition()
    {
        Vector3 loc = RenewPosition(relativepos);
        itemgameobj.transform.position = loc;
        // Converts the world position back to face-relative and adds the same 1000 offset as
        // regfactor.
        itempos = Common.InCaculateRealPos(itemgameobj.transform.position, wf.facecenter, wf.facesize) + new Vector3(0, 0, 1000);
    }
    //如果是面切换后的实际坐标可以直接分向量相乘.
    //考虑墙体拖动后的坐标修改
    Vector3 RenewPosition(Vector3 pos)
    {
        float angle = wf.ownwall.angle;
        // Scales by half the face size, turns x about y by the wall angle, adds the face center,
        // then pushes out along itemdir by the scaled z; relative (1, 0, 0) on a 90-degree wall
        // lands half a face width along z from the center.
        Vector3 loc = pos.Mul(wf.facesize * 0.5f);
        float z = loc.z;
        loc = new Vector3(loc.x * Mathf.Cos(angle * Mathf.Deg2Rad), loc.y * 1, loc.x * Mathf.Sin(angle * Mathf.Deg2Rad));
        loc += wf.facecenter;
        loc += itemdir * z;
        return loc;
    }
    public void InitBounds(Vector3 pos)
    {
        // The area is the collider bounds with center flattened to y 0 and its x and z sizes.
        Bounds dected = itemgameobj.GetComponent<Collider>().bounds;
        Vector3 center = dected.center.Mul(new Vector3(1, 0, 1));
        area = new Area(center, dected.size.x, dected.size.z, 0);
    }
}
