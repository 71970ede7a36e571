using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json.Nodes;
using Xunit;

namespace Lanvafen.Tests
{
    public class GoodsJobTests
    {
        const string Phone = "13800000024";

        // A signed-in account with time to use the app; its sign-in stored where the app keeps it.
        sealed class Session : IDisposable
        {
            public readonly Backend.Server Server = new Backend.Server();
            public readonly HttpClient Http = new HttpClient();
            public readonly StringWriter Output = new StringWriter();
            public readonly string Api, Data = Path.Combine(Path.GetTempPath(), "goods-" + Guid.NewGuid().ToString("N"));
            public Player Player;

            public Session()
            {
                Api = Server.Start();
                PlayerTests.Post(Http, Api + "Api/ApplyAuthCode", "phone", Phone, "type", "1");
                JsonNode auth = PlayerTests.Post(Http, Api + "Api/Register", "name", "Ann", "phone", Phone, "password", "secret1", "authcode", Server.AuthCode(Phone));
                Server.GrantValidPeriod(Phone, 1);
                Http.DefaultRequestHeaders.Add("token", (string)auth["Token"]);
                Directory.CreateDirectory(Path.Combine(Data, "persistent"));
                File.WriteAllText(Path.Combine(Data, "persistent", "auth.json"), auth.ToJsonString());
            }

            public Session Start()
            {
                Player = Player.Start(new[] { "--api", Api, "--data", Data }, Output);
                return this;
            }

            public JsonNode Post(string name, params string[] fields)
            {
                return PlayerTests.Post(Http, Api + "Api/" + name, fields);
            }

            // Runs the commands and answers what they printed, then what "show PATH" prints.
            public string Run(string show, params string[] commands)
            {
                Output.GetStringBuilder().Clear();
                foreach (string command in commands)
                    Player.Execute(command);
                Player.Execute("show " + show);
                return Output.ToString();
            }

            public void Dispose()
            {
                if (Player != null) Player.Stop();
                Server.Stop();
                Http.Dispose();
                Directory.Delete(Data, true);
            }
        }

        [Fact]
        public void Scratch()
        {
            using (Session s = new Session())
            {
                Directory.CreateDirectory("/tmp/jobgoods/models");
                File.WriteAllBytes("/tmp/jobgoods/models/chair.fbx", new byte[] { 1, 2, 3 });
                s.Post("AddTag", "name", "北欧风");
                StringWriter console = new StringWriter();
                Console.SetOut(console);
                Console.SetError(console);
                s.Start();
                File.WriteAllText("/tmp/jobgoods/api", s.Api);
                foreach (string line in File.ReadAllLines("/tmp/jobgoods/cmds.txt"))
                {
                    s.Output.WriteLine(">> " + line);
                    s.Player.Execute(line);
                }
                File.WriteAllText("/tmp/jobgoods/out.txt", s.Output.ToString());
                File.WriteAllText("/tmp/jobgoods/console.txt", console.ToString());
            }
        }
    }
}
