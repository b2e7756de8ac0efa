// Stand-in for the Unity engine (headless): Animation; nothing is animated, a played clip is over at once: at the
// frame's animation step its animation events go, as Unity sends them (events declared in the art, see `events`).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour, IEnumerable
    {
        private Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
        // The clips' animation events, as the art declares them ("<path> Animation events=..."): each one
        // "<clip>:<function>(<argument>)", a clip's events in the order of their times in the clip.
        private string[] events = new string[0];
        private string m_playing;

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
            m_playing = animation;
            Engine.AnimationPlayed(this);
            return true;
        }

        // The played clip is over: its events go as messages with their argument (a number or a text) to the scripts
        // on this object, in the clip's time order, or the other way round when it plays backward.
        internal void EndClip()
        {
            string clip = m_playing;
            m_playing = null;
            if (!this || !enabled || !gameObject.activeInHierarchy)
                return;
            List<string> fired = new List<string>();
            foreach (string e in events)
                if (e.StartsWith(clip + ":"))
                    fired.Add(e.Substring(clip.Length + 1));
            if (this[clip].speed < 0)
                fired.Reverse();
            foreach (string e in fired)
            {
                int open = e.IndexOf('(');
                string argument = e.Substring(open + 1, e.Length - open - 2);
                int number;
                object value = int.TryParse(argument, out number) ? (object)number : argument;
                gameObject.SendMessage(e.Substring(0, open), value, SendMessageOptions.RequireReceiver);
            }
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
