// Stand-in for NGUI's UIWidget (2.0.x): the base of every drawn element. It holds colour, depth and
// pivot; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    protected Color mColor = Color.white;
    protected Pivot mPivot = Pivot.Center;
    protected int mDepth = 0;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set { mPivot = value; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    // Scale and geometry only matter for drawing.
    public virtual void MakePixelPerfect()
    {
    }

    public void MarkAsChanged()
    {
    }

    public void CheckParent()
    {
    }
}
