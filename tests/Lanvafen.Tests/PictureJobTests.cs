using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using GarreLia;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using Xunit;

namespace Lanvafen.Tests
{
    // Pictures and the bill of a design, from the Player: a signed-in account whose two-room plan is saved on the server stand-in.
    [Collection("Engine")]
    public class PictureJobTests : IDisposable
    {
        readonly Backend.Server server = new Backend.Server();
        readonly string api, data = Path.Combine(Path.GetTempPath(), "pic-" + Guid.NewGuid().ToString("N"));
        readonly StringWriter output = new StringWriter();
        readonly HttpClient http = new HttpClient();
        readonly string token, planId;
        Player player;

        public PictureJobTests()
        {
            api = server.Start();
            string phone = "13900000023";
            PlayerTests.Post(http, api + "Api/ApplyAuthCode", "phone", phone, "type", "1");
            JsonNode auth = PlayerTests.Post(http, api + "Api/Register", "name", "Ann", "phone", phone, "password", "secret1", "authcode", server.AuthCode(phone));
            server.GrantValidPeriod(phone, 1);
            token = (string)auth["Token"];
            Directory.CreateDirectory(Path.Combine(data, "persistent"));
            File.WriteAllText(Path.Combine(data, "persistent", "auth.json"), auth.ToJsonString());
            planId = SavePlan(0, 0, 6, 0, 6, 4, 0, 4, 0, 0, 3, 0, 3, 4);
            if (File.Exists("/tmp/jobpic/pics"))
                foreach (string n in new[] { "Kitchen", "Hall" })
                    Call("UploadEffectPicture", "planid", planId, "roomid", "", "name", n, "description", n + " view", "picture", new Texture2D(8, 4).EncodeToPNG());
        }

        public void Dispose()
        {
            if (player != null) player.Stop();
            server.Stop();
            http.Dispose();
            Directory.Delete(data, true);
        }

        // A plan drawn wall by wall (x1 y1 x2 y2 … as a path, the last pair a wall of its own) and saved through the API.
        string SavePlan(params float[] xy)
        {
            Engine.Reset();
            HousePlanHelper.Create();
            Singleton<DataController>.Instance.CheckInit(HousePlanHelper.PlanInfo.Id);
            new GameObject("2D");
            for (int i = 2; i < xy.Length - 4; i += 2)
                Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(new Vector2(xy[i - 2], xy[i - 1]), new Vector2(xy[i], xy[i + 1])));
            int n = xy.Length;
            Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(new Vector2(xy[n - 4], xy[n - 3]), new Vector2(xy[n - 2], xy[n - 1])));
            Singleton<DataGenerator>.Instance.Generate();
            Engine.Tick(0.02f);
            HousePlanHelper.Plan.SunLight.Position = new IVector2(1, 0);
            string id = HousePlanHelper.PlanInfo.Id, json = JsonMapper.ToJson(HousePlanHelper.Plan);
            Engine.Reset();
            Call("SubmitHousePlan", "id", id, "houseplan", Encoding.UTF8.GetBytes(json));
            Call("ModifyHousePlan", "id", id, "name", "Flat", "innerarea", "24");
            return id;
        }

        // An API call of the signed-in account: strings are form fields, a byte[] a file part.
        JsonNode Call(string name, params object[] fields)
        {
            MultipartFormDataContent form = new MultipartFormDataContent();
            for (int i = 0; i < fields.Length; i += 2)
                if (fields[i + 1] is byte[]) form.Add(new ByteArrayContent((byte[])fields[i + 1]), (string)fields[i], (string)fields[i]);
                else form.Add(new StringContent((string)fields[i + 1]), (string)fields[i]);
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, api + "Api/" + name) { Content = form };
            request.Headers.Add("token", token);
            JsonNode answer = JsonNode.Parse(http.Send(request).Content.ReadAsStringAsync().Result);
            Assert.Equal(0, (int)answer["code"]);
            return answer["data"];
        }

        string Run(params string[] commands)
        {
            if (player == null) player = Player.Start(new[] { "--api", api, "--data", data }, output);
            output.GetStringBuilder().Clear();
            foreach (string command in commands) player.Execute(command);
            return output.ToString();
        }

        [Fact]
        public void Scratch()
        {
            StringWriter err = new StringWriter(); Console.SetError(err);
            try
            {
                foreach (string line in File.ReadAllLines("/tmp/jobpic/cmds.txt"))
                {
                    string o = Run(line.Replace("$DATANAME", Path.GetFileName(data)).Replace("$DATA", data).Replace("$PLAN", planId));
                    File.AppendAllText("/tmp/jobpic/out.txt", ">> " + line + "\n" + o);
                }
            }
            finally { File.AppendAllText("/tmp/jobpic/out.txt", "---- console\n" + err + string.Join("\n", Directory.GetFiles(data))); }
        }
    }
}
