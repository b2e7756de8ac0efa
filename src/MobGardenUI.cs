/*
 * Drives a manor screen that shows either the player's own garden or a friend's, each with three
 * resource buildings, plus a building detail view with upgrade and trade controls, a friend list
 * and a list of trade partners. OpenWindow hides every panel and requests manor data. The Display
 * methods and EnterBuildInfo then fill labels from the ManorSystemInfo objects held in
 * mSelfGardenInfo, mOtherGardenInfo and mCurGardenInfo. mUIType and mCurSelType record which view
 * and which building are active. FixedUpdate ticks the harvest, upgrade and trade countdowns once
 * a second, and each tick changes only the labels of the active view. Clicks arrive through
 * OnGetChildrenMessage, which either sends GameClient requests directly or opens a confirmation
 * box whose callback sends them.
 */
using System;
using ObneTra;
using UnityEngine;


public class MobGardenUI : UiBase
{
    public UILabel mGardenTitleLabel;
    public UILabel mIronNumLabel;
    public UILabel mIronDesc;

    public UILabel mFeatherNumLabel;
    public UILabel mFeatherDesc;

    public UILabel mCrystalNumLabel;
    public UILabel mCrystalDesc;

    /// <summary>
    /// Countdown text under each building. An empty string here is how SetIronCD, SetFeatherCD and
    /// SetCrystalCD tell that the harvest state has already been shown.
    /// </summary>
    public UILabel mIronCDLabel;
    public UILabel mFeatherCDLabel;
    public UILabel mCrystalCDLabel;
    public UILabel mFriendInfoLabel;

    public GameObject mChildTitle;

    /// <summary>
    /// Harvest buttons. A Display method shows one only when its building's time left is at or
    /// below zero, and the countdown methods show it when the countdown reaches zero.
    /// </summary>
    public GameObject mIronGetBtn;
    public GameObject mFeatherGetBtn;
    public GameObject mCrystalGetBtn;

    public GameObject mReturnBtn;

    /// <summary>
    /// Enter buttons open the building detail view. They are shown in the player's own garden and
    /// hidden while visiting.
    /// </summary>
    public GameObject mIronEnterBtn;
    public GameObject mFeatherEnterBtn;
    public GameObject mCrystalEnterBtn;
    /// <summary>
    /// The caption on these two buttons doubles as their mode. OnGetChildrenMessage compares it
    /// with the plain caption and the gold-money caption to decide which path to take.
    /// </summary>
    public GameObject mUpgradeBtn;
    public GameObject mTradeBtn;

    /// <summary>
    /// Gold-cost hints, enabled by EnterBuildInfo only while the upgrade or trade cooldown is
    /// running.
    /// </summary>
    public UILabel mUpgradeGoldDesc;
    public UILabel mTradeGoldDesc;

    public UILabel mBuildLabel;
    public UILabel mMoneyLabel;
    public UILabel mGoldLabel;

    public UILabel mBuildTitleLabel;
    public UILabel mBuildDesc;
    public UILabel mCurLevelLabel;
    public UILabel mNextLevelLabel;
    public UILabel mStoreInfoLabel;
    public UILabel mGoldCostLabel;
    public UILabel mUpgradeCDLabel;
    public UILabel mTradeCDLabel;
    public UILabel mTradeTargetLabel;

    public UISprite mBuildImg;

    /// <summary>
    /// Template row that is copied for each friend. The template itself is deactivated so that only
    /// the copies appear.
    /// </summary>
    public GameObject mFriendElement;

    public MobUITauch mFriendTauch;
    public UIGrid mFriendGrid;

    /// <summary>
    /// Template row and pager for the trade-partner list, filled by DisplayTradeUI.
    /// </summary>
    public GameObject mTradeElement;
    public MobUITauch mTradeTauch;
    public UIGrid mTradeGrid;
    public GameObject mMainUI;


    public GameObject mFriendUI;


    public GameObject mDetailedInfoUI;

    public GameObject mTradeUI;

    /// <summary>
    /// Remaining help-count label, enabled only in the view of another player's garden.
    /// </summary>
    public UILabel mStealTime;

    /// <summary>
    /// mCurGardenInfo points at one of the other two; DisplaySelfGarden and DisplayOtherGarden
    /// reassign it. The countdown, harvest and detail code read through it, while sale prices,
    /// stock and friend rows always read mSelfGardenInfo.
    /// </summary>
    public ManorSystemInfo mSelfGardenInfo;
    public ManorSystemInfo mOtherGardenInfo;
    public ManorSystemInfo mCurGardenInfo;
    /// <summary>
    /// Seconds gathered by FixedUpdate toward the next one-second countdown tick.
    /// </summary>
    float deltatm = 0.0f;

    //子系统界面
    string mIronBuildName = "万金工坊";
    string mFeatherBuildName = "聚焱天阁";
    string mCryStalBuildName = "广寒玉楼";

    string mIronBuildDesc = "天匠鬼神淬炼万金，神兵出世之地";
    string mFeatherBuildDesc = "下通焰海上接天火，万炎归宗之地";
    string mCrystalBuildDesc = "万年寒玉建造而成，三界极寒之地";

    /// <summary>
    /// Harvest countdowns copied from each building's mTimeLeft when a garden is displayed, then
    /// lowered by one every tick. Values at or below zero mean the product is ready.
    /// </summary>
    int mIronCDTime = 0;
    int mFeatherCDTime = 0;
    int mCrystalCDTime = 0;

    /// <summary>
    /// Upgrade countdowns for the detail view. -1 means nothing is counting; EnterBuildInfo loads
    /// only the selected building's value from mUpgradeColddown.
    /// </summary>
    int mIronUpgradeCDTime = -1;
    int mFeatherUpgradeCDTime = -1;
    int mCrystalUpgradeCDTime = -1;

    /// <summary>
    /// Trade cooldown shared by all three buildings, since it comes from the garden-wide
    /// mManorTrading. -1 lets EnterBuildInfo load a fresh value.
    /// </summary>
    int mTradeCDTime = -1;

    //界面类型
    public UiChildType mUIType = UiChildType.UCT_MainSelf;
    /// <summary>
    /// Building whose detail view or trade list is open. It selects the prices, the stock and the
    /// hot-tag match that the trade code uses.
    /// </summary>
    public ManorType mCurSelType;
    /// <summary>
    /// Trade row picked last. Zero or more is an index into mSelfGardenInfo.mFriends, -1 is the
    /// black-market merchant and -2 the VIP merchant, all parsed from the row name in
    /// OnGetChildrenMessage.
    /// </summary>
    int mCurSelID = -1;

    /// <summary>
    /// Building effects. The main set plays on the overview, and in the detail view only the
    /// selected building's child effect plays.
    /// </summary>
    public GameObject mMainIronEffect;
    public GameObject mMainFeatherEffect;
    public GameObject mMainCrystalEffect;
    public GameObject mChildIronEffect;
    public GameObject mChildFeatherEffect;
    public GameObject mChildCrystalEffect;

