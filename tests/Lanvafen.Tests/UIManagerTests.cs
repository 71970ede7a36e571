using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Lanvafen.Tests
{
    // Screens opened through UIManager on the engine stand-in, with two tiny view layouts: BgView (its real
    // controller) and HomeView, given here to a controller that writes down the order of its calls.
    [Collection("Engine")]
    public class UIManagerTests : IDisposable
    {
        /// <summary>
        /// Swapped into UIManager's private controller map, so HomeView is built through this
        /// class. Its Forward layer is why HomeView is found under UIForward.
        /// </summary>
        class OrderController : UIController
        {
            public readonly List<string> calls = new List<string>();

            public OrderController() : base(UIType.HomeView, UILayer.Forward, UIDepth.Forward) { }

            /// <summary>
            /// Records the parent's name, which shows the view is already under its layer when
            /// SetView runs.
            /// </summary>
            protected override void SetView() { calls.Add("SetView under " + view.transform.parent.name); }

            public override void PassValue(params object[] args) { calls.Add("PassValue " + string.Join(",", args)); }
        }

        class OrderView : ViewPresenter
        {
            /// <summary>
            /// Gets the controller through UIManager, so "Show" lands in the same list after
            /// SetView and PassValue. It then calls base so the normal show still happens.
            /// </summary>
            public override void Show(Action callback = null)
            {
                ((OrderController)UIManager.Instance.GetController(UIType.HomeView)).calls.Add("Show");
                base.Show(callback);
            }
        }

        /// <summary>
        /// Kept so Dispose can restore the global path for other tests.
        /// </summary>
        readonly string dataPath = Application.dataPath;
        /// <summary>
        /// A fresh folder for each test instance, so prefab files never clash between runs.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "uimanager-" + Guid.NewGuid().ToString("N"));
        readonly OrderController order = new OrderController();
        UIManager ui { get { return UIManager.Instance; } }

        public UIManagerTests()
        {
            Engine.Reset();
            string prefabs = Path.Combine(dir, "Resources", "UI", "Prefabs");
            Directory.CreateDirectory(prefabs);
            File.WriteAllText(Path.Combine(prefabs, "BgView.prefab"), "{\"name\":\"BgView\",\"components\":[{\"type\":\"RectTransform\"},{\"type\":\"BgView\"}]}");
            File.WriteAllText(Path.Combine(prefabs, "HomeView.prefab"), "{\"name\":\"HomeView\",\"components\":[{\"type\":\"RectTransform\"},{\"type\":\"OrderView\"}]}");
            // Set before any ShowUI, so prefabs are loaded from the temporary Resources folder.
            Application.dataPath = dir;
            var root = new GameObject("UIRoot", typeof(RectTransform), typeof(Canvas));
            foreach (string layer in new[] { "UIBack", "UIMiddle", "UIForward" })
                new GameObject(layer, typeof(RectTransform)).transform.SetParent(root.transform, false);
            ui.DoInit();
            // The map is private, so reflection is the only way to reach it. The swap comes after
            // DoInit, so any HomeView entry DoInit made is overwritten.
            var controllers = (Dictionary<UIType, UIController>)typeof(UIManager).GetField("controllers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ui);
            controllers[UIType.HomeView] = order;
        }

        public void Dispose()
        {
            ui.Release();
            Engine.Reset();
            Application.dataPath = dataPath;
            // Recursive delete, since the folder holds the nested Resources/UI/Prefabs tree.
            Directory.Delete(dir, true);
        }

        static void Frames(float seconds)
        {
            // Frames(1) runs about twenty 0.05-second ticks, and float rounding of t decides
            // whether one more runs. That is enough for timed transitions to finish.
            for (float t = 0; t < seconds; t += 0.05f) Engine.Tick(0.05f);
        }

        [Fact]
        public void ShowUILoadsTheViewUnderItsLayerThenSetViewPassValueShow()
        {
            ui.ShowUI(UIType.BgView);
            // The null callback is followed by args 7 and "x", which PassValue joins as "7,x".
            ui.ShowUI(UIType.HomeView, null, 7, "x");

            Assert.NotNull(GameObject.Find("UIRoot/UIForward/BgView(Clone)").GetComponent<BgView>());
            Assert.Same(ui.GetUI(UIType.HomeView).gameObject, GameObject.Find("UIRoot/UIForward/HomeView(Clone)"));
            Assert.Equal(new[] { "SetView under UIForward", "PassValue 7,x", "Show" }, order.calls);
            Assert.Equal(UIType.HomeView, ui.currentUI);
            // BgView was current when HomeView opened, so it becomes HomeView's previous screen.
            Assert.Equal(UIType.BgView, order.preUI);
        }

        [Fact]
        public void BackUIClosesTheCurrentScreenAndShowsThePreviousOne()
        {
            ui.ShowUI(UIType.BgView);
            // The callback hides BgView, so BackUI has to bring a hidden screen back.
            ui.ShowUI(UIType.HomeView, () => ui.HideUI(UIType.BgView));
            Frames(1);
            Assert.True(ui.IsHideUI(UIType.BgView));

            ui.BackUI();
            Frames(1);

            Assert.Null(GameObject.Find("UIRoot/UIForward/HomeView(Clone)"));
            Assert.False(ui.LoadedUI(UIType.HomeView));
            Assert.True(ui.LoadedUI(UIType.BgView));
            Assert.True(ui.GetUI(UIType.BgView).gameObject.activeSelf);
            Assert.Equal(UIType.BgView, ui.currentUI);
        }

        [Fact]
        public void HideUIKeepsTheViewLoadedButHidden()
        {
            ui.ShowUI(UIType.BgView);
            ViewPresenter view = ui.GetUI(UIType.BgView);
            ui.HideUI(UIType.BgView);
            Frames(1);

            Assert.True(ui.IsHideUI(UIType.BgView));
            // LoadedUI is false while the view is hidden, even though the object still exists.
            Assert.False(ui.LoadedUI(UIType.BgView));
            Assert.False(view.gameObject.activeSelf);
            Assert.Equal(0f, view.ViewGroup.alpha);

            ui.ShowUI(UIType.BgView);
            // Showing it again reuses the same instance instead of loading a new one.
            Assert.Same(view, ui.GetUI(UIType.BgView));
            Assert.True(ui.LoadedUI(UIType.BgView));
            Assert.True(view.gameObject.activeSelf);
        }

        [Fact]
        public void GetControllerAnswersBeforeTheViewIsLoaded()
        {
            UIController controller = ui.GetController(UIType.BgView);
            Assert.IsType<BgController>(controller);
            Assert.Null(controller.View);
            Assert.IsType<MyInfoController>(ui.GetController(UIType.MyInfoView));

            ui.ShowUI(UIType.BgView);
            Assert.Same(controller, ui.GetController(UIType.BgView));
            Assert.Same(ui.GetUI(UIType.BgView), controller.View);
        }

        [Fact]
        public void EventDispatcherDeliversUntilTheListenerIsRemoved()
        {
            var got = new List<string>();
            Action<string, int> listener = (s, n) => got.Add(s + n);
            // The event name is unique to this class, because the dispatcher is static and shared
            // with other tests.
            EventDispatcher.AddListener("UIManagerTests.Event", listener);
            EventDispatcher.TriggerEvent("UIManagerTests.Event", "a", 1);
            EventDispatcher.RemoveListener("UIManagerTests.Event", listener);
            EventDispatcher.TriggerEvent("UIManagerTests.Event", "b", 2);

            Assert.Equal(new[] { "a1" }, got);
        }
    }
}
