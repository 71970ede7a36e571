// Stands in for UnityEngine.GUI, GUIStyle, GUIStyleState and GL: they draw nothing.
namespace UnityEngine
{
    public static class GUI
    {
        public static bool changed { get; set; }

        public static void Box(Rect position, string text, GUIStyle style) { }
        /// <summary>
        /// Always false in this stub; Unity returns true on the frame the button is clicked.
        /// </summary>
        public static bool Button(Rect position, string text) { return false; }
        public static void DrawTexture(Rect position, Texture image) { }
        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) { return value; }
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public static class GL
    {
        public const int LINES = 1;

        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex(Vector3 v) { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
    }
}
