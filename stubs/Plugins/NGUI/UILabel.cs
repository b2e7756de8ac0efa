// Stand-in for NGUI's UILabel (2.0.x) with the project's FontZoom addition: holds its text, font and
// effect; its printed size is measured by its font.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Shadow,
        Outline,
    }

    // Project addition: factor applied to relativeSize by callers that need the size on screen.
    public static float FontZoom = 1f;

    private UIFont mFont;
    private string mText = "";
    private Effect mEffectStyle = Effect.None;
    private Color mEffectColor = Color.black;
    private int mLineWidth = 0;

    public UIFont font
    {
        get { return mFont; }
        set { mFont = value; }
    }

    // As in NGUI, null is ignored.
    public string text
    {
        get { return mText; }
        set
        {
            if (value != null)
                mText = value;
        }
    }

    public Effect effectStyle
    {
        get { return mEffectStyle; }
        set { mEffectStyle = value; }
    }

    public Color effectColor
    {
        get { return mEffectColor; }
        set { mEffectColor = value; }
    }

    public int lineWidth
    {
        get { return mLineWidth; }
        set { mLineWidth = value; }
    }

    // The printed size in units of the font size.
    public Vector2 relativeSize
    {
        get { return mFont != null ? mFont.CalculatePrintedSize(mText, true) : Vector2.zero; }
    }
}
