/*
 * Finds a rectangle enclosing an object by scanning outward from each side of its box to the
 * nearest wall side that overlaps it. BoundBoxInit derives edge sides from a collider's bounds.
 * ClasssifySides splits the candidate Sides into horizontal ones (sideangle 0) and all others, so
 * Init must run before GetBound, and boxsides must be filled by the caller. GetBound scans the
 * horizontal sides to get z limits for box sides whose angle is not 90, and the other sides to get
 * x limits for 90-degree box sides. It then returns the midpoint and extent of those limits.
 */
using System.Collections.Generic;
using UnityEngine;
using WELDAREX.Extand;

public class EncircleFrame
{
    /// <summary>
    /// Filled by callers; GetBound scans outward from each of these sides.
    /// </summary>
    public List<Map_Side> boxsides = new List<Map_Side>();
    List<Map_Side> vsides = new List<Map_Side>();
    List<Map_Side> hsides = new List<Map_Side>();
    /// <summary>
    /// Init(List) assigns the caller's list itself rather than a copy, so later changes to that
    /// list need another Init before they are reclassified.
    /// </summary>
    List<Map_Side> Sides = new List<Map_Side>();
    /// <summary>
    /// Without a prior Init(List), this classifies the empty default list, and every scan then
    /// returns 0.
    /// </summary>
    public void Init()
    {
        ClasssifySides();

    }

    public void Init(List<Map_Side> _sides) {
        Sides = _sides;
        ClasssifySides();
    }

    /// <summary>
    /// p selects the shape. 0 gives the four footprint edges and 1 gives two centre lines, one
    /// along x and one along z. 2 gives the four edges but first collapses the x half-extent to
    /// zero when the x size is 0.5 or less, or otherwise the z half-extent when the z size is 0.5
    /// or less. Any other p returns an empty list.
    /// </summary>
    public List<Map_Side> BoundBoxInit(GameObject target, int p)
    {
        List<Map_Side> sides = new List<Map_Side>();

        Vector3 v3 = target.GetComponent<Collider>().bounds.size;
        Vector3 otherv3 = v3 * 0.5f;
        Vector3 center = target.GetComponent<Collider>().bounds.center;
        // Lowers the centre to the bottom face of the bounds so the sides are built at the
        // object's base.
        center.y = center.y - v3.y * 0.5f;
        Vector3 div = new Vector3(1, 1, 1);

        if (p==0)
        {
            otherv3.y = 0;
            for (int i = 0; i < 4; i++)
            {
                // Each i pairs the corner at i·90° with the corner 90° before it. For i = 0..3, 90
                // * ((i + 1) % 2) gives sideangles 90, 0, 90, 0 and sideid gives 1 to 4.
                float angle = i * 90 * Mathf.Deg2Rad;
                Vector3 vs = otherv3.Mul(div.VectorRotate(angle));
                Vector3 vt = otherv3.Mul(div.VectorRotate(angle - Mathf.PI / 2));
                Map_Side sd = new Map_Side((vs + center).V3TV2(), (vt + center).V3TV2(), 90 * ((i + 1) % 2), 1);
                sd.sideid = i + 1;
                sides.Add(sd);
            }
        }
        else if (p==1)
        {
            otherv3.y = 0;
            Vector3 vs = new Vector3(-otherv3.x, 0, 0);
            Vector3 vt = new Vector3(otherv3.x, 0, 0);
            Map_Side sd = new Map_Side((vs + center).V3TV2(), (vt + center).V3TV2(),  0, 1);
            sides.Add(sd);

            vs = new Vector3(0, 0, -otherv3.z);
            vt = new Vector3(0, 0, otherv3.z);
             sd = new Map_Side((vs + center).V3TV2(), (vt + center).V3TV2(),  90 , 1);
            sides.Add(sd);
        }else if (p==2)
        {
            if (v3.x <= 0.5f)
            {
                otherv3.x = 0;
            }
            else if(v3.z <= 0.5f)
            {
                otherv3.z = 0;
            }
            for (int i = 0; i < 4; i++)
            {
                float angle = i * 90 * Mathf.Deg2Rad;
                Vector3 vs = otherv3.Mul(div.VectorRotate(angle));
                Vector3 vt = otherv3.Mul(div.VectorRotate(angle - Mathf.PI / 2));
                Map_Side sd = new Map_Side((vs + center).V3TV2(), (vt + center).V3TV2(), 90 * ((i + 1) % 2), 1);
                sd.sideid = i + 1;
                sides.Add(sd);
            }
        }
        return sides;
    }

    /// <summary>
    /// Each box side overwrites the limits it scans, so when several sides share an orientation the
    /// last one wins; a scan that finds nothing leaves 0. vs.z is the nearest horizontal side
    /// above, vt.z the nearest below, vs.x the nearest at lower x and vt.x the nearest at higher x.
    /// For example, z limits 8 and 2 with x limits 1 and 5 give boundpos (3, 0, 5); y stays 0.
    /// </summary>
    public Bound GetBound()
    { 
        Vector3 vs;
        vs = new Vector3();
        Vector3 vt;
        vt = new Vector3();
        foreach (Map_Side side in boxsides)
        {
            if (side.sideangle != 90)
            {
                vs.z = ScanSides(hsides, side, scandir.d2u);
                vt.z = ScanSides(hsides, side, scandir.u2d);

            }
            else
            {
                vs.x = ScanSides(vsides, side, scandir.r2l);
                vt.x = ScanSides(vsides, side, scandir.l2r);
            }
        }
        return new Bound()
        {
            boundpos = (vs + vt) * 0.5f,
            boundsize = (vs-vt).Abs()
        };
    }
    /// <summary>
    /// Only a sideangle of exactly 0 counts as horizontal; every other angle, not just 90, goes to
    /// vsides.
    /// </summary>
    void ClasssifySides()
    {
        hsides.Clear();
        vsides.Clear();
        for (int i = 0; i < Sides.Count; i++)
        {
            if (Sides[i].sideangle ==0)
            {
                hsides.Add(Sides[i]);
            }
            else
            {
                vsides.Add(Sides[i]);
            }
        }
    }

