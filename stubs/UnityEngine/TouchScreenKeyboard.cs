// Stand-in for the Unity engine (headless): TouchScreenKeyboard; the host types into the last opened keyboard (Current).
namespace UnityEngine
{
    public class TouchScreenKeyboard
    {
        public static TouchScreenKeyboard Current;

        public string text;
        public bool active;
        public bool done;
        public bool wasCanceled;
        public TouchScreenKeyboardType type;

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
        {
            TouchScreenKeyboard k = new TouchScreenKeyboard();
            k.text = text;
            k.type = keyboardType;
            k.active = true;
            Current = k;
            return k;
        }

        public static TouchScreenKeyboard Open(string text)
        {
            return Open(text, TouchScreenKeyboardType.Default);
        }
    }
}
