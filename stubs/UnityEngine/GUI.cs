// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle, GUISkin): styles keep their state, and the
// drawing calls draw nothing. The engine stand-in never calls OnGUI, as nothing here has a GUI to show.
// Left out: layout, events, the rest of the IMGUI API.
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Texture2D background;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            normal.background = other.normal.background;
        }
    }

    public class GUISkin
    {
        public GUIStyle box = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();

        public static void Box(Rect position, string text, GUIStyle style)
        {
        }

        public static void Label(Rect position, string text)
        {
        }
    }
}
