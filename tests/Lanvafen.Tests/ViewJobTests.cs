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

        static void Tree(dynamic t, int depth, StringWriter o)
        {
            string comps = "";
            object go = t.gameObject;
            foreach (object c in (System.Collections.IEnumerable)go.GetType().GetMethods().First(m => m.Name == "GetComponents" && m.IsGenericMethod && m.GetParameters().Length == 0).MakeGenericMethod(Type0(go, "UnityEngine.Component")).Invoke(go, null)) comps += " " + c.GetType().Name;
            o.WriteLine(new string(' ', depth * 2) + t.name + (t.gameObject.activeSelf ? "" : " (off)") + " p=" + t.position.ToString() + " r=" + t.eulerAngles.ToString() + " |" + comps);
            for (int i = 0; i < t.childCount; i++) Tree(t.GetChild(i), depth + 1, o);
        }

        static Type Type0(object o, string name) { return ((object)o).GetType().Assembly.GetType(name); }

        [Fact]
        public void Scratch()
        {
            string data = Path.Combine(Path.GetTempPath(), "view-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            JsonNode work = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")))["DesignWorks"][0];
            string file = Path.Combine(data, "room.m3d");
            JsonNode plan = new JsonObject { ["Info"] = work["Info"].DeepClone(), ["Plan"] = work["Plan"].DeepClone() };
            plan["Plan"]["Doorways"] = new JsonArray(); plan["Plan"]["DecorateList"] = new JsonArray();
            File.WriteAllText(file, plan.ToJsonString());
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
                    else if (cmd.StartsWith("#tree ")) Tree(Find(player, cmd.Substring(6)).transform, 0, output);
                    else if (cmd.StartsWith("#static ")) { string[] w = cmd.Substring(8).Split(' '); object v = Type(player, w[0]).GetProperty(w[1], (BindingFlags)0xFFFF)?.GetValue(null) ?? Type(player, w[0]).GetField(w[1], (BindingFlags)0xFFFF)?.GetValue(null); output.WriteLine(v == null ? "null" : v.ToString()); }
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
