/*
 * Drives the personal centre, my-designs, recycle-bin, export, designer-homepage and design-work
 * screens through UI commands, and checks both the dumped screen text and the server-side state.
 * Each test gets a Session from SignedIn, whose callback seeds plans, pictures or certificates
 * through API calls before the app starts. It then sends batches of click, type, wait, drag and
 * show commands through Do, which returns the dump from the show commands. Saved, Open and Info
 * are shared helpers: Saved writes a plan with a full body, Open loads a plan into a tab and
 * returns to the centre, and Info reads a plan's stored record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;
using Session = Lanvafen.Tests.JobSession;

namespace Lanvafen.Tests
{
    // The personal centre and design jobs as a user does them: typed commands into the Player, against the server stand-in.
    public class DesignJobTests
    {
        /// <summary>
        /// Centre and Designs build on Forward, so every path starts at UIRoot and only the
        /// trailing element names change from test to test.
        /// </summary>
        const string Forward = "UIRoot/UIForward/", Centre = Forward + "PurePersonalView(Clone)/", Designs = Forward + "NewMyDesignView(Clone)/";

        /// <summary>
        /// These bytes are uploaded as an effect picture in the gallery test; only the picture's
        /// name and description are checked, never its content.
        /// </summary>
        static readonly byte[] Blank = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAIAAACQkWg2AAAAFElEQVR42mP4TyJgGNUwqmH4agAAr639H23ooMoAAAAASUVORK5CYII=");

        // A plan saved with a body: the sample design work's rooms, its sofa and floor and a ceiling lamp (l1), under a new id and name.
        static void Saved(Session s, string id, string name)
        {
            // The body is a copy of the sample work's plan, so every saved plan gets the same
            // rooms and goods; only Id is replaced, and the added lamp and light entries both use
            // the id l1.
            JsonNode body = s.Call("GetDesignWorkPlan", "id", "work-1");
            body["Id"] = id;
            // The lamp is attached to room r1, which is why the open-as-tabs test expects l1 among
            // r1's children.
            body["DecorateList"].AsArray().Add(JsonNode.Parse("{\"Id\":\"l1\",\"GoodsId\":\"-1001\",\"RoomId\":\"r1\",\"AttachId\":\"ceiling_r1\",\"Position\":{\"X\":0,\"Y\":0,\"Z\":0},"
                + "\"Angle\":{\"X\":0,\"Y\":0,\"Z\":0},\"Scale\":{\"X\":1,\"Y\":1,\"Z\":1},\"Size\":{\"X\":1,\"Y\":1,\"Z\":1},\"Path\":\"Re:Perfab/pointlight/point\",\"Layer\":110,\"ResType\":11,\"Param\":\"\"}"));
            body["Lights"].AsArray().Add(JsonNode.Parse("{\"Id\":\"l1\",\"Type\":0,\"Angle\":30,\"Color\":{\"R\":1,\"G\":1,\"B\":1,\"A\":1},\"Intensity\":1,\"Range\":5,\"Power\":true,\"Primary\":false}"));
            // The body goes over as UTF-8 bytes of the JSON text. The submit call carries only id,
            // flag and body, so the name is set in a second call afterwards.
            s.Call("SubmitHousePlan", "id", id, "flag", "", "houseplan", System.Text.Encoding.UTF8.GetBytes(body.ToJsonString()));
            s.Call("ModifyHousePlan", "id", id, "name", name);
        }

        // The stored account applies for a certificate (name and fields of the call), which is approved; it signs in again with its new level.
        static void Certified(Session s, params object[] apply)
        {
            // apply[0] is the call name and the rest are its alternating parameter names and
            // values. For example, ("ApplyEnterpriseCert", "companyname", "明居装饰", …) calls
            // ApplyEnterpriseCert with those pairs.
            s.Call((string)apply[0], apply.Skip(1).ToArray());
            // The phone is read back from whichever account is stored at this point, so this also
            // works after SignUp has swapped in a second account.
            string phone = (string)s.Call("GetUserInfo")["Phone"];
            s.Server.ApproveCert(phone);
            // Storing the new login response replaces the stored account, so later calls in the
            // same callback run at the approved level.
            s.Store(s.Call("Login", "phone", phone, "password", "secret1"));
        }

        // Another account, stored as the signed-in one.
        static void SignUp(Session s, string phone, string name)
        {
            // Store makes this the account that later Call and Certified use; the home-page test
            // relies on this to certify a company under a second account.
            s.Store(s.Account(days: 1, phone: phone, name: name));
        }

        /// <summary>
        /// Certifies the stored account as a designer. styleids is an underscore-joined list, which
        /// the homepage test sees as the expert styles 现代简约、北欧, and workingyears 6 shows as 6年.
        /// </summary>
        static void Designer(Session s)
        {
            Certified(s, "ApplyDesignerCert", "realname", "Ann Lee", "idnumber", "350200199001010000", "type", "2", "workingyears", "6", "location", "厦门", "styleids", "1_2");
        }

        static void Before(string text, string first, string then)
        {
            // The check fails if first is missing, because -1 is below 0. It also fails if then is
            // missing, because the range becomes 0 to -1. For example, with first at 3 and then at
            // 10, 3 lies in [0, 10] and the check passes.
            Assert.InRange(text.IndexOf(first), 0, text.IndexOf(then));
        }

        // Signed in with time to use the app; plans and pictures made through the API come before the start.
        static Session SignedIn(Action<Session> before = null)
        {
            // The callback runs after sign-in but before Start, so the plans and pictures it
            // creates already exist when the app loads its lists.
            Session s = new Session().SignIn();
            if (before != null) before(s);
            return s.Start();
        }

        [Fact]
        public void EachEntryOfThePersonalCentreOpensItsPage()
        {
            using (Session s = SignedIn())
            {
                // Each pair is the entry's element under the centre and the view it should open.
                // The element names are kept exactly as they appear in the UI tree.
                string[][] entries = { new[] { "Avatar", "MyInfoView" }, new[] { "Home", "RichHomeView" }, new[] { "Design", "NewMyDesignView" }, new[] { "Chat", "ChatView" },
                    new[] { "Pciture", "PictureGallerysView" }, new[] { "Goods", "MyGoodView" }, new[] { "Money", "MoneyView" }, new[] { "Setting", "SettingView" } };
                foreach (string[] entry in entries)
                    Assert.Contains(entry[1] + "(Clone)", s.Do("click " + Centre + entry[0], "wait 0.5", "show " + Forward));
                // After all eight entries, the design and picture pages opened earlier are no
                // longer in the forward layer, so opening an entry does not leave the earlier
                // pages stacked there.
                string screen = s.Do("show " + Forward);
                Assert.DoesNotContain("NewMyDesignView", screen);
                Assert.DoesNotContain("PictureGallerysView", screen);
            }
        }

        [Fact]
        public void MyDesignsAreSearchedFilteredByStyleAndSortedByTime()
        {
            using (Session s = SignedIn(x =>
            {
                x.Call("ModifyHousePlan", "id", "p1", "name", "Sunny Loft", "styleid", "1");
                x.Call("ModifyHousePlan", "id", "p2", "name", "Grey Flat", "styleid", "2");
                x.Call("ModifyHousePlan", "id", "p3", "name", "Sunny Den", "styleid", "1");
                // Sleeping just over a second means p1's later change is stamped with a later time
                // than p3's, even if times are kept only to the second.
                System.Threading.Thread.Sleep(1100);
                x.Call("ModifyHousePlan", "id", "p1", "description", "later");
            }))
            {
                string grid = "show " + Designs + "DesignList/Grid";
                string all = s.Do("click " + Centre + "Design", grid);
                // By default, p3 is listed ahead of p1 even though p1 was changed last. Only
                // choosing the time sort below brings p1 first.
                Before(all, "Sunny Den", "Sunny Loft");
                // The search for LOFT finds Sunny Loft, so the match ignores case, and it leaves
                // out Sunny Den.
                string found = s.Do("type " + Designs + "Search LOFT", grid);
                Assert.Contains("Sunny Loft", found);
                Assert.DoesNotContain("Sunny Den", found);
                // Typing with no text clears the search before the style dropdown is opened. The
                // option chosen then leaves out Grey Flat, the only plan given style 2.
                string style = s.Do("type " + Designs + "Search", "click " + Designs + "DesignStyle/BackPanelText", "click " + Designs + "DesignStyle/TextGroup/NormalText(Clone)", grid);
                Assert.DoesNotContain("Grey Flat", style);
                Before(style, "Sunny Den", "Sunny Loft");
                // Choosing the time sort keeps the style filter (Grey Flat stays out) and reverses
                // the order, so p1, changed a second later, now comes first.
                string sorted = s.Do("click " + Designs + "TimeSort/BackPanelText", "click " + Designs + "TimeSort/TextGroup/NormalText(Clone)", grid);
                Assert.DoesNotContain("Grey Flat", sorted);
                Before(sorted, "Sunny Loft", "Sunny Den");
            }
        }

        [Fact]
        public void TheGalleriesShowEachPlansPicturesAndOnePictureOpens()
        {
            using (Session s = SignedIn(x =>
            {
                // roomnum 2 and hallnum 1 become the layout label [2室1厅] checked below.
                x.Call("ModifyHousePlan", "id", "p1", "name", "Sunny Loft", "styleid", "1", "roomnum", "2", "hallnum", "1");
                x.Call("UploadEffectPicture", "planid", "p1", "name", "Living", "description", "Morning light", "picture", Blank);
            }))
            {
                string content = Forward + "PictureGallerysView(Clone)/ScrollRect/Viewport/Content";
                string galleries = s.Do("click " + Centre + "Pciture", "show " + content);
                // The gallery shows the plan name cut to Sunny L rather than the full Sunny Loft.
                Assert.Contains("Name \"Sunny L\"", galleries);
                Assert.Contains("Layout \"[2室1厅]\"", galleries);
                Assert.Contains("Text \"Living\"", galleries);
                // Clicking the gallery item opens the single-picture view, which carries the
                // description given at upload.
                Assert.Contains("Descript \"Morning light\"", s.Do("click " + content + "/PictureGallerysItem(Clone)", "show " + Forward + "PictureGallerysItemView(Clone)"));
            }
        }

        // Opens the saved plan from its card in my designs, then comes back to the personal centre through the logo.
        static string Open(Session s, string id)
        {
            // The returned text is the dump of the Tips and PlanBg show commands only. The tab
            // loads during the one-second wait, and the final logo click leaves the centre ready
            // for the next command batch.
            return s.Do("click " + Centre + "Design", "click " + Designs + "DesignList/Grid/" + id + "/Open", "wait 1", "show UIRoot/Tips", "show UIRoot/UIBack/MainView(Clone)/PlanBg",
                "click UIRoot/UIBack/MainView(Clone)/Logo");
        }

        static JsonObject Info(Session s, string id)
        {
            // includeremoved 1 keeps trashed plans in the list with their Removed flag. A null
            // result therefore means the plan is gone for good, which the recycle-bin test checks.
            foreach (JsonNode info in s.Call("GetHousePlans", "includeremoved", "1").AsArray())
                if ((string)info["Id"] == id)
                    return info.AsObject();
            return null;
        }

        [Fact]
        public void SavedDesignsOpenAsPlanTabsThreeAtMost()
        {
            using (Session s = SignedIn(x =>
            {
                // Four plans are saved, one more than the tab limit the test checks.
                for (int i = 1; i <= 4; i++)
                    Saved(x, "p" + i, "Plan " + i);
            }))
            {
                // Stripping \r makes the two-line expectation match on either line ending: the
                // first tab, Plan0, carries the name Plan 1.
                Assert.Contains("Plan0\n      Name \"Plan 1\"", Open(s, "p1").Replace("\r", ""));
                // It opens in 3D with its saved goods and lamp, and no more.
                Assert.Equal(new[] { "g1", "g2", "l1" }, s.Plan["DecorateList"].AsArray().Select(g => (string)g["Id"]));
                // Lines indented by exactly two spaces are the direct children of room r1. They
                // are trimmed and sorted, so only g1 and the lamp l1 sit in r1, while g2 belongs
                // elsewhere in the plan.
                Assert.Equal(new[] { "g1", "l1" }, s.Do("show Homes/p1/Rooms/r1").Split('\n').Where(l => l.StartsWith("  ") && !l.StartsWith("    ")).Select(l => l.Trim()).OrderBy(l => l));
                // Opening p2 and then p3 fills the second and third tabs.
                Open(s, "p2");
                Assert.Contains("Name \"Plan 3\"", Open(s, "p3"));
                string fourth = Open(s, "p4");
                // A fourth open is refused with a tip saying three plans are already created, and
                // no Plan 4 tab is added.
                Assert.Contains("已创建3个方案", fourth);
                Assert.DoesNotContain("Plan 4", fourth);
            }
        }

        [Fact]
        public void EditingADesignsInfoSavesItsNameAndDescription()
        {
            using (Session s = SignedIn(x => x.Call("ModifyHousePlan", "id", "p1", "name", "Sunny Loft")))
            {
                string edit = Forward + "EditPlanView(Clone)/";
                // The Edit button on p1's card opens the edit view with the current name already
                // filled in.
                Assert.Contains("Name [Sunny Loft]", s.Do("click " + Centre + "Design", "click " + Designs + "DesignList/Grid/p1/Edit", "show " + edit));
                // The half-second wait after Save lets the list reload before it is dumped with
                // the new name.
                string list = s.Do("type " + edit + "Name Bright Loft", "type " + edit + "Descript South facing", "click " + edit + "Save", "wait 0.5", "show " + Designs + "DesignList/Grid");
                Assert.Contains("Name \"Bright Loft\"", list);
                // The server record must hold both edited fields, not only the card text.
                Assert.Equal("Bright Loft", (string)Info(s, "p1")["Name"]);
                Assert.Equal("South facing", (string)Info(s, "p1")["Description"]);
            }
        }

        [Fact]
        public void CopyingADesignAddsItsCopy()
        {
            using (Session s = SignedIn(x => x.Call("ModifyHousePlan", "id", "p1", "name", "Sunny Loft")))
            {
                string card = Designs + "DesignList/Grid/p1/";
                // The card shows the copy as Sunny Loft副本, while the stored name checked below is
                // Sunny Loft-副本.
                Assert.Contains("Sunny Loft副本", s.Do("click " + Centre + "Design", "click " + card + "More", "click " + card + "MoreIcon/Copy", "wait 1", "show " + Designs + "DesignList/Grid"));
                JsonArray plans = s.Call("GetHousePlans", "includeremoved", "1").AsArray();
                // With removed plans included there are exactly two: the source and its copy.
                Assert.Equal(2, plans.Count);
                // The copy's id is assigned by the server, so it is looked up by the stored name.
                string copy = (string)plans.First(p => (string)p["Name"] == "Sunny Loft-副本")["Id"];
                // The new card is the copy's: deleting through it removes the copy, not its source.
                s.Do("click " + Designs + "DesignList/Grid/" + copy + "/More", "click " + Designs + "DesignList/Grid/" + copy + "/MoreIcon/Delete", "wait 1");
                Assert.True((bool)Info(s, copy)["Removed"]);
                Assert.False((bool)Info(s, "p1")["Removed"]);
            }
        }

        [Fact]
        public void PinningPutsADesignFirstAndUnpinningTakesItBack()
        {
            using (Session s = SignedIn(x =>
            {
                x.Call("ModifyHousePlan", "id", "p1", "name", "Sunny Loft");
                x.Call("ModifyHousePlan", "id", "p2", "name", "Grey Flat");
            }))
            {
                string grid = Designs + "DesignList/Grid";
                // Pinning p1 moves it ahead of Grey Flat and gives its card a Cancel button.
                // Topped is stored as 1 on the server.
                string pinned = s.Do("click " + Centre + "Design", "click " + grid + "/p1/Stick", "show " + grid);
                Before(pinned, "Sunny Loft", "Grey Flat");
                Assert.Contains("Cancel", pinned);
                Assert.Equal(1, (int)Info(s, "p1")["Topped"]);
                // Cancel unpins it: the button disappears and Topped returns to 0.
                Assert.DoesNotContain("Cancel", s.Do("click " + grid + "/p1/Cancel", "show " + grid));
                Assert.Equal(0, (int)Info(s, "p1")["Topped"]);
                // With every design pinned, one is unpinned all the same.
                Assert.DoesNotContain("Cancel", s.Do("click " + grid + "/p1/Stick", "click " + grid + "/p2/Stick", "click " + grid + "/p1/Cancel", "show " + grid + "/p1"));
                Assert.Equal(0, (int)Info(s, "p1")["Topped"]);
            }
        }

        [Fact]
        public void ADesignMovesToTheRecycleBinUnlessItIsOpen()
        {
            using (Session s = SignedIn(x =>
            {
                Saved(x, "p1", "Plan 1");
                Saved(x, "p2", "Plan 2");
            }))
            {
                string grid = Designs + "DesignList/Grid/";
                // Opening p1 puts it in a tab, and that open tab is what makes the delete request
                // below get refused.
                Open(s, "p1");
                string refused = s.Do("click " + Centre + "Design", "click " + grid + "p1/More", "click " + grid + "p1/MoreIcon/Delete", "show UIRoot/Tips");
                // The tip asks for the plan to be closed before deleting, and p1 stays unremoved.
                Assert.Contains("该方案已经打开了,请关闭方案后删除", refused);
                Assert.False((bool)Info(s, "p1")["Removed"]);
                // The trailing slash is trimmed because here the grid itself is dumped, not a card
                // under it.
                string list = s.Do("click " + grid + "p2/More", "click " + grid + "p2/MoreIcon/Delete", "wait 1", "show " + grid.TrimEnd('/'));
                Assert.DoesNotContain("Plan 2", list);
                Assert.Contains("Plan 1", list);
                Assert.True((bool)Info(s, "p2")["Removed"]);
                // Shown again, the reloaded list gives new cards for the same designs: p1 is still known as open.
                Assert.Contains("请关闭方案后删除", s.Do("wait 4", "click " + Centre + "Home", "click " + Centre + "Design", "click " + grid + "p1/More", "click " + grid + "p1/MoreIcon/Delete", "show UIRoot/Tips"));
                Assert.False((bool)Info(s, "p1")["Removed"]);
                // The closing quote matches only the short already-open tip that opening p1 a
                // second time gives, not the longer delete refusal.
                Assert.Contains("该方案已经打开了\"", Open(s, "p1"));
            }
        }

        [Fact]
        public void TheRecycleBinRestoresAndDeletesAllSelected()
        {
            using (Session s = SignedIn(x =>
            {
                x.Call("ModifyHousePlan", "id", "p1", "name", "Sunny Loft");
                x.Call("ModifyHousePlan", "id", "p2", "name", "Grey Flat");
                x.Call("ModifyHousePlan", "id", "p3", "name", "Sunny Den");
                // Ids are joined with an underscore, so p1 and p2 start the test in the bin while
                // p3 stays in the list.
                x.Call("ActionsHousePlan", "ids", "p1_p2", "action", "movetotrash");
            }))
            {
                string bin = Forward + "NewRecycleBinView(Clone)/";
                string shown = s.Do("click " + Centre + "Design", "click " + Designs + "RecycleBin", "show " + bin + "ImageList");
                Assert.Contains("Grey Flat", shown);
                Assert.DoesNotContain("Sunny Den", shown);
                // A bin item is selected by clicking its Background; Restore then puts p1 back.
                s.Do("click " + bin + "ImageList/ImageGrid/p1/Background", "click " + bin + "Restore");
                Assert.False((bool)Info(s, "p1")["Removed"]);
                // A second click on AllSelect clears the Tick the first click set, and a third
                // click sets it again.
                Assert.DoesNotContain("Tick", s.Do("click " + bin + "AllSelect", "click " + bin + "AllSelect", "show " + bin + "AllSelect"));
                Assert.Contains("Tick", s.Do("click " + bin + "AllSelect", "show " + bin + "AllSelect"));
                // Delete asks for confirmation through the message box. After it is confirmed, p2
                // is gone entirely, while the restored p1 is untouched.
                s.Do("click " + bin + "Delete", "click UIRoot/MessageBox/Action/True/Button", "wait 0.5");
                Assert.Null(Info(s, "p2"));
                Assert.NotNull(Info(s, "p1"));
                string list = s.Do("click " + bin + "Back", "wait 0.5", "show " + Designs + "DesignList/Grid");
                Assert.Contains("Sunny Loft", list);
                Assert.DoesNotContain("Grey Flat", list);
                // Of two in the bin, the first is deleted, then the other (redrawn in its place) is restored.
                string grid = Designs + "DesignList/Grid/";
                s.Do("click " + grid + "p1/More", "click " + grid + "p1/MoreIcon/Delete", "wait 1", "click " + grid + "p3/More", "click " + grid + "p3/MoreIcon/Delete", "wait 1",
                    "click " + Designs + "RecycleBin");
                // The grid's order is not fixed by the test, so whichever of p1 or p3 is dumped
                // first is deleted. For example, if p3 appears first, first is p3 and other is p1.
                string first = Regex.Match(s.Do("show " + bin + "ImageList/ImageGrid"), "p[13]").Value, other = first == "p1" ? "p3" : "p1";
                // Other is selected by name after the redraw, so the restore works wherever that
                // card now sits.
                s.Do("click " + bin + "ImageList/ImageGrid/" + first + "/Background", "click " + bin + "Delete", "click UIRoot/MessageBox/Action/True/Button", "wait 0.5",
                    "click " + bin + "ImageList/ImageGrid/" + other + "/Background", "click " + bin + "Restore", "wait 0.5");
                Assert.Null(Info(s, first));
                Assert.False((bool)Info(s, other)["Removed"]);
            }
        }

        [Fact]
        public void ADesignIsExportedToAnM3dFile()
        {
            using (Session s = SignedIn(x => Saved(x, "p1", "Plan 1")))
            {
                string card = Designs + "DesignList/Grid/p1/", browser = Forward + "FileBrowserView(Clone)/Panel/";
                List<string> commands = new List<string> { "click " + Centre + "Design", "click " + card + "More", "click " + card + "MoreIcon/Export" };
                // The export goes to the session's data folder, reached by clicking through the
                // file browser one level at a time.
                string folder = Path.GetFullPath(s.Data);
                // The root entry is named with slashes and backslashes replaced by underscores.
                // For example, C:\ becomes C:_ and / becomes _.
                commands.Add("click " + browser + "ScrollRect/Content/" + Path.GetPathRoot(folder).Replace('/', '_').Replace('\\', '_'));
                foreach (string part in folder.Substring(Path.GetPathRoot(folder).Length).Split(Path.DirectorySeparatorChar))
                    commands.Add("click " + browser + "ScrollRect/Content/" + part);
                commands.Add("click " + browser + "OK");
                // The success text may be in the command output or in the tips, so both dumps are
                // searched together.
                Assert.Contains("导出成功", s.Do(commands.ToArray()) + s.Do("show UIRoot/Tips"));
                // The file is named after the plan and holds JSON with Info and Plan parts. Its
                // first room comes from the sample body Saved copied.
                JsonNode file = JsonNode.Parse(File.ReadAllText(Path.Combine(folder, "Plan 1.m3d")));
                Assert.Equal("Plan 1", (string)file["Info"]["Name"]);
                Assert.Equal("客厅", (string)file["Plan"]["Rooms"][0]["Name"]);
            }
        }

        [Fact]
        public void AnM3dFileOpensWithSlashOAfterItsPasswordPrompt()
        {
            // No sign-in is used: the file is opened by passing /o and the file path to Start.
            using (Session s = new Session())
            {
                string file = Path.Combine(s.Data, "design.m3d");
                // DeepClone gives nodes without a parent, because System.Text.Json throws when a
                // node that already has one is put into another object. The file's password is
                // pw1.
                File.WriteAllText(file, new JsonObject { ["DesignerId"] = "", ["Password"] = "pw1", ["Info"] = s.Call("GetDesignWorkPlanInfo", "id", "1").DeepClone(),
                    ["Plan"] = s.Call("GetDesignWorkPlan", "id", "work-1").DeepClone() }.ToJsonString());
                // Another password does not open it.
                Assert.DoesNotContain("Name \"简约客厅\"", s.Start("/o", file).Do("type UIRoot/MessageBox/Input pw2", "click UIRoot/MessageBox/Action/True/Button", "wait 1", "show UIRoot"));
                // This second start, with the right password, shows the 访问验证 prompt and then the
                // plan's name.
                string screen = s.Start("/o", file).Do("show UIRoot/MessageBox", "type UIRoot/MessageBox/Input pw1", "click UIRoot/MessageBox/Action/True/Button", "wait 1", "show UIRoot");
                Assert.Contains("Title \"访问验证\"", screen);
                Assert.Contains("Name \"简约客厅\"", screen);
            }
        }

        [Fact]
        public void TheDesignerHomepageIsEditedWithItsLinksQrCodeAndChosenDesigns()
        {
            using (Session s = SignedIn(x =>
            {
                // Of the two plans, only p1 reaches the public page below, while p2 stays off it.
                // The first work offered in the select panel also turns out to be Sunny Loft.
                x.Call("ModifyHousePlan", "id", "p2", "name", "Grey Flat", "accesslevel", "1");
                x.Call("ModifyHousePlan", "id", "p1", "name", "Sunny Loft", "accesslevel", "2");
                Designer(x);
            }))
            {
                string home = Forward + "PersonalHomeView(Clone)/";
                // The homepage is reached from the avatar entry through MyInfoView, with
                // half-second waits for each page to open.
                string shown = s.Do("click " + Centre + "Avatar", "wait 0.5", "click " + Forward + "MyInfoView(Clone)/Content/Grid/PersonalHomePage", "wait 0.5", "show " + home + "Content");
                Assert.Contains("Name [Ann]", shown);
                Assert.Contains("QrCode", shown);
                Assert.Contains("ExpertStyle \"现代简约、北欧\"", shown);
                // Adding a work opens the select panel, where the first card is chosen. Submit
                // then saves the name, introduction and chosen order together.
                string works = s.Do("type " + home + "Content/Name Ann Studio", "type " + home + "Content/Introduction Calm rooms", "click " + home + "Content/Works/Add", "wait 0.5",
                    "click " + home + "WorkSelectPanel/Works/Content/Grid/Work(Clone)", "wait 0.5", "click " + home + "Content/Submit", "show " + home + "Content/Works");
                Assert.Contains("Title \"Sunny Loft\"", works);
                JsonNode saved = s.Call("GetDesignerHome");
                Assert.Equal("Ann Studio", (string)saved["Name"]);
                // The introduction is stored as Profile, and DesignsOrder holds the chosen plan
                // ids.
                Assert.Equal("Calm rooms", (string)saved["Profile"]);
                Assert.Equal("p1", (string)saved["DesignsOrder"]);
                // The public link is fetched over HTTP, so the check covers the served page and
                // not just the app's view.
                string page = s.Http.GetStringAsync((string)saved["Link"]).Result;
                Assert.Contains("Sunny Loft", page);
                Assert.DoesNotContain("Grey Flat", page);
                // A chosen design that is no longer among the plans is passed over, and the ones after it still show.
                s.Call("ModifyDesignerHome", "name", "Ann Studio", "designsorder", "gone_p1");
                // Going back and reopening the page makes it read the changed order again.
                works = s.Do("click " + home + "Back", "wait 0.5", "click " + Centre + "Avatar", "wait 0.5", "click " + Forward + "MyInfoView(Clone)/Content/Grid/PersonalHomePage", "wait 0.5", "show " + home + "Content/Works");
                Assert.Contains("Title \"Sunny Loft\"", works);
            }
        }

        [Fact]
        public void ANewDesignStartsFromMyDesignsOrThePlusTab()
        {
            using (Session s = SignedIn())
            {
                // The first unnamed plan is started from my designs, through the search view's
                // NewDesign button.
                s.Do("click " + Centre + "Design", "click " + Designs + "NewDesign", "wait 0.5", "click " + Forward + "SearchView(Clone)/NewDesign", "wait 0.5");
                // A second plan is started from the plus tab through the same search view, so both
                // routes end in a new tab.
                string tabs = s.Do("click UIRoot/UIBack/MainView(Clone)/PlanAdd", "wait 0.5", "click " + Forward + "SearchView(Clone)/NewDesign", "wait 0.5", "show UIRoot/UIBack");
                // Both tabs are named 未命名, which the dump shows at a deeper indent than in the
                // open-as-tabs test.
                Assert.Contains("Plan0\n          Name \"未命名\"", tabs.Replace("\r", ""));
                Assert.Contains("Plan1\n          Name \"未命名\"", tabs.Replace("\r", ""));
                Assert.Contains("DrawView(Clone)", tabs);
                // The search view has closed once a design was started.
                Assert.DoesNotContain("SearchView", s.Do("show " + Forward));
            }
        }

        [Fact]
        public void DesignWorksAreFoundPagedFilteredAndShownWithTheirComments()
        {
            using (Session s = SignedIn())
            {
                string find = Forward + "FindDesignView(Clone)/", info = Forward + "DesignInfoView(Clone)/", pages = "show " + find + "ScrollViewPage";
                string first = s.Do("click " + Centre + "Design", "click " + Designs + "NewDesign", "wait 0.5", "click " + Forward + "SearchView(Clone)/Search", "wait 0.5", pages);
                // The first work card opens its detail view, where a comment is typed and sent.
                // The detail then shows the work's description and the new comment.
                string detail = s.Do("click " + find + "ScrollViewPage/Page/HouseItem(Clone)", "wait 0.5", "type " + info + "CommentInput Nice sofa", "click " + info + "Send", "show " + info.TrimEnd('/'));
                Assert.Contains("Descript \"一间4米乘3米的客厅，布艺沙发配橡木地板。\"", detail);
                Assert.Contains("Content \"Nice sofa\"", detail);
                // The comment is stored against work 1 on the server.
                Assert.Equal("Nice sofa", (string)s.Call("GetDesignWorkComments", "id", "1")[0]["Content"]);
                string[] works = { "简约客厅", "北欧卧室", "新中式书房", "欧式餐厅", "现代两居", "北欧三居", "现代三居", "新中式四居", "欧式别墅" };
                // Dragging the paged scroll view moves to another page of works.
                string paged = s.Do("click " + info + "Back", "wait 0.5", "drag " + find + "ScrollViewPage 960 1000", "wait 0.5", pages);
                // At least one of the nine sample work names must be absent from the first dump
                // and present after paging.
                Assert.Contains(works, w => !first.Contains(w) && paged.Contains(w));
                string filtered = s.Do("click " + find + "Select/Style", "click " + find + "Select/SelectItemGroup/Grid/2", "wait 0.5", pages);
                // The dump is split into pages, and the page holding 北欧三居 is checked. After
                // choosing style option 2, it holds 北欧卧室 but not 现代三居 or 简约客厅.
                string page = filtered.Split("Page\n").First(p => p.Contains("北欧三居"));
                Assert.Contains("北欧卧室", page);
                Assert.DoesNotContain("现代三居", page);
                Assert.DoesNotContain("简约客厅", page);
            }
        }

        [Fact]
        public void ADesignWorkOpensAsANewPlanIn3D()
        {
            using (Session s = SignedIn())
            {
                // The open button on the home page's first design card loads that work into a new
                // tab.
                s.Do("click " + Centre + "Home", "wait 0.5", "click " + Forward + "RichHomeView(Clone)/Designs/HouseItem(Clone)/Open", "wait 1");
                Assert.Contains("Name \"简约客厅\"", s.Do("show UIRoot/UIBack/MainView(Clone)/PlanBg"));
                // The mini view offers GoDraw, and the 3D scene is built under Homes/work-1 with
                // the door box of d1.
                Assert.Contains("GoDraw", s.Do("show UIRoot/UIBack/MiniView(Clone)"));
                Assert.Contains("doorbox_d1", s.Do("show Homes/work-1"));
            }
        }

        [Fact]
        public void TheHomePageShowsBannersCompaniesDesignersAndWorks()
        {
            using (Session s = SignedIn(x =>
            {
                Designer(x);
                // The second account is stored before the enterprise application, so Certified
                // certifies the company and not the designer.
                SignUp(x, "13800000009", "Bright Homes");
                Certified(x, "ApplyEnterpriseCert", "companyname", "明居装饰", "introduction", "二十年老店", "type", "3");
            }))
            {
                // Line endings are normalised so the multi-line expectations below match.
                string home = s.Do("click " + Centre + "Home", "wait 1", "show " + Forward + "RichHomeView(Clone)").Replace("\r", "");
                // Two dots appear under BannerDots.
                Assert.Contains("BannerDots\n      Dot\n      Dot", home);
                Assert.Contains("Cell(Clone)", home);
                // The company is listed under its certified name and introduction.
                Assert.Contains("Name \"明居装饰\"\n    Descript \"二十年老店\"", home);
                // The designer entry joins the working years and the expert styles into one
                // description.
                Assert.Contains("Name \"Ann\"\n      Descript \"6年 现代简约、北欧\"", home);
                // The second account's own name does not appear anywhere on the home page.
                Assert.DoesNotContain("Bright Homes", home);
                Assert.Contains("Name \"简约客厅\"", home);
            }
        }
    }
}
