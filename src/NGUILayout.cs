using System.Collections.Generic;
using UnityEngine;
using ObneTra;

/// <summary>
/// Rich-text lines for the chat and log panels. Each BeginHorizontal(indent) ... EndHorizontal is
/// one line; Label and Link put their text on it left to right, offset apart. Lines are children of
/// the panel inside the area (x, y = top left, in the panel's units); only lines inside it are
/// shown. With SetDownToward the newest line is at the bottom, and SetAutoScroll keeps the newest
/// line in view. At most SetMaxSize lines are kept.
/// </summary>
public class NGUILayout
{
    public bool isChatUI;

    private GameObject mParent;
    private Rect mArea;
    private List<GameObject> mLines = new List<GameObject>();
    private GameObject mCurLine;
    private float mCurX;
    private float mLineHeight = 24f;
    private int mMaxSize = 50;
    private bool mDownToward;
    private bool mAutoScroll;
    private bool mShowText = true;
    // How far the lines are scrolled away from the newest (down toward) or the oldest line.
    private float mScroll;

    public NGUILayout(GameObject parent, Rect area)
    {
        mParent = parent;
        mArea = area;
    }

    public void SetAutoScroll()
    {
        mAutoScroll = true;
    }

    public void SetDownToward()
    {
        mDownToward = true;
    }

    public void SetMaxSize(int size)
    {
        mMaxSize = size;
    }

    public void SetLineHeight(int height)
    {
        mLineHeight = height;
    }

    public void BeginHorizontal(float indent)
    {
        mCurLine = new GameObject("line");
        mCurLine.layer = mParent.layer;
        UIManager.SetParentNoPositionScale(mCurLine.transform, mParent.transform);
        mCurX = indent;
    }

    public void EndHorizontal()
    {
        mLines.Add(mCurLine);
        mCurLine = null;
        while (mLines.Count > mMaxSize)
        {
            Object.Destroy(mLines[0]);
            mLines.RemoveAt(0);
        }
        if (mAutoScroll)
        {
            mScroll = mDownToward ? 0f : MaxScroll();
        }
        Reposition();
    }

    public void Label(string text, string colour, float offset)
    {
        AddText(text, colour, offset);
    }

    /// <summary>
    /// A link "{Type:a;b;...}shown{-}": its shown text, clickable through NGUILinkEvt.
    /// </summary>
    public void Link(string text, string colour, float offset)
    {
        string type = string.Empty;
        string value = string.Empty;
        string shown = new LinkTextParser().Parse(text, ref type, ref value);
        UILabel label = AddText(shown, colour, offset);
        label.gameObject.name = "link";
        NGUILinkEvt evt = label.gameObject.AddComponent<NGUILinkEvt>();
        evt.mSzType = type;
        evt.mSzPram = value.Split(';');
        BoxCollider box = label.gameObject.AddComponent<BoxCollider>();
        box.size = new Vector3(label.relativeSize.x * label.transform.localScale.x, mLineHeight, 1f);
    }

    public void ClearLayout()
    {
        foreach (GameObject line in mLines)
        {
            Object.Destroy(line);
        }
        mLines.Clear();
        mScroll = 0f;
    }

    public void HideText()
    {
        mShowText = false;
        Reposition();
    }

    public void ShowText()
    {
        mShowText = true;
        Reposition();
    }

    /// <summary>
    /// Scrolls by delta lines and returns the new position, 0 at the newest (down toward) or the
    /// oldest line, 1 at the other end.
    /// </summary>
    public float OnLayoutScroll(float delta)
    {
        float max = MaxScroll();
        mScroll = Mathf.Clamp(mScroll + delta * mLineHeight, 0f, max);
        Reposition();
        return max > 0f ? mScroll / max : 0f;
    }

    private UILabel AddText(string text, string colour, float offset)
    {
        GameObject go = new GameObject("label");
        go.layer = mParent.layer;
        go.transform.parent = mCurLine.transform;
        UILabel label = go.AddComponent<UILabel>();
        label.font = UIManager.Instance.MyFont;
        label.pivot = UIWidget.Pivot.Left;
        label.text = colour == string.Empty ? text : colour + text + "[-]";
        label.MakePixelPerfect();
        go.transform.localPosition = new Vector3(mCurX, 0f, 0f);
        mCurX += label.relativeSize.x * go.transform.localScale.x + offset;
        return label;
    }

    private float MaxScroll()
    {
        float max = mLines.Count * mLineHeight - mArea.height;
        return max > 0f ? max : 0f;
    }

    private void Reposition()
    {
        int count = mLines.Count;
        for (int i = 0; i < count; i++)
        {
            // Top of line i, counted down from the top of the area.
            float top = mDownToward
                ? mArea.y - mArea.height + (count - i) * mLineHeight - mScroll
                : mArea.y - i * mLineHeight + mScroll;
            mLines[i].transform.localPosition = new Vector3(mArea.x, top - mLineHeight / 2f, 0f);
            bool inside = top <= mArea.y && top - mLineHeight >= mArea.y - mArea.height;
            mLines[i].SetActiveRecursively(mShowText && inside);
        }
    }
}
