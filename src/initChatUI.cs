/*
 * Controls the chat window: the channel buttons, the show/hide toggle and a slider thumb that
 * tracks how far the chat text is scrolled. Child buttons report to OnGetChildrenMessage. Scroll
 * input arrives through OnChangeSlider, which moves the shared ChatMessage layout and then places
 * the thumb. The thumb's y is kept between mSliderStart and mSliderEnd, with x and z fixed at the
 * values read in Start.
 */
using UnityEngine;
using ObneTra;

public class initChatUI : UiBase 
{
    public UISprite mChanelBtn;
    public GameObject mUpBtn;
    public GameObject mDownBtn;
    public GameObject mSlider;
    public GameObject mBackground;
    public UISprite mSliderBtn;
    /// <summary>
    /// This is the thumb's y range in local units: percent 0 maps to -40 and percent 1 maps to 40.
    /// </summary>
    int mSliderStart = -40;
    int mSliderEnd = 40;

    private Vector3 mSliderPos;

    void Start()
    {
        if (mChanelBtn != null)
        {
            // In 2D mode the channel button shows its plain sprite and in 3D its "_D" version,
            // since the plain sprite name equals the object name.
            if (!GameClient.Instance.isGame3D)
            {
                mChanelBtn.spriteName = mChanelBtn.name;
            }
            else
            {
                mChanelBtn.spriteName = mChanelBtn.name + "_D";
            }
        }

        //聊天控制
        UISprite[] spriteArr = mSlider.GetComponentsInChildren<UISprite>();
        // The last child sprite named "Thumb" becomes the slider thumb; if there is none, the
        // assigned mSliderBtn is kept.
        foreach (UISprite sprite in spriteArr)
        {
            if (sprite.name == "Thumb")
            {
                mSliderBtn = sprite;
            }
        }

        mSliderPos = mSliderBtn.transform.localPosition;
        SetSliderPos(0);
    }

    //设置滑动条位置
    public void SetSliderPos(float percent)
    {
        if (percent >= 1.0f)
        {
            mSliderBtn.transform.localPosition = new Vector3(mSliderPos.x, mSliderEnd, mSliderPos.z);
        }
        else if (percent <= 0.0f)
        {
            mSliderBtn.transform.localPosition = new Vector3(mSliderPos.x, mSliderStart, mSliderPos.z);
        }
        else
        {
            // This is a linear mapping, so 0.25 gives -40 + 80 * 0.25 = -20. The clamp then keeps
            // the result inside the range.
            float yVal = mSliderStart + (mSliderEnd - mSliderStart) * percent;
            if (yVal <= mSliderStart)
            {
                yVal = mSliderStart;
            }
            else if (yVal >= mSliderEnd)
            {
                yVal = mSliderEnd;
            }
            mSliderBtn.transform.localPosition = new Vector3(mSliderPos.x, yVal, mSliderPos.z);
        }
    }

    //刷新滑动条位置
    public void ChangeSliderPos(float percent)
    {
        // Moves the thumb relative to where it is now: percent 0.1 at y 0 gives 8, and the result
        // is clamped to the range.
        float yVal = mSliderBtn.transform.localPosition.y + (mSliderEnd - mSliderStart) * percent;
        if (yVal <= mSliderStart)
        {
            yVal = mSliderStart;
        }
        else if (yVal >= mSliderEnd)
        {
            yVal = mSliderEnd;
        }
        mSliderBtn.transform.localPosition = new Vector3(mSliderPos.x, yVal, mSliderPos.z);
    }

    //滑行改变
    public void OnChangeSlider(float val)
    {
        // The scroll is negated before the layout uses it. A returned 0 or 1 snaps the thumb to an
        // end, and any other value moves it relatively.
        float percent = ChatMessage.Instance.chatLayout.OnLayoutScroll(-val);
        if (percent == 0)
        {
            SetSliderPos(0);
        }
        else if (percent == 1)
        {
            SetSliderPos(1);
        }
        else
        {
            ChangeSliderPos(percent);
        }
    }

    void OnGetChildrenMessage(GameObject obj)
    {
        UISprite sprite = obj.GetComponent<UISprite>();
        if (sprite != null)
        {
            switch (obj.name)
            {
                case "commonBtn":
                case "worldBtn":
                case "campBtn":
                case "tongBtn":
                case "murmurBtn":

                    // The previously selected channel returns to its plain sprite. In 3D mode the
                    // newly pressed button shows its "_D" sprite, and either way it becomes the
                    // selection.
                    if (obj.name != mChanelBtn.name)
                    {
                        mChanelBtn.spriteName = mChanelBtn.name;
                    }
                    if (GameClient.Instance.isGame3D)
                    {
                        sprite.spriteName = obj.name + "_D";
                    }
                    mChanelBtn = sprite;
                    break;

                case "enterBtn":
                    ChatMessage.Instance.HitEnter();
                    break;

                case "hideBtn":
                    UISprite spriteBtn = obj.GetComponent<UISprite>();
                    // The sprite name doubles as the toggle state: "hideBtn" collapses the window
                    // and "showBtn" restores it.
                    if (spriteBtn.spriteName == "hideBtn")
                    {
                        spriteBtn.spriteName = "showBtn";
                        // When collapsed, the button moves to y -73 and the arrows, slider,
                        // background and chat text are hidden. Expanding moves it back to y 70 and
                        // shows them again.
                        spriteBtn.transform.localPosition = new Vector3(spriteBtn.transform.localPosition.x, -73, -1);
                        spriteBtn.MakePixelPerfect();
                        mUpBtn.active = false;
                        mDownBtn.active = false;
                        mSlider.SetActiveRecursively(false);
                        mBackground.active = false;
                        ChatMessage.Instance.chatLayout.HideText();
                    }
                    else if (spriteBtn.spriteName == "showBtn")
                    {
                        spriteBtn.spriteName = "hideBtn";
                        spriteBtn.transform.localPosition = new Vector3(spriteBtn.transform.localPosition.x, 70, -1);
                        spriteBtn.MakePixelPerfect();
                        mUpBtn.active = true;
                        mDownBtn.active = true;
                        mSlider.SetActiveRecursively(true);
                        mBackground.active = true;
                        ChatMessage.Instance.chatLayout.ShowText();
                    }
                    break;
            }
        }
    }
}
