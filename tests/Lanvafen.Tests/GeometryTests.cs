using System;
using System.Collections.Generic;
using House.Wall;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using Xunit;

namespace Lanvafen.Tests
{
    public class GeometryTests
    {
        // Rooms A and B share the wall b-e at x = 4. A is the rectangle (0,0)-(4,3). B is an L: the
        // strip (4,0)-(8,1) and the column (4,1)-(5,3). B's largest rectangle is the strip, 4 x 1 = 4,
        // not the column, 1 x 3 = 3.
        [Fact]
        public void RoomsSharingAWallGetTheirOwnLargestRectangle()
        {
            HousePlan plan = new HousePlan
            {
                Vertexs = new List<Vertex>
                {
                    V("a", 0, 0), V("b", 4, 0), V("c", 8, 0), V("d", 8, 1), V("g", 5, 1), V("h", 5, 3), V("e", 4, 3), V("f", 0, 3)
                },
                Walls = new List<Wall>
                {
                    W("a", "b", 0), W("b", "c", 0), W("c", "d", 90), W("d", "g", 0), W("g", "h", 90), W("h", "e", 0),
                    W("e", "f", 0), W("f", "a", 90), W("b", "e", 90)
                },
                Rooms = new List<Lanvafen.MelvoVio.Models.Room>
                {
                    new Lanvafen.MelvoVio.Models.Room { Id = "A", VertexIds = new List<string> { "a", "b", "e", "f" } },
                    new Lanvafen.MelvoVio.Models.Room { Id = "B", VertexIds = new List<string> { "b", "c", "d", "g", "h", "e" } }
                }
            };

            Area a = MaxRect(plan, "A");
            Area b = MaxRect(plan, "B");

            AssertNear(new Vector3(2, 0, 1.5f), a._center);
            AssertNear(new Vector3(4, 0, 3), a._size);
            AssertNear(new Vector3(6, 0, 0.5f), b._center);
            AssertNear(new Vector3(4, 0, 1), b._size);
        }

