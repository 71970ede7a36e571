/*
 * Builds one small scene by hand for each test: a temp Resources folder with a sofa prefab, a
 * loaded plan p1, a camera looking straight down, a 4 by 3 room registered with the plan's
 * RoomsManager, and a sofa placed through a create command. The current plan's CommandManager is
 * the one field every test uses to run commands, undo and redo them. Step, Gesture and Drag drive
 * the sofa's FurnitureItem the same way: mark the next command as new, set a parameter and run the
 * command for every frame, then push the finished command for undo. Dispose puts back the global
 * state (current plan, engine, data path) and deletes the temp folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Lanvafen.Tests
{
    // Furniture in a 4 x 3 room of the current plan, changed through the plan's CommandManager as GameobjectManager
    // does it: the item's component builds the command, the manager runs it, and it is kept for undo when the
    // gesture ends. A camera looks straight down on the room, so a drag of the mouse moves the item on the floor.
    [Collection("Engine")]
    public class CommandTests : IDisposable
    {
        /// <summary>
        /// Kept so Dispose can restore the data path, which the constructor points at the temp
        /// folder.
        /// </summary>
        readonly string dataPath = Application.dataPath;
        /// <summary>
        /// A fresh folder per test, so a left-over prefab or plan from another run cannot be
        /// loaded.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "commands-" + Guid.NewGuid().ToString("N"));
        readonly CommandManager commands = new CommandManager();
        /// <summary>
        /// The plan name matches the id loaded into HousePlanHelper and given to the current plan.
        /// </summary>
        readonly DecoratePlan decorateplan = new DecoratePlan { planname = "p1" };
        readonly DecorateItem sofa;

        public CommandTests()
        {
            // The engine scene is static, so it is cleared first; otherwise objects from the last
            // test would stay in it.
            Engine.Reset();
            Directory.CreateDirectory(Path.Combine(dir, "Resources", "Test"));
            // The prefab needs a BoxCollider so the item can be hit; NewItem's path Re:Test/Sofa
            // is resolved to this file.
            File.WriteAllText(Path.Combine(dir, "Resources", "Test", "Sofa.prefab"), "{\"name\":\"Sofa\",\"components\":[{\"type\":\"BoxCollider\"}]}");
            // Set after the folder is written, so Resources loads resolve under the temp folder.
            Application.dataPath = dir;
            HousePlanHelper.Load(new Lanvafen.MelvoVio.Models.HousePlanInfo { Id = "p1" }, new Lanvafen.MelvoVio.Models.HousePlan { Id = "p1", Version = "2.0" });

            // House must name the GameObject made next, which holds Floor and Ceiling.
            HouseType.House = "House";
            var house = new GameObject("House").transform;
            new GameObject("Floor").transform.SetParent(house);
            new GameObject("Ceiling").transform.SetParent(house);
            var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            // Placed above the room's centre (2, 1.5) and pitched 90 degrees, so the screen's x
            // follows world x and its y follows world z.
            camera.transform.position = new Vector3(2, 10, 1.5f);
            camera.transform.eulerAngles = new Vector3(90, 0, 0);

            // The room is given by hand (RoomsManager builds rooms from the house's walls): its walls, floor,
            // ceiling and largest rectangle, registered with the plan's RoomsManager.
            Vector3[] outline = { new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(4, 0, 3), new Vector3(0, 0, 3) };
            var room = new Room { roomname = "r1", room = new GameObject("r1"), decorateplan = decorateplan, RefreshProbe = id => { } };
            // The largest rectangle is the whole room: centre (2, 0, 1.5), 4 by 3.
            room.maxrectarea = new Area(new Vector3(2, 0, 1.5f), 4, 3, 0);
            room.mfloor = new Floor(outline, "r1");
            room.mceiling = new Ceiling(outline, "r1");
            for (int i = 0; i < 4; i++)
                room.Sides.Add(new Map_Side(new Vector2(outline[i].x, outline[i].z), new Vector2(outline[(i + 1) % 4].x, outline[(i + 1) % 4].z), i % 2 == 0 ? 0 : 90, 0.2f));
            decorateplan.room = room;
            var rooms = new RoomsManager(null);
            ((List<Room>)typeof(RoomsManager).GetField("rooms", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(rooms)).Add(room);
            // The current plan ties the shared commands, rooms and decoration managers together;
            // every command the tests run finds them through it.
            ISingleton<PlansManager>.Instance.curplan = new HomePlan { planid = "p1", commandmanager = commands, roomsmanager = rooms, decoratemanager = new DecorateManager(null, rooms) };

            // Placed as DecoratePlan places goods: the create command runs at once.
            sofa = NewItem("sofa", Vector3.zero);
            // Run directly rather than through a gesture, so creating the sofa is not on the undo
            // stack.
            commands.ExeBehavious(new CreateItemCommand(ObjBehaviour.Create, sofa, sofa.itemid, null, true));
            // The frames let the created item's object and components finish setting up before a
            // test reads them.
            Frames();
        }

        public void Dispose()
        {
            ISingleton<PlansManager>.Instance.curplan = null;
            Engine.Reset();
            Application.dataPath = dataPath;
            Directory.Delete(dir, true);
        }

        // A goods item on the floor of r1 at an offset from the room's centre, in half sizes of the room.
        DecorateItem NewItem(string id, Vector3 relative)
        {
            var data = new DecoData();
            // The item is attached to floor_r1 in room r1 and carries the relative offset given.
            data.CreateItem("101", 10, 11, "Re:Test/Sofa", id, "floor_r1", string.Empty, "r1", Vector3.one, Vector3.one, relative, Vector3.zero, null, null);
            var item = new JiajuItem { decorateplan = decorateplan };
            item.InitData(data);
            return item;
        }

        static void Frames()
        {
            // Ten ticks of 0.05 s, half a second of engine time.
            for (int i = 0; i < 10; i++)
                Engine.Tick(0.05f);
        }

        /// <summary>
        /// Read each time rather than cached, since the component is only on the game object after
        /// the create command ran.
        /// </summary>
        FurnitureItem Furniture { get { return sofa.itemgameobj.GetComponent<FurnitureItem>(); } }

        // One frame of a gesture: the first starts a new command; the command is run at once.
        void Step(ObjBehaviour behaviour, object param)
        {
            // The parameter is set first because GetCommand builds or extends the command from it.
            Furniture.SetParam(behaviour, param);
            commands.AddCommand(Furniture.GetCommand(behaviour));
            // Running the queued command at once is what moves the item during the gesture.
            commands.ExeBehavious();
        }

        void Gesture(ObjBehaviour behaviour, params object[] steps)
        {
            // Set before the first step only: that step starts a new command and the later ones
            // extend it.
            Furniture.isnewcommand = true;
            foreach (object step in steps)
                Step(behaviour, step);
            // Pushing the finished command at the end makes the whole gesture one undo step.
            commands.OnPush((Command)Furniture.GetCommand(behaviour));
            Frames();
        }

        // Press on the item, drag 50 pixels to the right and stay there a frame before letting go.
        void Drag()
        {
            // The item's own position on screen, so the press lands on it.
            Vector3 from = Camera.main.WorldToScreenPoint(sofa.itemgameobj.transform.position);
            Furniture.isnewcommand = true;
            // Press, move 50 pixels right, then hold the same point for one more frame.
            foreach (Vector3 mouse in new[] { from, from + new Vector3(50, 0, 0), from + new Vector3(50, 0, 0) })
            {
                Input.SetMousePosition(mouse);
                Step(ObjBehaviour.Trans, "trans");
            }
            commands.OnPush((Command)Furniture.GetCommand(ObjBehaviour.Trans));
            Frames();
        }

        static void Near(Vector3 expected, Vector3 actual)
        {
            // Within 0.01 of each other counts as equal.
            Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);
        }

        static void Same(Quaternion expected, Quaternion actual)
        {
            // q and -q are the same rotation, so the absolute dot product is compared; 0.9999
            // allows rounding.
            Assert.True(Mathf.Abs(Quaternion.Dot(expected, actual)) > 0.9999f, expected + " != " + actual);
        }

        [Fact]
        public void MoveTurnAndScaleAreUndoneOneByOneAndRedone()
        {
            Transform t = sofa.itemgameobj.transform;
            Vector3 start = t.position;
            Quaternion unturned = t.rotation;

            Drag();
            Gesture(ObjBehaviour.Rotate, 90f);
            Gesture(ObjBehaviour.Scale, new Vector3(2, 2, 2));
            Vector3 moved = t.position;
            Quaternion turned = t.rotation;
            // 50 pixels right must move the item more than 0.3 along x.
            Assert.True(moved.x > start.x + 0.3f);
            // The drag was purely horizontal on a camera looking straight down, so z stays put.
            Assert.Equal(start.z, moved.z, 3);
            Same(Quaternion.AngleAxis(90, Vector3.up) * unturned, turned);
            Near(new Vector3(2, 2, 2), t.localScale);

            // Undo goes back in reverse order: scale first, and the rotation is left turned until
            // the next undo.
            commands.OnUndo();
            Frames();
            Near(Vector3.one, t.localScale);
            Same(turned, t.rotation);
            commands.OnUndo();
            Frames();
            Same(unturned, t.rotation);
            // Undoing the rotation leaves the moved position in place.
            Near(moved, t.position);
            commands.OnUndo();
            Frames();
            Near(start, t.position);

            // All three are redone before a single set of frames, and all three changes come back.
            commands.OnRedo();
            commands.OnRedo();
            commands.OnRedo();
            Frames();
            Near(moved, t.position);
            Same(turned, t.rotation);
            Near(new Vector3(2, 2, 2), t.localScale);
        }

        [Fact]
        public void ACopyIsTakenOutAgainByUndo()
        {
            Furniture.SetParam(ObjBehaviour.Copy, 0);
            var copy = (CopyItemCommand)Furniture.GetCommand(ObjBehaviour.Copy);
            // vpos gives the copy its place, set before the command is run.
            copy.vpos = new Vector3(1, 0, 1);
            // Run and kept for undo in one call, not built frame by frame as a gesture.
            commands.ActiveBehavious(copy);
            Frames();
            // The command's undoparam holds the new item's id, which finds the copy in the plan.
            DecorateItem made = decorateplan.decorateitems.Find(d => d.itemid == (string)copy.undoparam);
            Assert.NotSame(sofa, made);
            Assert.True(made.itemgameobj.activeSelf);
            Near(new Vector3(1, 0, 1), made.itemgameobj.transform.position);
            // The copy is registered with HousePlanHelper as well as with the plan.
            Assert.NotNull(HousePlanHelper.GetDecorateItem(made.itemid));

            commands.OnUndo();
            Assert.DoesNotContain(made, decorateplan.decorateitems);
            Assert.False(made.itemgameobj.activeSelf);
            // Undo takes the copy out of both the plan's list and HousePlanHelper and hides its
            // object, leaving the original.
            Assert.Null(HousePlanHelper.GetDecorateItem(made.itemid));
            Assert.Contains(sofa, decorateplan.decorateitems);
        }

        [Fact]
        public void ARemovedItemComesBackByUndo()
        {
            // The remove gesture needs a parameter, though the command reads nothing from it here.
            Gesture(ObjBehaviour.Remove, 0);
            Assert.False(sofa.itemgameobj.activeSelf);
            Assert.DoesNotContain(sofa, decorateplan.decorateitems);
            Assert.Null(HousePlanHelper.GetDecorateItem("sofa"));

            commands.OnUndo();
            Assert.True(sofa.itemgameobj.activeSelf);
            Assert.Contains(sofa, decorateplan.decorateitems);
            Assert.NotNull(HousePlanHelper.GetDecorateItem("sofa"));
        }

        // The shape DecoratePlan gives a new texture: the old item out and the new one in, one step for undo.
        [Fact]
        public void AMacroIsUndoneAsOneStep()
        {
            // The chair is made but not created; the macro's create command is what places it.
            DecorateItem chair = NewItem("chair", new Vector3(-0.5f, 0, -0.5f));
            var macro = new MacroCommand();
            macro.AddCommand(new RemoveItemCommand(ObjBehaviour.Remove, "r1", "sofa", null, null));
            macro.AddCommand(new CreateItemCommand(ObjBehaviour.Create, chair, chair.itemid, null, true));
            commands.ActiveBehavious(macro);
            Frames();
            // After the macro the plan holds the chair alone: the sofa's removal ran too.
            Assert.Equal(new[] { chair }, decorateplan.decorateitems);

            // One undo brings back the sofa and hides the chair, so both commands are reversed as
            // a single step.
            commands.OnUndo();
            Assert.Equal(new[] { sofa }, decorateplan.decorateitems);
            Assert.True(sofa.itemgameobj.activeSelf);
            Assert.False(chair.itemgameobj.activeSelf);

            commands.OnRedo();
            Assert.Equal(new[] { chair }, decorateplan.decorateitems);
            Assert.True(chair.itemgameobj.activeSelf);
        }
    }
}
