/*
 * Keeps the scene object "Collider" outside an 8 by 8 area at the origin. Execute must run first
 * to build both areas and draw them. Each Update then pushes the object out, rebuilds its area
 * from the collider bounds and redraws it.
 */
using WELDAREX.Extand;
using UnityEngine;

class KeepOutSide : ITest
{
    public KeepOutSide()
    {

    }
    Area area1;
    Area area2;
    GameObject go;
    public void Execute()
    {
        area1 = new Area(Vector3.zero, 8, 8, 0);

        CommonTest.DrawBox(GameObject.Find("Main"), area1._center,area1._size);
        go = GameObject.Find("Collider");

        var bounds = go.transform.GetComponent<Collider>().bounds;

        // Uses the horizontal centre and the x and z sizes of the bounds, with y fixed at 0.
        area2 = new Area(new Vector3(bounds.center.x, 0, bounds.center.z), bounds.size.x, bounds.size.z,0);
        CommonTest.DrawBox(go.transform.gameObject, area2._center, area2._size);
    }

    public void OnGUI()
    {
    }

    public void Update()
    {
        if(go) go.transform.position= GetInsideops();

        var bounds = go.transform.GetComponent<Collider>().bounds;
        area2 = new Area(new Vector3(bounds.center.x, 0, bounds.center.z), bounds.size.x, bounds.size.z,0);
        CommonTest.DrawBox(go, area2._center, area2._size);
    }
    /// <summary>
    /// 获取内部操作后的坐标
    /// </summary>
    public Vector3 GetInsideops()
    {
        var dis = go.transform.position - area1._center;

        // Per-axis gap between the two boxes. When both x and z gaps are under area1's half size,
        // the boxes overlap.
        var dis1 = dis.Abs() - area2._size * 0.5f;

        var offsetSize = (area1._size + area2._size) * 0.5f;

        if (dis1.x < area1._size.x * 0.5f && dis1.z < area1._size.z * 0.5f)
        {
            // Vector3.Angle is unsigned. Under 45 or over 135 pushes along x, between them along
            // z, and exactly 45 or 135 along both. Each push sets the offset to plus or minus the
            // summed half sizes so the edges just touch. Example: a 2 by 2 box at (4,0,1) has gaps
            // (3,0), under 4, and an angle near 14, so the result is (5,0,1).
            var angle = Vector3.Angle(dis, Vector3.right);
            if (angle == 45 || angle == 135)
            {
                if (dis.x > 0)
                {
                    dis.x = offsetSize.x;
                }
                else
                {
                    dis.x = -offsetSize.x;
                }

                if (dis.z > 0)
                {
                    dis.z = offsetSize.z;
                }
                else
                {
                    dis.z = -offsetSize.z;
                }
            }
            else if (angle < 45 || angle > 135)
            {
                if (dis.x > 0)
                {
                    dis.x = offsetSize.x;
                }
                else
                {
                    dis.x = -offsetSize.x;
                }
            }
            else
            {
                if (dis.z > 0)
                {
                    dis.z = offsetSize.z;
                }
                else
                {
                    dis.z = -offsetSize.z;
                }
            }

        }

        return dis + area1._center;
    }
}
