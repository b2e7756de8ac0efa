// Stand-in for the Unity engine (headless): RaycastHit (never filled: raycasts hit nothing).
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Transform transform
        {
            get { return (object)collider == null ? null : collider.transform; }
        }
    }
}