        // The floor mesh of an L made of the squares (0,0), (1,0) and (0,1), each 1 x 1: its triangles
        // add up to 3, all lie in the L and all face up.
        [Fact]
        public void LShapedFloorIsCoveredExactly()
        {
            Vector3[] outline =
            {
                new Vector3(0, 0, 0), new Vector3(2, 0, 0), new Vector3(2, 0, 1),
                new Vector3(1, 0, 1), new Vector3(1, 0, 2), new Vector3(0, 0, 2)
            };
            Mesh mesh = new VertexToMesh(outline).CreateMesh(true);

            float area = 0;
            Vector3[] v = mesh.vertices;
            int[] t = mesh.triangles;
            for (int i = 0; i < t.Length; i += 3)
            {
                Vector3 cross = Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]);
                Assert.True(cross.y > 0);
                area += cross.magnitude / 2;
                Vector3 c = (v[t[i]] + v[t[i + 1]] + v[t[i + 2]]) / 3;
                Assert.True((c.x < 2 && c.z < 1) || (c.x < 1 && c.z < 2));
            }
            Assert.Equal(3f, area, 4);
        }

        // A 4 x 3 wall face at z = 0.1 (the wall's centre line is z = 0) with a 1 x 2 door standing
        // on the floor and a 1 x 1 window: 12 - 2 - 1 = 9 remains, nothing covers the openings,
        // and the face looks away from the centre line (+z).
        [Fact]
        public void WallFaceKeepsItsDoorAndWindowOpen()
        {
            List<Polygon> polygons = new List<Polygon>
            {
                new Polygon(new[] { P(0, 3), P(4, 3), P(4, 0), P(0, 0) }),
                new Polygon(new[] { P(1, 0), P(2, 0), P(2, 2), P(1, 2) }),
                new Polygon(new[] { P(2.5f, 1), P(3.5f, 1), P(3.5f, 2), P(2.5f, 2) })
            };
            List<Vector3> v = new List<Vector3>();
            foreach (Polygon p in polygons)
            {
                v.AddRange(p.vertex3);
            }

            List<int> t = Delaunay.Instance.CreateDelaunary(polygons, new Vector3(2, 3, 0));

            float area = 0;
            for (int i = 0; i < t.Count; i += 3)
            {
                Vector3 cross = Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]);
                Assert.True(cross.z > 0);
                area += cross.magnitude / 2;
                Vector3 c = (v[t[i]] + v[t[i + 1]] + v[t[i + 2]]) / 3;
                Assert.False(c.x > 1 && c.x < 2 && c.y < 2);
                Assert.False(c.x > 2.5f && c.x < 3.5f && c.y > 1 && c.y < 2);
            }
            Assert.Equal(9f, area, 4);
        }

        // (0,0)-(4,2) and (0,2)-(4,0) cross at (2,1). The line through (0,0)-(1,1) meets the segment
        // (3,0)-(3,5) at (3,3), beyond its own end. A wall at y = 0.25 is 0.25 from one at y = 0.
        [Fact]
        public void SegmentsCrossAndPointsLieAtTheirDistance()
        {
            Vector2 p;
            Assert.Equal(LineClassification.SEGMENTS_INTERSECT, new Line2D(new Vector2(0, 0), new Vector2(4, 2)).Intersection(new Line2D(new Vector2(0, 2), new Vector2(4, 0)), out p));
            AssertNear(new Vector2(2, 1), p);
            Assert.Equal(LineClassification.A_BISECTS_B, new Line2D(new Vector2(0, 0), new Vector2(1, 1)).Intersection(new Line2D(new Vector2(3, 0), new Vector2(3, 5)), out p));
            AssertNear(new Vector2(3, 3), p);

            Line2D wall = new Line2D(new Vector2(0, 0), new Vector2(4, 0));
            Assert.Equal(0.25f, wall.ParalellDistance(new Line2D(new Vector2(1, 0.25f), new Vector2(3, 0.25f))), 5);
            Assert.Equal(PointClassification.ON_LINE, wall.ClassifyPoint(new Vector2(2, 0.0005f)));
            Assert.Equal(PointClassification.LEFT_SIDE, wall.ClassifyPoint(new Vector2(2, 1)));

            // The sun view: the mouse straight below the screen centre is at 270 degrees.
            Assert.Equal(270f, MyMathf.GetDegree_360(new Vector2(960, 540), new Vector2(960, 0), Vector2.right), 3);
            // A wall drawn down and to the right lies at 135 degrees.
            Assert.Equal(135f, MyMathf.GetDegree(new Vector2(0, 0), new Vector2(1, -1), Vector2.right), 3);
        }

        // A 4 m wall along x, 0.2 thick, with a 0.9 x 2.1 door at x = 1.5 and a 1.2 x 1.2 window
        // on a 0.9 sill at x = 3. Each opening is a box through the whole thickness; removing the
        // door leaves a window wall.
        [Fact]
        public void WinDoorWallCutsItsOpenings()
        {
            SetCurrentPlan("geo-plan");
            GameObject boxes = Path("PlanRoot", "geo-plan", "DoorwayBoxs");
            foreach (string id in new[] { "geo-d", "geo-w" })
            {
                GameObject box = Child(Child(boxes, id), "box");
                Child(box, "Buttom");
                Child(box, "Top");
            }
            WallParameter wpm = new WallParameter
            {
                id = "geo-wall", position = new Vector3(2, 0, 0), angle = 0, length = 4, width = 0.2f, height = 2.9f,
                doorways = new List<DoorFrame>
                {
                    new DoorFrame { id = "geo-d", doorpos = new Vector3(1.5f, 0, 0), doorwidth = 0.9f, doorheight = 2.1f, doortype = 0 },
                    new DoorFrame { id = "geo-w", doorpos = new Vector3(3, 0, 0), doorwidth = 1.2f, doorheight = 1.2f, sillheight = 0.9f, doortype = 10 }
                }
            };
            WinDoorWall wall = new WinDoorWall(new Map_Side(wpm));

            wall.CreateWall();

            Assert.Equal(WinDoorType.WallDoor, wall.walltype);
            AssertBox(wall, "doorbox_geo-d", new Vector3(-0.45f, 0, -0.1f), new Vector3(0.45f, 2.1f, 0.1f), new Vector3(1.5f, 0, 0));
            AssertBox(wall, "doorbox_geo-w", new Vector3(-0.6f, 0.9f, -0.1f), new Vector3(0.6f, 2.1f, 0.1f), new Vector3(3, 0, 0));

            wall.RemoveDoorWay("geo-d");

            Assert.True(wall.FindDoorwayObj("doorbox_geo-d") == null);
            Assert.Null(wall.FindDoorway("doorbox_geo-d"));
            Assert.Equal(WinDoorType.WallWin, wall.walltype);
        }

        static void AssertBox(WinDoorWall wall, string name, Vector3 min, Vector3 max, Vector3 position)
        {
            GameObject box = wall.FindDoorwayObj(name);
            Assert.Same(box, wall.FindDoorway(name).doorwinbox);
            Vector3[] v = box.GetComponent<MeshFilter>().mesh.vertices;
            Vector3 lo = v[0], hi = v[0];
            foreach (Vector3 p in v)
            {
                lo = Vector3.Min(lo, p);
                hi = Vector3.Max(hi, p);
            }
            AssertNear(min, lo);
            AssertNear(max, hi);
            AssertNear(position, box.transform.position);
        }

        // Sides built as HousePlanExtension.RoomSize builds them: each vertex to the next, with the
        // angle and width of the wall between them.
        static Area MaxRect(HousePlan plan, string roomId)
        {
            List<string> ids = plan.Rooms.Find(r => r.Id == roomId).VertexIds;
            List<Map_Side> sides = new List<Map_Side>();
            for (int i = 0; i < ids.Count; i++)
            {
                string next = ids[(i + 1) % ids.Count];
                Wall wall = plan.GetWall(ids[i], next);
                sides.Add(new Map_Side(plan.GetVertexData(ids[i]), plan.GetVertexData(next), wall.Angle, wall.Width));
            }
            ISingleton<PolygonWithRect>.Instance.Init(sides);
            ISingleton<PolygonWithRect>.Instance.GetMaxRect();
            return ISingleton<PolygonWithRect>.Instance.A.Clone();
        }

        // Common.CurPlan reads the internal PlansManager; DoorHead needs its plan id.
        static void SetCurrentPlan(string id)
        {
            Type manager = typeof(HomePlan).Assembly.GetType("PlansManager");
            object instance = typeof(Singleton<>).MakeGenericType(manager).GetProperty("Instance").GetValue(null);
            manager.GetField("curplan").SetValue(instance, new HomePlan { planid = id });
        }

        static GameObject Path(params string[] names)
        {
            GameObject go = GameObject.Find(names[0]) ?? new GameObject(names[0]);
            for (int i = 1; i < names.Length; i++)
            {
                go = Child(go, names[i]);
            }
            return go;
        }

        static GameObject Child(GameObject parent, string name)
        {
            Transform t = parent.transform.Find(name);
            if (t != null)
            {
                return t.gameObject;
            }
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        static Vertex V(string id, float x, float y)
        {
            return new Vertex(id, new Vector2(x, y));
        }

        static Wall W(string start, string end, float angle)
        {
            return new Wall { Id = start + end, StartId = start, EndId = end, Angle = angle, Width = 0.2f };
        }

        static Vector3 P(float x, float y)
        {
            return new Vector3(x, y, 0.1f);
        }

        static void AssertNear(Vector3 expected, Vector3 actual)
        {
            Assert.True(Vector3.Distance(expected, actual) < 0.001f, "expected " + expected + " but was " + actual);
        }
    }
}
