using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json.Nodes;
using Xunit;

namespace Lanvafen.Tests
{
    public class ViewJobTests
    {
        // A type of the running program, reached across the Player's own load context.
        static Type Type(Player player, string name)
        {
            Delegate execute = (Delegate)typeof(Player).GetField("execute", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(player);
            return AssemblyLoadContext.GetLoadContext(execute.Target.GetType().Assembly).Assemblies.Select(a => a.GetType(name)).First(t => t != null);
        }

        static dynamic Find(Player player, string path)
        {
            return Type(player, "UnityEngine.GameObject").GetMethod("Find").Invoke(null, new object[] { path });
        }

        [Fact]
        public void Scratch()
        {
            string data = Path.Combine(Path.GetTempPath(), "view-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            JsonNode work = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")))["DesignWorks"][0];
            string file = Path.Combine(data, "room.m3d");
            File.WriteAllText(file, new JsonObject { ["Info"] = work["Info"].DeepClone(), ["Plan"] = work["Plan"].DeepClone() }.ToJsonString());
            StringWriter output = new StringWriter();
            StringWriter err = new StringWriter(); Console.SetError(err); Console.SetOut(err);
            Player player = Player.Start(new[] { "--data", data, "/o", file }, output);
            try
            {
                foreach (string cmd in File.ReadAllLines("/tmp/job3d/cmds.txt"))
                {
                    output.WriteLine("> " + cmd);
                    if (cmd.StartsWith("#pos "))
                    {
                        dynamic go = Find(player, cmd.Substring(5));
                        output.WriteLine(go == null ? "null" : go.transform.position.ToString() + " " + go.transform.eulerAngles.ToString());
                    }
                    else player.Execute(cmd);
                }
            }
            finally
            {
                File.WriteAllText("/tmp/job3d/out.txt", output.ToString() + "\n---ERR---\n" + err.ToString());
                player.Stop();
            }
        }
    }
}
