using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using LitJson;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using Xunit;

namespace Lanvafen.Tests
{
    // Pictures and the bill of a design, from the Player: a signed-in account whose two-room plan (two 3 × 4 rooms) is
    // saved on the server stand-in.
    [Collection("Engine")]
    public class PictureJobTests : IDisposable
    {
        /// <summary>
        /// Scene paths used by the commands. A name followed by "#" and a number picks one of
        /// several objects with the same name, counting from 1. Row + "1" is the first line item in
        /// the room detail grid, and "List(Clone)#3" further down is the third room column.
        /// </summary>
        const string Forward = "UIRoot/UIForward/", Mini = "UIRoot/UIBack/MiniView(Clone)/", Capture = Forward + "CaptureEditorView(Clone)/",
            Photo = Forward + "PhotoEditorView(Clone)/Panel/", List = Forward + "DecorationListView(Clone)/ScrollView/Content/TopBar/",
            Detail = Forward + "RoomDecoDetailView(Clone)/", Row = Detail + "ScrollView/Grid/DecoDetailItem(Clone)#";

        readonly JobSession job = new JobSession();
        /// <summary>
        /// card is the scene path of the plan's card in the design list. The card object is named
        /// after the plan id.
        /// </summary>
        readonly string planId, card;

        public PictureJobTests()
        {
            // Must run before SavePlan, because Store keeps the token that job.Call sends; without
            // it the plan's upload would be made with no account.
            job.SignIn();
            // A null id makes SavePlan use the new plan's own id. true adds the middle wall, which
            // gives two rooms.
            planId = SavePlan(null, true);
            card = Forward + "NewMyDesignView(Clone)/DesignList/Grid/" + planId + "/";
        }

        public void Dispose()
        {
            job.Dispose();
        }

        // A 6 × 4 plan, cut in two 3 × 4 rooms when divided, saved through the API under id (a new one for null).
        string SavePlan(string id, bool divided)
        {
            // Clears the engine state so the plan is built from nothing rather than on top of
            // anything left by an earlier step.
            Engine.Reset();
            HousePlanHelper.Create();
            // CheckInit is given the id of the PlanInfo that Create has just made, so the data
            // controller works on that plan.
            Singleton<DataController>.Instance.CheckInit(HousePlanHelper.PlanInfo.Id);
            new GameObject("2D");
            // Each wall is x1, y1, x2, y2 in metres. The first four trace a 6 × 4 rectangle, and
            // the fifth, at x = 3, splits it into two 3 × 4 rooms. The 24 m² of the whole matches
            // the "innerarea" sent below.
            float[][] walls = { new float[] { 0, 0, 6, 0 }, new float[] { 6, 0, 6, 4 }, new float[] { 6, 4, 0, 4 }, new float[] { 0, 4, 0, 0 }, new float[] { 3, 0, 3, 4 } };
            // Take(4) drops the middle wall, which leaves one 6 × 4 room;
            // ARegeneratedBillFollowsTheLatestPlan uses this case.
            foreach (float[] w in walls.Take(divided ? 5 : 4))
                Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(new Vector2(w[0], w[1]), new Vector2(w[2], w[3])));
            Singleton<DataGenerator>.Instance.Generate();
            // One engine tick of 0.02 s runs after Generate and before the plan is serialized.
            Engine.Tick(0.02f);
            // A given id replaces the generated one, so saving under planId again overwrites the
            // stored plan instead of adding a new one.
            id = id ?? HousePlanHelper.PlanInfo.Id;
            HousePlanHelper.Plan.Id = id;
            string json = JsonMapper.ToJson(HousePlanHelper.Plan);
            // Reset runs again once the JSON is taken, so the engine state built here does not
            // stay behind.
            Engine.Reset();
            // The plan JSON goes as a byte[], which Call sends as a file part named "houseplan"
            // rather than as a text field.
            job.Call("SubmitHousePlan", "id", id, "houseplan", Encoding.UTF8.GetBytes(json));
            // The name "Flat" comes back as the start of the downloaded bill's file name, and the
            // 24 comes back in the bill's "24㎡" text.
            job.Call("ModifyHousePlan", "id", id, "name", "Flat", "innerarea", "24");
            return id;
        }

