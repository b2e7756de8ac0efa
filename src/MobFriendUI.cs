/*
 * Runs a friend-list window. Opening it hides the row template and the detail popup and asks the
 * game client for the friend list. DisplayUI later fills a grid with one row per entry of
 * mFriendList. Button clicks from child widgets arrive in OnGetChildrenMessage, which turns a
 * row's name back into an index into mFriendList and keeps it in mCurSelNum for the detail,
 * delete, chat, garden and duel actions. Update reads the on-screen keyboard opened by the text
 * box, trims its text to a byte budget and keeps it for the add-friend button, while confirmation
 * boxes call back into ProcessBoxCallBack and ProcessPKFriend.
 */
using System.Collections.Generic;
using ObneTra;
using UnityEngine;

public class MobFriendUI : UiBase
{
    /// <summary>
    /// Stays -1 until set elsewhere, and is shown as the cap in the list header.
    /// </summary>
    public int mMaxFriendNum = -1;
    /// <summary>
    /// Index into mFriendList of the row last opened with "btn". It stays -1 until then, so the
    /// delete, chat, garden and duel branches need a row picked first.
    /// </summary>
    private int mCurSelNum = -1;
    /// <summary>
    /// Copy of the selection, taken when the delete box opens.
    /// </summary>
    private int mCurSelDeleteNum = -1;
    public UILabel mAddTextLabel;
    public UILabel mListInfoLabel;
    private TouchScreenKeyboard keyboard;
    public UILabel mSelNameLabel;
    public UILabel mSelLevelLabel;
    public UILabel mSelJobLabel;
    public UILabel mSelStateLabel;
    public UIGrid mGrid;
    public MobUITauch mTauch;
    public GameObject mSelObject;
    public GameObject mElement;
    public List<PlayerFriendInfo> mOnlineList;
    public List<PlayerFriendInfo> mFriendList;
    /// <summary>
    /// Byte budget for a typed name: characters above 128 count as 3 bytes and the rest as 1.
    /// </summary>
    private int mMaxLength = 18;
    private string mSzText = string.Empty;
    /// <summary>
    /// Set once Update has handled a finished keyboard, so its text is read only once.
    /// </summary>
    private bool isClickDone;

