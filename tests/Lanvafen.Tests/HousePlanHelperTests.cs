/*
 * Tests the open-plan round trips through HousePlanHelper: submitting to a local backend server
 * and syncing back, exporting an .m3d file and reopening it, pasting decoration copied from
 * another plan, and undoing a 2D edit. The constructor starts the server and registers one user
 * only once per process, keeping both in static fields for every later test instance. Each
 * instance gets a fresh data folder, so no local plan copy carries over between tests.
 * Asynchronous callbacks are awaited by ticking the engine in Wait. The Engine collection makes
 * these tests run one after another with the other engine tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using LitJson;
using Lanvafen.Http;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using Xunit;

namespace Lanvafen.Tests
{
    using Room = Lanvafen.MelvoVio.Models.Room;

    // The open plan and its round trips: the server stand-in, the local copy, the .m3d file, copied decoration, 2D undo.
    [Collection("Engine")]
    public class HousePlanHelperTests
    {
        /// <summary>
        /// Static so the server and the access token outlive each test instance; only the first
        /// constructor fills them.
        /// </summary>
        static Backend.Server server;
        static string url, token;

        public HousePlanHelperTests()
        {
            NewDataFolder();
            // APIHelper binds once per process, so it is pointed at this class's server again.
            typeof(APIHelper).GetField("helper", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            if (server == null)
            {
                server = new Backend.Server();
                url = server.Start();
            }
            APIHelper.Init(url, "key", "device");
            if (token == null)
            {
                // Next's upper bound is exclusive, so this builds an 11-digit number from
                // 13910000000 to 13999999998.
                string phone = "139" + new System.Random().Next(10000000, 99999999);
                bool sent = false;
                APIHelper.ApplyAuthCode(phone, 1, (e, s) => sent = true);
                // The code has to be requested before server.AuthCode can hand it to Register.
                Wait(() => sent);
                // Abort serves as "no answer yet", so Wait polls until Register reports a status.
                HTTPStatus status = HTTPStatus.Abort;
                UserHelper.Register("planner", phone, "secret1", server.AuthCode(phone), s => status = s);
                Wait(() => status != HTTPStatus.Abort);
                Assert.Equal(HTTPStatus.OK, status);
                token = APIHelper.AccessToken;
            }
            // Every instance sets the token again after Init, including those that skip
            // registration.
            APIHelper.AccessToken = token;
        }

        static void NewDataFolder()
        {
            // A new GUID-named folder, so StorageHelper starts with no stored plans.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "plans-" + Guid.NewGuid().ToString("N"));
        }

        static void Wait(Func<bool> done)
        {
            // At most 1000 rounds of a 0.02 s engine tick plus a 5 ms sleep; the final assert
            // makes a timeout fail instead of passing silently.
            for (int i = 0; i < 1000 && !done(); i++)
            {
                Engine.Tick(0.02f);
                Thread.Sleep(5);
            }
            Assert.True(done());
        }

        // A 4 x 3 room from (x, 0) named name whose walls run round its corners, with one sofa in it.
        static void AddRoom(HousePlan plan, string id, string name, float x = 0)
        {
            string[] ids = { id + "a", id + "b", id + "c", id + "d" };
            // The corners run counter-clockwise, and wall i joins corner i to corner i + 1 mod 4,
            // so wall 3 closes d back to a. With x = 5 the corners are (5,0), (9,0), (9,3), (5,3).
            Vector2[] at = { new Vector2(x, 0), new Vector2(x + 4, 0), new Vector2(x + 4, 3), new Vector2(x, 3) };
            for (int i = 0; i < 4; i++)
            {
                plan.Vertexs.Add(new Vertex(ids[i], at[i]));
                plan.Walls.Add(new Wall { Id = id + "w" + i, StartId = ids[i], EndId = ids[(i + 1) % 4], Width = 0.24f, Height = 2.9f, Angle = i * 90, WallFaceId = id + "f" + i });
            }
            // MidVert and Size match the corners: x = 5 gives a centre of (7, 1.5) and a size of 4
            // x 3.
            plan.Rooms.Add(new Room { Id = id, Name = name, VertexIds = new List<string>(ids), MidVert = new IVector2(x + 2, 1.5f), Size = new IVector2(4, 3) });
            // The sofa's id is prefixed with the room id, which the paste test relies on to check
            // that the room's own sofa is replaced.
            plan.DecorateList.Add(new Goods { Id = id + "-sofa", GoodsId = "101", RoomId = id, AttachId = id, Path = "sofa", Layer = 10, ResType = 11,
                Position = new IVector3(0.25f, 0, -0.5f), Angle = new IVector3(0, 90, 0), Scale = new IVector3(1, 1, 1), Size = new IVector3(2, 0.8f, 0.9f) });
        }

        static HousePlan NewPlan(string name)
        {
            HousePlanHelper.Create();
            HousePlanHelper.PlanInfo.Name = name;
            AddRoom(HousePlanHelper.Plan, "r1", "主卧");
            // Starting at x = 5 leaves a 1 m gap after r1, which ends at x = 4.
            AddRoom(HousePlanHelper.Plan, "r2", "厨房", 5);
            // Door d1 sits in the middle of r1's first wall, which runs from (0,0) to (4,0).
            HousePlanHelper.Plan.Doorways.Add(new Doorway { Id = "d1", WallId = "r1w0", Position = new IVector2(2, 0), Size = new IVector2(0.9f, 2.2f), Type = 1 });
            HousePlanHelper.Plan.Lights.Add(new Lighting { Id = "l1", Type = 1, Intensity = 1.5f, Range = 4, Power = true });
            return HousePlanHelper.Plan;
        }

        static bool Submit()
        {
            // The nullable flag tells "not yet answered" apart from a failed submit.
            bool? done = null;
            HousePlanHelper.Submit(ok => done = ok);
            Wait(() => done.HasValue);
            return done.Value;
        }

        [Fact]
        public void ANewPlanSavedToTheServerSyncsBackEqual()
        {
            HousePlan plan = NewPlan("save-" + Guid.NewGuid().ToString("N"));
            HousePlanInfo info = HousePlanHelper.PlanInfo;
            // Set beforehand so the test can check that a successful submit clears it.
            plan.Changed = true;
            Assert.True(Submit());
            Assert.False(plan.Changed);
            // This JSON snapshot is the reference for the synced plan and for its stored copy.
            string saved = JsonMapper.ToJson(plan);

            List<HousePlanInfo> list = null;
            APIHelper.GetHousePlans(0, (l, s) => list = l);
            Wait(() => list != null);
            HousePlanInfo listed = list.Find(i => i.Id == info.Id);
            Assert.Equal(info.Name, listed.Name);
            // The two rooms named in NewPlan are expected to appear in the listing as this layout.
            Assert.Equal("1室1厨", listed.HouseLayout);

            // A fresh data folder has no local copy, so the plan comes from the server.
            NewDataFolder();
            // A new current plan first, so NotSame below shows that Sync built its own plan
            // object.
            HousePlanHelper.Create();
            bool synced = false;
            HousePlanHelper.Sync(listed, () => synced = true);
            Wait(() => synced);
            Assert.Same(listed, HousePlanHelper.PlanInfo);
            Assert.NotSame(plan, HousePlanHelper.Plan);
            Assert.Equal(saved, JsonMapper.ToJson(HousePlanHelper.Plan));
            // Sync also stores the plan locally under "houseplan" plus the plan id.
            Assert.Equal(saved, JsonMapper.ToJson(StorageHelper.Read<HousePlan>("houseplan" + info.Id)));
        }

        [Fact]
        public void AnExportedPlanOpensAgainUnderANewId()
        {
            HousePlan plan = NewPlan("export-" + Guid.NewGuid().ToString("N"));
            HousePlanInfo info = HousePlanHelper.PlanInfo;
            Assert.True(Submit());

            string folder = Path.Combine(Application.persistentDataPath, "export");
            Directory.CreateDirectory(folder);
            string tips = null;
            // The tip event marks the end of the export; the finally block unsubscribes the
            // handler so it can't fire during later tests.
            Action<string> onTips = t => tips = t;
            HTTPEvents.OnInfoTipsEvent += onTips;
            try
            {
                Singleton<MyDesignModel>.Instance.ExportPlan(info, folder);
                Wait(() => tips != null);
            }
            finally
            {
                HTTPEvents.OnInfoTipsEvent -= onTips;
            }

            // Driver.ReadHousePlanFile: the file's plan and info take one new id and open.
            HousePlanFile file = StorageHelper.ReadBinary<HousePlanFile>(Path.Combine(folder, info.Name + ".m3d"));
            string id = Guid.NewGuid().ToString();
            // The plan and the info get the same new id before the plan is opened.
            file.Plan.Id = id;
            file.Info.Id = id;
            HousePlanHelper.Create(file.Info, file.Plan);

            Assert.Same(file.Plan, HousePlanHelper.Plan);
            Assert.Equal(id, HousePlanHelper.PlanInfo.Id);
            Assert.Equal(info.Name, HousePlanHelper.PlanInfo.Name);
            // Giving the original plan the new id allows a full JSON comparison, which shows
            // nothing else changed through the export.
            plan.Id = id;
            Assert.Equal(JsonMapper.ToJson(plan), JsonMapper.ToJson(HousePlanHelper.Plan));
        }

        [Fact]
        public void DecorationCopiedFromASamplePlanReplacesTheRoomsOwn()
        {
            // The lists are created empty because AddRoom appends to them; room s1 ends up with
            // sofa 101 and rug 102.
            HousePlan sample = new HousePlan { Id = "sample", Version = "2.0", FloorHeight = 2.9f, Vertexs = new List<Vertex>(), Walls = new List<Wall>(), Rooms = new List<Room>(), DecorateList = new List<Goods>() };
            AddRoom(sample, "s1", "客厅");
            sample.DecorateList.Add(new Goods { Id = "s1-rug", GoodsId = "102", RoomId = "s1", AttachId = "s1", Path = "rug", Layer = 10, ResType = 11,
                Position = new IVector3(0, 0, 0), Angle = new IVector3(0, 0, 0), Scale = new IVector3(1, 1, 1), Size = new IVector3(2, 0.01f, 1.4f) });
            // Loading makes the sample the current plan, so CopyDecorate reads from room s1.
            HousePlanHelper.Load(new HousePlanInfo { Id = "sample", Name = "样板" }, sample);
            MiniModel model = new MiniModel();
            DecorateMenuModel.curSelectRoomId = "s1";
            model.CopyDecorate();

            NewPlan("copy");
            HousePlan plan = HousePlanHelper.Plan;
            string laidOut = null;
            Vector2 size = Vector2.zero;
            // Records the room and size from the layout event; r1 at 4 x 3 is expected.
            Action<string, float, Vector2> onLoad = (room, version, roomSize) => { laidOut = room; size = roomSize; };
            EventDispatcher.AddListener(MyEventType.LoadDecorate, onLoad);
            try
            {
                DecorateMenuModel.curSelectRoomId = "r1";
                model.PasteDecorate();
            }
            finally
            {
                EventDispatcher.RemoveListener(MyEventType.LoadDecorate, onLoad);
            }

            List<Goods> room1 = "r1".DecorateList();
            // The pasted goods are copies with new ids, attached to r1, and they keep the sample's
            // positions. r2 still has only its own sofa, and the sample's list and room ids stay
            // unchanged.
            Assert.Equal(new[] { "101", "102" }, room1.ConvertAll(g => g.GoodsId).ToArray());
            Assert.DoesNotContain(room1, g => g.Id == "r1-sofa" || g.Id.StartsWith("s1"));
            Assert.All(room1, g => Assert.Equal("r1", g.AttachId));
            Assert.Equal(new Vector3(0.25f, 0, -0.5f), (Vector3)room1[0].Position);
            Assert.Single("r2".DecorateList());
            Assert.Equal(2, sample.DecorateList.Count);
            Assert.Equal("s1", sample.DecorateList[0].RoomId);
            Assert.Equal("r1", laidOut);
            Assert.Equal(new Vector2(4, 3), size);
            Assert.True(plan.Changed);
        }

        // MenuBarBehaviour's undo in the layout view.
        static void Undo()
        {
            // The rollback flag is held only for the single StepRollback call, then cleared.
            HousePlanHelper.UndoRedo.rollback = true;
            HousePlanHelper.UndoRedo.StepRollback();
            HousePlanHelper.UndoRedo.rollback = false;
        }

        [Fact]
        public void UndoAfterAnEditGivesBackThePlanAsItWasAndEachPlanKeepsItsOwnHistory()
        {
            NewPlan("undo");
            HousePlan plan = HousePlanHelper.Plan;
            HousePlanInfo info = HousePlanHelper.PlanInfo;
            // CheckInit and Load2DData prepare the 2D data; doorways are looked up by plan id,
            // then by doorway id.
            Singleton<DataController>.Instance.CheckInit(info.Id);
            HousePlanHelper.Load2DData();
            string before = JsonMapper.ToJson(plan);

            // The doorway panel turns the door as one 2D edit.
            Singleton<DoorwayManager>.Instance.doorways[info.Id]["d1"].Rotate();
            // One turn sets AngleRotate to 1.
            Assert.Equal(1, plan.Doorways[0].AngleRotate);

            // With another plan open, undo must leave this plan's door as it is.
            HousePlanHelper.Create();
            Undo();
            Assert.Equal(1, plan.Doorways[0].AngleRotate);

            // After reopening the plan and re-running CheckInit, undo brings back the snapshot
            // taken before the turn.
            HousePlanHelper.Load(info, plan);
            Singleton<DataController>.Instance.CheckInit(info.Id);
            Undo();
            Assert.Equal(before, JsonMapper.ToJson(HousePlanHelper.Plan));
        }
    }
}
