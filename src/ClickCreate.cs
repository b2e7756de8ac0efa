/*
 * Forwards NGUI press and hover events from a button to mParent through SendMessage, choosing the
 * behaviour by the button's GameObject name. Objects named "randomBtn" and "startgroup" also swap
 * their background sprite between normal, pressed ("_D") and hovered ("_H") versions, and
 * "startgroup" also swaps its optional label sprite mPic on hover. Any other object only forwards
 * a generic press message on release.
 */
using UnityEngine;
using ObneTra;

public class ClickCreate : MonoBehaviour 
{
    public GameObject mParent;
    public UISprite mPic;
    public UISprite mBackground;
    public int mJobId;
    public int mGenderId;
    public int mSelGroupState;
    public int mSelState;
    //选择界面按钮
	
	void OnPress(bool isDown)
    {
        // Sprite swaps happen on press down, but messages are sent only on release, so pressing
        // without releasing triggers nothing on mParent.
        if (isDown)
        {
            if (this.gameObject.name == "randomBtn")
            {
                mBackground.spriteName = "randomBtn_D";
                mBackground.MakePixelPerfect();
            }
            else if (this.gameObject.name == "startgroup")
            {
                mBackground.spriteName = "StartBtn_D";
                mBackground.MakePixelPerfect();
            }
        }
        else
        {
            if (this.gameObject.name == "randomBtn")
            {
                mBackground.spriteName = "randomBtn";
                mBackground.MakePixelPerfect();
                // The button passes itself to the receiver, which can then tell which button
                // fired.
                mParent.SendMessage("OnPressRandomBtn", this.gameObject);
            }
            else if (this.gameObject.name == "startgroup")
            {
                mBackground.spriteName = "StartBtn";
                mBackground.MakePixelPerfect();
                mParent.SendMessage("OnPressStartBtn", this.gameObject);
            }
            else
            {
                // Buttons without a special name all report through OnGetPressMessage, and the
                // receiver tells them apart by the object passed in.
                mParent.SendMessage("OnGetPressMessage", this.gameObject);
            }
        }
    }

    void OnHover(bool isHover)
    {
        if (isHover)
        {
            if (this.gameObject.name == "randomBtn")
            {
                mBackground.spriteName = "randomBtn_H";
                mBackground.MakePixelPerfect();
            }
            else if (this.gameObject.name == "startgroup")
            {
                mBackground.spriteName = "StartBtn_H";
                mBackground.MakePixelPerfect();
                // mPic is optional; when it is not assigned, only the label swap is skipped.
                if (mPic != null)
                {
                    mPic.spriteName = "StartLabel_H";
                    mPic.MakePixelPerfect();
                }
            }
        }
        else
        {
            // Leaving hover restores the normal sprites, and MakePixelPerfect resizes each sprite
            // to its new image.
            if (this.gameObject.name == "randomBtn")
            {
                mBackground.spriteName = "randomBtn";
                mBackground.MakePixelPerfect();
            }
            else if (this.gameObject.name == "startgroup")
            {
                mBackground.spriteName = "StartBtn";
                mBackground.MakePixelPerfect();
                if (mPic != null)
                {
                    mPic.spriteName = "StartLabel";
                    mPic.MakePixelPerfect();
                }
            }
        }
    }
}
