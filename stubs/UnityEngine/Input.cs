// Stand-in for the Unity engine (headless): Input; no touches, no mouse, no keys.
namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static Touch[] touches
        {
            get { return new Touch[0]; }
        }

        public static int touchCount
        {
            get { return 0; }
        }

        public static bool anyKey
        {
            get { return false; }
        }

        public static Touch GetTouch(int index)
        {
            // Always throws, since touches is always an empty array.
            return touches[index];
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }

        /// <summary>
        /// Any axis name gives 0, even an undefined one, for which Unity raises an error.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return 0f;
        }

        public static float GetAxisRaw(string axisName)
        {
            return 0f;
        }
    }
}
