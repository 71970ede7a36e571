using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Lanvafen.Tests
{
    // The decorating jobs as a user does them: typed commands into the Player, the plan's goods and the scene read back.
    public class DecorateJobTests
    {
        const string Main = "UIRoot/UIBack/MainView(Clone)/";
        const string Sort = "UIRoot/UIBack/DecorateSortView(Clone)/";
        const string GoodsList = "UIRoot/UIBack/DecorateGoodsView(Clone)/ScrollViewPage/Page/";
        const string Menu = "UIRoot/UIMiddle/DecorateControl/", Mini = "UIRoot/UIBack/MiniView(Clone)/";
        // Screen points in the bird view the plan opens in: on the sofa, on the floor, on the right wall, on the door and on
        // the floor where the door is not in front of it.
        const string Sofa = "960 687", Floor = "778 475", Wall = "1356 763", Door = "709 451", FloorPastDoor = "1180 620";
        // The mini-map's menu, opened; a point on it: the living room.
        static readonly string[] MiniMenu = { "click " + Mini + "Display/Toggle", "click " + Mini + "Group/Arraw", "wait 1" };
        const string LivingRoom = "1738 827";
        // From the search page: a new design, a 4 m by 3 m rectangle drawn round (0, 0) in it (13 m across the screen's height), then 3D.
        const string Forward = "UIRoot/UIForward/", Rect = "UIRoot/UIBack/DrawView(Clone)/Draw/Rect";
        static readonly string[] DrawnDesign = { "click " + Forward + "SearchView(Clone)/NewDesign", "wait 1", "click " + Rect, "mouse 794 415 move", "mouse 794 415 down",
            "mouse 960 540 move", "mouse 1126 665 move", "mouse 1126 665 up", "mouse 1708 125 move", "click " + Rect, "click " + Mini + "GoDecorate", "wait 2" };

        // A signed-in user with the sample 4 m by 3 m living room (sofa, oak floor) opened from a file, in 3D: furnished
        // as the sample is, else bare; with the sample's door (d1, in the front wall) and a door in it (g3), if asked;
        // goods are catalogue entries added to the server stand-in's data, each with a blank bundle.
        sealed class Decorating : JobSession
        {
            public Decorating(bool furnished = true, bool door = false, params JsonObject[] goods)
                : base(seed => AddGoods(seed, goods))
            {
                string file = SignIn().PlanFile(null, furnished);
                if (door)
                {
                    JsonNode plan = JsonNode.Parse(File.ReadAllText(file));
                    plan["Plan"]["Doorways"] = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")))["DesignWorks"][0]["Plan"]["Doorways"].DeepClone();
                    plan["Plan"]["DecorateList"].AsArray().Add(JsonNode.Parse("{\"Id\":\"g3\",\"GoodsId\":\"117\",\"RoomId\":\"r1\",\"AttachId\":\"doorbox_d1\",\"Position\":{\"X\":0,\"Y\":0,\"Z\":0},"
                        + "\"Angle\":{\"X\":0,\"Y\":0,\"Z\":0},\"Scale\":{\"X\":1,\"Y\":1,\"Z\":1},\"Size\":{\"X\":90,\"Y\":210,\"Z\":24},\"Path\":\"default/door.lanvafen\",\"Layer\":11,\"ResType\":11,\"Param\":\"\"}"));
                    File.WriteAllText(file, plan.ToJsonString());
                }
                Start("/o", file).Do("wait 1");
            }

            public JsonArray Goods
            {
                get { return Plan["DecorateList"].AsArray(); }
            }

            public JsonNode Item(string id)
            {
                return Goods.FirstOrDefault(g => (string)g["Id"] == id);
            }

            // The door stands open: its box lets things through while it is.
            public bool DoorOpen()
            {
                object box = Type("UnityEngine.GameObject").GetMethod("Find").Invoke(null, new object[] { "Walls/wf1/doors/doorbox_d1" });
                object collider = box.GetType().GetMethods().First(m => m.Name == "GetComponent" && m.IsGenericMethod).MakeGenericMethod(Type("UnityEngine.Collider")).Invoke(box, null);
                return (bool)collider.GetType().GetProperty("isTrigger").GetValue(collider);
            }

            // The plans whose house is in view (a plan put aside has its house moved 1000 m away).
            public string[] ShownHouses()
            {
                dynamic homes = Type("UnityEngine.GameObject").GetMethod("Find").Invoke(null, new object[] { "Homes" });
                return Enumerable.Range(0, (int)homes.transform.childCount).Select(i => homes.transform.GetChild(i)).Where(h => (float)h.position.z == 0f).Select(h => (string)h.name).ToArray();
            }

            // The objects in a room of the scene.
            public string[] InRoom(string room = "r1")
            {
                string[] lines = Do("show Homes").Split('\n').Select(l => l.TrimEnd()).ToArray();
                int at = Array.IndexOf(lines, "      " + room);
                return lines.Skip(at + 1).TakeWhile(l => l.StartsWith("        ")).Select(l => l.Trim()).ToArray();
            }

            static void AddGoods(JsonNode seed, JsonObject[] goods)
            {
                foreach (JsonObject g in goods)
                {
                    seed["Goods"].AsArray().Add(g);
                    seed["Bundles"][(string)g["Bundle"]] = new JsonObject { ["Asset"] = (int)g["ResType"] <= 10 ? new JsonObject { ["type"] = "Material" }
                        : JsonNode.Parse("{\"name\":\"Asset\",\"components\":[{\"type\":\"MeshFilter\"},{\"type\":\"MeshRenderer\",\"fields\":{\"sharedMaterial\":\"Asset\"}},{\"type\":\"BoxCollider\"}]}") };
                }
            }
        }

        [Fact]
        public void AGoodsItemDraggedFromTheCatalogueIsPlacedInTheRoom()
        {
            using (Decorating d = new Decorating())
            {
                string sort = d.Do("click " + Main + "MenuBg/DecorateMenu/家具", "show " + Sort);
                Assert.Contains("Text \"沙发\"", sort);
                Assert.Contains("Text \"多人沙发\"", sort);
                Assert.Contains("Name \"布艺沙发\"", d.Do("click " + Sort + "Categorys/Thirds/10101", "wait 1", "show " + GoodsList));
                d.Do("drag " + GoodsList + "GoodsItem(Clone) " + Floor, "wait 1");
                JsonNode placed = Assert.Single(d.Goods, g => (string)g["Id"] != "g1" && (string)g["GoodsId"] == "1");
                Assert.Equal(new[] { "g1", (string)placed["Id"] }, d.InRoom());
            }
        }

        [Fact]
        public void ASelectedSofaIsMirroredTurnedScaledAndMoved()
        {
            using (Decorating d = new Decorating())
            {
                d.Do("mouse " + Sofa + " down", "mouse " + Sofa + " up", "click " + Menu + "Mirroring", "click " + Menu + "Rotate");
                // More opens its panel on the first click.
                Assert.Contains("GoodsControlView", d.Do("click " + Menu + "More", "wait 1", "show UIRoot/UIMiddle"));
                // The menu's edits reach the design saved next, with no click in the scene between.
                d.Do("type UIRoot/UIMiddle/GoodsControlView/Properties/Length/Input 315");
                d.Do(MiniMenu);
                d.Do("click " + Mini + "Group/Menu/Save", "click UIRoot/MessageBox/Action/True/Button", "wait 1");
                JsonNode saved = d.Call("GetHousePlan", "id", (string)d.Call("GetHousePlans", "type", "1", "curpage", "1", "pagesize", "10", "sort", "0", "styleid", "-1", "keyword", "")[0]["Id"]);
                JsonNode sofa = saved["DecorateList"].AsArray().First(g => (string)g["Id"] == "g1");
                Assert.Equal(270, (float)sofa["Angle"]["X"]);
                Assert.Equal(new[] { -1.5f, 1.5f, 1.5f }, new[] { (float)sofa["Scale"]["X"], (float)sofa["Scale"]["Y"], (float)sofa["Scale"]["Z"] });
                // Dragged 120 pixels to the left, then clicked again, which lets it go.
                d.Do("mouse " + Sofa + " down", "mouse 900 687 move", "mouse 840 687 move", "mouse 840 687 up", "mouse 840 687 down", "mouse 840 687 up");
                Assert.True((float)d.Item("g1")["Position"]["X"] < -0.3f);
            }
        }

        [Fact]
        public void ASelectedDoorIsTurnedToFaceTheOtherWayAndOpened()
        {
            using (Decorating d = new Decorating(true, true))
            {
                string menu = d.Do("mouse " + Door + " down", "mouse " + Door + " up", "wait 0.5", "show " + Menu.TrimEnd('/'));
                Assert.Contains("Face", menu);
                Assert.Contains("Switch", menu);
                d.Do("click " + Menu + "Face", "wait 0.5");
                Assert.Equal(1, (int)Assert.Single(d.Plan["Doorways"].AsArray())["AngleRotate"]);
                d.Do("click " + Menu + "Switch", "wait 0.5");
                Assert.True(d.DoorOpen());
                // Space switches it back.
                d.Do("key Space", "wait 0.5");
                Assert.False(d.DoorOpen());
            }
        }

        [Fact]
        public void TheDeleteKeyRemovesTheSelectedSofa()
        {
            using (Decorating d = new Decorating())
            {
                d.Do("mouse " + Sofa + " down", "mouse " + Sofa + " up", "key Delete", "wait 0.5");
                Assert.Null(d.Item("g1"));
                // A new action drops what was taken back: redo has nothing left to bring back.
                d.Do("key LeftControl+Y", "wait 0.5");
                Assert.Null(d.Item("g1"));
                Assert.Empty(d.InRoom());
            }
        }

        [Fact]
        public void CopiesArePlacedWhereClickedAndShiftKeepsThemInLine()
        {
            using (Decorating d = new Decorating())
            {
                d.Do("mouse " + Sofa + " down", "mouse " + Sofa + " up", "click " + Menu + "Copy", "mouse " + Floor + " down", "mouse " + Floor + " up",
                    "key LeftShift down", "mouse 1100 500 down", "mouse 1100 500 up", "key LeftShift up", "mouse 1100 500 down right", "mouse 1100 500 up right");
                JsonNode[] copies = d.Goods.Where(g => (string)g["GoodsId"] == "1" && (string)g["Id"] != "g1").ToArray();
                Assert.Equal(2, copies.Length);
                Assert.True((float)copies[0]["Position"]["X"] < -0.3f);
                // With Shift held the second copy keeps in line with the sofa.
                Assert.Equal(0f, (float)copies[1]["Position"]["X"], 3);
                Assert.Equal(3, d.InRoom().Length);
            }
        }

        [Fact]
        public void ReplaceListsGoodsOfTheSameKindAndPutsTheChosenOneInPlace()
        {
            using (Decorating d = new Decorating())
            {
                string id = d.Call("AddGoods", "name", "皮质沙发", "categorys", "101", "length", "200", "width", "95", "height", "80", "model", "goods/sofa.lanvafen")["Id"].ToString();
                string list = d.Do("mouse " + Sofa + " down", "mouse " + Sofa + " up", "click " + Menu + "Replace", "wait 1", "show " + GoodsList);
                Assert.Contains("Name \"布艺沙发\"", list);
                Assert.Contains("Name \"皮质沙发\"", list);
                d.Do("click " + GoodsList + "GoodsItem(Clone)#2", "wait 1");
                Assert.Null(d.Item("g1"));
                JsonNode sofa = Assert.Single(d.Goods, g => (string)g["GoodsId"] == id);
                Assert.Equal(0.6f, (float)sofa["Position"]["Z"], 3);
                Assert.Equal(new[] { (string)sofa["Id"] }, d.InRoom());
            }
        }

        [Fact]
        public void FinishesGoOnTheWallsFloorCeilingAndDoorAndCtrlPaintsEveryWall()
        {
            using (Decorating d = new Decorating(true, true, Tile(11, "仿古砖", "DM", 2), Tile(12, "拼花", "PH", 2), Tile(13, "踢脚线", "TJ", 11), Tile(14, "石膏吊顶", "DD", 1)))
            {
                d.Do("click " + Main + "MenuBg/DecorateMenu/硬装", "click " + Sort + "Categorys/Thirds/20101", "wait 1",
                    "key LeftControl down", "drag " + GoodsList + "GoodsItem(Clone) " + Wall, "key LeftControl up", "wait 1", "drag " + GoodsList + "GoodsItem(Clone) " + Door, "wait 1");
                JsonNode[] paint = d.Goods.Where(g => (string)g["GoodsId"] == "3").ToArray();
                Assert.Equal(new[] { "wf1", "wf2", "wf3", "wf4" }, paint.Where(g => (int)g["Layer"] == 12).Select(g => (string)g["AttachId"]).OrderBy(w => w));
                // Paint on the door goes on its head.
                Assert.Equal("doorbox_d1", (string)Assert.Single(paint, g => (int)g["Layer"] == 102)["AttachId"]);
                d.Do("click UIRoot/UIBack/DecorateGoodsView(Clone)/Back", "wait 1", "click " + Sort + "Categorys/Seconds/202", "click " + Sort + "Categorys/Thirds/20202", "wait 1",
                    "drag " + GoodsList + "GoodsItem(Clone)#1 " + Door, "drag " + GoodsList + "GoodsItem(Clone)#1 " + FloorPastDoor, "drag " + GoodsList + "GoodsItem(Clone)#2 " + FloorPastDoor,
                    "drag " + GoodsList + "GoodsItem(Clone)#3 " + Wall, "click UIRoot/UIMiddle/CameraControl/view/RoamingView", "wait 2", "drag " + GoodsList + "GoodsItem(Clone)#4 642 1018", "wait 1");
                // A tile on the door goes on its sill, another takes the oak floor's place; the pattern lies on the floor,
                // the skirting along the wall, the ceiling above.
                Assert.Equal("doorbox_d1", (string)d.Goods.Single(g => (int)g["Layer"] == 100 && (string)g["GoodsId"] == "11")["AttachId"]);
                Assert.Null(d.Item("g2"));
                JsonNode[] placed = new[] { "11", "12", "13", "14" }.Select(id => d.Goods.Single(g => (string)g["GoodsId"] == id && (int)g["Layer"] != 100)).ToArray();
                Assert.Equal(new[] { "floor_r1", "floor_r1", "wf2", "ceiling_r1" }, placed.Select(g => (string)g["AttachId"]));
                Assert.Equal(new[] { 10, 23, 16, 14 }, placed.Select(g => (int)g["Layer"]));
                Assert.Equal(2, d.InRoom().Length);
            }
        }

        [Fact]
        public void AWallOfARoomJustDrawnIsPickedAndPainted()
        {
            using (JobSession d = new JobSession())
            {
                d.SignIn().Start().Do("click " + Forward + "PurePersonalView(Clone)/Home", "click " + Forward + "RichHomeView(Clone)/Close");
                d.Do(DrawnDesign);
                string right = (string)d.Plan["Walls"].AsArray().Single(w => (float)w["StartVertex"]["Data"]["X"] == 2 && (float)w["EndVertex"]["Data"]["X"] == 2)["WallFaceId"];
                // The right wall, seen from the bird view, is picked.
                d.Do("mouse 1374 745 move", "mouse 1374 745 down", "mouse 1374 745 up", "wait 0.5");
                dynamic picked = d.Type("GameobjectManager").GetField("curpickedobj").GetValue(null);
                Assert.Equal(right, (string)picked.transform.parent.name);
                d.Do("click " + Main + "MenuBg/DecorateMenu/硬装", "click " + Sort + "Categorys/Thirds/20101", "wait 1", "drag " + GoodsList + "GoodsItem(Clone) 1374 745", "wait 1");
                Assert.Equal(right, (string)Assert.Single(d.Plan["DecorateList"].AsArray(), g => (string)g["GoodsId"] == "3")["AttachId"]);
                // A click on the room in the mini-map, as every pick before it, picks no side of a 2D wall, which no 3D wall goes by.
                d.Do(MiniMenu);
                d.Do("mouse 1737 826 move", "mouse 1737 826 down", "mouse 1737 826 up", "wait 1");
                Assert.DoesNotContain(d.Server.Logs, log => log.Contains("NullReferenceException"));
            }
        }

        [Fact]
        public void TheCloseUpViewEditsAPickedMaterialsMetallicAndSmoothness()
        {
            using (Decorating d = new Decorating())
            {
                const string Panel = "UIRoot/UIMiddle/MaterialControlView/";
                // In the close-up the sofa fills the middle of the screen; a click on it picks its material.
                d.Do("mouse " + Sofa + " down", "mouse " + Sofa + " up", "click " + Menu + "Panoramic", "wait 2", "mouse 960 640 down", "mouse 960 640 up",
                    "type " + Panel + "Metallic/Input 0.8", "type " + Panel + "Smoothness/Input 0.3");
                JsonNode material = Assert.Single(d.Item("g1")["Materials"].AsArray());
                Assert.Equal(new[] { 0.8f, 0.3f }, new[] { (float)material["Metallic"], (float)material["Smoothness"] });
                string screen = d.Do("click UIRoot/Return", "wait 2", "show UIRoot");
                Assert.DoesNotContain("MaterialControlView", screen);
                Assert.DoesNotContain("Return", screen);
                Assert.Contains("MenuBar", screen);
            }
        }

        [Fact]
        public void OneKeyDecorateCopiesASampleDesignsDecorationIntoTheRoom()
        {
            using (Decorating d = new Decorating(false))
            {
                string samples = d.Do("click " + Main + "MenuBg/DecorateMenu/OneKey", "wait 1", "show " + Sort + "Samples");
                Assert.Contains("Name \"简约客厅\"", samples);
                d.Do("click " + Sort + "Samples/ScrollViewPage/Page/Sample(Clone)/Apply", "wait 1");
                Assert.Equal(new[] { "1", "4" }, d.Goods.Select(g => (string)g["GoodsId"]).OrderBy(g => g));
                Assert.Single(d.InRoom());
            }
        }

        [Fact]
        public void ARoomsDecorationIsCopiedAndPastedIntoAnotherRoom()
        {
            // Two new designs, each a 4 m by 3 m room drawn round (0, 0) with its default paint, skirting and lamp.
            using (JobSession d = new JobSession())
            {
                d.SignIn().Start().Do("click " + Forward + "PurePersonalView(Clone)/Home", "click " + Forward + "RichHomeView(Clone)/Close");
                d.Do(DrawnDesign);
                d.Do("click " + Main + "PlanAdd", "wait 0.5");
                d.Do(DrawnDesign);
                // The first design's room picked on the mini-map, turned and copied, pasted into the second's room picked in its
                // tab and turned again.
                string[] pick = { "mouse " + LivingRoom + " down", "mouse " + LivingRoom + " up" };
                d.Do(MiniMenu);
                d.Do("click " + Main + "PlanBg/HousePlans/Plan0", "wait 1");
                d.Do(pick);
                d.Do("click " + Mini + "Group/Menu/Rotate", "wait 1", "click " + Mini + "Group/Menu/Copy", "click " + Main + "PlanBg/HousePlans/Plan1", "wait 1");
                d.Do(pick);
                d.Do("click " + Mini + "Group/Menu/Praste", "wait 1", "click " + Mini + "Group/Menu/Rotate", "wait 1");
                JsonNode plan = d.Plan, room = plan["Rooms"][0];
                JsonNode[] pasted = plan["DecorateList"].AsArray().ToArray();
                string lamp = (string)pasted.Single(g => (string)g["GoodsId"] == "113")["Id"];
                Assert.DoesNotContain(d.Server.Logs, log => log.Contains("NullReferenceException"));
                Assert.Equal(room["WallSurfaces"].AsArray().Select(w => (string)w["Id"]).OrderBy(w => w), pasted.Where(g => (int)g["Layer"] == 12).Select(g => (string)g["AttachId"]).OrderBy(w => w));
                Assert.All(pasted.Where(g => (int)g["Layer"] > 14), g => Assert.Equal((string)room["WallSurfaces"][0]["Id"], (string)g["AttachId"]));
                Assert.Equal("floor_" + room["Id"], (string)pasted.Single(g => (int)g["Layer"] == 10)["AttachId"]);
                Assert.Contains(plan["Lights"].AsArray(), l => (string)l["Id"] == lamp);
                Assert.Equal(180, (float)pasted.Single(g => (string)g["Id"] == lamp)["Angle"]["X"]);
                // Clearing the room takes the lamp, its light and the skirting out, and the paint off.
                d.Do("click " + Mini + "Group/Menu/Clear", "click UIRoot/MessageBox/Action/True/Button", "wait 1");
                Assert.All(d.Plan["DecorateList"].AsArray(), g => Assert.Equal("local", (string)g["Path"]));
                Assert.DoesNotContain(d.Plan["Lights"].AsArray(), l => (string)l["Id"] == lamp);
            }
        }

        [Fact]
        public void RotatingTheSelectedRoomTurnsItsDecoration()
        {
            using (Decorating d = new Decorating(true, false, Tile(15, "挂画", "QM", 11)))
            {
                // A picture hung on the right wall.
                d.Do("click " + Main + "MenuBg/DecorateMenu/硬装", "click " + Sort + "Categorys/Seconds/202", "click " + Sort + "Categorys/Thirds/20202", "wait 1", "drag " + GoodsList + "GoodsItem(Clone) " + Wall, "wait 1");
                d.Do(MiniMenu);
                d.Do("mouse " + LivingRoom + " down", "mouse " + LivingRoom + " up", "click " + Mini + "Group/Menu/Rotate", "wait 1");
                JsonNode sofa = d.Item("g1");
                // From against the back wall, facing the room, to against the right wall.
                Assert.Equal(270, (float)sofa["Angle"]["X"]);
                Assert.True((float)sofa["Position"]["X"] > 0.3f);
                Assert.Equal(0f, (float)sofa["Position"]["Z"], 3);
                // The picture goes on to the front wall, where the plan opened again hangs it.
                string picture = (string)d.Goods.Single(g => (string)g["GoodsId"] == "15")["Id"], file = Path.Combine(d.Data, "room.m3d");
                Func<string> at = () => ((dynamic)d.Type("UnityEngine.GameObject").GetMethod("Find").Invoke(null, new object[] { picture })).transform.position.ToString();
                Assert.Equal("wf1", (string)d.Item(picture)["AttachId"]);
                string hung = at();
                JsonNode m3d = JsonNode.Parse(File.ReadAllText(file));
                m3d["Plan"] = d.Plan;
                File.WriteAllText(file, m3d.ToJsonString());
                d.Start("/o", file).Do("wait 1");
                Assert.Equal(hung, at());
            }
        }

        [Fact]
        public void ClearingTakesTheDecorationOut()
        {
            using (Decorating d = new Decorating())
            {
                d.Do(MiniMenu);
                Assert.Contains("是否清除整个户型的装修内容？", d.Do("click " + Mini + "Group/Menu/Clear", "show UIRoot/MessageBox"));
                d.Do("click UIRoot/MessageBox/Action/True/Button", "wait 1");
                // The sofa is gone and the floor is bare again.
                Assert.Equal("local", (string)Assert.Single(d.Goods)["Path"]);
                Assert.Empty(d.InRoom());
            }
        }

        [Fact]
        public void UndoAndRedoByKeysAndMenu()
        {
            using (Decorating d = new Decorating())
            {
                const string Plan = "UIRoot/UIMiddle/MenuBar/Plan/mask/menus/";
                // A move of the sofa taken back is taken back in the plan too.
                d.Do("mouse " + Sofa + " down", "mouse " + Sofa + " up", "mouse " + Sofa + " down", "mouse 960 720 move", "mouse 960 760 move", "mouse 960 760 up");
                Assert.True((float)d.Item("g1")["Position"]["Y"] > 0.1f);
                d.Do("key LeftControl+Z", "wait 0.5");
                Assert.Equal(0f, (float)d.Item("g1")["Position"]["Y"], 3);
                d.Do("mouse " + Sofa + " down", "mouse " + Sofa + " up", "key Delete", "wait 0.5");
                Assert.Null(d.Item("g1"));
                // A new action drops what was taken back: redo has nothing left to bring back.
                d.Do("key LeftControl+Y", "wait 0.5");
                Assert.Null(d.Item("g1"));
                d.Do("key LeftControl+Z", "wait 0.5");
                Assert.NotNull(d.Item("g1"));
                Assert.Equal(new[] { "g1" }, d.InRoom());
                d.Do("click " + Plan + "redo", "wait 0.5");
                Assert.Null(d.Item("g1"));
                d.Do("click " + Plan + "undo", "wait 0.5");
                Assert.NotNull(d.Item("g1"));
                d.Do("key LeftControl+Y", "wait 0.5");
                Assert.Null(d.Item("g1"));
                Assert.Empty(d.InRoom());
            }
        }

        [Fact]
        public void SaveAsStoresACopyUnderTheNewName()
        {
            using (Decorating d = new Decorating())
            {
                d.Do(MiniMenu);
                // With the name emptied nothing is saved.
                d.Do("click " + Mini + "Group/Menu/Save", "type UIRoot/MessageBox/Input", "click UIRoot/MessageBox/Action/True/Button", "wait 1");
                Assert.Empty(d.Call("GetHousePlans", "type", "1", "curpage", "1", "pagesize", "10", "sort", "0", "styleid", "-1", "keyword", "").AsArray());
                Assert.Contains("Input [简约客厅副本]", d.Do("click " + Mini + "Group/Menu/Save", "show UIRoot/MessageBox"));
                Assert.Contains("Name \"简约客厅副本\"", d.Do("click UIRoot/MessageBox/Action/True/Button", "wait 1", "show " + Main + "PlanBg"));
                JsonNode saved = Assert.Single(d.Call("GetHousePlans", "type", "1", "curpage", "1", "pagesize", "10", "sort", "0", "styleid", "-1", "keyword", "").AsArray());
                Assert.Equal("简约客厅副本", (string)saved["Name"]);
                JsonNode plan = d.Call("GetHousePlan", "id", (string)saved["Id"]);
                Assert.Contains(plan["DecorateList"].AsArray(), g => (string)g["Id"] == "g1");
                // A new plan's tab, then the copy's again: only the copy is in view.
                d.Do("click " + Main + "PlanAdd", "wait 0.5", "click " + Forward + "SearchView(Clone)/NewDesign", "wait 1", "click " + Main + "PlanBg/HousePlans/Plan0", "wait 1");
                Assert.Equal(new[] { (string)saved["Id"] }, d.ShownHouses());
            }
        }

        // A catalogue entry of the tile list (third level 20202).
        static JsonObject Tile(int id, string name, string layer, int resType)
        {
            return new JsonObject { ["Id"] = id, ["Name"] = name, ["Thumb"] = "thumb/blank.png", ["Layer"] = layer, ["ResType"] = resType, ["Bundle"] = "test/" + id + ".lanvafen",
                ["Size"] = new JsonObject { ["X"] = 60, ["Y"] = 60, ["Z"] = 10 }, ["StyleId"] = "1", ["ModelConfig"] = "", ["Categorys"] = "202", ["ThirdLevel"] = 20202 };
        }
    }
}
