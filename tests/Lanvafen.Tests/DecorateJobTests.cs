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

        static Type T(Player player, string name)
        {
            Delegate execute = (Delegate)typeof(Player).GetField("execute", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(player);
            return AssemblyLoadContext.GetLoadContext(execute.Target.GetType().Assembly).Assemblies.Select(a => a.GetType(name)).First(t => t != null);
        }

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
                    else if (cmd == "#goods") foreach (JsonNode g in JsonNode.Parse(player.Plan())["DecorateList"].AsArray()) output.WriteLine(g.ToJsonString());
                    else if (cmd.StartsWith("#pos "))
                    {
                        dynamic go = T(player, "UnityEngine.GameObject").GetMethod("Find").Invoke(null, new object[] { cmd.Substring(5) });
                        output.WriteLine(go == null ? "null" : go.transform.position.ToString() + " " + go.transform.eulerAngles.ToString() + " " + go.transform.localScale.ToString());
                    }
                    else if (cmd.StartsWith("#kids "))
                    {
                        dynamic go = T(player, "UnityEngine.GameObject").GetMethod("Find").Invoke(null, new object[] { cmd.Substring(6) });
                        for (int i = 0; go != null && i < go.transform.childCount; i++)
                        {
                            dynamic c = go.transform.GetChild(i);
                            output.WriteLine(c.name + " " + c.position.ToString() + " " + c.eulerAngles.ToString() + " " + c.localScale.ToString() + " layer " + c.gameObject.layer);
                        }
                    }
                    else if (cmd.StartsWith("#get "))
                    {
                        string[] w = cmd.Substring(5).Split(' ');
                        Type t = T(player, w[0]);
                        object v = (object)t.GetProperty(w[1], BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(null) ?? t.GetField(w[1], BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(null);
                        for (int i = 2; i < w.Length && v != null; i++)
                            v = (object)v.GetType().GetProperty(w[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(v) ?? v.GetType().GetField(w[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(v);
                        output.WriteLine(cmd.Substring(5) + " = " + (v == null ? "null" : v.ToString()));
                    }
                    else if (cmd.StartsWith("#ws "))
                    {
                        float[] v = cmd.Substring(4).Split(' ').Select(float.Parse).ToArray();
                        Type vt = T(player, "UnityEngine.Vector3");
                        object cam = T(player, "UnityEngine.Camera").GetProperty("main").GetValue(null);
                        object p = Activator.CreateInstance(vt, v[0], v[1], v[2]);
                        output.WriteLine(cam == null ? "nocam" : cam.GetType().GetMethod("WorldToScreenPoint", new[] { vt }).Invoke(cam, new[] { p }).ToString() + " cam " + ((dynamic)cam).transform.position.ToString() + " " + ((dynamic)cam).name);
                    }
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
