// Stand-in for NGUI's TweenPosition (2.0.x) with the project's hasPlayed addition: moves its object
// (local position) between from and to.
using UnityEngine;

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    // Project addition: true after the tween was last played forward (the group is shown).
    public bool hasPlayed
    {
        get { return mPlayed && mForward; }
    }

    public Vector3 position
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    protected override void OnUpdate(float factor)
    {
        position = factor >= 1f ? to : from;
    }
}
