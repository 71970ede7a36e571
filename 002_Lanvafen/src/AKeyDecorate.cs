/*
 * Searches for an orientation of a room's automatic decoration plan in which the bounded items
 * stop covering the square swing area in front of doors. AKeyObscuredProc measures the current
 * orientation through DoorBeObscured, which sums each item's overlap with the first door square it
 * hits. If anything overlaps, it rotates the plan once and recurses. Once rotatetimes passes 3, it
 * returns decorateangle to 0 and rotates again to the orientation that had the smallest total. The
 * fields carry that search state between recursive calls, while AvoidDoor and GetInsideops instead
 * slide single overlapping items out to the edge of a door square.
 */
using House.Wall;
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;
using WELDAREX.Extand;
internal class AKeyDecorate
{
    private Room room;
    /// <summary>
    /// Only the overlap check sets this, and only to true; nothing there clears it, so
    /// AKeyObscuredProc resets it before the next orientation is measured.
    /// </summary>
    private bool DoorObscured = false;
    /// <summary>
    /// Smallest summed overlap seen in the current search; 1000 means none is recorded yet, so any
    /// smaller total replaces it.
    /// </summary>
    private float curminoverlap = 1000;
    /// <summary>
    /// One-based rotation count at which curminoverlap was recorded; 0 while none is recorded.
    /// </summary>
    private int minoverlaptime = 0;
    /// <summary>
    /// Summed overlap of every bounded item for the orientation most recently measured by
    /// DoorBeObscured.
    /// </summary>
    float minoverlap;
    public AKeyDecorate() { }
    public AKeyDecorate(Room rm)
    {
        room = rm;
    }
    /// <summary>  自动布置处理函数  </summary>
    public void AKeyObscuredProc(int rotatetimes)
    {
        // Worked example with totals 5, 2, 4, 3 for the first four orientations. Call 0 records 5
        // at time 1 and call 1 records 2 at time 2, while calls 2 and 3 keep it. Call 4 passes the
        // limit, sets decorateangle to 0 and rotates 2 - 1 = 1 time, which lands on the
        // orientation measured with total 2.
        DoorBeObscured();//初始化就判断遮挡
        if (rotatetimes > 3)//一圈都没有找到没有遮挡就将旋转归0，直接挡住
        {
            rotatetimes = 0;
            room.decorateplan.decorateangle = 0;
            if (DoorObscured)
            {
                Debug.Log(minoverlaptime + ",,," + curminoverlap);
                // Because minoverlaptime is one-based, minoverlaptime - 1 rotations from angle 0
                // reach the best orientation; if no total was below 1000 it is 0 and the loop does
                // not run.
                for (int i = 0; i < minoverlaptime - 1; i++)
                {
                    room.decorateplan.DecorateRotate();
                }
            }
            curminoverlap = 1000;
            minoverlaptime = 0;
            return;
        }

        if (DoorObscured)
        {
            rotatetimes++;
            DoorObscured = false;
            // Strict less-than keeps the earliest orientation when two totals tie.
            if (minoverlap < curminoverlap)
            {
                curminoverlap = minoverlap;
                minoverlaptime = rotatetimes;
            }
            room.decorateplan.DecorateRotate();//否则调整到下一角度
            // The rotatetimes > 3 check bounds the recursion at five calls per search.
            AKeyObscuredProc(rotatetimes);
            //递归直到旋转到没有挡
        }
        else
        {
            // With no overlap the current orientation is kept and the search state is cleared for
            // the next call.
            rotatetimes = 0;//没有挡住就归0
            room.decorateplan.decorateangle = 0;
            curminoverlap = 1000;
            minoverlaptime = 0;
        }
    }
    /// <summary> 判断是否遮挡 </summary>
    private void DoorBeObscured()
    {
        // Starting from 0 makes minoverlap the total for this orientation only, not a running sum
        // across rotations.
        minoverlap = 0;
        //遍历自动布置的物品(如果和门存在遮挡则物品离开门区域并进行计算，选择遮挡面积最小的朝向)
        foreach (var item in room.decorateplan.decorateitems)
        {
            DoorBeObscured(item, item.itemgameobj.transform.position);
        }
    }
    /// <summary> 判断当前物品是否与门重叠，并返回重叠的面积 </summary>
    private Area DoorBeObscured(DecorateItem item, Vector3 pos)
    {
        // Items that are not IBoundsArea return null and add nothing; for the others, InitBounds
        // runs with pos before the area is read, so the test uses that position.
        if (!(item is IBoundsArea))
            return null;
        ((IBoundsArea)item).InitBounds(pos);
        Area area;
        //每调整一次位置时，判断物品是否与门区域重叠
        if (IsInDoorArea(((IBoundsArea)item).area, out area))
        {
            DoorObscured = true;
            float overlap = AABB1(((IBoundsArea)item).area, area);
            // Overlaps from several items add up into one total for the orientation.
            minoverlap += overlap;
        }
        else
        {
            // IsInDoorArea still assigns a fresh Area on a miss, so null is returned instead to
            // let callers such as AvoidDoor test for no hit.
            area = null;
        }
        return area;
    }
    /// <summary> 物品区域是否存在门(包括沙发和橱柜)重叠 </summary>
    private bool IsInDoorArea(Area itemarea, out Area _doorarea)
    {
        // Returns at the first wall face whose doors hit the item, so only that first door area is
        // measured even if the item covers several doors.
        _doorarea = new Area();
        List<DoorWay> doors;
        foreach (var item in room.WallFaces)
        {
            // The direct cast throws InvalidCastException if a face's ownwall is not a
            // WinDoorWall.
            WinDoorWall ownwall = (WinDoorWall)item.ownwall; //判断下一个面的开门情况
            room.decorateplan.GetDoors(ownwall, out doors);
            if (DoorAreaDetection1(doors, item.Normal, itemarea, out _doorarea))
            {
                return true;
            }
        }
        return false;

    }

