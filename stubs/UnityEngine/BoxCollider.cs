// Stand-in for the Unity engine (headless): BoxCollider (plain holder).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center = Vector3.zero;
    }
}
