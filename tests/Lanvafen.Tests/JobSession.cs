using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json.Nodes;
using Xunit;

namespace Lanvafen.Tests
{
    // The Player started in-process against its own server stand-in and data folder, driven by typed commands;
    // Dispose stops both and deletes the folder.
    class JobSession : IDisposable
    {
        public const string Phone = "13800000001";
        const string Forward = "UIRoot/UIForward/";
        public readonly Backend.Server Server;
        public readonly HttpClient Http = new HttpClient();
        public readonly string Api, Data = Path.Combine(Path.GetTempPath(), "job-" + Guid.NewGuid().ToString("N"));
        readonly StringWriter output = new StringWriter();
        string token;
        public Player Player;

        // seed: changes made to the server stand-in's data before it starts.
        public JobSession(Action<JsonNode> seed = null)
        {
            Directory.CreateDirectory(Data);
            string path = null;
            if (seed != null)
            {
                JsonNode data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
                seed(data);
                File.WriteAllText(path = Path.Combine(Data, "seed.json"), data.ToJsonString());
            }
            Server = new Backend.Server(path);
            Api = Server.Start();
        }

        // An account made through the API, with the days of time given: its sign-in, which the caller may store as the app does.
        public JsonNode Account(string password = "secret1", double days = 0, string phone = Phone, string name = "Ann")
        {
            PlayerTests.Post(Http, Api + "Api/ApplyAuthCode", "phone", phone, "type", "1");
            JsonNode auth = PlayerTests.Post(Http, Api + "Api/Register", "name", name, "phone", phone, "password", password, "authcode", Server.AuthCode(phone));
            if (days > 0) Server.GrantValidPeriod(phone, days);
            return auth;
        }

        // The sign-in stored where the app keeps it; the calls after it are its account's.
        public JobSession Store(JsonNode auth)
        {
            Directory.CreateDirectory(Path.Combine(Data, "persistent"));
            File.WriteAllText(Path.Combine(Data, "persistent", "auth.json"), auth.ToJsonString());
            token = (string)auth["Token"];
            return this;
        }

        public JobSession SignIn(double days = 1)
        {
            return Store(Account(days: days));
        }

        // A call on the API as the stored account: strings are form fields, a byte[] a file; the call's data.
        public JsonNode Call(string name, params object[] fields)
        {
            MultipartFormDataContent form = new MultipartFormDataContent();
            for (int i = 0; i < fields.Length; i += 2)
                if (fields[i + 1] is byte[]) form.Add(new ByteArrayContent((byte[])fields[i + 1]), (string)fields[i], "file");
                else form.Add(new StringContent((string)fields[i + 1]), (string)fields[i]);
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, Api + "Api/" + name) { Content = fields.Length > 0 ? form : new StringContent("") };
            if (token != null) request.Headers.Add("token", token);
            JsonNode answer = JsonNode.Parse(Http.Send(request).Content.ReadAsStringAsync().Result);
            Assert.True((int)answer["code"] == 0, name + ": " + answer["message"]);
            return answer["data"];
        }

        // The server stand-in's sample design (a 4 x 3 m room) without its door, bare unless furnished, as a .m3d file
        // locked with the password if one is given.
        public string PlanFile(string password = null, bool furnished = true)
        {
            JsonNode plan = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")))["DesignWorks"][0];
            plan["Plan"]["Doorways"] = new JsonArray();
            if (!furnished) plan["Plan"]["DecorateList"] = new JsonArray();
            string file = Path.Combine(Data, "room.m3d");
            File.WriteAllText(file, new JsonObject { ["Info"] = plan["Info"].DeepClone(), ["Plan"] = plan["Plan"].DeepClone(), ["Password"] = password }.ToJsonString());
            return file;
        }

        public JobSession Start(params string[] args)
        {
            if (Player != null) Player.Stop();
            Player = global::Player.Start(new[] { "--api", Api, "--data", Data }.Concat(args).ToArray(), output);
            return this;
        }

        // Runs the commands; what they printed.
        public string Do(params string[] commands)
        {
            output.GetStringBuilder().Clear();
            foreach (string command in commands)
                Player.Execute(command);
            return output.ToString();
        }

        // In the open file browser, from the drives (the first time) down to a file written in a folder of the data folder, then OK.
        public void Pick(string folder, string file, byte[] bytes, string wait = "1")
        {
            string dir = Path.Combine(Data, folder), items = Forward + "FileBrowserView(Clone)/Panel/ScrollRect/Content/";
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
                File.WriteAllBytes(Path.Combine(dir, file), bytes);
                Do("click " + items + "_");
                foreach (string name in dir.Split('/', StringSplitOptions.RemoveEmptyEntries))
                    Do("click " + items + name);
            }
            Do("click " + items + file, "click " + Forward + "FileBrowserView(Clone)/Panel/OK", "wait " + wait);
        }

        public JsonNode Plan
        {
            get { return JsonNode.Parse(Player.Plan()); }
        }

        // A type of the running program (it runs in the Player's own load context).
        public Type Type(string name)
        {
            Delegate execute = (Delegate)typeof(Player).GetField("execute", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Player);
            return AssemblyLoadContext.GetLoadContext(execute.Target.GetType().Assembly).Assemblies.Select(a => a.GetType(name)).First(t => t != null);
        }

        public void Dispose()
        {
            if (Player != null) Player.Stop();
            Server.Stop();
            Http.Dispose();
            if (Directory.Exists(Data)) Directory.Delete(Data, true);
        }
    }
}
