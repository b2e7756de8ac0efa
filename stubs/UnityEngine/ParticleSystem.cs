// Stand-in for the Unity engine (headless): ParticleSystem (plain holder; nothing is emitted).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool loop = true;
        public bool playOnAwake = true;

        public bool isPlaying
        {
            get { return false; }
        }

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }
}
