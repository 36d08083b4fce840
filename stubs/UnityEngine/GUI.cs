// Stand-in for Unity's immediate-mode GUI (UnityEngine.GUI, GUILayout, GUILayoutOption): no-ops (nothing draws;
// OnGUI is never called).
namespace UnityEngine
{
    public class GUILayoutOption { }

    public class GUI
    {
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static Color color { get; set; } = Color.white;
    }

    public class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();
    }
}
