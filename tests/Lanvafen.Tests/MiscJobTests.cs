using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using Xunit;

namespace Lanvafen.Tests
{
    // The start's side jobs (update check, quitting, config sync, tips and boxes, log reports, chat, wallet, sample plan) run through the Player.
    public class MiscJobTests
    {
        const string Phone = "13800000005";

        // The program started against its own server stand-in and data folder; Dispose stops both and deletes the folder.
        sealed class Run : IDisposable
        {
            public readonly Backend.Server Server = new Backend.Server();
            public readonly string Api, Data = Path.Combine(Path.GetTempPath(), "misc-" + Guid.NewGuid().ToString("N"));
            public readonly StringWriter Output = new StringWriter();
            public Player Player;

            public Run()
            {
                Api = Server.Start();
            }

            public Run Start(params string[] args)
            {
                if (Player != null) Player.Stop();
                Player = global::Player.Start(new[] { "--api", Api, "--data", Data }.Concat(args).ToArray(), Output);
                return this;
            }

            // An account with a day to use the app, its sign-in stored where the app keeps it.
            public Run SignIn()
            {
                using (HttpClient http = new HttpClient())
                {
                    PlayerTests.Post(http, Api + "Api/ApplyAuthCode", "phone", Phone, "type", "1");
                    JsonNode auth = PlayerTests.Post(http, Api + "Api/Register", "name", "Ann", "phone", Phone, "password", "secret1", "authcode", Server.AuthCode(Phone));
                    Server.GrantValidPeriod(Phone, 1);
                    Directory.CreateDirectory(Path.Combine(Data, "persistent"));
                    File.WriteAllText(Path.Combine(Data, "persistent", "auth.json"), auth.ToJsonString());
                }
                return this;
            }

            public string Do(params string[] commands)
            {
                Output.GetStringBuilder().Clear();
                foreach (string command in commands)
                    Player.Execute(command);
                return Output.ToString();
            }

            public string Show(string path)
            {
                Output.GetStringBuilder().Clear();
                Player.Execute("show " + path);
                return Output.ToString();
            }

            public void Dispose()
            {
                if (Player != null) Player.Stop();
                Server.Stop();
                if (Directory.Exists(Data)) Directory.Delete(Data, true);
            }
        }

        [Fact]
        public void ANewerVersionIsDownloadedIntoTheCacheAndARestartOffered()
        {
            using (Run run = new Run())
            {
                run.Server.SetLatestVersion("1.1");
                run.Start().Player.Execute("wait 1");
                string download = Assert.Single(Directory.GetFiles(Path.Combine(run.Data, "cache", "File"), "*.zip"));
                using (ZipArchive zip = ZipFile.OpenRead(download))
                using (StreamReader notes = new StreamReader(zip.GetEntry("README.txt").Open()))
                    Assert.StartsWith("Update 1.1", notes.ReadToEnd());
                string box = run.Show("UIRoot/MessageBox");
                Assert.Contains("升级提示", box);
                Assert.Contains("立即重启", box);
            }
        }

        [Fact]
        public void Scratch()
        {
            using (Run run = new Run())
            {
                run.SignIn().Start();
                string log = run.Do("click UIRoot/UIForward/PurePersonalView(Clone)/Home", "click UIRoot/UIForward/RichHomeView(Clone)/Close",
                    "click UIRoot/UIForward/SearchView(Clone)/NewDesign", "show UIRoot/UIBack");
                log += run.Do(File.ReadAllLines("/tmp/jm-cmds.txt"));
                File.WriteAllText("/tmp/jm-out.txt", log + "\n--LOGS--\n" + string.Join("\n", run.Server.Logs));
            }
        }
    }
}