    /// <summary>
    /// Whether the next sale is a gold-money trade. The trade-button path sets it, and
    /// ProcessBoxCallBack passes it to manorTrade when a sale is confirmed.
    /// </summary>
    bool mUseGold = false;
    /// <summary>
    /// Applies the UIManager font to child labels. GetComponentsInChildren without its
    /// includeInactive argument returns only labels on active objects, so labels under objects that
    /// are inactive at this point keep their own font.
    /// </summary>
    void Awake()
    {
        mFont = UIManager.Instance.MyFont;
        UILabel[] labels = this.gameObject.GetComponentsInChildren<UILabel>();
        for (int i = 0; i < labels.Length; i++)
        {
            labels[i].font = mFont;
        }
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        // Every panel is hidden first. The main panel comes back only through DisplaySelfGarden or
        // DisplayOtherGarden, and the detail, trade and friend panels only through their own
        // methods.
        mDetailedInfoUI.SetActiveRecursively(false);
        mTradeUI.SetActiveRecursively(false);
        mFriendUI.SetActiveRecursively(false);
        mMainUI.SetActiveRecursively(false);

        // The player's own manor data is always requested, because friend rows, sale stock and
        // prices come from mSelfGardenInfo even while visiting. A second request is made only when
        // the garden being entered belongs to another player.
        GameClient.Instance.getManorInfo(GameClient.Instance.MyAccount.mPlayerIndex);
        if (UIManager.Instance.mEnterGardenPlayerIndex != GameClient.Instance.MyAccount.mPlayerIndex)
        {
            GameClient.Instance.getManorInfo(UIManager.Instance.mEnterGardenPlayerIndex);
        }
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
    }

    // 显示倒计时
    private string GetBuildCDTimeString(int num)
    {
        // Builds the colored countdown caption. Zero or negative input returns an empty string,
        // which the harvest countdown methods later treat as the sign that no countdown is on
        // screen.
        if (num <= 0)
        {
            return string.Empty;
        }

        string str = "[ffd130]" + UIManager.Instance.GetCountDownTime(num) + "[-][e5f3f2]后完成";
        return str;
    }

    /// <summary>
    /// 显示自己的庄园
    /// </summary>
    public void DisplaySelfGarden()
    {
        // Switches to the own-garden overview. This mode is what lets the once-a-second harvest
        // countdowns update these labels.
        mUIType = UiChildType.UCT_MainSelf;
        mStealTime.enabled = false;

        mDetailedInfoUI.SetActiveRecursively(false);
        mTradeUI.SetActiveRecursively(false);
        mMainUI.SetActiveRecursively(true);
        mChildTitle.SetActiveRecursively(true);

        // From here on, the countdown methods read harvest amounts from the player's own data.
        mCurGardenInfo = mSelfGardenInfo;

        // The return button is hidden because the player is already in their own garden.
        mReturnBtn.SetActiveRecursively(false);

        //处理升级按钮的显示
        mIronEnterBtn.SetActiveRecursively(true);
        mFeatherEnterBtn.SetActiveRecursively(true);
        mCrystalEnterBtn.SetActiveRecursively(true);


        //处理特效
        mMainIronEffect.SetActiveRecursively(true);
        mMainFeatherEffect.SetActiveRecursively(true);
        mMainCrystalEffect.SetActiveRecursively(true);
        mChildIronEffect.SetActiveRecursively(false);
        mChildFeatherEffect.SetActiveRecursively(false);
        mChildCrystalEffect.SetActiveRecursively(false);

        this.mGardenTitleLabel.text = "[ffd130]我的庄园[-]";
        // Each building is matched by key: MT_Iron fills the iron slot, MT_Material the feather
        // slot and MT_Wood the crystal slot. A building missing from mManors leaves its labels as
        // they were.
        foreach (var item in mSelfGardenInfo.mManors)
        {
            ManorType key = item.Key;
            ManorInfo value = item.Value;

            if (key == ManorType.MT_Iron)
            {
                // A time left at or below zero means the product is ready, so the harvest button
                // appears and the countdown label is cleared.
                if (value.mTimeLeft <= 0)
                {
                    mIronNumLabel.text = "[e5f3f2]可收获[-][ffd130]" + item.Value.mProductivity.ToString() + "[-][e5f3f2]黑铁";
                    mIronGetBtn.SetActiveRecursively(true);
                    mIronCDLabel.text = string.Empty;
                }
                else
                {
                    mIronGetBtn.SetActiveRecursively(false);
                    // Integer percentage of the per-run limit, with the remainder dropped. For
                    // example, 37 produced out of 120 gives 3700 / 120 = 30.
                    int rate = value.mProductivity * 100 / value.mProductivityLimitation;
                    string str = "[e5f3f2]黑铁制造中[-][ffd130](" + rate.ToString() + "%)[-]\n";
                    str += "[ffd130]" + value.mProductivity.ToString() + "/" + value.mProductivityLimitation.ToString() + "[-]\n";
                    mIronNumLabel.text = str;
                    mIronCDLabel.text = GetBuildCDTimeString(value.mTimeLeft);
                }
                // Stored so that FixedUpdate can keep counting down from the server value without
                // another request.
                mIronCDTime = value.mTimeLeft;


                // The footer shows the building's level, its output per minute and its current
                // stock.
                string strBottom = "[e5f3f2]" + mIronBuildName + "[-][ffd130]" + value.mLevel.ToString() + "级[-]\n";
                strBottom += "[e5f3f2]每分钟产量:[-][ffd130]" + value.mProductivityPerTime.ToString() + "[-]\n";
                strBottom += "[e5f3f2]库存:[-][ffd130]" + value.mCapacity.ToString();
                mIronDesc.text = strBottom;
            }
            else if (key == ManorType.MT_Material)
            {
                // Same layout as the iron branch, using the feather labels and counter.
                if (value.mTimeLeft <= 0)
                {
                    mFeatherNumLabel.text = "[e5f3f2]可收获[-][ffd130]" + item.Value.mProductivity.ToString() + "[-][e5f3f2]炽羽";
                    mFeatherGetBtn.SetActiveRecursively(true);
                    mFeatherCDLabel.text = string.Empty;
                }
                else
                {
                    mFeatherGetBtn.SetActiveRecursively(false);
                    int rate = value.mProductivity * 100 / value.mProductivityLimitation;
                    string str = "[e5f3f2]炽羽制造中[-][ffd130](" + rate.ToString() + "%)[-]\n";
                    str += "[ffd130]" + value.mProductivity.ToString() + "/" + value.mProductivityLimitation.ToString() + "[-]\n";
                    mFeatherNumLabel.text = str;
                    mFeatherCDLabel.text = GetBuildCDTimeString(value.mTimeLeft);
                }
                mFeatherCDTime = value.mTimeLeft;


                string strBottom = "[e5f3f2]" + mFeatherBuildName + "[-][ffd130]" + value.mLevel.ToString() + "级[-]\n";
                strBottom += "[e5f3f2]每分钟产量:[-][ffd130]" + value.mProductivityPerTime.ToString() + "[-]\n";
                strBottom += "[e5f3f2]库存:[-][ffd130]" + value.mCapacity.ToString();
                mFeatherDesc.text = strBottom;

            }
            else if (key == ManorType.MT_Wood)
            {
                // Same layout again, using the crystal labels and counter.
                if (value.mTimeLeft <= 0)
                {
                    mCrystalNumLabel.text = "[e5f3f2]可收获[-][ffd130]" + item.Value.mProductivity.ToString() + "[-][e5f3f2]冰晶";
                    mCrystalGetBtn.SetActiveRecursively(true);
                    mCrystalCDLabel.text = string.Empty;
                }
                else
                {
                    mCrystalGetBtn.SetActiveRecursively(false);
                    int rate = value.mProductivity * 100 / value.mProductivityLimitation;
                    string str = "[e5f3f2]冰晶制造中[-][ffd130](" + rate.ToString() + "%)[-]\n";
                    str += "[ffd130]" + value.mProductivity.ToString() + "/" + value.mProductivityLimitation.ToString() + "[-]\n";
                    mCrystalNumLabel.text = str;
                    mCrystalCDLabel.text = GetBuildCDTimeString(value.mTimeLeft);
                }
                mCrystalCDTime = value.mTimeLeft;


                string strBottom = "[e5f3f2]" + mCryStalBuildName + "[-][ffd130]" + value.mLevel.ToString() + "级[-]\n";
                strBottom += "[e5f3f2]每分钟产量:[-][ffd130]" + value.mProductivityPerTime.ToString() + "[-]\n";
                strBottom += "[e5f3f2]库存:[-][ffd130]" + value.mCapacity.ToString();
                mCrystalDesc.text = strBottom;

            }
        }
    }


