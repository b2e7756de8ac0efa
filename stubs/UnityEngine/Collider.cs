// Stand-in for the Unity engine (headless): Collider (plain holder; there is no physics).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }
}
