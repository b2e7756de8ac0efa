// Stand-in for the Unity engine (headless): Camera; nothing is drawn, screen/world mapping is plain orthographic maths.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic = true;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public int cullingMask = -1;
        public float depth;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        // The first enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera any = null;
                foreach (GameObject go in Engine.SceneObjects())
                {
                    if (!go.activeInHierarchy)
                        continue;
                    foreach (Component c in go.m_components)
                    {
                        Camera cam = c as Camera;
                        if ((object)cam == null || !cam.enabled)
                            continue;
                        if (go.tag == "MainCamera")
                            return cam;
                        if ((object)any == null)
                            any = cam;
                    }
                }
                // Unity gives null when no enabled camera is tagged MainCamera; this stub gives
                // the first enabled camera.
                return any;
            }
        }

        public static Camera mainCamera
        {
            get { return main; }
        }

        private float UnitsPerPixel
        {
            get { return 2f * orthographicSize / Screen.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Orthographic whatever the settings, ignoring rotation and viewport; Unity uses the
            // camera's full projection.
            float u = UnitsPerPixel;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * u, c.y + (p.y - Screen.height / 2f) * u, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float u = UnitsPerPixel;
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / u + Screen.width / 2f, (p.y - c.y) / u + Screen.height / 2f, p.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), transform.forward);
        }
    }
}
