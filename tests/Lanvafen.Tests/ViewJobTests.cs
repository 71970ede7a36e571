/*
 * Viewing and lighting tests on the running Player. Each test opens a View session with "/o" and
 * the sample plan file stripped of door and goods, waits two seconds, then types commands. Results
 * are read back from the plan JSON, from persistent/localconfig.json, and from live scene objects.
 * The scene is reached through reflection on types from the Player's own load context, and their
 * members are then read as dynamic. Each "using" block disposes the session, which stops the
 * Player and the server and deletes the data folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using Xunit;

namespace Lanvafen.Tests
{
    // The 3D viewing and lighting jobs as a user does them: the sample design opened with /o, typed commands into the
    // Player, then the cameras, lights and built objects read back from the running program.
    public class ViewJobTests
    {
        /// <summary>
        /// Scene path of the mini view, root of the tool, display and mode buttons.
        /// </summary>
        const string Mini = "UIRoot/UIBack/MiniView(Clone)/";

        // The server stand-in's sample design (a 4 x 3 m room), without its door and goods, opened from a .m3d file.
        sealed class View : JobSession
        {
            public View()
            {
                // Start launches the Player with the sample plan file; the two-second wait lets
                // the 3D house finish building before the first check.
                Start("/o", PlanFile(furnished: false)).Do("wait 2");
            }

            public string Config
            {
                // The file where confirmed settings are kept; tests read it after Confirm to see
                // what was saved.
                get { return File.ReadAllText(Path.Combine(Data, "persistent", "localconfig.json")); }
            }

            // The active object at a scene path, else null.
            public dynamic Find(string path)
            {
                // Uses the program's own GameObject type, since the test's copy of the engine
                // types would look in a different scene.
                return Type("UnityEngine.GameObject").GetMethod("Find").Invoke(null, new object[] { path });
            }

            public dynamic Get(dynamic gameObject, string component)
            {
                // Copied to a plain object first, so GetType and the LINQ lambda below bind
                // statically; C# allows no lambda argument in a call that is dispatched
                // dynamically.
                object go = gameObject;
                // Picks the parameterless generic GetComponent<T>() out of its overloads and
                // closes it over the program's component type.
                return go.GetType().GetMethods().First(m => m.Name == "GetComponent" && m.IsGenericMethod && m.GetParameters().Length == 0)
                    .MakeGenericMethod(Type(component)).Invoke(go, null);
            }

            public dynamic Static(string type, string property)
            {
                // Value of a static property on a type from the running program, such as
                // Camera.main.
                return Type(type).GetProperty(property).GetValue(null);
            }

            public dynamic Vector(float x, float y, float z)
            {
                // The Vector3 is built from the program's own type so it can be passed to the
                // program's methods; a Vector3 of the test's copy would be a different type to
                // them.
                return Activator.CreateInstance(Type("UnityEngine.Vector3"), x, y, z);
            }
        }

        [Fact]
        public void TwoDAndThreeDSwitchBuildsTheHouseFromThePlan()
        {
            using (View view = new View())
            {
                // Opened in 3D: walls, floor, ceiling and room built under Homes/<plan>, seen from the bird view.
                dynamic home = view.Find("Homes").transform.GetChild(0);
                // The sample 4 × 3 room has four walls.
                Assert.Equal(4, (int)home.Find("Walls").childCount);
                Assert.NotNull(home.Find("Floor/floor_r1"));
                Assert.NotNull(home.Find("Ceiling/ceiling_r1"));
                Assert.NotNull(home.Find("Rooms/r1"));
                Assert.NotNull(view.Find("Views/BirdView"));

                // GoDraw switches to the 2D drawing view: LayoutView takes the place of BirdView.
                string screen = view.Do("click " + Mini + "GoDraw", "wait 2", "show UIRoot/UIBack");
                Assert.Contains("DrawView(Clone)", screen);
                Assert.Contains("SetSunView(Clone)", screen);
                Assert.NotNull(view.Find("Views/LayoutView"));
                Assert.Null(view.Find("Views/BirdView"));

                // A second room, 3 m by 2 m, drawn apart from the first with the rectangle tool: the walls are built afresh, 4 and 4.
                string rect = "click UIRoot/UIBack/DrawView(Clone)/Draw/Rect";
                // The rectangle is dragged from screen point (462, 291) to (711, 457). The mouse
                // then moves away to (1708, 125) before the tool is clicked again.
                view.Do(rect, "mouse 462 291 move", "mouse 462 291 down", "mouse 586 374 move", "mouse 711 457 move", "mouse 711 457 up", "mouse 1708 125 move", rect);
                // 8 walls = the room's 4 + the rectangle's 4.
                Assert.Equal(8, view.Plan["Walls"].AsArray().Count);
                screen = view.Do("click " + Mini + "GoDecorate", "wait 2", "show UIRoot");
                Assert.DoesNotContain("DrawView(Clone)", screen);
                Assert.Contains("CameraControl", screen);
                Assert.NotNull(view.Find("Views/BirdView"));
                // Back in 3D, the Walls node holds all 8.
                Assert.Equal(8, (int)view.Find("Homes").transform.GetChild(0).Find("Walls").childCount);
            }
        }

        [Fact]
        public void CameraPanelSwitchesTheView()
        {
            using (View view = new View())
            {
                // TopView replaces BirdView, and no EasingCamera is left in the scene.
                view.Do("click UIRoot/UIMiddle/CameraControl/view/TopView", "wait 2");
                Assert.NotNull(view.Find("Views/TopView"));
                Assert.Null(view.Find("Views/BirdView"));
                Assert.Null(view.Find("Views/EasingCamera"));
                Assert.Equal("TopView", (string)view.Static("UnityEngine.Camera", "main").name);

                view.Do("click UIRoot/UIMiddle/CameraControl/view/RoamingView", "wait 2");
                Assert.Null(view.Find("Views/TopView"));
                // The walker stands in the room, at eye height.
                dynamic eye = view.Static("UnityEngine.Camera", "main").transform.position;
                // x 2 and z 1.5 are the middle of the 4 × 3 m room; each position is compared to
                // one decimal place.
                Assert.Equal(2f, (float)eye.x, 1);
                Assert.Equal(1.6f, (float)eye.y, 1);
                Assert.Equal(1.5f, (float)eye.z, 1);
            }
        }

        [Fact]
        public void CameraOrbitsZoomsPansAndWalks()
        {
            using (View view = new View())
            {
                dynamic bird = view.Find("Views/BirdView/Camera").transform, target = view.Find("Views/BirdView/Target").transform;
                // Pitch and camera-to-target distance are taken before the gestures so each change
                // can be measured.
                float pitch = bird.eulerAngles.x, distance = (bird.position - target.position).magnitude;
                // A left-button drag from (900, 500) to (1000, 600) orbits the camera, so its
                // pitch changes.
                view.Do("mouse 900 500", "mouse 900 500 down", "mouse 1000 600", "mouse 1000 600 up");
                Assert.NotEqual(pitch, (float)bird.eulerAngles.x, 1);
                view.Do("scroll Views 300", "wait 1");
                // Scrolling over Views zooms in by more than 0.1 of distance.
                Assert.True((bird.position - target.position).magnitude < distance - 0.1f);
                float x = target.position.x;
                view.Do("mouse 900 500", "mouse 900 500 down right", "mouse 1100 500", "mouse 1100 500 up right");
                // A right-button drag 200 pixels to the right pans the target more than 0.5 toward
                // lower x.
                Assert.True(target.position.x < x - 0.5f);

                view.Do("click UIRoot/UIMiddle/CameraControl/view/RoamingView", "wait 2");
                dynamic walker = view.Find("Views/RoamingView/Walker").transform;
                // From z 1.5, two W presses move the walker past 1.8. After LeftArrow and Q, x is
                // below 1.9 and the yaw has wrapped past 0 to above 350.
                view.Do("key W", "key W", "key LeftArrow", "key Q");
                Assert.True(walker.position.z > 1.8f);
                Assert.True(walker.position.x < 1.9f);
                Assert.True(walker.eulerAngles.y > 350f);

                view.Do("click UIRoot/UIMiddle/CameraControl/view/TopView", "wait 2");
                dynamic top = view.Find("Views/TopView").transform;
                view.Do("mouse 900 500", "mouse 900 500 down right", "mouse 1100 700", "mouse 1100 700 up right", "wait 1");
                // A right-button drag pans the top view to x below 1.5 and z below 1.
                Assert.True(top.position.x < 1.5f && top.position.z < 1f);
            }
        }

        [Fact]
        public void MiniMapJumpsIntoTheRoom()
        {
            using (View view = new View())
            {
                // Three W presses carry the walker past z 1.9, away from the middle at 1.5.
                view.Do("click UIRoot/UIMiddle/CameraControl/view/RoamingView", "wait 2", "key W", "key W", "key W");
                dynamic walker = view.Find("Views/RoamingView/Walker").transform;
                Assert.True(walker.position.z > 1.9f);

                // The Display toggle shows the mini view's Group and brings up the NavView.
                Assert.Contains("Group", view.Do("click " + Mini + "Display/Toggle", "show " + Mini));
                Assert.NotNull(view.Find("Views/NavView"));
                // A right click on the room's floor in the mini-map puts the walker back in the room's free middle.
                dynamic at = view.Get(view.Find("Views/NavView/Holder/NavCamera"), "UnityEngine.Camera").WorldToScreenPoint(view.Vector(2, 0, 1.5f));
                string point = (int)at.x + " " + (int)at.y;
                view.Do("mouse " + point, "mouse " + point + " down right", "mouse " + point + " up right", "wait 1");
                Assert.Equal(1.5f, (float)walker.position.z, 1);
                // The right click on the mini-map also selects room r1.
                Assert.Equal("r1", (string)view.Type("DecorateMenuModel").GetField("curSelectRoomId").GetValue(null));
            }
        }

        [Fact]
        public void AltVEntersVrAndEscapeLeavesIt()
        {
            using (View view = new View())
            {
                // Alt+V swaps the current view for VRView.
                view.Do("key LeftAlt+V", "wait 2");
                Assert.NotNull(view.Find("Views/VRView"));
                // The UI rides on the right controller, which the Vive input module drives.
                Assert.NotNull(view.Find("Views/VRView/Rig/[CameraRig]/Controller (right)/UIRoot"));
                // ViveControllerInput on the EventSystem is enabled in VR; after Escape it is
                // disabled again.
                Assert.True((bool)view.Get(view.Find("EventSystem"), "ViveControllerInput").enabled);
                Assert.NotNull(view.Get(view.Find("Views/VRView/Rig/[CameraRig]/Camera"), "VRTK.VRTK_PlayerObject"));

                view.Do("key Escape", "wait 2");
                Assert.NotNull(view.Find("Views/BirdView"));
                Assert.Null(view.Find("Views/VRView"));
                Assert.Contains("CameraControl", view.Do("show UIRoot/UIMiddle"));
                Assert.False((bool)view.Get(view.Find("EventSystem"), "ViveControllerInput").enabled);
            }
        }

        [Fact]
        public void EffectsPanelSetsTheQuality()
        {
            using (View view = new View())
            {
                // The Share tool opens the effects panel, which lists no ImageEffects at first.
                string panel = view.Do("click " + Mini + "Tool/Toggle", "wait 1", "click " + Mini + "ToolGroup/Share", "show UIRoot/UIMiddle/EffectsControl");
                Assert.DoesNotContain("ImageEffects", panel);
                // After Low and LeftShift+M, the panel lists ImageEffects.
                panel = view.Do("click UIRoot/UIMiddle/EffectsControl/QualitySetting/Quality/Low", "key LeftShift+M", "show UIRoot/UIMiddle/EffectsControl");
                Assert.Contains("ImageEffects", panel);
                // Low turns ambient occlusion and reflections off.
                dynamic profile = view.Type("EffectControlView").GetField("profile", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                Assert.False((bool)profile.ambientOcclusion.enabled);
                Assert.False((bool)profile.screenSpaceReflection.enabled);
                Assert.True((bool)profile.bloom.enabled);

                view.Do("click UIRoot/UIMiddle/EffectsControl/QualitySetting/Confirm");
                // Confirm writes the quality to the config file and closes the panel.
                Assert.Contains("{\"Key\":\"Quality\",\"Value\":\"Low\"}", view.Config);
                Assert.Null(view.Find("UIRoot/UIMiddle/EffectsControl"));
                // The next start runs at the level of Low ("Beautiful", the fifth).
                view.Start("/o", view.PlanFile(furnished: false)).Do("wait 2");
                // m_Level is the quality level index, counted from 0.
                Assert.Equal(4, (int)view.Type("UnityEngine.QualitySettings").GetField("m_Level", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
            }
        }

        [Fact]
        public void FilterPutsTheLookupTableOnTheCameras()
        {
            using (View view = new View())
            {
                string panel = view.Do("click " + Mini + "Tool/Toggle", "wait 1", "click " + Mini + "ToolGroup/Filter", "wait 1", "show UIRoot/UIMiddle/FilterView(Clone)");
                Assert.Contains("Label \"Cold\"", panel);
                view.Do("click UIRoot/UIMiddle/FilterView(Clone)/Content/Template(Clone)#2");
                // The second entry in the filter list is labelled Cold, and its table goes on the
                // bird view camera.
                Assert.Equal("Cold", (string)view.Get(view.Find("Views/BirdView/Camera"), "Lutify").LookupTexture.name);
                // The camera switched to takes the same table.
                view.Do("click UIRoot/UIMiddle/CameraControl/view/TopView", "wait 2");
                Assert.Equal("Cold", (string)view.Get(view.Find("Views/TopView"), "Lutify").LookupTexture.name);
            }
        }

        [Fact]
        public void LowFrameRateWarnsOnce()
        {
            using (View view = new View())
            {
                // Frames of a slow machine (4 a second) for over 30 seconds.
                MethodInfo tick = view.Type("UnityEngine.Engine").GetMethod("Tick");
                // 150 ticks of 0.25 s make 37.5 s at 4 frames a second.
                for (int i = 0; i < 150; i++) tick.Invoke(null, new object[] { 0.25f });
                string box = view.Do("show UIRoot/MessageBox");
                Assert.Contains("性能警告", box);
                Assert.Contains("继续使用", box);
                // The True button dismisses the warning.
                view.Do("click UIRoot/MessageBox/Action/True/Button");
                for (int i = 0; i < 150; i++) tick.Invoke(null, new object[] { 0.25f });
                // Another 37.5 s of slow frames brings no box back; "no such active object" is
                // what "show" prints when the path finds nothing.
                Assert.Contains("no such active object", view.Do("show UIRoot/MessageBox"));
                Assert.Contains("CameraControl", view.Do("show UIRoot/UIMiddle"));
            }
        }

        [Fact]
        public void SunViewTurnsTheSun()
        {
            using (View view = new View())
            {
                view.Do("click " + Mini + "GoDraw", "wait 2");
                dynamic sun = view.Find("Homes").transform.GetChild(0).Find("Lights/Sun/Light");
                // The sun starts at a yaw of 270°.
                Assert.Equal(270f, (float)sun.eulerAngles.y, 1);
                // Dragged from its place on the ellipse to the top of the screen.
                view.Do("drag UIRoot/UIBack/SetSunView(Clone) 960 1000", "mouse 960 1000 down", "mouse 960 1000 up", "wait 1");
                // The drag turns the sun to 180°, and the plan's sun position gets a Y of 1.
                Assert.Equal(180f, (float)sun.eulerAngles.y, 1);
                Assert.Equal(1f, (float)view.Plan["SunLight"]["Position"]["Y"], 2);
            }
        }

        [Fact]
        public void DayAndNightSwitchTheLights()
        {
            using (View view = new View())
            {
                dynamic sun = view.Get(view.Find("Homes").transform.GetChild(0).Find("Lights/Sun/Light").gameObject, "UnityEngine.Light");
                // The Display toggle, the group's Arraw and then Info switch to night.
                view.Do("click " + Mini + "Display/Toggle", "click " + Mini + "Group/Arraw", "wait 1", "click " + Mini + "Group/Menu/Info", "wait 1");
                // At night the plan's sun time is 20, ambient red is 0.2, the skybox is SKY and
                // the sun light is off.
                Assert.Equal(20, (int)view.Plan["SunLight"]["Time"]);
                Assert.Equal(0.2f, (float)view.Static("UnityEngine.RenderSettings", "ambientLight").r, 2);
                Assert.Equal("SKY", (string)view.Static("UnityEngine.RenderSettings", "skybox").name);
                Assert.False((bool)sun.enabled);

                // Info again switches back to day: time 9, ambient red 0.6, sun on.
                view.Do("click " + Mini + "Group/Menu/Info", "wait 1");
                Assert.Equal(9, (int)view.Plan["SunLight"]["Time"]);
                Assert.Equal(0.6f, (float)view.Static("UnityEngine.RenderSettings", "ambientLight").r, 2);
                Assert.True((bool)sun.enabled);
                // The fill light, off at night, is found and lit again.
                Assert.True((bool)view.Find("Homes").transform.GetChild(0).Find("Lights/FilllightSFX").gameObject.activeSelf);
            }
        }

        [Fact]
        public void LightingWindowAddsSwitchesAndSelectsARoomLight()
        {
            using (View view = new View())
            {
                const string window = "UIRoot/UIMiddle/LightingShowView/";
                // Add creates a light named 灯光1 in the lighting window's list.
                string shown = view.Do("click " + Mini + "Tool/Toggle", "wait 1", "click " + Mini + "ToolGroup/Lighting", "click " + window + "Add", "wait 1", "show " + window + "Lights");
                Assert.Contains("灯光1", shown);
                JsonNode light = view.Plan["Lights"][0];
                string id = (string)light["Id"];
                Assert.True((bool)light["Power"]);
                // The lamp object sits under room r1 and is named by the light's id.
                dynamic lamp = view.Find("Homes").transform.GetChild(0).Find("Rooms/r1/" + id);
                dynamic bulb = view.Get(lamp.Find("light/light1").gameObject, "UnityEngine.Light");
                Assert.True((bool)bulb.enabled);

                // Switch turns both the plan's Power flag and the scene light off.
                view.Do("click " + window + "Lights/" + id + "/Switch");
                Assert.False((bool)view.Plan["Lights"][0]["Power"]);
                Assert.False((bool)bulb.enabled);

                // Picking the light selects its lamp, with the lamp panel.
                Assert.Contains("LightingControlView", view.Do("click " + window + "Lights/" + id + "/Name", "show UIRoot/UIMiddle"));
                // Selecting the light from its name puts a GameobjectManager on its lamp.
                Assert.NotNull(view.Get(lamp.gameObject, "GameobjectManager"));
            }
        }

        [Fact]
        public void LampPanelSetsColourIntensityRangeAndAngle()
        {
            using (View view = new View())
            {
                const string panel = "UIRoot/UIMiddle/LightingControlView/";
                view.Do("click " + Mini + "Tool/Toggle", "wait 1", "click " + Mini + "ToolGroup/Lighting", "click UIRoot/UIMiddle/LightingShowView/Add", "wait 1");
                string id = (string)view.Plan["Lights"][0]["Id"];
                // The lamp is selected by its name, then set to spot, and intensity, range, angle
                // and the green channel are typed into the panel.
                view.Do("click UIRoot/UIMiddle/LightingShowView/Lights/" + id + "/Name", "click " + panel + "type/spot", "type " + panel + "intensity/input 3",
                    "type " + panel + "range/input 8", "type " + panel + "angle/input 60", "type " + panel + "color/g 128");
                JsonNode saved = view.Plan["Lights"][0];
                // Type 1 in the plan goes with the Spot light type checked below.
                Assert.Equal(1, (int)saved["Type"]);
                Assert.Equal(3f, (float)saved["Intensity"]);
                Assert.Equal(8f, (float)saved["Range"]);
                Assert.Equal(60f, (float)saved["Angle"]);
                // The green value 128 is stored as 128 / 255 ≈ 0.502.
                Assert.Equal(0.502f, (float)saved["Color"]["G"], 3);
                dynamic bulb = view.Get(view.Find("Homes").transform.GetChild(0).Find("Rooms/r1/" + id + "/light/light1").gameObject, "UnityEngine.Light");
                Assert.Equal("Spot", bulb.type.ToString());
                Assert.Equal(3f, (float)bulb.intensity);
                Assert.Equal(8f, (float)bulb.range);
                Assert.Equal(60f, (float)bulb.spotAngle);
                Assert.Equal(0.502f, (float)bulb.color.g, 3);
            }
        }

        [Fact]
        public void AmbientSliderSetsTheBrightness()
        {
            using (View view = new View())
            {
                // A press at the middle of the slider.
                view.Do("click " + Mini + "Tool/Toggle", "wait 1", "click " + Mini + "ToolGroup/Share", "click UIRoot/UIMiddle/EffectsControl/QualitySetting/Ambient/Slider");
                Assert.Equal(0.5f, (float)view.Static("UnityEngine.RenderSettings", "ambientLight").r, 2);
                view.Do("click UIRoot/UIMiddle/EffectsControl/QualitySetting/Confirm");
                // Confirm stores the brightness in the config as the text "0.5".
                Assert.Contains("{\"Key\":\"AmbientBrightness\",\"Value\":\"0.5\"}", view.Config);
            }
        }
    }
}
