/*
 * Each test starts from a reset engine and a new empty plan, initialises the DataController for
 * that plan's id and builds a top-down layout camera under a Views object, then edits through
 * DataGenerator, the room, doorway and wall managers and the controller's move steps. Results are
 * checked on HousePlanHelper.Plan and on the scene objects under the controller's wall and room
 * parents. The managers keep their objects in dictionaries keyed by the plan's id and then the
 * object's id.
 */
using System;
using System.Linq;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using Xunit;

namespace Lanvafen.Tests
{
    using Room = Lanvafen.MelvoVio.Models.Room;

    // The 2D plan editor driven as LineDraw drives it: walls drawn point to point, a preset room dropped from the
    // drawing panel, a door dragged onto a wall, a vertex dragged, a wall deleted from its panel. A layout camera
    // looks straight down on the plan.
    [Collection("Engine")]
    public class PlanEditorTests : IDisposable
    {
        readonly Camera layout;

        public PlanEditorTests()
        {
            // Engine state is static and shared with the other Engine tests, so it is cleared
            // before and after each test.
            Engine.Reset();
            HousePlanHelper.Create();
            Singleton<DataController>.Instance.CheckInit(HousePlanHelper.PlanInfo.Id);
            new GameObject("2D");
            var views = new GameObject("Views");
            layout = new GameObject("LayoutView", typeof(Camera)).GetComponent<Camera>();
            layout.transform.SetParent(views.transform);
            // Orthographic size 5 shows 10 m top to bottom; placed 10 m above (2, 0, 0) and
            // pitched 90 degrees it looks straight down, so WorldToScreenPoint can turn a plan
            // point into a mouse position.
            layout.orthographic = true;
            layout.orthographicSize = 5;
            layout.transform.position = new Vector3(2, 10, 0);
            layout.transform.eulerAngles = new Vector3(90, 0, 0);
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        static HousePlan Plan { get { return HousePlanHelper.Plan; } }

        static DataGenerator Generator { get { return Singleton<DataGenerator>.Instance; } }

        static DataController Editor { get { return Singleton<DataController>.Instance; } }

        /// <summary>
        /// Coordinates come in x, y pairs, and each pair after the first ends a wall begun at the
        /// pair before; repeating the first point closes the loop, so 0,0 4,0 4,3 0,3 0,0 draws the
        /// four walls of a 4 x 3 m room.
        /// </summary>
        static void Draw(params float[] xy)
        {
            for (int i = 2; i < xy.Length; i += 2)
                Generator.AddWall(new MyVector2<Vector2>(new Vector2(xy[i - 2], xy[i - 1]), new Vector2(xy[i], xy[i + 1])));
            Generator.Generate();
            Engine.Tick(0.02f);
        }

        /// <summary>
        /// Shoelace formula over the room's vertices in order; the absolute value makes either
        /// winding positive. For the 4 x 3 room twice the area is 24, giving 12.
        /// </summary>
        static float Area(Room room)
        {
            Vector2[] p = room.VertexIds.Select(id => Plan.GetVertexData(id)).ToArray();
            float twice = 0;
            for (int i = 0; i < p.Length; i++)
                twice += p[i].x * p[(i + 1) % p.Length].y - p[(i + 1) % p.Length].x * p[i].y;
            return Mathf.Abs(twice) / 2;
        }

        [Fact]
        public void FourWallsDrawnCornerToCornerMakeOneRoom()
        {
            Draw(0, 0, 4, 0, 4, 3, 0, 3, 0, 0);

            Assert.Equal(4, Plan.Walls.Count);
            // The closing point coincides with the first, so there are four vertices, not five.
            Assert.Equal(4, Plan.Vertexs.Count);
            Room room = Assert.Single(Plan.Rooms);
            Assert.Equal(12f, Area(room), 3);
            Assert.Equal(new Vector2(4, 3), (Vector2)room.Size);
            Assert.Equal(4, Editor.WallsParent.childCount);
            Assert.NotNull(Editor.RoomsParent.Find(room.Id));
        }

        [Fact]
        public void AWallAcrossARoomCutsItInTwo()
        {
            Draw(0, 0, 4, 0, 4, 3, 0, 3, 0, 0);
            string id = Plan.Rooms[0].Id;

            // The new line runs from below the room to above it, through (2, 0) and (2, 3): top
            // and bottom each split in two and the line in three, 6 + 3 = 9 walls, and each half
            // is 2 x 3 = 6 m².
            Draw(2, -1, 2, 4);

            Assert.Equal(2, Plan.Rooms.Count);
            Assert.All(Plan.Rooms, r => Assert.Equal(6f, Area(r), 3));
            Assert.Contains(Plan.Rooms, r => r.Id == id);
            Assert.Equal(9, Plan.Walls.Count);
        }

        [Fact]
        public void APresetRoomMakesFourWallsAndARoom()
        {
            Singleton<RoomManager>.Instance.CreateRoom("preset", new Vector2(2, 1.5f), 101);
            // A drag goes in this order: prepare the moves, move, apply the drag action, check
            // EffectiveDrag, update the generator, then clear the move info; the door test below
            // keeps the same order for a vertex.
            var moves = Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id]["preset"].ParpaerMove();
            Editor.HouseMove(new Vector2(1, 0));
            Editor.DragRoomAction(moves, new Vector2(1, 0));
            Assert.False(Editor.EffectiveDrag());
            Generator.MoveUpdate();
            Editor.MoveInfoClear();

            Assert.Equal(4, Plan.Walls.Count);
            Room room = Assert.Single(Plan.Rooms);
            Assert.Equal("preset", room.Id);
            Assert.Equal(12f, Area(room), 3);
            // The expected middle (3, 1.5) is the (2, 1.5) given at creation plus the (1, 0) move.
            Assert.Equal(new Vector2(3, 1.5f), (Vector2)room.MidVert);
        }

