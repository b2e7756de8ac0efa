// Stand-in for the Unity engine (headless): AnimationState, a clip's settings (plain holder).
namespace UnityEngine
{
    public class AnimationState
    {
        public string name;
        public float speed = 1f;
        public float normalizedTime;
        public float time;
        public float length;
        public float weight;
        public bool enabled;
        public WrapMode wrapMode;

        internal AnimationState(string name)
        {
            this.name = name;
        }
    }
}
