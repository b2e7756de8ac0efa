using UnityEngine;

/// <summary>
/// Horizontal paging by drag: the object slides between x = 0 (page 1) and mLeftPosx (the last
/// page), one page every mPageLength, and snaps to the nearest page when the press ends. Pages count
/// from 1. Page changes are reported to the window above as OnChangeFunc(this object), and the dots
/// of pageSlot ("slot" template, clones "&lt;i&gt;slot") follow the page.
/// </summary>
public class MobUIDrag : MonoBehaviour
{
    public int mCurPageNumber = 1;
    public int mPageNum = 1;
    public int mPageLength = 1;
    public int mLeftPosx = 0;
    public UIGrid pageSlot = null;

    private bool mPressed;

    /// <summary>
    /// Moves to the page with zero-based index, e.g. 1 puts x at -mPageLength.
    /// </summary>
    public void SetRolePosition(int index)
    {
        Vector3 pos = transform.localPosition;
        pos.x = -index * mPageLength;
        transform.localPosition = pos;
    }

    /// <summary>
    /// The next (bNext) or previous page, if there is one.
    /// </summary>
    public void OnClickChangePage(bool bNext)
    {
        int page = mCurPageNumber + (bNext ? 1 : -1);
        if (page >= 1 && page <= mPageNum)
        {
            ChangePage(page);
        }
    }

    /// <summary>
    /// Builds count dots from the "slot" template.
    /// </summary>
    public void UpdateCurSlot(int count)
    {
        if (pageSlot == null)
        {
            return;
        }
        Transform template = pageSlot.transform.FindChild("slot");
        if (template == null)
        {
            return;
        }
        template.gameObject.SetActiveRecursively(false);
        int i = 0;
        while (pageSlot.DelChildrenWithName(i.ToString() + "slot"))
        {
            i++;
        }
        for (i = 0; i < count; i++)
        {
            pageSlot.AddChildFromTemplate(template.gameObject, i.ToString() + "slot", true);
        }
        pageSlot.Reposition();
    }

    /// <summary>
    /// Marks the dot of page (counted from 1) as selected.
    /// </summary>
    public void ChangeDots(int page)
    {
        if (pageSlot == null)
        {
            return;
        }
        for (int i = 0; i < mPageNum; i++)
        {
            Transform dot = pageSlot.transform.FindChild(i.ToString() + "slot");
            if (dot != null)
            {
                dot.GetComponent<UISprite>().spriteName = (i == page - 1) ? "slotsel" : "slot";
            }
        }
    }

    /// <summary>
    /// Dragging is possible only with more than one page.
    /// </summary>
    public void CheckCollider()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (box != null)
        {
            box.enabled = mPageNum > 1;
        }
    }

    void IsPress(bool isPress)
    {
        mPressed = isPress;
        if (!isPress)
        {
            // The page whose position is nearest to where the drag stopped.
            int page = Mathf.RoundToInt(-transform.localPosition.x / mPageLength) + 1;
            ChangePage(page < 1 ? 1 : Mathf.Min(page, mPageNum));
        }
    }

    void OnPress(bool isPress)
    {
        IsPress(isPress);
    }

    void OnDrag(Vector2 delta)
    {
        if (!mPressed)
        {
            return;
        }
        Vector3 pos = transform.localPosition;
        pos.x = Mathf.Clamp(pos.x + delta.x, mLeftPosx, 0);
        transform.localPosition = pos;
    }

    private void ChangePage(int page)
    {
        bool changed = page != mCurPageNumber;
        mCurPageNumber = page;
        SetRolePosition(page - 1);
        ChangeDots(page);
        if (!changed)
        {
            return;
        }
        for (Transform t = transform; t != null; t = t.parent)
        {
            if (t.gameObject.GetComponent(typeof(UiBase)) != null)
            {
                t.gameObject.SendMessage("OnChangeFunc", gameObject, SendMessageOptions.DontRequireReceiver);
                break;
            }
        }
    }
}