    private bool DoorAreaDetection1(List<DoorWay> doors, Vector3 normal, Area itemarea, out Area _doorarea)
    {
        _doorarea = new Area();
        foreach (var door in doors)
        {
            // Only doortype values below 10 produce a swing area; other doors are skipped.
            if ((int)door.doortype < 10)//窗
            {
                // The square sits half a door width out from the wall. Example: doorpos (2, 0, 0),
                // normal (0, 0, 1) and width 0.8 give centre (2, 0, 0.4), and doorwidth is passed
                // as both size arguments.
                Vector3 dooropenpos = door.doorpos + normal * door.doorwidth * 0.5f;
                Area temparea = new Area(dooropenpos, door.doorwidth, door.doorwidth, 0);
                if (AABB(temparea, itemarea))
                {
                    _doorarea = temparea;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Same test as DoorAreaDetection1, but it reads the doors from the wall's own doors list and
    /// the normal from the wall face instead of asking the decorate plan.
    /// </summary>
    private bool DoorAreaDetection(WinDoorWall ownwall, WallFace wallface, Area itemarea, out Area _doorarea)
    {
        _doorarea = new Area();
        foreach (var door in ownwall.doors)
        {
            if ((int)door.doortype < 10)//窗
            {
                Vector3 dooropenpos = door.doorpos + wallface.Normal * door.doorwidth * 0.5f;
                Area temparea = new Area(dooropenpos, door.doorwidth, door.doorwidth, 0);
                if (AABB(temparea, itemarea))
                {
                    _doorarea = temparea;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 两矩形之间碰撞检测
    /// </summary>
    /// <param name="area1"></param>
    /// <param name="area2"></param>
    /// <returns></returns>
    private bool AABB(Area area1, Area area2)
    {
        // Overlap test on the floor plane, with _width compared along x and _height along z.
        // Strict < means rectangles that only touch do not count. Example: centres 1 apart on x
        // with widths 0.8 and 1.4 give px = 1.1 > 1.
        Vector3 d = area2._center - area1._center;
        float px = (area1._width + area2._width) * 0.5f;
        float py = (area1._height + area2._height) * 0.5f;
        if (Mathf.Abs(d.x) < px && Mathf.Abs(d.z) < py)
        {
            return true;
        }
        return false;
    }

    private float AABB1(Area area1, Area area2)
    {
        Vector3 d = area2._center - area1._center;
        float px = (area1._width + area2._width) * 0.5f;
        float py = (area1._height + area2._height) * 0.5f;
        if (Mathf.Abs(d.x) < px && Mathf.Abs(d.z) < py)
        {
            // px - |d.x| and py - |d.z| are the penetration depths on each axis, and halving both
            // returns a quarter of their product, e.g. depths 0.1 and 0.4 give 0.05 * 0.2 = 0.01.
            // Every orientation is scaled alike, so the ranking in AKeyObscuredProc is unchanged.
            return ((px - Mathf.Abs(d.x)) * 0.5f) * ((py - Mathf.Abs(d.z)) * 0.5f);
        }
        return 0;
    }

    /// <summary>  避开门函数  </summary>
    private void AvoidDoor()
    {
        // DoorBeObscured also adds to minoverlap and may set DoorObscured here, so this loop
        // changes the search state as well as positions.
        foreach (var item in room.decorateplan.decorateitems)
        {
            if (item is IBoundsArea)
            {
                Vector3 pos = item.itemgameobj.transform.position;
                Area _area = DoorBeObscured(item, pos);
                if (_area != null)
                {
                    item.itemgameobj.transform.position = GetInsideops(pos, _area, ((IBoundsArea)item).area);
                }
            }
        }
    }

    private Vector3 GetInsideops(Vector3 pos, Area area1, Area area2)
    {
        // area1 is the door square and area2 the item's area. shoppos is the item's offset from
        // the door centre, and the test below means the offset is under half door size plus half
        // item size (by _size) on both x and z.
        Vector3 shoppos = pos - area1._center;
        Vector3 sizeempty = shoppos.Abs() - area2._size * 0.5f;
        Vector3 newsize = (area1._size + area2._size) * 0.5f;
        if (sizeempty.x < area1._size.x * 0.5f && sizeempty.z < area1._size.z * 0.5f)
        {
            //在内部情况下：
            float shopangle = Vector3.Angle(shoppos, Vector3.right);
            // Exactly 45 or 135 degrees pushes out on both axes to a corner; otherwise only the
            // axis the offset leans toward is pushed. Example: door at origin with _size (0.8, y,
            // 0.8) and item _size (1, y, 0.6) at (0.5, 0, 0.1) gives about 11 degrees, so x
            // becomes (0.8 + 1) / 2 = 0.9 and the item moves to (0.9, 0, 0.1), edge to edge with
            // the square.
            if (shopangle == 45 || shopangle == 135)
            {
                if (shoppos.x > 0)
                    shoppos.x = newsize.x;
                else
                    shoppos.x = -newsize.x;
                if (shoppos.z > 0)
                    shoppos.z = newsize.z;
                else
                    shoppos.z = -newsize.z;
            }
            else if (shopangle < 45 || shopangle > 135)
            {
                // A zero offset counts as not positive, so it pushes toward the negative side.
                if (shoppos.x > 0)
                    shoppos.x = newsize.x;
                else
                    shoppos.x = -newsize.x;
            }
            else
            {
                if (shoppos.z > 0)
                    shoppos.z = newsize.z;
                else
                    shoppos.z = -newsize.z;
            }
        }
        // Offsets that fail the test come back unchanged, returning pos itself.
        return shoppos + area1._center;
    }
}