        [Fact]
        public void ADoorKeepsItsDistanceWhenTheFarEndOfItsWallMoves()
        {
            Draw(0, 0, 4, 0);
            // The mouse is put over world point (1, 0, 0.3), just off the wall, and the door ends
            // up on the wall 1 m from its start.
            Input.SetMousePosition(layout.WorldToScreenPoint(new Vector3(1, 0, 0.3f)));
            Singleton<DoorwayManager>.Instance.CreateDoorway("door", DoorwayType.单开门, new Vector2(3, 1));
            DoorwayController door = Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id]["door"];
            door.ParpaerMove();
            door.UpdatePosition();
            door.MoveEndAction();
            Assert.Equal(Plan.Walls[0].Id, door.Model.WallId);
            Assert.Equal(1f, door.Model.Position.X, 3);
            Assert.Equal(0f, door.Model.Position.Y, 3);

            string far = Plan.Vertexs.Single(v => v.Data.X == 4).Id;
            Assert.False(Editor.CheckVertexOrAngleMove(far));
            var moves = Editor.PrepareVertexMoveSelf(far);
            // The wall now runs from (0, 0) to (3, 3); a door kept 1 m from the start lies at
            // (√0.5, √0.5), about (0.707, 0.707).
            Editor.VertexMove(far, new Vector2(3, 3));
            Editor.EdgeMoveChangeDoorway();
            Editor.DragVertexAction(moves);
            Assert.False(Editor.EffectiveDrag());
            Generator.MoveUpdate();
            Editor.MoveInfoClear();

            float d = (float)Math.Sqrt(0.5);
            Assert.Equal(d, door.Model.Position.X, 3);
            Assert.Equal(d, door.Model.Position.Y, 3);
            Assert.Equal(Plan.Walls[0].Id, door.Model.WallId);
        }

        [Fact]
        public void DeletingAWallRemovesItsRoomUntilUndone()
        {
            Draw(0, 0, 4, 0, 4, 3, 0, 3, 0, 0);
            Wall bottom = Plan.Walls.Single(w => Plan.GetVertexData(w.StartId).y == 0 && Plan.GetVertexData(w.EndId).y == 0);

            Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][bottom.Id].Delete();
            Engine.Tick(0.02f);

            // Without the bottom wall the outline no longer closes, so no room is left in the plan
            // or in the scene.
            Assert.Empty(Plan.Rooms);
            Assert.Equal(3, Plan.Walls.Count);
            Assert.Equal(0, Editor.RoomsParent.childCount);

            // One undo step brings back the wall and the room with it.
            HousePlanHelper.UndoRedo.StepRollback();
            Room room = Assert.Single(Plan.Rooms);
            Assert.Equal(12f, Area(room), 3);
            Assert.Equal(4, Plan.Walls.Count);
        }
    }
}
