using System;
using System.IO;
using System.Net.Http;
using System.Text.Json.Nodes;
using Xunit;

namespace Lanvafen.Tests
{
    // The 2D drawing jobs as a user does them: typed commands into the Player, the plan read back from the editor.
    public class DrawingJobTests
    {
        const string Phone = "13800000002", Draw = "UIRoot/UIBack/DrawView(Clone)/Draw/";

        sealed class Editor : IDisposable
        {
            readonly Backend.Server server = new Backend.Server();
            readonly string data = Path.Combine(Path.GetTempPath(), "drawing-" + Guid.NewGuid().ToString("N"));
            readonly StringWriter output = new StringWriter();
            readonly Player player;

            // Signed in (the sign-in stored as the app stores it), then a new design through the home page's search.
            public Editor()
            {
                string api = server.Start();
                using (HttpClient http = new HttpClient())
                {
                    PlayerTests.Post(http, api + "Api/ApplyAuthCode", "phone", Phone, "type", "1");
                    JsonNode auth = PlayerTests.Post(http, api + "Api/Register", "name", "Ann", "phone", Phone, "password", "secret1", "authcode", server.AuthCode(Phone));
                    server.GrantValidPeriod(Phone, 1);
                    Directory.CreateDirectory(Path.Combine(data, "persistent"));
                    File.WriteAllText(Path.Combine(data, "persistent", "auth.json"), auth.ToJsonString());
                }
                player = Player.Start(new[] { "--api", api, "--data", data }, output);
                Log = Do("click UIRoot/UIForward/PurePersonalView(Clone)/Home", "click UIRoot/UIForward/RichHomeView(Clone)/Close",
                    "click UIRoot/UIForward/SearchView(Clone)/NewDesign");
            }

            public string Log;
            public string Do(params string[] commands)
            {
                output.GetStringBuilder().Clear();
                foreach (string command in commands)
                    player.Execute(command);
                return output.ToString();
            }

            public JsonNode Plan
            {
                get { return JsonNode.Parse(player.Plan()); }
            }

            // A click with the left button at a point of the plan (metres), seen through the LayoutView camera.
            public string Click(double x, double z)
            {
                string at = Screen(x, z);
                return Do("mouse " + at + " move", "mouse " + at + " down", "mouse " + at + " up");
            }

            public static string Screen(double x, double z)
            {
                return FormattableString.Invariant($"{960 + x * 1080 / 13} {540 + z * 1080 / 13}");
            }

            public void Dispose()
            {
                player.Stop();
                server.Stop();
                if (Directory.Exists(data)) Directory.Delete(data, true);
            }
        }

        [Fact]
        public void WallsDrawnAsLines()
        {
            using (Editor editor = new Editor())
            {
                editor.Do("click " + Draw + "CrossLine");
                editor.Click(0, 0);
                editor.Click(3, 0.4);
                editor.Do("click " + Draw + "CrossLine", "click " + Draw + "Line", "key LeftControl down");
                editor.Click(3.35, 0.35);
                editor.Do("key LeftControl up");
                editor.Click(5, 2);
                editor.Do("click " + Draw + "Line");
                File.WriteAllText("/tmp/job2d/out.txt", editor.Log + editor.Plan.ToJsonString());
            }
        }

        [Fact]
        public void Scratch()
        {
            StringWriter err = new StringWriter(); Console.SetError(err); Console.SetOut(err);
            using (Editor editor = new Editor())
            {
                string log = editor.Log;
                foreach (string cmd in File.ReadAllLines("/tmp/job2d/cmds.txt"))
                    log += cmd == "#plan" ? "#PLAN " + editor.Plan.ToJsonString() + "\n" : editor.Do(cmd);
                File.WriteAllText("/tmp/job2d/out.txt", log + "\n----\n" + editor.Plan?.ToJsonString() + "\n----\n" + err);
            }
        }
    }
}