    private void Awake()
    {
        mFont = UIManager.Instance.MyFont;
        UILabel[] uilabels = this.gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel uilabel in uilabels)
        {
            uilabel.font = mFont;
        }
        // Points the touch component at this object as the receiver of its messages.
        mTauch.mSendMsgObj = this.gameObject;
    }
    public void OnTauchPressDown()
    {
        mSelObject.SetActiveRecursively(false);
    }
    public override void OpenWindow()
    {
        base.OpenWindow();
        mElement.SetActiveRecursively(false);
        mSelObject.SetActiveRecursively(false);
        ObneTra.GameClient.Instance.getFriendList();
    }
    public override void CloseWindow()
    {
        base.CloseWindow();
    }
    public void DisplayUI()
    {
        mSelObject.SetActiveRecursively(false);
        // Rows are rebuilt from scratch on each call, so the old rows go first.
        mGrid.ClearActivedChild();
        string szText = "[e5f3f2]好友列表\n";
        szText += "(上限[-][ffd130]" + mFriendList.Count.ToString() + "/" + mMaxFriendNum.ToString() + ", [-][e5f3f2]在线[-][ffd130]" + mOnlineList.Count.ToString() + "[-][e5f3f2])";
        mListInfoLabel.text = szText;
        for (int i = 0; i < mFriendList.Count; ++i)
        {
            PlayerFriendInfo playerInfo = mFriendList[i];
            // Each row is named by its list index. The "btn" branch parses this name back, so the
            // grid rows and mFriendList must keep the same order until a click.
            GameObject goElement = mGrid.AddChildFromTemplate(mElement, i.ToString(), true);
            UILabel[] uiLabels = goElement.GetComponentsInChildren<UILabel>();
            foreach (UILabel uiLabel in uiLabels)
            {
                if (uiLabel.name == "NameLabel")
                {
                    uiLabel.text = playerInfo.mName;
                }
                else if (uiLabel.name == "Joblabel")
                {
                    uiLabel.text = "[ffd130]" + LoadData.Instance.m_sShipTypeName[(int)playerInfo.mJob];
                }
                else if (uiLabel.name == "LvLabel")
                {
                    uiLabel.text = "[ffd130]" + playerInfo.mLevel.ToString() + "[-][e5f3f2]级";
                }
                else if (uiLabel.name == "StateLabel")
                {
                    if (playerInfo.mIsOnline)
                    {
                        uiLabel.text = "[e5f3f2]状态:[-][ffd130]在线";
                    }
                    else
                    {
                        uiLabel.text = "[e5f3f2]状态:[-][ffd130]离线";
                    }
                }
            }
        }
        mGrid.Reposition();
        // Ceiling division by six rows per page: 7 friends give (7+5)/6 = 2 pages, and no friends
        // give 0.
        mTauch.mPageCount = (mFriendList.Count + 5) / 6;
    }
    public void OnGetChildrenMessage(GameObject childObj)
    {
        if (childObj == null)
        {
            return;
        }
        string objName = childObj.name;
        if (objName == "closeBtn")
        {
            ObneTra.UIManager.Instance.CloseUi(this.name);
        }
        else if (objName == "close")
        {
            mSelObject.SetActiveRecursively(false);
        }
        else if (objName == "btn")
        {
            mSelObject.SetActiveRecursively(false);
            // The button's grandparent is the row, and its name is the row's index.
            mCurSelNum = int.Parse(childObj.transform.parent.transform.parent.name);
            Vector3 vTempPos = childObj.transform.parent.transform.parent.transform.localPosition;
            // y is the slot within a page of six. Slots 4 and 5 move the popup by +72 or +144 on
            // y, while slots 0 to 3 keep the row's height. For example, index 10 gives y = 4 and
            // an offset of 72.
            int y = mCurSelNum % 6;
            if (y > 3)
            {
                mSelObject.transform.localPosition = new Vector3(vTempPos.x, vTempPos.y + (y - 3) * 72, -10);
            }
            else
            {
                mSelObject.transform.localPosition = new Vector3(vTempPos.x, vTempPos.y, -10);
            }
            PlayerFriendInfo selPlayerInfo = mFriendList[mCurSelNum];
            mSelNameLabel.text = selPlayerInfo.mName;
            mSelJobLabel.text = "[ffd130]" + LoadData.Instance.m_sShipTypeName[(int)selPlayerInfo.mJob];
            mSelLevelLabel.text = "[ffd130]" + selPlayerInfo.mLevel.ToString() + "[-][e5f3f2]级";
            if (selPlayerInfo.mIsOnline)
            {
                mSelStateLabel.text = "[e5f3f2]状态:[-][ffd130]在线";
            }
            else
            {
                mSelStateLabel.text = "[e5f3f2]状态:[-][ffd130]离线";
            }
            mSelObject.SetActiveRecursively(true);
        }
        else if (objName == "deleteBtn")
        {
            // Taken now so the removal acts on the friend named in the box, even if another row is
            // selected while the box is open.
            mCurSelDeleteNum = mCurSelNum;
            sMessageBoxInfo msgBoxInfo = new sMessageBoxInfo();
            msgBoxInfo.btnText = string.Empty;
            msgBoxInfo.anotherBtnText = "取消";
            msgBoxInfo.text = "您是否取消对[ffd130]" + mFriendList[mCurSelDeleteNum].mName + "[-]的关注？";
            msgBoxInfo.type = MessageBoxType.MB_BothWithoutSel;
            msgBoxInfo.callback = ProcessBoxCallBack;
            MessageBoxManager.Instance.MessageBox(msgBoxInfo);
        }
        else if (objName == "chatBtn")
        {
            MobChatManager.Instance.mCurPrivateChatPlayer = mFriendList[mCurSelNum].mName;
            MobChatManager.Instance.isFromFriendUI = true;
            UIManager.Instance.OpenUi("MobChatUI", true);
            UIManager.Instance.CloseUi(this.name);
        }
        else if (objName == "textbg")
        {
            // Only one keyboard is kept, so the old one is shut before a new one opens.
            if (keyboard != null)
            {
                keyboard.active = false;
            }
            keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default);
            // Lets Update take the new keyboard's text once it reports done.
            isClickDone = false;
        }
        else if (objName == "addBtn")
        {
            // Nothing is sent until the keyboard has produced a name.
            if (mSzText == string.Empty)
            {
                return;
            }
            ObneTra.GameClient.Instance.addFriend(mSzText);
        }
        else if (objName == "gardenBtn")
        {
            // Both the player and the chosen friend need level 30 or more before the garden window
            // opens for that friend's index.
            if (ObneTra.GameClient.Instance.MyAccount.mLevel < 30)
            {
                ObneTra.MessageBoxManager.Instance.MessageLabel("等级不足，您的庄园尚未开启");
            }
            else if (mFriendList[mCurSelNum].mLevel < 30)
            {
                ObneTra.MessageBoxManager.Instance.MessageLabel("[ffd130]" + mFriendList[mCurSelNum].mName + "[-][e5f3f2]的庄园还未开启");
            }
            else
            {
                ObneTra.UIManager.Instance.mEnterGardenPlayerIndex = mFriendList[mCurSelNum].mIndex;
                ObneTra.UIManager.Instance.OpenUi("MobGardenUI", true);
            }
        }
        else if (objName == "pkBtn")
        {
            if (ObneTra.SceneManager.Instance.InitMapType == eInitMapType.City)
            {
                int lv = ObneTra.GameClient.Instance.MyMainRole.mLevel;
                // The cost grows with the main role's level: at level 10 it is 10 × 25 + 100 =
                // 350.
                int virginityNum = lv * 25 + 100;
                sMessageBoxInfo msgBoxInfo = new sMessageBoxInfo();
                msgBoxInfo.btnText = "确定";
                msgBoxInfo.anotherBtnText = "取消";
                msgBoxInfo.text = "您是否确定花费[ff7f32]" + virginityNum.ToString() + "点阅历[-]进行切磋？";
                msgBoxInfo.type = MessageBoxType.MB_BothWithoutSel;
                msgBoxInfo.callback = ProcessPKFriend;
                MessageBoxManager.Instance.MessageBox(msgBoxInfo);   
            }
            else
            {
                ObneTra.MessageBoxManager.Instance.MessageLabel("对不起，在主城中才能切磋！");
            }
        }
    }

    /// <summary>
    /// Reads mCurSelNum when the box is confirmed, so it targets whichever row is selected at that
    /// moment.
    /// </summary>
    private void ProcessPKFriend(bool IsClickOk, bool isSelect)
    {
        if (IsClickOk)
        {
            ObneTra.GameClient.Instance.SendPKFriend(mFriendList[mCurSelNum].mName);            
        }
    }

    void Update()
    {
        if (keyboard != null)
        {
            if (keyboard.done)
            {
                if (!isClickDone)
                {
                    isClickDone = true;
                    keyboard.active = false;

                    // Truncation walks the characters and adds up their byte weight. A character
                    // that pushes the total past the budget is dropped and the walk stops, while
                    // reaching the budget exactly keeps that character and stops. For example,
                    // with "ab" plus six Chinese characters the total is 17 after five of them;
                    // the sixth makes 20 > 18, so 7 characters are kept.
                    mSzText = keyboard.text;
                    // 检测字节数
                    int mTotalByte = 0;
                    int mTextCount = 0;
                    foreach (char word in mSzText)
                    {
                        if (word > 128)
                        {
                            mTotalByte += 3;
                        }
                        else
                        {
                            mTotalByte += 1;
                        }
                        ++mTextCount;
                        if (mTotalByte > mMaxLength)
                        {
                            --mTextCount;
                            break;
                        }
                        if (mTotalByte == mMaxLength)
                        {
                            break;
                        }
                    }
                    mSzText = mSzText.Substring(0, mTextCount);
                    mAddTextLabel.text = mSzText;
                    // Dropping the reference stops further checks until the text box opens a new
                    // keyboard.
                    keyboard = null;
                }
            }
        }
    }

    /// <summary>
    /// Removes the friend at the index captured when the delete box was opened.
    /// </summary>
    private void ProcessBoxCallBack(bool IsClickOk, bool isSelect)
    {
        if (IsClickOk)
        {
            ObneTra.GameClient.Instance.removeFriend(mFriendList[mCurSelDeleteNum].mName);
        }
    }
}