    /// <summary>
    /// Rebuilds the trade-partner list. Row 0 is the VIP merchant, row 1 the black-market merchant,
    /// and rows from 2 on are friend i - 2, so the loop runs mFriends.Count + 2 times.
    /// </summary>
    public void DisplayTradeUI()
    {
        mTradeUI.SetActiveRecursively(true);
        // The template stays inactive so that only its copies show in the grid.
        mTradeElement.SetActiveRecursively(false);
        this.mTradeGrid.ClearActivedChild();
        for (int i = 0; i < mSelfGardenInfo.mFriends.Count + 2; ++i)
        {
            // Below VIP level 6 the VIP merchant row is skipped entirely, so no row named t-2 is
            // created.
            if ((GameClient.Instance.MyAccount.mVipLevel < 6) && (i == 0))//vip6以下没有出现vip商人
            {
                continue;
            }
            // Rows are named t followed by i - 2: t-2 for the VIP merchant, t-1 for the
            // black-market merchant and t0 for the first friend. OnGetChildrenMessage removes the
            // t and parses the rest back into mCurSelID.
            GameObject newFriend = this.mTradeGrid.AddChildFromTemplate(mTradeElement, "t" + (i - 2).ToString(), true);
            UILabel[] texts = newFriend.GetComponentsInChildren<UILabel>();
            foreach (UILabel t in texts)
            {
                if (t.name == "NameLabel")
                {
                    if (i == 1)
                    {
                        t.text = "黑市商人";
                    }
                    else if ((GameClient.Instance.MyAccount.mVipLevel >= 6) && (i == 0))
                    {
                        t.text = "VIP商人";
                    }
                    else
                    {
                        // Friend rows reach this branch only with i of 2 or more, so i - 2 indexes
                        // mFriends from zero.
                        t.text = mSelfGardenInfo.mFriends[i - 2].mName;
                    }
                }
                else if (t.name == "Joblabel")
                {
                    if (i == 1)
                    {
                        t.text = "不折不扣的奸商";
                    }
                    else if ((GameClient.Instance.MyAccount.mVipLevel >= 6) && (i == 0))
                    {
                        t.text = "商品必定热销";
                    }
                    else
                    {
                        if (mSelfGardenInfo.mFriends[i - 2].mIsOnline)
                        {
                            t.text = "[e5f3f2]状态:[-][ffd130]在线";
                        }
                        else
                        {
                            t.text = "[e5f3f2]状态:[-][ffd130]离线";
                        }
                    }
                }
            }

            UISprite[] imgs = newFriend.GetComponentsInChildren<UISprite>();
            foreach (UISprite img in imgs)
            {

                // The status tag shows how each partner buys. The black-market merchant gets the
                // wanted tag, the VIP merchant always gets the hot tag, and a friend gets the hot
                // tag only when their hot type matches the selected building.
                if (img.name == "statetag")
                {
                    img.enabled = true;

                    if (i == 1)
                    {
                        img.spriteName = "Mob_Garden_Wanna_Tag";
                    }
                    else if ((GameClient.Instance.MyAccount.mVipLevel >= 6) && (i == 0))
                    {
                        img.spriteName = "Mob_Garden_Hot_Tag";
                    }
                    else
                    {
                        if (mCurSelType == ManorType.MT_Iron)
                        {
                            if (mSelfGardenInfo.mFriends[i - 2].mPlayerHotType == HotType.HT_Iron)
                            {
                                img.spriteName = "Mob_Garden_Hot_Tag";
                            }
                            else
                            {
                                img.spriteName = "Mob_Garden_Trade_Tag";
                            }
                        }
                        else if (mCurSelType == ManorType.MT_Material)
                        {
                            if (mSelfGardenInfo.mFriends[i - 2].mPlayerHotType == HotType.HT_Material)
                            {
                                img.spriteName = "Mob_Garden_Hot_Tag";
                            }
                            else
                            {
                                img.spriteName = "Mob_Garden_Trade_Tag";
                            }
                        }
                        else if (mCurSelType == ManorType.MT_Wood)
                        {
                            if (mSelfGardenInfo.mFriends[i - 2].mPlayerHotType == HotType.HT_Wood)
                            {
                                img.spriteName = "Mob_Garden_Hot_Tag";
                            }
                            else
                            {
                                img.spriteName = "Mob_Garden_Trade_Tag";
                            }
                        }
                        else
                        {
                            // When no recognised building is selected, friend rows get no tag at
                            // all.
                            img.enabled = false;
                        }
                    }

                    img.MakePixelPerfect();
                }
            }
        }

        mTradeGrid.Reposition();
        if (GameClient.Instance.MyAccount.mVipLevel < 6)
        {
            // Six rows per page, rounded up. Below VIP 6 the black-market merchant adds one row,
            // so 7 friends give (7 + 1 + 5) / 6 = 2 pages; in the other branch the VIP merchant
            // adds a second extra row.
            this.mTradeTauch.mPageCount = (mSelfGardenInfo.mFriends.Count + 1 + 5) / 6;
        }
        else
        {
            this.mTradeTauch.mPageCount = (mSelfGardenInfo.mFriends.Count + 2 + 5) / 6;
        }
        // The list always opens on its first page.
        this.mTradeTauch.CurPage = 0;
        this.mTradeTauch.SwitchToNextPage(0, false);
    }


    /// <summary>
    /// 显示好友列表
    /// </summary>
    public void DisplayFriendList()
    {
        mFriendUI.SetActiveRecursively(true);
        mFriendElement.SetActiveRecursively(false);
        this.mFriendGrid.ClearActivedChild();
        // The header shows the friend count against the cap, and the online count, all taken from
        // mSelfGardenInfo.
        mFriendInfoLabel.text = "[e5f3f2]好友列表\n(上限:[-][ffd130]" + mSelfGardenInfo.mFriendNum.ToString() + "/" + mSelfGardenInfo.mFriendMaxNum.ToString() + "[-]  [e5f3f2]在线:[-][ffd130]" + mSelfGardenInfo.mOnlineFriendNum.ToString() + "[-][e5f3f2])";

        for (int i = 0; i < mSelfGardenInfo.mFriends.Count; ++i)
        {
            ManorFriendInfo info = mSelfGardenInfo.mFriends[i];

            // Rows are named f followed by the friend index. The bg click handler parses that
            // index to request the friend's manor.
            GameObject newFriend = this.mFriendGrid.AddChildFromTemplate(mFriendElement, "f" + i.ToString(), true);
            UILabel[] texts = newFriend.GetComponentsInChildren<UILabel>();
            foreach (UILabel t in texts)
            {
                if (t.name == "NameLabel")
                {
                    t.text = info.mName;
                }
                else if (t.name == "Joblabel")
                {
                    if (info.mIsOnline)
                    {
                        t.text = "[e5f3f2]状态:[-][ffd130]在线";
                    }
                    else
                    {
                        t.text = "[e5f3f2]状态:[-][ffd130]离线";
                    }
                }
            }

            UISprite[] imgs = newFriend.GetComponentsInChildren<UISprite>();
            foreach (UISprite img in imgs)
            {
                // The board highlight marks the friend whose garden is being visited. It is shown
                // only in the other-garden view, and only on the row whose player index matches
                // mCurGardenInfo.
                if (img.name == "board")
                {
                    img.enabled = false;
                    if ((mUIType == UiChildType.UCT_MainOther) && (info.mPlayerIndex == mCurGardenInfo.mPlayerIndex))
                    {
                        img.enabled = true;
                    }
                }
                else if (img.name == "statetag")
                {
                    // The status tag is shown only for friends flagged mCanPickup.
                    if (info.mCanPickup)
                    {
                        img.enabled = true;
                    }
                    else
                    {
                        img.enabled = false;
                    }
                }
            }
        }

        mFriendGrid.Reposition();
        // Six rows per page, rounded up, so 13 friends give (13 + 5) / 6 = 3. Unlike the trade
        // list, the current page is not reset here.
        mFriendTauch.mPageCount = (mSelfGardenInfo.mFriends.Count + 5) / 6;
    }

