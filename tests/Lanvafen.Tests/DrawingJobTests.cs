using System;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Lanvafen.Tests
{
    // The 2D drawing jobs as a user does them: typed commands into the Player (the mouse on the LayoutView camera), the
    // plan read back from the editor (Player.Plan), the server stand-in or the screen.
    public class DrawingJobTests
    {
        const string Forward = "UIRoot/UIForward/", Back = "UIRoot/UIBack/", Middle = "UIRoot/UIMiddle/",
            Tools = Back + "DrawView(Clone)/", Menu = Middle + "MenuBar/Plan/mask/menus/", Box = "UIRoot/MessageBox/",
            Tabs = Back + "MainView(Clone)/PlanBg/HousePlans/";

        sealed class Editor : JobSession
        {
            // Signed in (the sign-in stored as the app stores it), then a new design through the home page's search.
            public Editor()
            {
                SignIn().Start().Do("click " + Forward + "PurePersonalView(Clone)/Home", "click " + Forward + "RichHomeView(Clone)/Close", "click " + Forward + "SearchView(Clone)/NewDesign");
            }

            // The left button down and up at a point of the plan (metres: x to the right, z up the screen).
            public void Click(double x, double z)
            {
                Do("mouse " + Screen(x, z) + " move", "mouse " + Screen(x, z) + " down", "mouse " + Screen(x, z) + " up");
            }

            public void Drag(double x0, double z0, double x1, double z1)
            {
                Do("mouse " + Screen(x0, z0) + " move", "mouse " + Screen(x0, z0) + " down", "mouse " + Screen((x0 + x1) / 2, (z0 + z1) / 2) + " move",
                    "mouse " + Screen(x1, z1) + " move", "mouse " + Screen(x1, z1) + " up");
            }

            // With the rectangle tool, the mouse then moved off the drawing before the tool is turned off.
            public void Rectangle(double x0, double z0, double x1, double z1)
            {
                Do("click " + Tools + "Draw/Rect");
                Drag(x0, z0, x1, z1);
                Do("mouse " + Screen(9, -5) + " move", "click " + Tools + "Draw/Rect");
            }

            // A picture (20 × 10 pixels) traced: picked in the file browser, then 400 pixels marked on it said to be 9630 mm.
            public void Trace()
            {
                Do("click " + Menu + "drawfrom", "click " + Menu + "drawfrom/sub/1");
                Pick("pics", "plan.png", Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAABQAAAAKCAIAAAA7N+mxAAAAFUlEQVR42mP4z8BANmIY1TyqmRACADFExzlExWpRAAAAAElFTkSuQmCC"), "0.5");
                Do("type " + Forward + "PlottingScaleView(Clone)/Length 9630", "click " + Forward + "PlottingScaleView(Clone)/OK", "wait 1");
            }

            // The background picture's renderer is on, read in the program's own load context.
            public bool PictureShown
            {
                get
                {
                    object renderer = Type("UnityEngine.Component").GetMethod("GetComponent", System.Type.EmptyTypes).MakeGenericMethod(Type("UnityEngine.MeshRenderer"))
                        .Invoke(Type("GlobalValue").GetProperty("BgPlane").GetValue(null), null);
                    return (bool)renderer.GetType().GetProperty("enabled").GetValue(renderer);
                }
            }
        }

        // The LayoutView camera: 13 m across the 1080 pixels of the screen's height, (0, 0) in the middle.
        static string Screen(double x, double z)
        {
            return FormattableString.Invariant($"{960 + x * 1080 / 13} {540 + z * 1080 / 13}");
        }

        static string Point(JsonNode data)
        {
            return FormattableString.Invariant($"{Math.Round((double)data["X"], 2) + 0.0},{Math.Round((double)data["Y"], 2) + 0.0}");
        }

        static string Vertex(JsonNode plan, JsonNode id)
        {
            return Point(plan["Vertexs"].AsArray().First(v => (string)v["Id"] == (string)id)["Data"]);
        }

        // The walls as "x,z x,z" (start, end), sorted.
        static string[] Walls(JsonNode plan)
        {
            return plan["Walls"].AsArray().Select(w => Vertex(plan, w["StartId"]) + " " + Vertex(plan, w["EndId"])).OrderBy(w => w, StringComparer.Ordinal).ToArray();
        }

        // The corners of the plan's one room as "x,z", sorted.
        static string[] Corners(JsonNode plan)
        {
            return Assert.Single(plan["Rooms"].AsArray())["VertexIds"].AsArray().Select(id => Vertex(plan, id)).OrderBy(p => p, StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void WallsDrawnAsLines()
        {
            using (Editor editor = new Editor())
            {
                // Cross-drawing keeps a wall level or upright; a plain line goes where it is clicked, and held Ctrl keeps the
                // click off the nearby corner it would otherwise snap to.
                editor.Do("click " + Tools + "Draw/CrossLine");
                editor.Click(0, 0);
                editor.Click(3, 0.4);
                editor.Do("click " + Tools + "Draw/CrossLine", "click " + Tools + "Draw/Line", "key LeftControl down");
                editor.Click(3.35, 0.35);
                editor.Do("key LeftControl up");
                editor.Click(5, 2);
                editor.Do("click " + Tools + "Draw/Line");
                Assert.Equal(new[] { "0,0 3,0", "3.35,0.35 5,2" }, Walls(editor.Plan));
                // A wall shorter than a point marker's old reach (0.8 m) is drawn by two clicks; a click back on the first
                // corner closes the room.
                editor.Do("click " + Tools + "Draw/Line");
                editor.Click(-5.5, -3);
                editor.Click(-4.7, -3);
                editor.Click(-4.7, -2);
                editor.Click(-5.5, -2);
                editor.Click(-5.5, -3);
                editor.Do("click " + Tools + "Draw/Line");
                Assert.Equal(new[] { "-4.7,-2", "-4.7,-3", "-5.5,-2", "-5.5,-3" }, Corners(editor.Plan));
            }
        }

        [Fact]
        public void RectangleDrawnAsRoom()
        {
            using (Editor editor = new Editor())
            {
                // A click with the tool, turned off and on: the rectangle is the one dragged, not one from the clicked corner.
                editor.Do("click " + Tools + "Draw/Rect");
                editor.Click(3, 3);
                editor.Do("click " + Tools + "Draw/Rect");
                editor.Rectangle(-2, -1, 2, 1.5);
                JsonNode plan = editor.Plan;
                Assert.Equal(new[] { "-2,-1", "-2,1.5", "2,-1", "2,1.5" }, Corners(plan));
                Assert.Equal(4, plan["Walls"].AsArray().Count);
            }
        }

        [Fact]
        public void PresetShapeDraggedFromThePanel()
        {
            using (Editor editor = new Editor())
            {
                // The shape with a bay on top comes out of the panel under the mouse, follows it and is dropped with a click.
                editor.Do("drag " + Tools + "Sharp/Top " + Screen(1, 1));
                editor.Click(1, 1);
                Assert.Equal(new[] { "-1,-0.5", "-1,2.5", "0,2.5", "0,3.5", "2,2.5", "2,3.5", "3,-0.5", "3,2.5" }, Corners(editor.Plan));
                // A rectangle dropped exactly onto an equal one is merged into it: no panel or selection is left on the
                // dropped room, and the room left is named, a design added and a tab closed.
                editor.Do("drag " + Tools + "Sharp/Rect " + Screen(3, -3));
                editor.Click(3, -3);
                editor.Click(-5, -3);
                editor.Do("drag " + Tools + "Sharp/Rect " + Screen(3, -3));
                editor.Click(3, -3);
                Assert.Equal(2, editor.Plan["Rooms"].AsArray().Count);
                Assert.DoesNotContain("RoomControlView", editor.Do("show " + Middle));
                editor.Click(3, -3);
                editor.Do("type " + Middle + "RoomControlView/Type/Custom 书房");
                Assert.Contains(editor.Plan["Rooms"].AsArray(), r => (string)r["Name"] == "书房");
                editor.Do("click " + Back + "MainView(Clone)/PlanAdd", "wait 0.5", "click " + Forward + "SearchView(Clone)/NewDesign", "wait 0.5");
                Assert.Empty(editor.Plan["Rooms"].AsArray());
                editor.Do("click " + Tabs + "Plan0/Close", "wait 0.5", "click " + Box + "Action/False/Button", "wait 1");
                Assert.DoesNotContain("Plan0", editor.Do("show " + Tabs));
                Assert.DoesNotContain(editor.Server.Logs, log => log.Contains("Exception"));
            }
        }

        [Fact]
        public void DoorAndWindowPutOnWalls()
        {
            using (Editor editor = new Editor())
            {
                editor.Rectangle(-2, -1, 2, 1.5);
                editor.Do("drag " + Tools + "Widget/Door " + Screen(0.5, -1.2));
                editor.Click(0.5, -1.2);
                editor.Do("drag " + Tools + "Widget/Window " + Screen(2.1, 0.5));
                editor.Click(2.1, 0.5);
                JsonNode plan = editor.Plan;
                JsonNode[] doorways = plan["Doorways"].AsArray().OrderBy(d => (int)d["Type"]).ToArray();
                Assert.Equal(new[] { 0, 10 }, doorways.Select(d => (int)d["Type"]));
                Assert.Equal(new[] { "0.5,-1", "2,0.5" }, doorways.Select(d => Point(d["Position"])));
                JsonNode wall = plan["Walls"].AsArray().First(w => (string)w["Id"] == (string)doorways[0]["WallId"]);
                Assert.Equal("2,-1 -2,-1", Vertex(plan, wall["StartId"]) + " " + Vertex(plan, wall["EndId"]));
            }
        }

        [Fact]
        public void PointLineAndRoomDragged()
        {
            using (Editor editor = new Editor())
            {
                editor.Rectangle(-2, -1, 2, 1.5);
                editor.Drag(2, 1.5, 3, 2);
                editor.Drag(-2, 0.25, -3, 0.25);
                editor.Drag(0.5, 0.5, 1.5, 0.5);
                Assert.Equal(new[] { "-2,-1", "-2,2", "4,-1", "4,2" }, Corners(editor.Plan));
            }
        }

        [Fact]
        public void RoomPanelNamesAndDeletes()
        {
            using (Editor editor = new Editor())
            {
                string panel = Middle + "RoomControlView/Type/";
                editor.Rectangle(-2, -1, 2, 1.5);
                editor.Click(0, 0);
                editor.Do("click " + panel + "Template(Clone)#2");
                Assert.Equal("卧室", (string)editor.Plan["Rooms"][0]["Name"]);
                // Delete pressed while the name is being edited stays in the field.
                editor.Do("click " + panel + "Custom", "key Delete");
                Assert.Single(editor.Plan["Rooms"].AsArray());
                editor.Do("type " + panel + "Custom 儿童房");
                Assert.Equal("儿童房", (string)editor.Plan["Rooms"][0]["Name"]);
                editor.Do("key Delete");
                Assert.Empty(editor.Plan["Rooms"].AsArray());
                Assert.Empty(editor.Plan["Walls"].AsArray());
            }
        }

        [Fact]
        public void DoorwayPanelChangesAndDeletes()
        {
            using (Editor editor = new Editor())
            {
                string panel = Middle + "DoorwayControlView/";
                editor.Rectangle(-2, -1, 2, 1.5);
                editor.Do("drag " + Tools + "Widget/Window " + Screen(2.1, 0.5));
                editor.Click(2.1, 0.5);
                editor.Click(2, 0.5);
                editor.Do("type " + panel + "Width/Input 1.2", "type " + panel + "Height/Input 1.4", "type " + panel + "Distance/Input 1",
                    "click " + panel + "Type/1", "click " + panel + "Title/Rotate");
                JsonNode window = Assert.Single(editor.Plan["Doorways"].AsArray());
                Assert.Equal("1.2,1.4", Point(window["Size"]));
                Assert.Equal(1, (double)window["Distance"], 3);
                Assert.Equal(11, (int)window["Type"]);
                Assert.Equal(1, (int)window["AngleRotate"]);
                editor.Do("drag " + Tools + "Widget/Door " + Screen(0.5, -1.2));
                editor.Click(0.5, -1.2);
                editor.Click(0.5, -1);
                editor.Do("click " + panel + "Title/Mirror");
                Assert.True((bool)editor.Plan["Doorways"].AsArray().First(d => (int)d["Type"] == 0)["Mirror"]);
                editor.Do("click " + panel + "Title/Delete");
                Assert.Equal(11, (int)Assert.Single(editor.Plan["Doorways"].AsArray())["Type"]);
            }
        }

        [Fact]
        public void WallLengthTypedAndSidesShown()
        {
            using (Editor editor = new Editor())
            {
                // While a wall is drawn its length can be typed (Enter ends it); a click on a wall marks its two sides A and B.
                editor.Do("click " + Tools + "Draw/CrossLine");
                editor.Click(0, 0);
                editor.Do("mouse " + Screen(2, 0.1) + " move", "key Alpha3", "key Period", "key Alpha5", "key Return",
                    "mouse " + Screen(9, -5) + " move", "click " + Tools + "Draw/CrossLine");
                Assert.Equal(new[] { "0,0 3.5,0" }, Walls(editor.Plan));
                Assert.DoesNotContain("\n  A\n", editor.Do("show 2D"));
                editor.Click(1.75, 0);
                Assert.Contains("\n  A\n  B\n", editor.Do("show 2D"));
                // Its panel sets the length (both ends move) and the thickness.
                editor.Do("type " + Middle + "WallControlView/Length/Input 5", "type " + Middle + "WallControlView/Width/Input 0.3");
                Assert.Equal(new[] { "-0.75,0 4.25,0" }, Walls(editor.Plan));
                Assert.Equal(0.3, (double)editor.Plan["Walls"][0]["Width"], 3);
            }
        }

        [Fact]
        public void StoreyHeightSet()
        {
            using (Editor editor = new Editor())
            {
                editor.Rectangle(-2, -1, 2, 1.5);
                // The field takes decimal numbers only: letters are kept out.
                editor.Do("type " + Back + "SetFloorHeightView(Clone)/Height abc");
                Assert.DoesNotContain(editor.Server.Logs, log => log.Contains("FormatException"));
                editor.Do("type " + Back + "SetFloorHeightView(Clone)/Height 3.2", "wait 0.5", "click " + Box + "Action/True/Button");
                JsonNode plan = editor.Plan;
                Assert.Equal(3.2, (double)plan["FloorHeight"], 3);
                Assert.All(plan["Walls"].AsArray(), w => Assert.Equal(3.2, (double)w["Height"], 3));
            }
        }

        [Fact]
        public void UndoAndRedo()
        {
            using (Editor editor = new Editor())
            {
                editor.Rectangle(-2, -1, 2, 1.5);
                editor.Do("click " + Menu + "undo");
                Assert.Empty(editor.Plan["Walls"].AsArray());
                editor.Do("key LeftControl+Y");
                Assert.Equal(4, editor.Plan["Walls"].AsArray().Count);
                editor.Do("key LeftControl+Z");
                Assert.Empty(editor.Plan["Walls"].AsArray());
                editor.Do("click " + Menu + "redo");
                Assert.Single(editor.Plan["Rooms"].AsArray());
            }
        }

        [Fact]
        public void PlanCleared()
        {
            using (Editor editor = new Editor())
            {
                editor.Rectangle(-2, -1, 2, 1.5);
                editor.Do("click " + Tools + "Draw/Rect", "mouse " + Screen(2, 1.5) + " move", "click " + Tools + "Draw/Rect");
                editor.Do("click " + Menu + "clear", "wait 0.5", "click " + Box + "Action/True/Button");
                JsonNode plan = editor.Plan;
                Assert.Empty(plan["Rooms"].AsArray());
                Assert.Empty(plan["Walls"].AsArray());
                Assert.Empty(plan["Vertexs"].AsArray());
                // The mouse last stood on a cleared corner, whose guide no longer holds the next rectangle's corners.
                editor.Rectangle(-1, -1, 1, 1);
                Assert.Equal(new[] { "-1,-1", "-1,1", "1,-1", "1,1" }, Corners(editor.Plan));
            }
        }

        [Fact]
        public void ImageTracedAndScaled()
        {
            using (Editor editor = new Editor())
            {
                // 400 pixels are 4.81 m on the plan, so 9630 mm doubles the picture: 10 pixels high over 2 m is a scale of 0.5.
                editor.Rectangle(-2, -1, 2, 1.5);
                editor.Trace();
                editor.Do("click " + Menu + "save", "wait 0.5", "click " + Box + "Action/True/Button", "wait 1");
                JsonNode info = Assert.Single(editor.Call("GetHousePlans", "includeremoved", "0").AsArray());
                Assert.EndsWith(".png", (string)info["Picture"]);
                Assert.Equal(0.5, (double)info["Scale"], 2);
            }
        }

        [Fact]
        public void BackgroundImageShownAndHidden()
        {
            using (Editor editor = new Editor())
            {
                editor.Do("click " + Menu + "drawfrom", "click " + Menu + "drawfrom/sub/0");
                Assert.Contains("获取图片失败", editor.Do("show UIRoot/Tips"));
                editor.Trace();
                Assert.True(editor.PictureShown);
                editor.Do("click " + Menu + "drawfrom", "click " + Menu + "drawfrom/sub/0");
                Assert.False(editor.PictureShown);
                editor.Do("click " + Menu + "drawfrom", "click " + Menu + "drawfrom/sub/0");
                Assert.True(editor.PictureShown);
            }
        }

        [Fact]
        public void PlanSavedWithItsName()
        {
            using (Editor editor = new Editor())
            {
                editor.Do("click " + Menu + "save");
                Assert.Contains("保存失败，确保方案中至少有一个房间", editor.Do("show UIRoot/Tips"));
                editor.Rectangle(-2, -1, 2, 1.5);
                editor.Do("click " + Menu + "save", "wait 0.5", "type " + Box + "Input 我的家", "click " + Box + "Action/True/Button", "wait 1");
                JsonNode info = Assert.Single(editor.Call("GetHousePlans", "includeremoved", "0").AsArray());
                Assert.Equal("我的家", (string)info["Name"]);
                Assert.Equal(4, editor.Call("GetHousePlan", "id", (string)info["Id"])["Walls"].AsArray().Count);
                Assert.Contains("Name \"我的家\"", editor.Do("show " + Tabs + "Plan0"));
            }
        }

        [Fact]
        public void PlanSavedAsPersonalLayout()
        {
            using (Editor editor = new Editor())
            {
                editor.Rectangle(-2, -1, 2, 1.5);
                editor.Do("key LeftControl down", "click " + Menu + "save", "key LeftControl up", "wait 0.5");
                Assert.Contains("保存成功！", editor.Do("show UIRoot/Tips"));
                Assert.Empty(editor.Call("GetHousePlans", "includeremoved", "0").AsArray());
            }
        }

        [Fact]
        public void PlanTabsAddedSelectedAndClosed()
        {
            using (Editor editor = new Editor())
            {
                string[] add = { "click " + Back + "MainView(Clone)/PlanAdd", "wait 0.5", "click " + Forward + "SearchView(Clone)/NewDesign", "wait 0.5" };
                editor.Rectangle(-2, -1, 2, 1.5);
                editor.Do(add);
                editor.Do(add);
                Assert.Empty(editor.Plan["Walls"].AsArray());
                editor.Do(add);
                Assert.Contains("已创建3个方案", editor.Do("show UIRoot/Tips"));
                editor.Do("click " + Forward + "SearchView(Clone)/Close", "wait 0.5", "click " + Tabs + "Plan0");
                Assert.Equal(4, editor.Plan["Walls"].AsArray().Count);
                editor.Do("click " + Tabs + "Plan0/Close", "wait 0.5");
                Assert.Contains("方案尚未保存，是否保存？", editor.Do("show " + Box));
                editor.Do("click " + Box + "Action/False/Button", "wait 1");
                string tabs = editor.Do("show " + Tabs);
                Assert.DoesNotContain("Plan0", tabs);
                Assert.Contains("Plan2", tabs);
                Assert.Empty(editor.Plan["Walls"].AsArray());
                // The first remaining tab's plan is the one selected: what is drawn now stays out of Plan2.
                editor.Rectangle(-2, -1, 2, 1.5);
                editor.Do("click " + Tabs + "Plan2", "wait 0.5");
                Assert.Empty(editor.Plan["Walls"].AsArray());
                // Closing a tab that isn't selected leaves the selected plan current, and drawing goes on.
                editor.Do("click " + Tabs + "Plan1/Close", "wait 1");
                Assert.DoesNotContain("Plan1", editor.Do("show " + Tabs));
                editor.Rectangle(-2, -1, 2, 1.5);
                Assert.Equal(4, editor.Plan["Walls"].AsArray().Count);
                Assert.DoesNotContain(editor.Server.Logs, log => log.Contains("NullReferenceException"));
                // Saved under a name, the plan's own tab shows it.
                editor.Do("click " + Menu + "save", "wait 0.5", "type " + Box + "Input T3", "click " + Box + "Action/True/Button", "wait 1");
                Assert.Contains("Name \"T3\"", editor.Do("show " + Tabs + "Plan2"));
            }
        }
    }
}