        Texture2D Picture(string path)
        {
            // The 1 × 1 size is only a starting point; LoadImage takes on the size of the decoded
            // image, which the tests then compare.
            Texture2D texture = new Texture2D(1, 1);
            // The picture is read over HTTP from the server's Files/ address. The Assert fails if
            // the bytes do not decode as an image.
            Assert.True(texture.LoadImage(job.Http.GetByteArrayAsync(job.Api + "Files/" + path).Result));
            return texture;
        }

        // Starts the program on the first call; the output of the commands (the "show"s and complaints).
        string Run(params string[] commands)
        {
            // job.Player stays null until the first Run, so API calls made before it, such as the
            // uploads in the cover test, are already on the server when the program starts.
            if (job.Player == null) job.Start();
            return job.Do(commands);
        }

        // The file browser's clicks down to the test's folder (then to a file in it), then OK.
        string[] Browse(string file = null)
        {
            // Root of the file browser's item list; every name clicked below is a child of this
            // path.
            string items = Forward + "FileBrowserView(Clone)/Panel/ScrollRect/Content/";
            // The clicks are "_" (the drives), then each segment of the data folder's path, then
            // the file if one is given. For a data folder /tmp/job-x, that is "_", "tmp", "job-x".
            // Unlike JobSession.Pick, this always starts from the drives and writes no file.
            return new[] { "_" }.Concat(job.Data.Split('/', StringSplitOptions.RemoveEmptyEntries)).Concat(file == null ? new string[0] : new[] { file })
                .Select(name => "click " + items + name).Concat(new[] { "click " + Forward + "FileBrowserView(Clone)/Panel/OK" }).ToArray();
        }

        // The plan opened from its card and turned to decorating.
        string[] Decorate()
        {
            // The Design tab of the personal view, the card's Open button, then GoDecorate in the
            // mini view. The final wait gives the switch one second.
            return new[] { "click " + Forward + "PurePersonalView(Clone)/Design", "click " + card + "Open", "click " + Mini + "GoDecorate", "wait 1" };
        }

        string[] Bill()
        {
            // The card's More menu, then its Form entry, opens DecorationListView for the plan.
            return new[] { "click " + Forward + "PurePersonalView(Clone)/Design", "click " + card + "More", "click " + card + "MoreIcon/Form" };
        }

        [Fact]
        public void ATakenPictureIsDownloadedDescribedAndSavedOrGivenUp()
        {
            // A press beside the mini view's tools folds them.
            Run(Decorate());
            // The toggle unfolds the tool group and Capture opens the capture editor. A
            // description is typed, then Download opens the file browser that Browse answers.
            Run("click " + Mini + "Tool/Toggle", "click " + Mini + "ToolGroup/Capture", "type " + Capture + "Descript Whole flat", "click " + Capture + "Download");
            Run(Browse());
            // Save stores the picture. The editor is then opened a second time so the next line
            // can check that the description field starts empty.
            Run("click " + Capture + "Save", "wait 1", "click " + Mini + "Tool/Toggle", "click " + Mini + "ToolGroup/Capture");
            Assert.Contains("Descript []", Run("show " + Capture));
            // Giveup closes the second editor without saving, which is why the gallery holds
            // exactly one picture below.
            Run("click " + Capture + "Giveup", "wait 1");

            Assert.DoesNotContain("CaptureEditorView", Run("show " + Forward));
            JsonNode picture = Assert.Single(job.Call("GetHousePlanGallery", "id", planId).AsArray());
            // The gallery name is the same text that starts the downloaded file's name, checked
            // further down.
            Assert.Equal("俯视图", (string)picture["Name"]);
            Assert.Equal("Whole flat", (string)picture["Description"]);
            Texture2D saved = Picture((string)picture["Picture"]);
            Assert.Equal(new[] { 1920, 1080 }, new[] { saved.width, saved.height });
            byte[] jpg = File.ReadAllBytes(Assert.Single(Directory.GetFiles(job.Data, "俯视图*.jpg")));
            // FF D8 is the JPEG start-of-image marker, so the downloaded file is a JPEG and not a
            // PNG.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpg.Take(2));
        }