    /// <summary>
    /// Shows the remaining help count for the visited garden. Any value below 1 shows the exhausted
    /// message instead of a number.
    /// </summary>
    public void UpdateStealTime(int nNum)
    {
        if (nNum < 1)
        {
            mStealTime.text = "今天协助次数已耗尽";
        }
        else
        {
            mStealTime.text = "剩余协助次数:" + nNum.ToString();
        }
    }

    /// <summary>
    /// 显示其他人的庄园
    /// </summary>
    public void DisplayOtherGarden()
    {
        // Switches to the visiting overview. The help count and return button are shown, while the
        // enter buttons and child title are hidden, so a visitor cannot open detail views.
        mUIType = UiChildType.UCT_MainOther;
        mStealTime.enabled = true;

        mDetailedInfoUI.SetActiveRecursively(false);
        mTradeUI.SetActiveRecursively(false);
        mMainUI.SetActiveRecursively(true);
        mChildTitle.SetActiveRecursively(false);

        mCurGardenInfo = mOtherGardenInfo;

        mReturnBtn.SetActiveRecursively(true);

        //处理升级按钮的显示
        mIronEnterBtn.SetActiveRecursively(false);
        mFeatherEnterBtn.SetActiveRecursively(false);
        mCrystalEnterBtn.SetActiveRecursively(false);


        //处理特效
        mMainIronEffect.SetActiveRecursively(true);
        mMainFeatherEffect.SetActiveRecursively(true);
        mMainCrystalEffect.SetActiveRecursively(true);
        mChildIronEffect.SetActiveRecursively(false);
        mChildFeatherEffect.SetActiveRecursively(false);
        mChildCrystalEffect.SetActiveRecursively(false);


        // The visited player's name is taken from the player's own friend list. If several entries
        // share the index, the last one wins.
        ManorFriendInfo tmpInfo = null;
        foreach (ManorFriendInfo item in mSelfGardenInfo.mFriends)
        {
            if (item.mPlayerIndex == mOtherGardenInfo.mPlayerIndex)
            {
                tmpInfo = item;
            }
        }

        // When the visited player is not in the friend list, the method stops right after
        // switching panels. The title and building labels then still hold whatever the previous
        // display wrote.
        if (tmpInfo == null)
        {
            return;
        }

        this.mGardenTitleLabel.text = "[ffd130]" + tmpInfo.mName + "的庄园[-]";
        UpdateStealTime(mOtherGardenInfo.mHelpNum);

        // The buildings are laid out exactly as in DisplaySelfGarden but from mOtherGardenInfo.
        // Because mCurGardenInfo now points there, the harvest buttons act on the visited garden.
        foreach (var item in mOtherGardenInfo.mManors)
        {
            ManorType key = item.Key;
            ManorInfo value = item.Value;

            if (key == ManorType.MT_Iron)
            {
                if (value.mTimeLeft <= 0)
                {
                    mIronNumLabel.text = "[e5f3f2]可收获[-][ffd130]" + item.Value.mProductivity.ToString() + "[-][e5f3f2]黑铁";
                    mIronGetBtn.SetActiveRecursively(true);
                    mIronCDLabel.text = string.Empty;
                }
                else
                {
                    mIronGetBtn.SetActiveRecursively(false);
                    int rate = value.mProductivity * 100 / value.mProductivityLimitation;
                    string str = "[e5f3f2]黑铁制造中[-][ffd130](" + rate.ToString() + "%)[-]\n";
                    str += "[ffd130]" + value.mProductivity.ToString() + "/" + value.mProductivityLimitation.ToString() + "[-]\n";
                    mIronNumLabel.text = str;
                    mIronCDLabel.text = GetBuildCDTimeString(value.mTimeLeft);
                }
                mIronCDTime = value.mTimeLeft;

                string strBottom = "[e5f3f2]" + mIronBuildName + "[-][ffd130]" + value.mLevel.ToString() + "级[-]\n";
                strBottom += "[e5f3f2]每分钟产量:[-][ffd130]" + value.mProductivityPerTime.ToString() + "[-]\n";
                strBottom += "[e5f3f2]库存:[-][ffd130]" + value.mCapacity.ToString();
                mIronDesc.text = strBottom;
            }
            else if (key == ManorType.MT_Material)
            {
                if (value.mTimeLeft <= 0)
                {
                    mFeatherNumLabel.text = "[e5f3f2]可收获[-][ffd130]" + item.Value.mProductivity.ToString() + "[-][e5f3f2]炽羽";
                    mFeatherGetBtn.SetActiveRecursively(true);
                    mFeatherCDLabel.text = string.Empty;
                }
                else
                {
                    mFeatherGetBtn.SetActiveRecursively(false);
                    int rate = value.mProductivity * 100 / value.mProductivityLimitation;
                    string str = "[e5f3f2]炽羽制造中[-][ffd130](" + rate.ToString() + "%)[-]\n";
                    str += "[ffd130]" + value.mProductivity.ToString() + "/" + value.mProductivityLimitation.ToString() + "[-]\n";
                    mFeatherNumLabel.text = str;
                    mFeatherCDLabel.text = GetBuildCDTimeString(value.mTimeLeft);
                }
                mFeatherCDTime = value.mTimeLeft;


                string strBottom = "[e5f3f2]" + mFeatherBuildName + "[-][ffd130]" + value.mLevel.ToString() + "级[-]\n";
                strBottom += "[e5f3f2]每分钟产量:[-][ffd130]" + value.mProductivityPerTime.ToString() + "[-]\n";
                strBottom += "[e5f3f2]库存:[-][ffd130]" + value.mCapacity.ToString();
                mFeatherDesc.text = strBottom;

            }
            else if (key == ManorType.MT_Wood)
            {
                if (value.mTimeLeft <= 0)
                {
                    mCrystalNumLabel.text = "[e5f3f2]可收获[-][ffd130]" + item.Value.mProductivity.ToString() + "[-][e5f3f2]冰晶";
                    mCrystalGetBtn.SetActiveRecursively(true);
                    mCrystalCDLabel.text = string.Empty;
                }
                else
                {
                    mCrystalGetBtn.SetActiveRecursively(false);
                    int rate = value.mProductivity * 100 / value.mProductivityLimitation;
                    string str = "[e5f3f2]冰晶制造中[-][ffd130](" + rate.ToString() + "%)[-]\n";
                    str += "[ffd130]" + value.mProductivity.ToString() + "/" + value.mProductivityLimitation.ToString() + "[-]\n";
                    mCrystalNumLabel.text = str;
                    mCrystalCDLabel.text = GetBuildCDTimeString(value.mTimeLeft);
                }
                mCrystalCDTime = value.mTimeLeft;

                string strBottom = "[e5f3f2]" + mCryStalBuildName + "[-][ffd130]" + value.mLevel.ToString() + "级[-]\n";
                strBottom += "[e5f3f2]每分钟产量:[-][ffd130]" + value.mProductivityPerTime.ToString() + "[-]\n";
                strBottom += "[e5f3f2]库存:[-][ffd130]" + value.mCapacity.ToString();
                mCrystalDesc.text = strBottom;
            }
        }
    }

