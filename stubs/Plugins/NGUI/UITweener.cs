// Stand-in for NGUI's UITweener (2.0.x): a tween jumps straight to its end. Play sets the end value
// of the direction at once; the tween turns itself off at its next Update, as a finished one does.
using UnityEngine;

public class UITweener : MonoBehaviour
{
    public float duration = 1f;

    protected bool mForward = true;
    protected bool mPlayed = false;

    public void Play(bool forward)
    {
        mForward = forward;
        mPlayed = true;
        enabled = true;
        OnUpdate(forward ? 1f : 0f);
    }

    // Back to the start of the current direction.
    public void Reset()
    {
        OnUpdate(mForward ? 0f : 1f);
    }

    // Applies the value at factor 0 (from) or 1 (to).
    protected virtual void OnUpdate(float factor)
    {
    }

    protected void Update()
    {
        enabled = false;
    }
}