        [Fact]
        public void APanoramaFromTheRoamingViewIsUploadedAndLinked()
        {
            Run(Decorate());
            // The panorama tool is used from the roaming view; the two-second wait follows the
            // camera switch.
            Run("click UIRoot/UIMiddle/CameraControl/view/RoamingView", "wait 2", "click " + Mini + "Tool/Toggle", "click " + Mini + "ToolGroup/Panorama");
            Assert.Contains("QrCode", Run("show UIRoot/UIMiddle/PanoramaTipsView(Clone)"));
            TextWriter console = Console.Out;
            StringWriter opened = new StringWriter();
            // The link is printed to the process console, not to the session's output, so
            // Console.Out is redirected for the click and restored in finally even if the click
            // throws.
            Console.SetOut(opened);
            try { Run("click UIRoot/UIMiddle/PanoramaTipsView(Clone)/Tips"); }
            finally { Console.SetOut(console); }

            // Single requires exactly one "OpenURL " line, and Substring(8) removes those eight
            // characters, leaving the address.
            string link = opened.ToString().Split('\n').Single(l => l.StartsWith("OpenURL ")).Substring(8).Trim();
            Assert.StartsWith(job.Api + "Panorama/", link);
            string page = job.Http.GetStringAsync(link).Result;
            // Splitting on "<img " gives one part more than the number of tags, so 7 parts means 6
            // images on the panorama page.
            Assert.Equal(6, page.Split("<img ").Length - 1);
            Run("click UIRoot/UIMiddle/PanoramaTipsView(Clone)/Close", "wait 1");
            Assert.DoesNotContain("PanoramaTipsView", Run("show UIRoot/UIMiddle"));
        }

        [Fact]
        public void ADesignsPicturesTakeTheCoverAreDownloadedDescribedAndDeleted()
        {
            // Both pictures are uploaded before the Player starts, Kitchen first. Kitchen's Thumb
            // is kept to compare with the plan's cover at the end.
            string kitchen = (string)job.Call("UploadEffectPicture", "planid", planId, "roomid", "", "name", "Kitchen", "description", "Kitchen view", "picture", new Texture2D(8, 4).EncodeToPNG())["Thumb"];
            job.Call("UploadEffectPicture", "planid", planId, "roomid", "", "name", "Hall", "description", "Hall view", "picture", new Texture2D(8, 4).EncodeToPNG());
            // The photo editor opens on the first picture, Kitchen. SetCover makes it the plan's
            // cover and Download saves it through the browser that follows.
            Run("click " + Forward + "PurePersonalView(Clone)/Design", "click " + card + "Pic", "click " + Photo + "SetCover", "click " + Photo + "Download");
            Run(Browse());
            // After Delete removes Kitchen, the same "show" lists the editor on Hall, with its
            // name and its uploaded description.
            string shown = Run("type " + Photo + "Descript Bright kitchen", "show " + Photo + "Descript", "click " + Photo + "Delete", "show " + Photo);
            // The hall's description is stored: the editor, closed by a click beside it and opened again, shows it.
            string reopened = Run("type " + Photo + "Descript Bright hall", "mouse 5 5 down", "mouse 5 5 up", "wait 1", "click " + card + "Pic", "show " + Photo + "Descript");

            Assert.Contains("Descript [Bright kitchen]", shown);
            Assert.Contains("PicName \"Hall\"", shown);
            Assert.Contains("Descript [Hall view]", shown);
            JsonNode hall = Assert.Single(job.Call("GetHousePlanGallery", "id", planId).AsArray());
            Assert.Equal("Hall", (string)hall["Name"]);
            Assert.Equal("Bright hall", (string)hall["Description"]);
            Assert.Contains("Descript [Bright hall]", reopened);
            // The cover stays Kitchen's thumbnail even though Kitchen itself was deleted from the
            // gallery.
            Assert.Equal(kitchen, (string)job.Call("GetHousePlans").AsArray().Single()["Thumb"]);
            Texture2D downloaded = new Texture2D(1, 1);
            Assert.True(downloaded.LoadImage(File.ReadAllBytes(Assert.Single(Directory.GetFiles(job.Data, "Kitchen*.jpg")))));
            // The downloaded file decodes to the 8 × 4 size of the uploaded picture.
            Assert.Equal(new[] { 8, 4 }, new[] { downloaded.width, downloaded.height });
        }

