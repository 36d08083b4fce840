// Stand-in for Unity's immediate-mode GUI (UnityEngine.GUI, GUILayout, GUILayoutOption): no-ops (nothing draws;
// OnGUI is never called).
namespace UnityEngine
{
    public class GUILayoutOption { }

    public class GUI
    {
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
    }

    public class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
    }
}
