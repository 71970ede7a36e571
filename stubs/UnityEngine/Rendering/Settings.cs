// Stands in for UnityEngine.RenderSettings, QualitySettings, Cursor and UnityEngine.VR.VRSettings.
namespace UnityEngine
{
    public enum CursorMode { Auto = 0, ForceSoftware = 1 }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static Material skybox { get; set; }
    }

    public static class QualitySettings
    {
        static readonly string[] m_Names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };

        public static string[] names { get { return (string[])m_Names.Clone(); } }

        static int m_Level = m_Names.Length - 1;

        /// <summary>
        /// Only records the index here; Unity applies that level's settings.
        /// </summary>
        public static void SetQualityLevel(int index) { m_Level = index; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        /// <summary>
        /// Changes no cursor in this stub; Unity replaces the mouse cursor image.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }
}

namespace UnityEngine.VR
{
    public static class VRSettings
    {
        public static string loadedDeviceName { get { return ""; } }
    }
}