    enum scandir { u2d,d2u,r2l,l2r}
    /// <summary>
    /// Sorts ends in place, so the order of hsides or vsides changes with each call. It returns the
    /// vertex1 coordinate of the first side that lies strictly beyond scanside in the scan
    /// direction and overlaps it along the other axis, or 0 if no side qualifies.
    /// </summary>
    float ScanSides(List<Map_Side> ends,Map_Side scanside,scandir dir)
    {
        SidesSort(ends,dir);
        for (int i = 0; i < ends.Count; i++)
        {
            if(SideUnconsidered(scanside,ends[i],dir))
            {
                continue;
            }
            if(IsOver(scanside, ends[i], dir))
            {
                if (dir == scandir.d2u || dir == scandir.u2d)
                {
                    return ends[i].vertex1.y;
                }else if(dir == scandir.l2r || dir == scandir.r2l)
                {
                    return ends[i].vertex1.x;
                }
            }
        }
        return 0;
    }


    /// <summary>
    /// A bubble sort on vertex1 that leaves the list descending in y for u2d, descending in x for
    /// r2l, ascending in y for d2u and ascending in x for l2r. Once SideUnconsidered skips the
    /// sides behind scanside, the scan meets the nearest candidate first.
    /// </summary>
    void SidesSort(List<Map_Side> ends, scandir sd)
    {
        for (int i = 0; i < ends.Count-1; i++)
        {
            for (int j = 0; j < ends.Count-1-i; j++)
            {
                bool change = false;
                if (sd == scandir.u2d )
                {
                    change = ends[j].vertex1.y < ends[j + 1].vertex1.y;
                }
                else if (sd == scandir.d2u)
                {
                    change = ends[j].vertex1.y > ends[j + 1].vertex1.y;
                }
                else if (sd == scandir.r2l)
                {
                    change = ends[j].vertex1.x < ends[j + 1].vertex1.x;
                }
                else if (sd == scandir.l2r)
                {
                    change = ends[j].vertex1.x > ends[j + 1].vertex1.x;
                }

                if (change)
                {
                    var vs = ends[j + 1];
                    ends[j + 1] = ends[j];
                    ends[j] = vs;
                }
            }
        }
    }

    /// <summary>
    /// Rejects sides at or behind the scan side's vertex1 in the scan direction; equal coordinates
    /// are rejected too, so a collinear side never ends a scan.
    /// </summary>
    bool SideUnconsidered(Map_Side scanside,Map_Side endside, scandir sd)
    {
        if(sd == scandir.d2u)
        {
            if(endside.vertex1.y <=scanside.vertex1.y)
            {
                return true;
            }
        }else if(sd == scandir.u2d)
        {
            if (endside.vertex1.y >= scanside.vertex1.y)
            {
                return true;
            }
        }
        else if (sd == scandir.l2r)
        {
            if (endside.vertex1.x <= scanside.vertex1.x)
            {
                return true;
            }
        }
        else if (sd == scandir.r2l)
        {
            if (endside.vertex1.x >= scanside.vertex1.x)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Tests overlap along the axis the sides run on. side1 is projected onto side2's line, C is
    /// the larger of the two cross distances between their endpoints, and the sides overlap when
    /// their lengths sum to more than C + 0.0001. With endpoints in increasing order, [0,4] and
    /// [3,6] give 4 + 3 = 7 &gt; C = 6, so they overlap; [0,2] and [3,6] give 5 &lt; 6, so they do
    /// not. It also assigns sidelength on both arguments.
    /// </summary>
    bool IsOver(Map_Side side1,Map_Side side2, scandir sd)
    {
        Vector3 vertex1 = side1.vertex1;
        Vector3 vertex2 = side1.vertex2;
        if(sd == scandir.d2u || sd == scandir.u2d)
        {
            vertex1.y = side2.vertex1.y;
            vertex2.y = side2.vertex1.y;
            side1.sidelength = Mathf.Abs(vertex1.x - vertex2.x);
            side2.sidelength = Mathf.Abs(side2.vertex1.x - side2.vertex2.x);
        }
        else
        {
            vertex1.x = side2.vertex1.x;
            vertex2.x = side2.vertex1.x;
            side1.sidelength = Mathf.Abs(vertex1.y - vertex2.y);
            side2.sidelength = Mathf.Abs(side2.vertex1.y - side2.vertex2.y);
        }
        float C;
        if (Vector3.Distance(vertex1,side2.vertex2) < Vector3.Distance(side2.vertex1, vertex2)) {
            C = Vector3.Distance(side2.vertex1, vertex2);
        }
        else {
            C = Vector3.Distance(vertex1, side2.vertex2);
        }
        if ((side2.sidelength + side1.sidelength)> 0.0001f+C)
        {
            return true;
        }
        return false;
    }
}

public class Bound
{
    public Vector3 boundpos;
    public Vector3 boundsize;
}
