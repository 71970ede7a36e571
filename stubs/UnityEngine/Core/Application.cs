// Stands in for UnityEngine.Application, Screen, SystemInfo, Debug and UnityException; the paths and screen size are set by the host.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, LinuxPlayer = 13 }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        static bool quitPending, quitCanceled;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void Report(string condition, string stackTrace, LogType type)
        {
            LogCallback e = logMessageReceived;
            if (e != null) e(condition, stackTrace, type);
        }

        public static string dataPath { get; set; } = Directory.GetCurrentDirectory();
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "UnityEngineStandIn", "persistent");
        public static string temporaryCachePath { get; set; } = Path.Combine(Path.GetTempPath(), "UnityEngineStandIn", "cache");
        public static string version { get; set; } = "1.0";
        /// <summary>
        /// A fixed string in this stub; Unity reports the version of the engine the player runs on.
        /// </summary>
        public static string unityVersion { get { return "5.6.0f3"; } }
        public static bool runInBackground { get; set; }

        /// <summary>True once Quit went through (no OnApplicationQuit cancelled it): the host stops its loop.</summary>
        public static bool isQuitRequested { get; private set; }

        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
                return RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        public static void Quit() { quitPending = true; }

        public static void CancelQuit() { quitCanceled = true; }

        /// <summary>
        /// Only prints the URL to standard output; Unity opens it with the system's default
        /// handler, such as a browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }

        internal static void ProcessQuit()
        {
            if (!quitPending) return;
            quitPending = quitCanceled = false;
            foreach (MonoBehaviour b in Scene.behaviours.ToArray())
                if (b.m_Awoken && !b.m_Destroyed) Scene.Send(b, b.messages.OnApplicationQuit);
            if (!quitCanceled) isQuitRequested = true;
        }

        internal static void Reset()
        {
            quitPending = quitCanceled = isQuitRequested = false;
            logMessageReceived = null;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class SystemInfo
    {
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string deviceModel { get { return Environment.MachineName; } }
        /// <summary>
        /// A fresh random value on each run; Unity returns an identifier that stays the same for
        /// the device across runs.
        /// </summary>
        public static string deviceUniqueIdentifier { get; } = Guid.NewGuid().ToString("N");
        public static string graphicsDeviceName { get { return "Null Device"; } }
        /// <summary>
        /// Gives the processor architecture, not the processor model name that Unity returns.
        /// </summary>
        public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        sealed class Logger : ILogger
        {
            public bool logEnabled { get; set; } = true;
        }

        public static ILogger logger { get; } = new Logger();

        public static void Log(object message) { Write(Console.Out, message, Environment.StackTrace, LogType.Log); }
        public static void LogError(object message) { Write(Console.Error, message, Environment.StackTrace, LogType.Error); }

        // An exception a script threw into the engine: always printed, as the player log would.
        internal static void Uncaught(Exception e)
        {
            Console.Error.WriteLine(e);
            Application.Report(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception);
        }

        static void Write(TextWriter w, object message, string stackTrace, LogType type)
        {
            if (!logger.logEnabled) return;
            w.WriteLine(message);
            Application.Report(message is Exception ? message.GetType().Name + ": " + ((Exception)message).Message : (message ?? "Null").ToString(), stackTrace, type);
        }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
