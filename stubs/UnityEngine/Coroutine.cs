// Stand-in for the Unity engine (headless): Coroutine, a running StartCoroutine (run by Engine).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal float m_waitUntil;
        internal int m_lastFrame = -1;
        internal bool m_done;

        internal Coroutine()
        {
        }
    }
}
