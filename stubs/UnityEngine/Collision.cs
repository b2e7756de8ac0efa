// Stand-in for the Unity engine (headless): Collision, the argument of OnCollisionEnter (never sent: no physics).
namespace UnityEngine
{
    public class Collision
    {
        public Collider collider;

        public GameObject gameObject
        {
            get { return (object)collider == null ? null : collider.gameObject; }
        }

        public Transform transform
        {
            get { return (object)collider == null ? null : collider.transform; }
        }
    }
}