    /// <summary>
    /// Called once a second by FixedUpdate. The counter drops before the view check, so it keeps
    /// falling while the detail view is open; the labels change only on an overview.
    /// </summary>
    public void SetIronCD()
    {
        --mIronCDTime;
        if ((mUIType != UiChildType.UCT_MainOther) && (mUIType != UiChildType.UCT_MainSelf))
        {
            return;
        }
        // Below zero nothing happens, so a building that was already ready when displayed is left
        // alone.
        if (mIronCDTime < 0) { return; }
        // At exactly zero the label switches to the harvest text once. A non-empty countdown label
        // shows that a countdown was on screen, and clearing it stops the switch from repeating.
        // For example, an mTimeLeft of 3 shows 2, then 1, then switches on the third tick.
        if (mIronCDTime == 0)
        {
            mIronCDTime = 0;
            if (this.mIronCDLabel.text != string.Empty)
            {
                // The harvest amount is read through mCurGardenInfo, so the text matches whichever
                // garden is on screen.
                mIronNumLabel.text = "[e5f3f2]可收获[-][ffd130]" + mCurGardenInfo.mManors[ManorType.MT_Iron].mProductivity.ToString() + "[-][e5f3f2]黑铁";
                mIronCDLabel.text = string.Empty;
                mIronGetBtn.SetActiveRecursively(true);
            }
        }
        else if (mIronCDTime > 0)
        {
            mIronCDLabel.text = GetBuildCDTimeString(mIronCDTime);
        }
    }

    /// <summary>
    /// Same countdown steps as SetIronCD, for the feather building, reading the MT_Material entry.
    /// </summary>
    public void SetFeatherCD()
    {
        --mFeatherCDTime;
        if ((mUIType != UiChildType.UCT_MainOther) && (mUIType != UiChildType.UCT_MainSelf))
        {
            return;
        }

        if (mFeatherCDTime < 0) { return; }
        if (mFeatherCDTime == 0)
        {
            if (this.mFeatherCDLabel.text != string.Empty)
            {
                mFeatherNumLabel.text = "[e5f3f2]可收获[-][ffd130]" + mCurGardenInfo.mManors[ManorType.MT_Material].mProductivity.ToString() + "[-][e5f3f2]炽羽";
                mFeatherCDLabel.text = string.Empty;
                mFeatherGetBtn.SetActiveRecursively(true);
            }
        }
        else
        {
            mFeatherCDLabel.text = GetBuildCDTimeString(mFeatherCDTime);
        }
    }

    /// <summary>
    /// Same countdown steps for the crystal building, reading the MT_Wood entry.
    /// </summary>
    public void SetCrystalCD()
    {
        --mCrystalCDTime;
        if ((mUIType != UiChildType.UCT_MainOther) && (mUIType != UiChildType.UCT_MainSelf))
        {
            return;
        }

        if (mCrystalCDTime < 0) { return; }
        if (mCrystalCDTime == 0)
        {
            if (this.mCrystalCDLabel.text != string.Empty)
            {
                mCrystalNumLabel.text = "[e5f3f2]可收获[-][ffd130]" + mCurGardenInfo.mManors[ManorType.MT_Wood].mProductivity.ToString() + "[-][e5f3f2]冰晶";
                mCrystalCDLabel.text = string.Empty;
                mCrystalGetBtn.SetActiveRecursively(true);
            }
        }
        else
        {
            mCrystalCDLabel.text = GetBuildCDTimeString(mCrystalCDTime);
        }

    }

    /// <summary>
    /// Lowers all three upgrade countdowns every second. It updates labels only in the own detail
    /// view, and only for the selected building's counter.
    /// </summary>
    void SetUpgradeCD()
    {
        --mIronUpgradeCDTime;
        --mFeatherUpgradeCDTime;
        --mCrystalUpgradeCDTime;
        if (mUIType != UiChildType.UCT_ChildSelf)
        {
            return;
        }

        // Starting at -1 means an unrecognised mCurSelType leaves the labels untouched.
        int time = -1;
        if (mCurSelType == ManorType.MT_Iron)
        {
            time = mIronUpgradeCDTime;
        }
        else if (mCurSelType == ManorType.MT_Material)
        {
            time = mFeatherUpgradeCDTime;
        }
        else if (mCurSelType == ManorType.MT_Wood)
        {

            time = mCrystalUpgradeCDTime;
        }
        if (time < 0)
        {
            return;
        }
        if (time == 0)
        {
            if (this.mUpgradeGoldDesc.enabled = true)
            {
                // On reaching zero the button returns to the plain silver-coin caption and sprite.
                // Because OnGetChildrenMessage reads the caption, this makes the next click open
                // the silver-coin prompt instead of the gold-money prompt.
                this.mUpgradeGoldDesc.enabled = false;
                mGoldCostLabel.text = "消耗" + mCurGardenInfo.mManors[mCurSelType].mUpgradeMoney.ToString() + "银币";
                mUpgradeCDLabel.text = string.Empty;
                mUpgradeBtn.GetComponentInChildren<UILabel>().text = "升 级";
                mUpgradeBtn.GetComponentInChildren<UISprite>().spriteName = "Mob_Btn_Short";
                mUpgradeBtn.GetComponentInChildren<UISprite>().MakePixelPerfect();
            }
        }
        else
        {
            // Otherwise the remaining time is shown, without the colored suffix used on the
            // overview.
            mUpgradeCDLabel.text = UIManager.Instance.GetCountDownTime(time);
        }
    }

    /// <summary>
    /// Lowers the garden-wide trade cooldown every second, and updates the trade controls only in
    /// the own detail view.
    /// </summary>
    void SetTradeCD()
    {
        --mTradeCDTime;
        if (mUIType != UiChildType.UCT_ChildSelf)
        {
            return;
        }
        if (mTradeCDTime < 0)
        {
            return;
        }
        if (mTradeCDTime == 0)
        {
            if (this.mTradeGoldDesc.enabled = true)
            {
                // At zero the trade button goes back to its plain caption, so the next click opens
                // the trade list instead of the gold-money prompt.
                mTradeTargetLabel.text = "选择交易的对象";
                mTradeCDLabel.text = string.Empty;
                mTradeBtn.GetComponentInChildren<UILabel>().text = "交 易";
                mTradeBtn.GetComponentInChildren<UISprite>().spriteName = "Mob_Btn_Short";
                mTradeBtn.GetComponentInChildren<UISprite>().MakePixelPerfect();

                mTradeGoldDesc.enabled = false;
            }
        }
        else
        {
            mTradeCDLabel.text = UIManager.Instance.GetCountDownTime(mTradeCDTime);
        }
    }

    /// <summary>
    /// Adds up frame time. Once more than a second has gathered, it subtracts one second and ticks
    /// every countdown once; subtracting instead of resetting keeps the leftover fraction. Inside
    /// FixedUpdate, Unity reports the fixed timestep as deltaTime, so with a 0.02 s step a tick
    /// comes about every fifty calls.
    /// </summary>
    public void FixedUpdate()
    {
        deltatm += UnityEngine.Time.deltaTime;
        if (deltatm > 1.0f)
        {
            deltatm -= 1.0f;
            SetIronCD();
            SetFeatherCD();
            SetCrystalCD();
            SetUpgradeCD();
            SetTradeCD();
        }
    }

