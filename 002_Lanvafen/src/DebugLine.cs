/*
 * Every 0.15 s after a 2 s delay while enabled, scans the walls of the current plan for parallel
 * pairs whose centre lines are closer than their combined half-widths and whose rectangles
 * intersect. The centre-line endpoints of each such pair go into L_v, the list shared by all the
 * drawing code. After the camera renders, OnPostRender draws that list as GL line segments, and
 * OnGUI shows a red label while it is not empty.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Camera))]
public class DebugLine : MonoBehaviour
{
    public Color c;
    public Material mat; //OpenGL画线用的着色器材质

    List<Vector3> L_v;

    GUIStyle style;
    float y = 3.0f;
    void Start()
    {
        // Works on a copy of the assigned material, so the shared asset is not touched.
        mat = new Material(mat);

        // Vertices are stored in pairs, and each consecutive two form one drawn segment.
        L_v = new List<Vector3>();
        style = new GUIStyle();
        style.normal.textColor = Color.red;
    }

    void OnEnable()
    {
        // The pairwise wall scan is quadratic in the wall count, so it runs about seven times a
        // second rather than every frame.
        InvokeRepeating("InvokeUpdate", 2.0f, 0.15f);
    }

    private void OnDisable()
    {
        // Cancels by method name, so the string must match InvokeUpdate exactly.
        CancelInvoke("InvokeUpdate");
    }

    private void InvokeUpdate()
    {
        if (HousePlanHelper.PlanInfo != null && Singleton<WallManager>.Instance.walls.ContainsKey(HousePlanHelper.PlanInfo.Id))
        {
            CheckLineShow();
        }
        else
        {
            // With no plan, or no walls stored for its Id, the list is emptied, which hides both
            // the label and the lines.
            L_v.Clear();
        }
    }

    void OnGUI()
    {
        if (L_v.Count > 0)
        {
            // Fixed screen rectangle, shown once at least one overlapping pair (four vertices) is
            // stored.
            GUI.Box(new Rect(462, 80, 120, 30), "有墙重叠", style);
        }
    }

    void OnPostRender()
    {
        if (!mat)
        {
            return;
        }
        GL.PushMatrix();
        mat.SetPass(0);

        // GL.LINES takes vertices two at a time, so CheckLineShow adds four per pair to keep the
        // count even.
        GL.Begin(GL.LINES); //注意：GL.LINES为画线，其它实现面参考GL的类库
        GL.Color(c);
        for (int i = 0; i < L_v.Count; i++)
        {
            GL.Vertex(L_v[i]);
        }
        GL.End();

        GL.PopMatrix();
    }

    private void CheckLineShow()
    {
        L_v.Clear();
        List<WallController> L_wall = new List<WallController>();
        // The dictionary values are copied into a list so that pairs can be indexed with j > i,
        // testing each unordered pair once.
        foreach (var item in Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id])
        {
            L_wall.Add(item.Value);
        }
        Line2D line1 = null;
        Line2D line2 = null;

        for (int i = 0; i < L_wall.Count; i++)
        {
            line1 = new Line2D(L_wall[i].StartData, L_wall[i].EndData);
            float width = L_wall[i].WallWidth * 0.5f;
            for (int j = i + 1; j < L_wall.Count; j++)
            {
                line2 = new Line2D(L_wall[j].StartData, L_wall[j].EndData);
                float width2 = L_wall[j].WallWidth * 0.5f;
                if (line1.IsParalell(line2))
                {
                    float distance = line1.ParalellDistance(line2);
                    if (distance > 0.005 && distance < width + width2)
                    {
                        Rectangle rect1 = null;
                        Rectangle rect2 = null;
                        Vector2 vec = line1.GetDirection();
                        // Only a direction exactly equal to (0,1) or (0,-1) swaps the argument
                        // order, passing thickness first and length second.
                        if (vec == new Vector2(0, 1) || vec == new Vector2(0, -1))
                        {
                            rect1 = new Rectangle(L_wall[i].WallWidth, L_wall[i].GetWallLength(), L_wall[i].MidVert2);
                            rect2 = new Rectangle(L_wall[j].WallWidth, L_wall[j].GetWallLength(), L_wall[j].MidVert2);
                        }
                        else
                        {
                            rect1 = new Rectangle(L_wall[i].GetWallLength(), L_wall[i].WallWidth, L_wall[i].MidVert2);
                            rect2 = new Rectangle(L_wall[j].GetWallLength(), L_wall[j].WallWidth, L_wall[j].MidVert2);
                        }
                        // Parallel and close is not enough: walls that are offset along their
                        // length are dropped unless their rectangles intersect.
                        if (rect1.intersection(rect2))
                        {
                            // The 2D y becomes world z, and every vertex is lifted to height y
                            // (3.0).
                            Vector3 v1 = Helper.Vec2ToVec3(line1.A, y);
                            Vector3 v2 = Helper.Vec2ToVec3(line1.B, y);
                            Vector3 v3 = Helper.Vec2ToVec3(line2.A, y);
                            Vector3 v4 = Helper.Vec2ToVec3(line2.B, y);
                            L_v.Add(v1);
                            L_v.Add(v2);
                            L_v.Add(v3);
                            L_v.Add(v4);
                        }
                    }
                }
            }
        }
    }
}