        [Fact]
        public void TheCropToolCutsAPhotoToASquareAvatar()
        {
            // A 300 × 200 picture, wider than it is tall.
            File.WriteAllBytes(Path.Combine(job.Data, "photo.png"), new Texture2D(300, 200).EncodeToPNG());
            Run("click " + Forward + "PurePersonalView(Clone)/Avatar", "click " + Forward + "MyInfoView(Clone)/Content/SetAvatar", "click " + Forward + "SetAvatarView(Clone)/SelectPhoto");
            Run(Browse("photo.png"));
            // The crop tool shows a Corner object once the chosen photo is loaded.
            Assert.Contains("Corner", Run("show " + Forward + "CropToolView(Clone)"));
            // Complete uploads the cropped avatar and closes the tool.
            Run("click " + Forward + "CropToolView(Clone)/Complete", "wait 1");

            Assert.DoesNotContain("CropToolView", Run("show " + Forward));
            Texture2D avatar = Picture((string)job.Call("GetUserInfo")["Avatar"]);
            // The square side equals the shorter side of the 300 × 200 photo: 200.
            Assert.Equal(new[] { 200, 200 }, new[] { avatar.width, avatar.height });
        }

        [Fact]
        public void TheBillListsEachRoomAndTheSharedAreaWithTotals()
        {
            // No Run call comes before this one, so it starts the Player, signed in with the plan
            // saved in the constructor.
            Run(Bill());
            string bill = Run("show " + Forward + "DecorationListView(Clone)");

            // ¥5170 = ¥1375 for each of the two 3 × 4 rooms + ¥2420 for the shared area.
            Assert.Contains("TotalPrice \"¥5170\"", bill);
            Assert.Equal(2, bill.Split("PriceText \"¥1375\"").Length - 1);
            // One "地面找平" item for each room. The shared column lacks it, as the last test shows.
            Assert.Equal(2, bill.Split("Name \"地面找平\"").Length - 1);
            Assert.Contains("Classify \"公共部分\"", bill);
            Assert.Contains("PriceText \"¥2420\"", bill);
            // The 24 is the "innerarea" that SavePlan sent.
            Assert.Contains("Content \"厦门  24㎡  \"", bill);
        }

        [Fact]
        public void ARegeneratedBillFollowsTheLatestPlan()
        {
            Run(Bill());
            // The undivided plan replaces the stored one under the same id while the bill is open.
            SavePlan(planId, false);
            // The open bill still shows the old room price until it is regenerated.
            Assert.Contains("PriceText \"¥1375\"", Run("show " + Forward + "DecorationListView(Clone)"));
            // SyncListButton asks first; the message box's True button confirms the regeneration.
            Run("click " + List + "Price/SyncListButton", "click UIRoot/MessageBox/Action/True/Button");
            string bill = Run("show " + Forward + "DecorationListView(Clone)");

            // Two entries remain: the single 6 × 4 room and the shared area.
            Assert.Equal(2, bill.Split('\n').Count(l => l.Trim() == "RoomItemOfDecorationList(Clone)"));
            Assert.DoesNotContain("¥1375", bill);
            Assert.Contains("PriceText \"¥2170\"", bill);
            // ¥4590 = ¥2170 for the one room + the unchanged ¥2420 shared area.
            Assert.Contains("TotalPrice \"¥4590\"", bill);
            // The stored list, read with "rebuild" set to "0", also holds a single room.
            Assert.Single(job.Call("GetDecoList", "id", planId, "rebuild", "0")["RoomDecos"].AsArray());
        }

