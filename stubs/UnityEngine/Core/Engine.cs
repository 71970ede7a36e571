// Stands in for Unity's player loop (driven by the host through Engine.Tick) and for UnityEngine.Time.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Raised each frame after Update and before coroutines and LateUpdate.</summary>
        public static event Action FrameUpdate;

        /// <summary>Runs one frame: Start, FixedUpdate, mouse messages, Update, FrameUpdate, coroutines, LateUpdate, end of frame, destroys.</summary>
        public static void Tick(float deltaTime)
        {
            Time.Advance(deltaTime);
            Scene.RunStarts();
            Scene.Call(m => m.FixedUpdate);
            Coroutines.Resume(Phase.Fixed);
            Scene.SendMouse();
            Scene.Call(m => m.Update);
            Invokes.Run();
            if (FrameUpdate != null) FrameUpdate();
            Coroutines.Resume(Phase.Frame);
            Scene.Call(m => m.LateUpdate);
            Coroutines.Resume(Phase.EndOfFrame);
            Scene.DestroyPending();
            Application.ProcessQuit();
            Input.EndFrame();
        }

        /// <summary>Loads a scene made of copies of the given assets (layouts from Resources): names are kept, and the copies
        /// wake (Awake, OnEnable) only once all of them are in the scene.</summary>
        public static GameObject[] LoadScene(params GameObject[] assets)
        {
            var copies = new GameObject[assets.Length];
            for (int i = 0; i < assets.Length; i++)
            {
                copies[i] = (GameObject)Cloner.Clone(assets[i], false);
                copies[i].m_Name = assets[i].m_Name;
            }
            Scene.Enter(copies);
            return copies;
        }

        /// <summary>Destroys every scene object and clears the engine's state, so a program can start again in this process.</summary>
        public static void Reset()
        {
            Scene.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Resources.Clear();
            Application.Reset();
            Time.Reset();
        }
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float smoothDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt;
            time += dt;
            smoothDeltaTime = frameCount == 1 ? dt : smoothDeltaTime + (dt - smoothDeltaTime) * 0.2f;
        }

        internal static void Reset()
        {
            time = deltaTime = smoothDeltaTime = 0f;
            frameCount = 0;
        }
    }
}
