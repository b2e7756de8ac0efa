// Stand-in for the Unity engine (headless): YieldInstruction, base of what a coroutine can wait on.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