    /// <summary>
    /// Opens the detail view of one of the player's buildings. It sets the mode and selection,
    /// hides the other panels, then fills the title, level, upgrade, next-level, store and trade
    /// sections from the matching entry of mCurGardenInfo.
    /// </summary>
    public void EnterBuildInfo(ManorType manortype)
    {
        mUIType = UiChildType.UCT_ChildSelf;
        mCurSelType = manortype;
        mStealTime.enabled = false;

        mTradeUI.SetActiveRecursively(false);
        mMainUI.SetActiveRecursively(false);
        mFriendUI.SetActiveRecursively(false);
        mDetailedInfoUI.SetActiveRecursively(true);

        //处理特效
        mMainIronEffect.SetActiveRecursively(false);
        mMainFeatherEffect.SetActiveRecursively(false);
        mMainCrystalEffect.SetActiveRecursively(false);
        mChildIronEffect.SetActiveRecursively(false);
        mChildFeatherEffect.SetActiveRecursively(false);
        mChildCrystalEffect.SetActiveRecursively(false);


        // Only the entry whose key equals manortype is used. If none matches, the panel opens
        // still showing the previous labels.
        foreach (var item in mCurGardenInfo.mManors)
        {
            ManorType key = item.Key;
            ManorInfo value = item.Value;

            if (key == manortype)
            {
                if (key == ManorType.MT_Iron)
                {
                    mBuildLabel.text = "[e5f3f2]" + mIronBuildName + "[-][ffd130]" + value.mLevel.ToString() + "[-][e5f3f2]级";
                    mBuildDesc.text = mIronBuildDesc;
                    mBuildImg.spriteName = "store_00000";
                    mChildIronEffect.SetActiveRecursively(true);
                    mBuildTitleLabel.text = mIronBuildName + "信息";
                    // Loading the upgrade cooldown here is what lets SetUpgradeCD count it down
                    // for this building.
                    mIronUpgradeCDTime = value.mUpgradeColddown;
                }
                else if (key == ManorType.MT_Material)
                {
                    mBuildLabel.text = "[e5f3f2]" + mFeatherBuildName + "[-][ffd130]" + value.mLevel.ToString() + "[-][e5f3f2]级";
                    mBuildDesc.text = mFeatherBuildDesc;
                    mBuildImg.spriteName = "gold_00000";
                    mBuildTitleLabel.text = mFeatherBuildName + "信息";
                    mChildFeatherEffect.SetActiveRecursively(true);
                    mFeatherUpgradeCDTime = value.mUpgradeColddown;
                }
                else if (key == ManorType.MT_Wood)
                {
                    mBuildLabel.text = "[e5f3f2]" + mCryStalBuildName + "[-][ffd130]" + value.mLevel.ToString() + "[-][e5f3f2]级";
                    mBuildDesc.text = mCrystalBuildDesc;
                    mBuildImg.spriteName = "iron_00000";
                    mBuildTitleLabel.text = mCryStalBuildName + "信息";
                    mChildCrystalEffect.SetActiveRecursively(true);
                    mCrystalUpgradeCDTime = value.mUpgradeColddown;
                }

                mBuildImg.MakePixelPerfect();

                //修改升级按钮中的值
                if (value.mUpgradeColddown == 0)
                {
                    // With no cooldown, the button offers the plain silver-coin upgrade, and
                    // OnGetChildrenMessage matches that caption to show the silver-coin
                    // confirmation.
                    mGoldCostLabel.text = "消耗" + value.mUpgradeMoney.ToString() + "银币";
                    mUpgradeCDLabel.text = string.Empty;
                    mUpgradeBtn.GetComponentInChildren<UILabel>().text = "升 级";
                    mUpgradeBtn.GetComponentInChildren<UISprite>().spriteName = "Mob_Btn_Short";

                    mUpgradeGoldDesc.enabled = false;
                }
                else
                {
                    // During a cooldown the button offers a gold-money upgrade and the gold hint
                    // is enabled.
                    mGoldCostLabel.text = "升级冷却中";
                    mUpgradeCDLabel.text = UIManager.Instance.GetCountDownTime(value.mUpgradeColddown);
                    mUpgradeBtn.GetComponentInChildren<UILabel>().text = "元宝升级";
                    mUpgradeBtn.GetComponentInChildren<UISprite>().spriteName = "Mob_Btn_Long";

                    mUpgradeGoldDesc.enabled = true;
                }
                mUpgradeBtn.GetComponentInChildren<UISprite>().MakePixelPerfect();


                // The silver and gold balances are read from the account, not from the manor data.
                mMoneyLabel.text = "[e5f3f2]银币:[-][ffd130]" + GameClient.Instance.MyAccount.mMoney.ToString();
                mGoldLabel.text = "[ff7f32]元宝:" + GameClient.Instance.MyAccount.mGoldMoney.ToString();

                string str = "[e5f3f2]当前等级\n每分钟产量:  [-][ffd130]" + value.mProductivityPerTime.ToString() + "[-]\n";
                str += "[e5f3f2]单次产量上限:  [-][ffd130]" + value.mProductivityLimitation.ToString() + "[-]\n";
                str += "[e5f3f2]仓库容量:  [-][ffd130]" + value.mCapacityLimitation.ToString();
                mCurLevelLabel.text = str;

                // A -1 in any of the three next-level values marks the top level.
                if ((value.mNextProductivityLimitation == -1) || (value.mNextProductivityPerTime == -1) || (value.mNextCapacityLimitation == -1))
                {
                    mNextLevelLabel.text = "已达到最高等级";
                }
                else
                {
                    // Each line shows the current value plus the gain. For example, a current
                    // output of 10 with 15 at the next level shows 10+5.
                    str = "[e5f3f2]下一等级\n每分钟产量:  [-][ffd130]" + value.mProductivityPerTime.ToString() + "[15f158]+" + (value.mNextProductivityPerTime - value.mProductivityPerTime).ToString() + "[-]\n";
                    str += "[e5f3f2]单次产量上限:  [-][ffd130]" + value.mProductivityLimitation.ToString() + "[15f158]+" + (value.mNextProductivityLimitation - value.mProductivityLimitation).ToString() + "[-]\n";
                    str += "[e5f3f2]仓库容量:  [-][ffd130]" + value.mCapacityLimitation.ToString() + "[15f158]+" + (value.mNextCapacityLimitation - value.mCapacityLimitation).ToString();
                    mNextLevelLabel.text = str;
                }

                //商店信息
                str = "[e5f3f2]资源名称: [-]";
                // The resource name follows the building: iron, feather or crystal.
                if (key == ManorType.MT_Iron)
                {
                    str += "[ffd130]黑铁[-]\n";
                }
                else if (key == ManorType.MT_Material)
                {
                    str += "[ffd130]炽羽[-]\n";
                }
                else if (key == ManorType.MT_Wood)
                {
                    str += "[ffd130]冰晶[-]\n";
                }

                str += "[e5f3f3]当前储存量:  [-][ffd130]" + value.mCapacity.ToString() + "[-]\n";
                str += "[e5f3f3]仓库储存上限:  [-][ffd130]" + value.mCapacityLimitation.ToString() + "[-]\n";
                str += "[e5f3f3]收购价格:[-][ffd130]" + value.mPriceNormal.ToString() + "[-]\n";
                str += "[e5f3f3]贸易价格:[-][ffd130]" + value.mPricePlayer.ToString() + "[-]\n";
                str += "[e5f3f3]热销价格:[-][ffd130]" + value.mPriceHot.ToString() + "[-]\n";
                // Expected income is price times current stock for each kind of buyer. For
                // example, 50 in stock at a purchase price of 12 shows 600.
                str += "[e5f3f3]预期收入\n收购:[-][ffd130]" + value.mPriceNormal * value.mCapacity + "[-]\n";
                str += "[e5f3f3]贸易:[-][ffd130]" + value.mPricePlayer * value.mCapacity + "[-]\n";
                str += "[e5f3f3]热销:[-][ffd130]" + value.mPriceHot * value.mCapacity;
                mStoreInfoLabel.text = str;

                //处理交易部分
                ManorTradingInfo tmpInfo = mCurGardenInfo.mManorTrading;

                // A server value replaces the local trade countdown only when the local one has
                // run out or the server reports no cooldown. A countdown already ticking keeps its
                // own value, so a local 30 is not reset by a server 28.
                if ((this.mTradeCDTime < 0) || tmpInfo.mTradingColddown == 0)
                {
                    this.mTradeCDTime = tmpInfo.mTradingColddown;
                }

                // The trade button uses the same plain-versus-gold caption scheme as the upgrade
                // button.
                if (tmpInfo.mTradingColddown == 0)
                {
                    mTradeTargetLabel.text = "选择交易的对象";
                    mTradeCDLabel.text = string.Empty;
                    mTradeBtn.GetComponentInChildren<UILabel>().text = "交 易";
                    mTradeBtn.GetComponentInChildren<UISprite>().spriteName = "Mob_Btn_Short";

                    mTradeGoldDesc.enabled = false;
                }
                else
                {
                    mTradeTargetLabel.text = "交易冷却中";
                    mTradeCDLabel.text = UIManager.Instance.GetCountDownTime(tmpInfo.mTradingColddown);
                    mTradeBtn.GetComponentInChildren<UILabel>().text = "元宝交易";
                    mTradeBtn.GetComponentInChildren<UISprite>().spriteName = "Mob_Btn_Long";

                    mTradeGoldDesc.enabled = true;
                }
                mTradeBtn.GetComponentInChildren<UISprite>().MakePixelPerfect();
            }
        }
    }

