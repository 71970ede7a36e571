using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json.Nodes;
using Xunit;

namespace Lanvafen.Tests
{
    public class DesignJobTests
    {
        [Fact]
        public void Scratch()
        {
            Backend.Server server = new Backend.Server();
            string api = server.Start();
            string data = Path.Combine(Path.GetTempPath(), "design-" + Guid.NewGuid().ToString("N"));
            StringWriter output = new StringWriter();
            Player player = null;
            try
            {
                using (HttpClient http = new HttpClient())
                {
                    string phone = "13800000002";
                    PlayerTests.Post(http, api + "Api/ApplyAuthCode", "phone", phone, "type", "1");
                    JsonNode auth = PlayerTests.Post(http, api + "Api/Register", "name", "Ann", "phone", phone, "password", "secret1", "authcode", server.AuthCode(phone));
                    server.GrantValidPeriod(phone, 1);
                    Directory.CreateDirectory(Path.Combine(data, "persistent"));
                    File.WriteAllText(Path.Combine(data, "persistent", "auth.json"), auth.ToJsonString());
                }
                player = Player.Start(new[] { "--api", api, "--data", data }, output);
                foreach (string line in File.ReadAllLines("/tmp/jd/cmds.txt"))
                {
                    output.WriteLine(">> " + line);
                    player.Execute(line);
                }
            }
            finally
            {
                File.WriteAllText("/tmp/jd/out.txt", output.ToString());
                if (player != null) player.Stop();
                server.Stop();
                Directory.Delete(data, true);
            }
        }
    }
}
