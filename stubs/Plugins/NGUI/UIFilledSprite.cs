// Stand-in for NGUI's UIFilledSprite (2.0.x): a UISprite drawn filled up to fillAmount (0..1).
using System;

public class UIFilledSprite : UISprite
{
    private float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Math.Clamp(value, 0f, 1f); }
    }
}
