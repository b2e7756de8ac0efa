// Stand-in for the Unity engine (headless): GUI (immediate-mode GUI; OnGUI is never called headless).
namespace UnityEngine
{
    public static class GUI
    {
        private static string s_nextControl = "";

        public static string TextField(Rect position, string text, GUIStyle style)
        {
            return text;
        }

        public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
        {
            return text;
        }

        public static void SetNextControlName(string name)
        {
            s_nextControl = name;
        }

        public static string GetNameOfFocusedControl()
        {
            return "";
        }
    }
}
