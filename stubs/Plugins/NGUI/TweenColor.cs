// Stand-in for NGUI's TweenColor (2.0.x): colours the widget on its object between from and to.
using UnityEngine;

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    private Color mColor = Color.white;

    public Color color
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            return w != null ? w.color : mColor;
        }
        set
        {
            mColor = value;
            UIWidget w = GetComponent<UIWidget>();
            if (w != null)
                w.color = value;
        }
    }

    protected override void OnUpdate(float factor)
    {
        color = factor >= 1f ? to : from;
    }
}
