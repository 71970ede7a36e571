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
        const string Phone = "13800000002";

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
                Do("click UIRoot/UIForward/PurePersonalView(Clone)/Home", "click UIRoot/UIForward/RichHomeView(Clone)/Close",
                    "click UIRoot/UIForward/SearchView(Clone)/NewDesign");
            }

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

            public void Dispose()
            {
                player.Stop();
                server.Stop();
                if (Directory.Exists(data)) Directory.Delete(data, true);
            }
        }

        [Fact]
        public void Scratch()
        {
            StringWriter err = new StringWriter(); Console.SetError(err); Console.SetOut(err);
            using (Editor editor = new Editor())
            {
                File.WriteAllText("/tmp/job2d/out.txt", editor.Do("show") + "\n----\n" + editor.Plan?.ToJsonString() + "\n----\n" + err);
            }
        }
    }
}
