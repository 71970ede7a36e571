using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json.Nodes;
using Xunit;
using Session = Lanvafen.Tests.AccountJobTests.Session;

namespace Lanvafen.Tests
{
    // The personal centre and design jobs as a user does them: typed commands into the Player, against the server stand-in.
    public class DesignJobTests
    {
        const string Forward = "UIRoot/UIForward/", Centre = Forward + "PurePersonalView(Clone)/", Designs = Forward + "NewMyDesignView(Clone)/";

        // A call on the server stand-in's API as the signed-in user of the session.
        static JsonNode Api(Session s, string name, params object[] fields)
        {
            JsonNode auth = JsonNode.Parse(File.ReadAllText(Path.Combine(s.Data, "persistent", "auth.json")));
            MultipartFormDataContent form = new MultipartFormDataContent();
            for (int i = 0; i < fields.Length; i += 2)
                if (fields[i + 1] is byte[]) form.Add(new ByteArrayContent((byte[])fields[i + 1]), (string)fields[i], "file");
                else form.Add(new StringContent((string)fields[i + 1]), (string)fields[i]);
            using (HttpClient http = new HttpClient())
            {
                http.DefaultRequestHeaders.Add("token", (string)auth["Token"]);
                JsonNode answer = JsonNode.Parse(http.PostAsync(s.Api + "Api/" + name, form).Result.Content.ReadAsStringAsync().Result);
                Assert.Equal(0, (int)answer["code"]);
                return answer["data"];
            }
        }

        static readonly byte[] Blank = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAIAAACQkWg2AAAAFElEQVR42mP4TyJgGNUwqmH4agAAr639H23ooMoAAAAASUVORK5CYII=");

        // Signed in with time to use the app; plans and pictures made through the API come before the start.
        static Session SignedIn(Action<Session> before = null)
        {
            Session s = new Session();
            Directory.CreateDirectory(Path.Combine(s.Data, "persistent"));
            File.WriteAllText(Path.Combine(s.Data, "persistent", "auth.json"), s.Account(days: 1).ToJsonString());
            if (before != null) before(s);
            return s.Start();
        }

        [Fact]
        public void EachEntryOfThePersonalCentreOpensItsPage()
        {
            using (Session s = SignedIn())
            {
                string[][] entries = { new[] { "Avatar", "MyInfoView" }, new[] { "Home", "RichHomeView" }, new[] { "Design", "NewMyDesignView" }, new[] { "Chat", "ChatView" },
                    new[] { "Pciture", "PictureGallerysView" }, new[] { "Goods", "MyGoodView" }, new[] { "Money", "MoneyView" }, new[] { "Setting", "SettingView" } };
                foreach (string[] entry in entries)
                    Assert.Contains(entry[1] + "(Clone)", s.Do("click " + Centre + entry[0], "wait 0.5", "show " + Forward));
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
                Api(x, "ModifyHousePlan", "id", "p1", "name", "Sunny Loft", "styleid", "1");
                Api(x, "ModifyHousePlan", "id", "p2", "name", "Grey Flat", "styleid", "2");
                Api(x, "ModifyHousePlan", "id", "p3", "name", "Sunny Den", "styleid", "1");
                System.Threading.Thread.Sleep(1100);
                Api(x, "ModifyHousePlan", "id", "p1", "description", "later");
            }))
            {
                string grid = "show " + Designs + "DesignList/Grid";
                string all = s.Do("click " + Centre + "Design", grid);
                Assert.True(all.IndexOf("Sunny Den") < all.IndexOf("Sunny Loft"));
                string found = s.Do("type " + Designs + "Search LOFT", grid);
                Assert.Contains("Sunny Loft", found);
                Assert.DoesNotContain("Sunny Den", found);
                string style = s.Do("type " + Designs + "Search", "click " + Designs + "DesignStyle/BackPanelText", "click " + Designs + "DesignStyle/TextGroup/NormalText(Clone)", grid);
                Assert.DoesNotContain("Grey Flat", style);
                Assert.True(style.IndexOf("Sunny Den") < style.IndexOf("Sunny Loft"));
                string sorted = s.Do("click " + Designs + "TimeSort/BackPanelText", "click " + Designs + "TimeSort/TextGroup/NormalText(Clone)", grid);
                Assert.DoesNotContain("Grey Flat", sorted);
                Assert.True(sorted.IndexOf("Sunny Loft") < sorted.IndexOf("Sunny Den"));
            }
        }

        [Fact]
        public void TheGalleriesShowEachPlansPicturesAndOnePictureOpens()
        {
            using (Session s = SignedIn(x =>
            {
                Api(x, "ModifyHousePlan", "id", "p1", "name", "Sunny Loft", "styleid", "1", "roomnum", "2", "hallnum", "1");
                Api(x, "UploadEffectPicture", "planid", "p1", "name", "Living", "description", "Morning light", "picture", Blank);
            }))
            {
                string content = Forward + "PictureGallerysView(Clone)/ScrollRect/Viewport/Content";
                string galleries = s.Do("click " + Centre + "Pciture", "show " + content);
                Assert.Contains("Name \"Sunny L\"", galleries);
                Assert.Contains("Layout \"[2室1厅]\"", galleries);
                Assert.Contains("Text \"Living\"", galleries);
                Assert.Contains("Descript \"Morning light\"", s.Do("click " + content + "/PictureGallerysItem(Clone)", "show " + Forward + "PictureGallerysItemView(Clone)"));
            }
        }

        [Fact]
        public void Scratch()
        {
            using (Session s = SignedIn(x =>
            {
                Api(x, "ModifyHousePlan", "id", "p1", "name", "Sunny Loft", "styleid", "1", "accesslevel", "1", "roomnum", "2", "hallnum", "1");
                Api(x, "ModifyHousePlan", "id", "p2", "name", "Grey Flat", "styleid", "2", "accesslevel", "2");
                Api(x, "ModifyHousePlan", "id", "p3", "name", "Sunny Den", "styleid", "2", "accesslevel", "2");
                Api(x, "ActionsHousePlan", "ids", "p1_p2", "action", "movetotrash");
            }))
            {
                StringWriter log = new StringWriter();
                foreach (string line in File.ReadAllLines("/tmp/jd/cmds.txt"))
                    log.WriteLine(">> " + line + "\n" + s.Do(line));
                log.WriteLine(Api(s, "GetHousePlans", "includeremoved", "1").ToJsonString());
                File.WriteAllText("/tmp/jd/out.txt", log.ToString());
            }
        }
    }
}