    /// <summary>
    /// Dispatches clicks by the clicked child's name. Several cases depend on the current mode, and
    /// some only send a GameClient request.
    /// </summary>
    public void OnGetChildrenMessage(GameObject childObj)
    {
        switch (childObj.name)
        {
            case "closeBtn":
                // On an overview the whole window closes. From the detail view it returns to the
                // own garden and reopens the friend list. In other modes it does nothing.
                if ((mUIType == UiChildType.UCT_MainOther) || (mUIType == UiChildType.UCT_MainSelf))
                {
                    UIManager.Instance.CloseUi(this.name);
                }
                else if (mUIType == UiChildType.UCT_ChildSelf)
                {
                    DisplaySelfGarden();
                    DisplayFriendList();
                }
                break;
            case "ironGetBtn":
                // Harvest requests use mCurGardenInfo's player index, so in a visited garden they
                // target that garden.
                GameClient.Instance.pickupManorProductivity(mCurGardenInfo.mPlayerIndex, ManorType.MT_Iron);
                break;
            case "featherGetBtn":
                GameClient.Instance.pickupManorProductivity(mCurGardenInfo.mPlayerIndex, ManorType.MT_Material);
                break;
            case "crystalGetBtn":
                GameClient.Instance.pickupManorProductivity(mCurGardenInfo.mPlayerIndex, ManorType.MT_Wood);
                break;
            case "ironEnterBtn":
                // The mode and selected building are recorded before the refresh request, and
                // EnterBuildInfo is not called here. While mUIType is UCT_ChildSelf, the overview
                // countdowns stop updating their labels.
                mUIType = UiChildType.UCT_ChildSelf;
                mCurSelType = ManorType.MT_Iron;
                GameClient.Instance.getManorInfo(GameClient.Instance.MyAccount.mPlayerIndex);
                break;
            case "featherEnterBtn":
                mUIType = UiChildType.UCT_ChildSelf;
                mCurSelType = ManorType.MT_Material;
                GameClient.Instance.getManorInfo(GameClient.Instance.MyAccount.mPlayerIndex);
                break;
            case "crystalEnterBtn":
                mUIType = UiChildType.UCT_ChildSelf;
                mCurSelType = ManorType.MT_Wood;
                GameClient.Instance.getManorInfo(GameClient.Instance.MyAccount.mPlayerIndex);
                break;
            case "tradeBtn":
                // The caption set by EnterBuildInfo or SetTradeCD decides the path. The plain
                // caption opens the trade list as a normal trade; the gold caption asks for
                // confirmation first.
                if (this.mTradeBtn.GetComponentInChildren<UILabel>().text == "交 易")
                {
                    mUseGold = false;
                    DisplayTradeUI();
                }
                else if (this.mTradeBtn.GetComponentInChildren<UILabel>().text == "元宝交易")
                {
                    sMessageBoxInfo info = new sMessageBoxInfo();
                    info.btnText = string.Empty;
                    info.anotherBtnText = "取消";
                    info.text = "您是否确定花费[ff7f32]100元宝[-]进行元宝交易？";
                    info.type = MessageBoxType.MB_BothWithoutSel;
                    info.callback = new ProcessBoxCallBack(ProcessGoldTradeCallBack);
                    MessageBoxManager.Instance.MessageBox(info);
                }
                break;
            case "upgradeBtn":
                // Same caption check for upgrades. Both prompts read the cost for the selected
                // building from mSelfGardenInfo.
                if (this.mUpgradeBtn.GetComponentInChildren<UILabel>().text == "升 级")
                {
                    sMessageBoxInfo info = new sMessageBoxInfo();
                    info.btnText = string.Empty;
                    info.anotherBtnText = "取消";
                    info.text = "升级需要花费[ffd130]" + mSelfGardenInfo.mManors[mCurSelType].mUpgradeMoney.ToString() + "银币[-]，是否升级？";
                    info.type = MessageBoxType.MB_BothWithoutSel;
                    info.callback = new ProcessBoxCallBack(ProcessUpgradeCallBack);
                    MessageBoxManager.Instance.MessageBox(info);
                }
                else if (this.mUpgradeBtn.GetComponentInChildren<UILabel>().text == "元宝升级")
                {
                    sMessageBoxInfo info = new sMessageBoxInfo();
                    info.btnText = string.Empty;
                    info.anotherBtnText = "取消";
                    info.text = "元宝升级需要花费[ff7f32]" + mSelfGardenInfo.mManors[mCurSelType].mUpgradeGoldMoney.ToString() + "元宝[-],是否升级？";
                    info.type = MessageBoxType.MB_BothWithoutSel;
                    info.callback = new ProcessBoxCallBack(ProcessGoldUpgradeCallBack);
                    MessageBoxManager.Instance.MessageBox(info);
                }
                break;
            case "bg":
                {
                    // Row names tell the two lists apart: friend rows are f plus an index, trade
                    // rows are t plus an index. So f0 requests the first friend's manor, and t-1
                    // parses to -1 once the t is removed.
                    if (childObj.transform.parent.name.Contains("f"))
                    {
                        int index = int.Parse(childObj.transform.parent.name.Replace("f", string.Empty));
                        GameClient.Instance.getManorInfo(mSelfGardenInfo.mFriends[index].mPlayerIndex);
                    }
                    else if (childObj.transform.parent.name.Contains("t"))
                    {
                        // The parsed number becomes mCurSelID, which ProcessBoxCallBack reads
                        // later when the sale is confirmed.
                        int index = int.Parse(childObj.transform.parent.name.Replace("t", string.Empty));
                        mCurSelID = index;
                        string name = string.Empty;
                        int count = 0;
                        float gold = 0.0f;
                        HotType type = HotType.HT_Unknown;
                        // The whole stock of the selected building is offered; no smaller quantity
                        // can be chosen.
                        if (mCurSelType == ManorType.MT_Iron)
                        {
                            name = "黑铁";
                            count = mSelfGardenInfo.mManors[ManorType.MT_Iron].mCapacity;
                            type = HotType.HT_Iron;
                        }
                        else if (mCurSelType == ManorType.MT_Material)
                        {
                            name = "炽羽";
                            count = mSelfGardenInfo.mManors[ManorType.MT_Material].mCapacity;
                            type = HotType.HT_Material;
                        }
                        else if (mCurSelType == ManorType.MT_Wood)
                        {
                            name = "冰晶";
                            count = mSelfGardenInfo.mManors[ManorType.MT_Wood].mCapacity;
                            type = HotType.HT_Wood;
                        }

                        string tmpStr = string.Empty;
                        // The quoted price depends on the buyer. A friend pays the hot price when
                        // their hot type matches this resource and the player price otherwise; the
                        // black-market merchant pays the normal price and the VIP merchant the VIP
                        // price. For example, 50 in stock at a player price of 12 quotes 600.
                        if (mCurSelID >= 0)
                        {
                            tmpStr = mSelfGardenInfo.mFriends[mCurSelID].mName;
                            if (mSelfGardenInfo.mFriends[mCurSelID].mPlayerHotType == type)
                            {
                                gold = count * mSelfGardenInfo.mManors[mCurSelType].mPriceHot;
                            }
                            else
                            {
                                gold = count * mSelfGardenInfo.mManors[mCurSelType].mPricePlayer;
                            }
                        }
                        else if (mCurSelID == -1)
                        {
                            tmpStr = "黑市商人";
                            gold = count * mSelfGardenInfo.mManors[mCurSelType].mPriceNormal;
                        }
                        else if (mCurSelID == -2)
                        {
                            tmpStr = "VIP商人";
                            gold = count * mSelfGardenInfo.mManors[mCurSelType].mPriceVip;
                        }
                        else 
                        {
                            Debug.Log("-->mCurSelID=" + mCurSelID);
                        }

                        //弹出提示框
                        sMessageBoxInfo info = new sMessageBoxInfo();
                        info.btnText = string.Empty;
                        info.anotherBtnText = "取消";
                        // The float total is cut down to an int for the prompt.
                        info.text = "您是否确定以" + ((int)gold).ToString() + "银币的价格，出售" + count.ToString() + "个" + name + "给" + tmpStr + "？";
                        info.type = MessageBoxType.MB_BothWithoutSel;
                        // Confirming sends the sale through ProcessBoxCallBack.
                        info.callback = new ProcessBoxCallBack(ProcessBoxCallBack);
                        MessageBoxManager.Instance.MessageBox(info);
                    }
                }
                break;
            case "tradeCloseBtn":
                // Closing the trade list only hides its panel and leaves the detail view as it
                // was.
                mTradeUI.SetActiveRecursively(false);
                break;
            case "returnBtn":
                // Returning from a visit only requests the player's own manor data; nothing in
                // this case changes the view.
                GameClient.Instance.getManorInfo(GameClient.Instance.MyAccount.mPlayerIndex);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The confirmation callbacks act only when OK was clicked, and ignore the second flag. This
    /// one requests a normal upgrade of the selected building.
    /// </summary>
    void ProcessUpgradeCallBack(bool IsClickOk, bool isSelect)
    {
        if (IsClickOk == true)
        {
            GameClient.Instance.upgradeManor(mCurSelType, ManorUpgradeOption.MUO_Normal);
        }
    }

    /// <summary>
    /// Requests the gold-money upgrade of the selected building.
    /// </summary>
    void ProcessGoldUpgradeCallBack(bool IsClickOk, bool isSelect)
    {
        if (IsClickOk == true)
        {
            GameClient.Instance.upgradeManor(mCurSelType, ManorUpgradeOption.MUO_UseGoldMoney);
        }
    }

    /// <summary>
    /// Marks the coming sale as a gold-money trade and opens the trade list. The flag stays set
    /// until the plain trade path clears it.
    /// </summary>
    void ProcessGoldTradeCallBack(bool IsClickOk, bool isSelect)
    {
        if (IsClickOk == true)
        {
            mUseGold = true;
            DisplayTradeUI();
        }
    }

    /// <summary>
    /// Clears the selected friend's hot type, then sends the sale the same way ProcessBoxCallBack
    /// does. It expects mCurSelID to be a friend index of zero or more.
    /// </summary>
    public void ProcessBoxCallBackByHot(bool IsClickOk, bool isSelect)
    {
        if (IsClickOk == true)
        {
            mSelfGardenInfo.mFriends[mCurSelID].mPlayerHotType = HotType.HT_Unknown;
            ProcessBoxCallBack(IsClickOk, isSelect);
        }
    }

    /// <summary>
    /// Sends the confirmed sale. Only the selected resource's count is non-zero, and it equals that
    /// building's whole stock. The buyer kind comes from mCurSelID, and playerIndex stays -1 for
    /// both merchants.
    /// </summary>
    void ProcessBoxCallBack(bool IsClickOk, bool isSelect)
    {
        if (IsClickOk == true)
        {
            int playerIndex = -1;
            ManorTradingNpcType type = ManorTradingNpcType.MTNT_Normal;
            int iCount = 0;
            int fCount = 0;
            int cCount = 0;
            bool isHot = false;

            if (mCurSelType == ManorType.MT_Iron)
            {
                iCount = mSelfGardenInfo.mManors[ManorType.MT_Iron].mCapacity;
            }
            else if (mCurSelType == ManorType.MT_Material)
            {
                fCount = mSelfGardenInfo.mManors[ManorType.MT_Material].mCapacity;
            }
            else if (mCurSelType == ManorType.MT_Wood)
            {
                cCount = mSelfGardenInfo.mManors[ManorType.MT_Wood].mCapacity;
            }

            if (mCurSelID >= 0)
            {
                playerIndex = mSelfGardenInfo.mFriends[mCurSelID].mPlayerIndex;
                // Compares the two enums by their numeric values, so a friend counts as hot only
                // where HotType and ManorType give that resource the same number.
                isHot = (int)mSelfGardenInfo.mFriends[mCurSelID].mPlayerHotType == (int)mCurSelType;
                type = ManorTradingNpcType.MTNT_Player;
            }
            else if (mCurSelID == -1)
            {
                type = ManorTradingNpcType.MTNT_Normal;
            }
            else if (mCurSelID == -2)
            {
                type = ManorTradingNpcType.MTNT_Vip;
            }
            // Counts are passed in the order iron, crystal, feather, together with the gold-money
            // flag set on the trade path.
            GameClient.Instance.manorTrade(playerIndex, iCount, cCount, fCount, type, mUseGold, isHot);
        }
    }

    /// <summary>
    /// View modes held in mUIType: the overview of the player's own garden, the overview of another
    /// player's garden, and the detail view of one of the player's own buildings.
    /// </summary>
    public enum UiChildType
    {
        UCT_Unknow = -1,
        UCT_MainSelf,
        UCT_MainOther,
        UCT_ChildSelf,
        UCT_ChildOther
    }
}
