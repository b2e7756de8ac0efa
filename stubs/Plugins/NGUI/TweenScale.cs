// Stand-in for NGUI's TweenScale (2.0.x): scales its object (local scale) between from and to.
using UnityEngine;

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 scale
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    protected override void OnUpdate(float factor)
    {
        scale = factor >= 1f ? to : from;
    }
}
