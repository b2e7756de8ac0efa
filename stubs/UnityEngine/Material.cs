// Stand-in for the Unity engine (headless): Material (plain holder).
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
    }
}