        [Fact]
        public void TheDownloadedBillIsACsvInTheChosenFolder()
        {
            Run(Bill());
            Run("click " + List + "Price/DownloadListButton");
            Run(Browse());

            // The file name starts with the plan name "Flat" that SavePlan gave; the browse above
            // chose the data folder.
            string csv = File.ReadAllText(Path.Combine(job.Data, "Flat-装修清单.csv"));
            Assert.Equal(2, csv.Split("地面找平").Length - 1);
            Assert.Contains("垃圾清运", csv);
        }

        [Fact]
        public void TheOrderNumberIsBoundChangedAndCleared()
        {
            Run(Bill());
            // Reads the bound number from the server at each call, so each check sees what the
            // last click stored.
            Func<string> order = () => (string)job.Call("GetDecoList", "id", planId, "rebuild", "0")["BindOrderNum"];
            // Typing only fills the field; the number is sent when Create is clicked.
            Run("type " + List + "ERP/InputField ERP-7", "click " + List + "ERP/Create");
            Assert.Equal("ERP-7", order());
            Assert.Contains("InputField [ERP-7]", Run("show " + List + "ERP"));
            // ClearNum empties the field, and a new number with Create replaces ERP-7.
            Run("click " + List + "ERP/ClearNum", "type " + List + "ERP/InputField ERP-8", "click " + List + "ERP/Create");
            Assert.Equal("ERP-8", order());
            // A category Check redraws the bill with the number just bound, and Update sends that number.
            Assert.Contains("InputField [ERP-8]", Run("click " + List + "Furniture/Check", "show " + List + "ERP"));
            Run("click " + List + "ERP/Update");
            Assert.Equal("ERP-8", order());
            // Create with the field cleared stores an empty string, not the earlier number.
            Run("click " + List + "ERP/ClearNum", "click " + List + "ERP/Create");
            Assert.Equal("", order());
            // A bill regenerated with no number bound takes a new one.
            Run("click " + List + "Price/SyncListButton", "click UIRoot/MessageBox/Action/True/Button", "type " + List + "ERP/InputField ERP-10", "click " + List + "ERP/Create");
            // ERP-10 is accepted after the regeneration.
            Assert.Equal("ERP-10", order());
        }

