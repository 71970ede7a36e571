using System;
using System.IO;
using GarreLia;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using Xunit;

namespace Lanvafen.Tests
{
    [Collection("Engine")]
    public class PictureJobTests
    {
        static string PlanFile(string folder)
        {
            Engine.Reset();
            HousePlanHelper.Create();
            Singleton<DataController>.Instance.CheckInit(HousePlanHelper.PlanInfo.Id);
            new GameObject("2D");
            foreach (float[] xy in new[] { new float[] { 0, 0, 4, 0 }, new float[] { 4, 0, 4, 3 }, new float[] { 4, 3, 0, 3 }, new float[] { 0, 3, 0, 0 } })
                Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(new Vector2(xy[0], xy[1]), new Vector2(xy[2], xy[3])));
            Singleton<DataGenerator>.Instance.Generate();
            Engine.Tick(0.02f);
            HousePlanHelper.Plan.SunLight.Position = new IVector2(1, 0);
            string file = Path.Combine(folder, "plan.m3d");
            Directory.CreateDirectory(folder);
            File.WriteAllText(file, JsonMapper.ToJson(new HousePlanFile { Info = HousePlanHelper.PlanInfo, Plan = HousePlanHelper.Plan }));
            Engine.Reset();
            return file;
        }

        [Fact]
        public void Scratch()
        {
            string data = Path.Combine(Path.GetTempPath(), "pic-" + Guid.NewGuid().ToString("N"));
            string file = PlanFile(data);
            StringWriter output = new StringWriter();
            StringWriter err = new StringWriter(); Console.SetError(err); Console.SetOut(err);
            Player player = Player.Start(new[] { "--data", data, "/o", file }, output);
            player.Execute("show");
            File.WriteAllText("/tmp/jobpic/out.txt", output.ToString()); File.WriteAllText("/tmp/jobpic/err.txt", err.ToString());
            player.Stop();
        }
    }
}
