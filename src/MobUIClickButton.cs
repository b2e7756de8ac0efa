using UnityEngine;

/// <summary>
/// A touch button. A click, while clickEnabled, goes to mSendMessageObj, or when that is not set to
/// the window above the button, as OnGetChildrenMessage(button object). A disabled button is
/// greyed unless it was disabled with clickEnabledNoColorChange.
/// </summary>
public class MobUIClickButton : MonoBehaviour
{
    public GameObject mSendMessageObj;
    public UISprite mSprite;
    public int mNumber;
    public bool mBagLock;

    private bool mClickEnabled = true;

    public bool clickEnabled
    {
        get { return mClickEnabled; }
        set
        {
            mClickEnabled = value;
            if (mSprite != null)
            {
                mSprite.color = value ? Color.white : Color.gray;
            }
        }
    }

    public bool clickEnabledNoColorChange
    {
        get { return mClickEnabled; }
        set { mClickEnabled = value; }
    }

    void Awake()
    {
        OnAwake();
    }

    public virtual void OnAwake()
    {
        if (mSprite == null)
        {
            mSprite = GetComponentInChildren<UISprite>();
        }
    }

    /// <summary>
    /// A selected button shows in full colour, an unselected one greyed.
    /// </summary>
    public void SetSelColor(bool bSel)
    {
        if (mSprite != null)
        {
            mSprite.color = bSel ? Color.white : Color.gray;
        }
    }

    void OnClick()
    {
        if (!mClickEnabled)
        {
            return;
        }
        GameObject target = mSendMessageObj;
        // Without a target the click goes to the window the button sits in.
        for (Transform t = transform; target == null && t != null; t = t.parent)
        {
            UiBase window = t.gameObject.GetComponent(typeof(UiBase)) as UiBase;
            if (window != null)
            {
                target = window.gameObject;
            }
        }
        if (target != null)
        {
            target.SendMessage("OnGetChildrenMessage", gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
}
