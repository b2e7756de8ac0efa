// Stand-in for Xffect's XffectComponent: a particle effect; nothing is drawn, it only keeps whether
// it is on.
using UnityEngine;

public class XffectComponent : MonoBehaviour
{
    private bool mActive = true;

    public void DeActive()
    {
        mActive = false;
    }

    // Starts the effect again from its beginning.
    public void Reset()
    {
        mActive = true;
    }
}
