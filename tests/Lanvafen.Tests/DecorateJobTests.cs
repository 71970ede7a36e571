using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json.Nodes;
using Xunit;
using Xunit.Abstractions;

namespace Lanvafen.Tests
{
    public class DecorateJobTests
    {
        readonly ITestOutputHelper log;
        public DecorateJobTests(ITestOutputHelper log) { this.log = log; }

        [Fact]
        public void Scratch()
        {
            Backend.Server server = new Backend.Server();
            string api = server.Start();
            string data = Path.Combine(Path.GetTempPath(), "deco-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            JsonNode seed = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
            JsonNode work = seed["DesignWorks"][0];
            if (File.Exists("/tmp/jobdeco/nodoor")) work["Plan"]["Doorways"] = new JsonArray();
            string file = Path.Combine(data, "room.m3d");
            File.WriteAllText(file, new JsonObject { ["Info"] = work["Info"].DeepClone(), ["Plan"] = work["Plan"].DeepClone() }.ToJsonString());
            StringWriter output = new StringWriter();
            StringWriter err = new StringWriter(); Console.SetError(err); Console.SetOut(err);
            Player player = Player.Start(new[] { "--api", api, "--data", data, "/o", file }, output);
            try
            {
                foreach (string cmd in File.ReadAllLines("/tmp/jobdeco/cmds.txt"))
                {
                    output.WriteLine("> " + cmd);
                    if (cmd == "#plan") output.WriteLine(player.Plan());
                    else player.Execute(cmd);
                }
            }
            finally
            {
                File.WriteAllText("/tmp/jobdeco/out.txt", output.ToString() + "\n---ERR---\n" + err.ToString());
                player.Stop();
                server.Stop();
            }
        }
    }
}
