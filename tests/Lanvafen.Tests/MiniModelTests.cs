/*
 * Loads a hand-built L-shaped plan through HousePlanHelper, sets which room is selected and calls
 * MiniModel.Calcule, then checks the layout size and centre and the room and roaming centres it
 * writes back. Plan coordinates come back on the x and z axes, with y left at 0.
 */
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using Xunit;

namespace Lanvafen.Tests
{
    // The scene class Room (global) would otherwise hide the model.
    using Room = Lanvafen.MelvoVio.Models.Room;

    // MiniModel.Calcule places the cameras from the current plan: layout centre and size over every vertex,
    // the roaming view in the selected room. No 3D house is built here, so the roaming view stands on the room's middle.
    [Collection("Engine")]
    public class MiniModelTests
    {
        /// <summary>
        /// Vertices span x from -2 to 6 and y from -1 to 5; each room's MidVert and Size are set
        /// directly, and the tests expect the room centre to be that MidVert.
        /// </summary>
        static HousePlan LShapedPlan()
        {
            var vertexs = new List<Vertex>
            {
                new Vertex("a", new IVector2(-2, -1)), new Vertex("b", new IVector2(6, -1)), new Vertex("c", new IVector2(6, 3)),
                new Vertex("d", new IVector2(2, 3)), new Vertex("e", new IVector2(2, 5)), new Vertex("f", new IVector2(-2, 5)),
            };
            var rooms = new List<Room>
            {
                new Room { Id = "r1", Name = "客厅", VertexIds = new List<string> { "a", "b", "c", "d" }, MidVert = new IVector2(2, 1), Size = new IVector2(8, 4) },
                new Room { Id = "r2", Name = "主卧", VertexIds = new List<string> { "a", "d", "e", "f" }, MidVert = new IVector2(0, 3), Size = new IVector2(4, 4) },
            };
            return new HousePlan { Id = "p1", Vertexs = vertexs, Rooms = rooms, Walls = new List<Wall>(), Doorways = new List<Doorway>(), DecorateList = new List<Goods>() };
        }

        static void Calcule(HousePlan plan, string selectedRoom, out Vector3 layoutCenter, out Vector3 wanderCenter, out Vector3 roomCenter, out Vector2 layoutSize)
        {
            HousePlanHelper.Load(new HousePlanInfo { Id = plan.Id, Name = "calcule" }, plan);
            // The selected room is static, so it is set on every call rather than left over from
            // an earlier test.
            DecorateMenuModel.curSelectRoomId = selectedRoom;
            // ref arguments must be assigned before the call.
            layoutCenter = wanderCenter = roomCenter = Vector3.zero;
            layoutSize = Vector2.zero;
            MiniModel.Calcule(ref layoutCenter, ref wanderCenter, ref roomCenter, ref layoutSize);
        }

        [Fact]
        public void LayoutCoversEveryVertexAndRoamingUsesTheSelectedRoom()
        {
            Calcule(LShapedPlan(), "r2", out var layoutCenter, out var wanderCenter, out var roomCenter, out var layoutSize);

            // 8 = 6 - (-2) across x and 6 = 5 - (-1) across y; the centre (2, 2) is the middle of
            // each range, placed at x 2, z 2.
            Assert.Equal(new Vector2(8, 6), layoutSize);
            Assert.Equal(new Vector3(2, 0, 2), layoutCenter);
            // r2's MidVert (0, 3) comes back as x 0, z 3.
            Assert.Equal(new Vector3(0, 0, 3), roomCenter);
            Assert.Equal(roomCenter, wanderCenter);
        }

        [Fact]
        public void WithNoRoomSelectedTheFirstRoomIsUsed()
        {
            // An empty id selects no room, so r1, first in the list, gives (2, 1) from its
            // MidVert.
            Calcule(LShapedPlan(), string.Empty, out _, out var wanderCenter, out var roomCenter, out _);

            Assert.Equal(new Vector3(2, 0, 1), roomCenter);
            Assert.Equal(new Vector3(2, 0, 1), wanderCenter);
        }
    }
}
