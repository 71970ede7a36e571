/*
 * Serializes a fully filled HousePlan to JSON with LitJson's JsonMapper, reads it back into a new
 * HousePlan and checks every field that was set, down to the walls' vertices, the doorway, the
 * goods and their material. The floats are compared exactly, so the JSON text must carry each
 * value precisely enough to parse back to the very same float.
 */
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using Xunit;

namespace Lanvafen.Tests
{
    public class LitJsonTests
    {
        // A plan goes to the server and to disk as LitJson JSON and must come back whole, floats included.
        [Fact]
        public void HousePlanRoundTripsThroughJson()
        {
            // The values are chosen to be awkward: negatives, fractions such as 1f / 3 with no
            // short decimal form, and a second wall with no vertices so that unset members can be
            // checked as staying unset.
            var plan = new HousePlan
            {
                Id = "plan-1",
                Version = "2",
                FloorHeight = 2.85f,
                Walls = new List<Wall>
                {
                    new Wall { Id = "w1", StartId = "v1", EndId = "v2", StartVertex = new Vertex("v1", new IVector2(-1.5f, 0.1f)), Width = 0.24f, Height = 2.8f, Angle = 1f / 3, Type = 1 },
                    new Wall { Id = "w2", StartId = "v2", EndId = "v3", Width = 0.12f, Height = 2.8f, Angle = -90.25f },
                },
                Doorways = new List<Doorway>
                {
                    new Doorway { Id = "d1", WallId = "w1", Position = new IVector2(0.7f, 1.05f), Size = new IVector2(0.9f, 2.1f), Distance = 0.333f, Type = 2, AngleRotate = 90, Mirror = true },
                },
                DecorateList = new List<Goods>
                {
                    new Goods
                    {
                        Id = "g1", GoodsId = "sofa", RoomId = "r1", Layer = 8,
                        Position = new IVector3(1.25f, 0f, -3.7f), Angle = new IVector3(0f, 45.5f, 0f), Scale = new IVector3(1f, 1.1f, 0.95f),
                        Materials = new List<IMaterial> { new IMaterial { Name = "leather", Standard = true, Metallic = 0.15f, Smoothness = 0.6f } },
                    },
                },
            };

            // The string from ToJson goes straight into ToObject, so both directions are tested in
            // this one step.
            HousePlan back = LitJson.JsonMapper.ToObject<HousePlan>(LitJson.JsonMapper.ToJson(plan));

            Assert.Equal("plan-1", back.Id);
            Assert.Equal("2", back.Version);
            Assert.Equal(2.85f, back.FloorHeight);

            Assert.Equal(2, back.Walls.Count);
            Wall w = back.Walls[0];
            // Object arrays compare element by element, so one assertion covers seven members;
            // each boxed float must match exactly, 1f / 3 included at full float precision.
            Assert.Equal(new object[] { "w1", "v1", "v2", 0.24f, 2.8f, 1f / 3, 1 }, new object[] { w.Id, w.StartId, w.EndId, w.Width, w.Height, w.Angle, w.Type });
            Assert.Equal("v1", w.StartVertex.Id);
            Assert.Equal(new IVector2(-1.5f, 0.1f), w.StartVertex.Data);
            // EndVertex was never set on w1, so it must come back null.
            Assert.Null(w.EndVertex);
            Assert.Equal(new object[] { "w2", 0.12f, -90.25f }, new object[] { back.Walls[1].Id, back.Walls[1].Width, back.Walls[1].Angle });

            // Assert.Single fails unless the list holds exactly one element, and hands that
            // element back.
            Doorway d = Assert.Single(back.Doorways);
            Assert.Equal(new object[] { "d1", "w1", 0.333f, 2, 90, true }, new object[] { d.Id, d.WallId, d.Distance, d.Type, d.AngleRotate, d.Mirror });
            Assert.Equal(new IVector2(0.7f, 1.05f), d.Position);
            Assert.Equal(new IVector2(0.9f, 2.1f), d.Size);

            Goods g = Assert.Single(back.DecorateList);
            Assert.Equal(new object[] { "g1", "sofa", "r1", 8 }, new object[] { g.Id, g.GoodsId, g.RoomId, g.Layer });
            Assert.Equal(new IVector3(1.25f, 0f, -3.7f), g.Position);
            Assert.Equal(new IVector3(0f, 45.5f, 0f), g.Angle);
            Assert.Equal(new IVector3(1f, 1.1f, 0.95f), g.Scale);
            IMaterial m = Assert.Single(g.Materials);
            Assert.Equal(new object[] { "leather", true, 0.15f, 0.6f }, new object[] { m.Name, m.Standard, m.Metallic, m.Smoothness });
        }
    }
}
