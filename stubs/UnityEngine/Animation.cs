// Stand-in for the Unity engine (headless): Animation; nothing is animated, a played clip is over at once.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour, IEnumerable
    {
        private Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();

        public WrapMode wrapMode;
        public bool playAutomatically = true;

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!m_states.TryGetValue(name, out s))
                {
                    s = new AnimationState(name);
                    m_states[name] = s;
                }
                return s;
            }
        }

        public bool isPlaying
        {
            get { return false; }
        }

        public bool Play()
        {
            return true;
        }

        public bool Play(string animation)
        {
            return true;
        }

        public void CrossFade(string animation)
        {
        }

        public void CrossFade(string animation, float fadeLength)
        {
        }

        public bool IsPlaying(string name)
        {
            return false;
        }

        public void Stop()
        {
        }

        public void Stop(string name)
        {
        }

        public IEnumerator GetEnumerator()
        {
            return new List<AnimationState>(m_states.Values).GetEnumerator();
        }
    }
}