        [Fact]
        public void ARoomsEditedLineItemsAreSaved()
        {
            Run(Bill());
            // DetailButton of the first room column in the bill.
            string button = Forward + "DecorationListView(Clone)/ScrollView/Content/BottomBar/Scrollview/Grid/RoomItemOfDecorationList(Clone)/Title/DetailButton";
            // An order number bound first stays bound through the room's saves.
            Run("type " + List + "ERP/InputField ERP-9", "click " + List + "ERP/Create", "click " + button);
            // GameObject is taken from the program's own load context, and Find gets the path
            // without its trailing slash.
            object detail = job.Type("UnityEngine.GameObject").GetMethod("Find").Invoke(null, new object[] { Detail.TrimEnd('/') });
            // GetComponent is made generic over the program's RoomDecoDetailView, and dynamic then
            // reads the view's latestDecoList field.
            dynamic view = detail.GetType().GetMethod("GetComponent", Type.EmptyTypes).MakeGenericMethod(job.Type("RoomDecoDetailView")).Invoke(detail, null);
            Assert.Equal("ERP-9", (string)view.latestDecoList.BindOrderNum);
            // Price of the first row, the second hidden, the hidden rows shown and folded again, one item added and
            // filled in, another added and deleted.
            Run("click " + Row + "2/OpenEye", "wait 1", "click " + Row + "1/PriceMask", "type " + Row + "1/Price 40");
            // The hidden row stays off the room's total.
            Assert.Contains("TotalPrice \"¥480\"", Run("show " + Detail + "Room"));
            // Once the hidden rows are folded again, the hidden second item is off the grid. Row 2
            // is then the first added item and Row 3 the second one, which Delete removes. So the
            // saved list keeps 3 items: the priced one, the hidden one and the new one.
            Run("click " + Detail + "Room/WithUncheck", "wait 1.5", "click " + Detail + "Room/WithCheck", "wait 1.5",
                "click " + Detail + "ScrollView/Grid/DecoEmptyItem(Clone)/BtnAddItem", "click " + Row + "2/NameMask",
                "type " + Row + "2/Name 吊顶", "type " + Row + "2/Count 2", "type " + Row + "2/Price 150",
                "click " + Detail + "ScrollView/Grid/DecoEmptyItem(Clone)/BtnAddItem", "click " + Row + "3/Delete", "wait 1");
            // The first save of the room, with the added item and the two changes above.
            Run("click " + Detail + "Room/Save");
            // The item added, changed after the save, is saved again.
            Run("click " + Row + "2/RemarkMask", "type " + Row + "2/Remark 石膏板", "click " + Detail + "Room/Save");
            // Index 2 is the added item, after the priced and the hidden items, so its remark
            // reached the server on the second save.
            Assert.Equal("石膏板", (string)job.Call("GetDecoList", "id", planId, "rebuild", "0")["RoomDecos"][0]["PublicDecoItems"][2]["Remark"]);
            // A second change is saved too; a third is given up on the way back.
            Run("click " + Row + "1/PriceMask", "type " + Row + "1/Price 50", "click " + Detail + "Room/Save");
            // Back asks whether to save the pending change; the False button discards the price of
            // 60, which is why the stored price below is 50.
            Run("click " + Row + "1/PriceMask", "type " + Row + "1/Price 60", "click " + Detail + "Back", "click UIRoot/MessageBox/Action/False/Button", "wait 1");

            JsonNode deco = job.Call("GetDecoList", "id", planId, "rebuild", "0"), room = deco["RoomDecos"][0];
            Assert.Equal("ERP-9", (string)deco["BindOrderNum"]);
            JsonArray items = room["PublicDecoItems"].AsArray();
            Assert.Equal(3, items.Count);
            // 50 is from the second save; the discarded 60 never reached the server.
            Assert.Equal(50, (float)items[0]["Price"]);
            Assert.True((bool)items[1]["Hide"]);
            // The added item is stored with Id -1, the name and the amounts typed into row 2.
            Assert.Equal(new object[] { -1, "吊顶", 2f, 150f }, new object[] { (int)items[2]["Id"], (string)items[2]["Name"], (float)items[2]["Amount"], (float)items[2]["Price"] });
            string bill = Run("show " + Forward + "DecorationListView(Clone)/ScrollView/Content/BottomBar");
            Assert.Contains("Name \"吊顶\"", bill);
            Assert.Contains("Price \"¥600\"", bill);
            // Opened again the room holds what was saved; a change saved there is in the top total on return
            // (¥5710 before it: ¥1915 + ¥1375 + ¥2420).
            Assert.Contains("Price [50]", Run("click " + button, "show " + Detail + "ScrollView"));
            // Raising row 1 from 50 to 70 lifts the top total by ¥240, from ¥5710 to ¥5950.
            Run("click " + Row + "1/PriceMask", "type " + Row + "1/Price 70", "click " + Detail + "Room/Save", "click " + Detail + "Back", "wait 1");
            Assert.Contains("TotalPrice \"¥5950\"", Run("show " + List + "Price"));
            // A room opened and left unchanged, then the shared area changed: the shared column is redrawn with its own items.
            Run("click " + button, "click " + Detail + "Back", "wait 1", "click " + button.Replace("List(Clone)/", "List(Clone)#3/"), "click " + Row + "1/PriceMask",
                "type " + Row + "1/Price 9", "click " + Detail + "Room/Save", "click " + Detail + "Back", "wait 1");
            // Splitting the grid's output on the room entry heading leaves the text before the
            // first entry at index 0, so index 3 is the third column: the shared area edited
            // through "#3".
            string shared = Run("show " + Forward + "DecorationListView(Clone)/ScrollView/Content/BottomBar/Scrollview/Grid").Split("\n  RoomItemOfDecorationList(Clone)\n")[3];
            Assert.Contains("Classify \"公共部分\"", shared);
            // The shared column does not list the rooms' "地面找平" item.
            Assert.DoesNotContain("地面找平", shared);
        }
    }
}
