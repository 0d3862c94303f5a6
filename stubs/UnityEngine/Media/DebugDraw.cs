// Stand-in for UnityEngine.GUI, GUIStyle and Gizmos (Unity engine core): the game's debug drawing;
// there is no screen, so nothing is drawn.
namespace UnityEngine
{
    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
