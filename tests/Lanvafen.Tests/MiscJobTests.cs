/*
 * Each test opens a JobSession, named Run here, starts the Player with arguments such as /o and a
 * plan file or --entry, and drives it with text commands: click, type, key, close, wait and show.
 * Results are read from what show prints, from files the Player wrote in the data folder, or from
 * the logs the server keeps. Execute returns true where the Player goes on and false for the
 * commands that quit it.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;
using Run = Lanvafen.Tests.JobSession;

namespace Lanvafen.Tests
{
    // The start's side jobs (update check, quitting, config sync, tips and boxes, log reports, chat, wallet, sample plan) run through the Player.
    public class MiscJobTests
    {
        /// <summary>
        /// Path prefixes of the objects clicked: the message box's buttons, the mini view and the
        /// forward UI layer.
        /// </summary>
        const string Box = "UIRoot/MessageBox/Action/", Mini = "UIRoot/UIBack/MiniView(Clone)/", Forward = "UIRoot/UIForward/";

        [Fact]
        public void ANewerVersionIsDownloadedIntoTheCacheAndARestartOffered()
        {
            using (Run run = new Run())
            {
                // Set before the Player starts, so the update check of its first start sees
                // version 1.1.
                run.Server.SetLatestVersion("1.1");
                run.Start().Player.Execute("wait 1");
                // Exactly one zip must have arrived in the cache's File folder, holding README
                // notes for that version.
                string download = Assert.Single(Directory.GetFiles(Path.Combine(run.Data, "cache", "File"), "*.zip"));
                using (ZipArchive zip = ZipFile.OpenRead(download))
                using (StreamReader notes = new StreamReader(zip.GetEntry("README.txt").Open()))
                    Assert.StartsWith("Update 1.1", notes.ReadToEnd());
                string box = run.Do("show UIRoot/MessageBox");
                Assert.Contains("升级提示", box);
                Assert.Contains("立即重启", box);
            }
        }

        [Fact]
        public void QuittingWithAnUnsavedPlanAsksFirstWhetherByEscTheWindowOrTheMiniView()
        {
            using (Run run = new Run())
            {
                // The plan is furnished by default, so Clear below has decoration to remove and
                // leaves an unsaved change.
                run.Start("/o", run.PlanFile());
                // Clearing the decoration changes the plan.
                run.Do("click " + Mini + "Display/Toggle", "click " + Mini + "Group/Arraw", "wait 0.5", "click " + Mini + "Group/Menu/Clear", "wait 0.5", "click " + Box + "True/Button", "wait 1");
                // Both ways of leaving, the Escape key and closing the window, must show the same
                // save question; pressing False answers it and the Player goes on running.
                foreach (string ask in new[] { "key Escape", "close" })
                {
                    Assert.Contains("有方案尚未保存，是否先保存？", run.Do(ask, "wait 0.5", "show UIRoot/MessageBox"));
                    Assert.True(run.Player.Execute("click " + Box + "False/Button"));
                    run.Do("wait 1");
                }
                // Quitting from the mini view's tool group asks with another box, and its True
                // button ends the Player.
                Assert.Contains("直接退出", run.Do("click " + Mini + "Tool/Toggle", "wait 0.5", "click " + Mini + "ToolGroup/Quit", "wait 0.5", "show UIRoot/MessageBox"));
                Assert.False(run.Player.Execute("click " + Box + "True/Button"));
            }
        }

        [Fact]
        public void TheNextStartKeepsTheSyncedConfigTheServerCallsCurrent()
        {
            using (Run run = new Run())
            {
                run.Start();
                string[] stored = new[] { "webconfig", "categoryconfig", "citys" }.Select(name => Path.Combine(run.Data, "persistent", name + ".json")).ToArray();
                // Write times of the three stored config files after the first start; the second
                // start must leave all three untouched.
                DateTime[] written = stored.Select(File.GetLastWriteTimeUtc).ToArray();
                run.Start();
                Assert.Equal(written, stored.Select(File.GetLastWriteTimeUtc).ToArray());
                Assert.Contains("HomeLoginView(Clone)", run.Do("show " + Forward));
            }
        }

        [Fact]
        public void TheSpinnerTipsAndBoxesShowAndGo()
        {
            using (Run run = new Run())
            {
                // The first sync waits under the spinner; a locked plan file asks for its password in a box with an input field.
                run.Start("/o", run.PlanFile("1234"));
                Assert.Contains("请稍后", run.Do("show UIRoot/Tips"));
                string box = run.Do("show UIRoot/MessageBox");
                Assert.Contains("访问验证", box);
                // show prints an input field as its name followed by its placeholder text in
                // brackets.
                Assert.Contains("Input [请输入访问密码]", box);
                // The password given to PlanFile is typed and confirmed; two seconds later the box
                // and the spinner are gone and text from the seed design shows.
                string screen = run.Do("type UIRoot/MessageBox/Input 1234", "wait 0.5", "click " + Box + "True/Button", "wait 2", "show UIRoot");
                Assert.DoesNotContain("MessageBox", screen);
                Assert.DoesNotContain("请稍后", screen);
                Assert.Contains("简约客厅", screen);
                // A refused sign-in shows the server's message as a tip, which fades away.
                string login = Forward + "HomeLoginView(Clone)/";
                // No sign-in was stored, so the restart lands on the sign-in screen.
                run.Start();
                Assert.Contains("该手机号未注册", run.Do("type " + login + "AccountLoginGroup/Account 13800000009", "type " + login + "AccountLoginGroup/Password wrong12", "click " + login + "Login", "show UIRoot/Tips"));
                Assert.DoesNotContain("TipBar(Clone)", run.Do("wait 5", "show UIRoot/Tips"));
            }
        }

        [Fact]
        public void AnExceptionInAnInputFieldsHandlerIsReportedToTheServer()
        {
            using (Run run = new Run())
            {
                // From the personal centre through the home page and the search view to a new
                // design and then the drawing view, where the floor-height field is.
                run.SignIn().Start().Do("click " + Forward + "PurePersonalView(Clone)/Home", "click " + Forward + "RichHomeView(Clone)/Close",
                    "click " + Forward + "SearchView(Clone)/NewDesign", "click " + Mini + "GoDraw");
                Assert.DoesNotContain(run.Server.Logs, log => log.Contains("FormatException"));
                // A lone minus sign can't be parsed as a number; Execute still returns true, so
                // the Player runs on, and the server's logs now hold a report naming the view.
                Assert.True(run.Player.Execute("type UIRoot/UIBack/SetFloorHeightView(Clone)/Height -"));
                Assert.Contains(run.Server.Logs, log => log.Contains("FormatException") && log.Contains("SetFloorHeightView"));
            }
        }

        [Fact]
        public void ChatAndWalletPagesOpenFromThePersonalCentreAndCloseToTheHomePage()
        {
            using (Run run = new Run())
            {
                run.SignIn().Start();
                foreach (string page in new[] { "Chat", "Money" })
                {
                    string view = Forward + page + "View(Clone)";
                    // Each page must open on the forward layer and, once closed, leave the rich
                    // home page showing.
                    Assert.Contains(page + "View(Clone)", run.Do("click " + Forward + "PurePersonalView(Clone)/" + page, "wait 0.5", "show " + Forward));
                    string screen = run.Do("click " + view + "/Close", "wait 1", "show " + Forward);
                    Assert.DoesNotContain(page + "View(Clone)", screen);
                    Assert.Contains("RichHomeView(Clone)", screen);
                }
            }
        }

        [Fact]
        public void TheSamplePlanPreviewAndTheDebugStartRunFromThePlayer()
        {
            using (Run run = new Run())
            {
                // The preview takes the server address and categories an earlier start stored.
                run.Start().Start("--entry", "Sample").Do("wait 2");
                string home = run.Do("show Homes");
                Assert.Contains("example", home);
                Assert.Contains("floor_r1", home);
                Assert.Contains("BirdView", run.Do("show Views"));
                run.Start("--entry", "Debug");
                // Under the Debug entry, show of each object prints only its name.
                Assert.Equal("Cube", run.Do("show Cube").Trim());
                Assert.Equal("Undestroy", run.Do("show Undestroy").Trim());
            }
        }
    }
}
