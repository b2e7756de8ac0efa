/*
 * Runs the sky temple window. It shows the current and highest positions in a layer of ten temples
 * plus an eleventh mysterious slot, and turns clicks from child buttons, reported through
 * OnGetChildrenMessage, into fight, sweep, refresh, upstairs and gift requests to GameClient.
 * OpenWindow resets the sweep totals and requests state, and DisplayUI and RefreshLayer redraw
 * every label and sprite from mInfo, so mInfo must be filled before they run. A sweep is a chain
 * of calls: startFarmSkyTemple sends one request, and each FarmSkyTemple call adds its rewards to
 * mFarmExp and mFarmItemsDict and sends the next request until isOver, when the totals are shown.
 */
using UnityEngine;
using System.Collections.Generic;
using ObneTra;

public class MobSkyTempleUI : UiBase
{
    public UILabel mUINameLabel;
    public UILabel mPlayerLabel;
    public UILabel mTopTempleLabel;
    public UILabel mCurTempleLabel;
    public UILabel mBasicInfoLabel;
    public UILabel mRewardLabel;
    public UILabel mMainLabel;
    public UILabel mFightBtnLabel;
    public UILabel mRefreshBtnLabel;
    public GameObject mUpstairsBtn;
    public GameObject mGiftBtn;
    public UILabel mMysteriousLabel;
    /// <summary>
    /// Both arrays are indexed by temple slot: 0 to 9 are the ten temples and 10 is the mysterious
    /// slot, so each needs at least 11 entries.
    /// </summary>
    public UISprite[] mBosses;
    public UISprite[] mClears;
	
	/// <summary>
	/// These are label scales, which act as the font size here; every label gets the small one and
	/// four labels get the larger one.
	/// </summary>
	Vector3 mSmallFontSize = new Vector3(24, 24, 1);
	Vector3 mOrgFontSize = new Vector3(28, 28, 1);

    /// <summary>
    /// Loops written with &lt;= against this value also reach index 10, the mysterious slot.
    /// </summary>
    private int mMaxTempleNumPerLayer = 10;
    /// <summary>
    /// Sweep rewards carry only an item id and a count, so this item type is supplied for every
    /// ItemTable lookup of sweep rewards.
    /// </summary>
    private int mRewardItemType = 14;
    /// <summary>
    /// Running totals for one sweep, summed across FarmSkyTemple calls and reset in OpenWindow and
    /// startFarmSkyTemple.
    /// </summary>
    private int mFarmExp = 0;
    private Dictionary<int, int> mFarmItemsDict = new Dictionary<int, int>();
    /// <summary>
    /// Shared state: DisplayUI reads it, while RefreshLayer and FarmSkyTemple write mCurTemple and
    /// related fields before redrawing or sending the next request.
    /// </summary>
    public SkyTempleInfo mInfo;

    void Awake()
    {
        mFont = UIManager.Instance.MyFont;

        // Every label first gets the shared font and the small scale, and the four overrides come
        // after the loop so the loop does not undo them.
        UILabel[] allLabels = gameObject.GetComponentsInChildren<UILabel>();

        foreach (UILabel label in allLabels)
        {
            label.font = mFont;
            label.transform.localScale = mSmallFontSize;
        }
        mUINameLabel.transform.localScale = mOrgFontSize;
        mMainLabel.transform.localScale = mOrgFontSize;
		mFightBtnLabel.transform.localScale = mOrgFontSize;
		mRefreshBtnLabel.transform.localScale = mOrgFontSize;
		mFightBtnLabel.text = "一键扫荡";
		mRefreshBtnLabel.text = "刷 新";

        // Disables the tween on all 11 clear markers, so none of them animates until FarmSkyTemple
        // starts one.
        for (int i = 0; i <= mMaxTempleNumPerLayer; i++)
        {
            TweenScale ts = mClears[i].GetComponent<TweenScale>();
            ts.enabled = false;

        }

    }

    public override void OpenWindow()
    {
        base.OpenWindow();

        // Drops totals left from an earlier opening, so later sweep messages count only new
        // rewards.
        mFarmExp = 0;
        mFarmItemsDict.Clear();
        for (int i = 0; i <= mMaxTempleNumPerLayer; i++)
        {
            TweenScale ts = mClears[i].GetComponent<TweenScale>();
            ts.enabled = false;
        }

        ActiveUpstairsBtn(false);
        ActiveGiftBtn(false);

        GameClient.Instance.getSkyTempleInfo();

        //处理阅历弹出框
        if (SkyTempleManager.Instance.mSophisticate > 0)
        {
            string text = "您获得了\n[ffd130]" + SkyTempleManager.Instance.mSophisticate.ToString() + "[-]点阅历\n";
            List<SkyTempleItem> list = SkyTempleManager.Instance.mItems;

            foreach (SkyTempleItem item in list)
            {
                TItem tItem = ItemTable.Instance.getItemInfo(item.mItemType, item.mItemId);

                // Each item line is prefixed by the colour tag that mStoneColorDict holds for the
                // item's quality.
                text += UIManager.Instance.mStoneColorDict[tItem.mQuality] + tItem.mName + "x" + item.mItemNum + "\n";
            }

            sMessageBoxInfo boxinfo = new sMessageBoxInfo();

            boxinfo.text = text;
            boxinfo.type = MessageBoxType.MB_OkWithoutSel;
            boxinfo.callback = null;

            MessageBoxManager.Instance.MessageBox(boxinfo);

            SkyTempleManager.Instance.mSophisticate = 0;
            SkyTempleManager.Instance.mItems.Clear();
        }


    }

    /// <summary>
    /// Shows the given text in an OK-only box with no callback.
    /// </summary>
    public void SendGiftBoxMessage(string txt)
    {
        sMessageBoxInfo boxinfo = new sMessageBoxInfo();

        boxinfo.text = txt;
        boxinfo.type = MessageBoxType.MB_OkWithoutSel;
        boxinfo.callback = null;

        MessageBoxManager.Instance.MessageBox(boxinfo);


    }

    /// <summary>
    /// Any count below 1 gives the exhausted message. For example, 3 refreshes at a cost of 50
    /// gives the header, then the count 3 and the cost 50.
    /// </summary>
    public void updateUseGoldMoney()
    {
        string txt = "回到第一层\n";

        if (mInfo.mGoldMoneyTimes < 1)
        {
            txt += "今天的刷新次数已用尽";
        }
        else
        {
            txt += "当前还有刷新次数[ffd130]" + mInfo.mGoldMoneyTimes.ToString() + "[-]\n消耗[ff7f32]" + mInfo.mGoldMoney.ToString() + "元宝";
        }


        mMainLabel.text = txt;

    }

    /// <summary>
    /// Toggling only the sprite and the collider hides the button and stops clicks on it while its
    /// GameObject stays active; only the first child sprite and collider found are affected.
    /// </summary>
    public void ActiveUpstairsBtn(bool isActive)
    {

        UISprite upButton = mUpstairsBtn.GetComponentInChildren<UISprite>();
        BoxCollider boxButton = mUpstairsBtn.GetComponentInChildren<BoxCollider>();
        upButton.enabled = isActive;
        boxButton.enabled = isActive;
    }

    /// <summary>
    /// Like ActiveUpstairsBtn, but it also toggles the button's label.
    /// </summary>
    public void ActiveGiftBtn(bool isActive)
    {

        UILabel giftlabel = mGiftBtn.GetComponentInChildren<UILabel>();
        UISprite giftButton = mGiftBtn.GetComponentInChildren<UISprite>();
        BoxCollider giftBox = mGiftBtn.GetComponentInChildren<BoxCollider>();

        giftlabel.enabled = isActive;
        giftButton.enabled = isActive;
        giftBox.enabled = isActive;
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
    }

    /// <summary>
    /// Returns to the first temple of the layer, and the gift becomes claimable only when mCurLayer
    /// is above 0. A mysterious value of -1 leaves the mysterious state unchanged; any other value
    /// sets it and marks it not passed, so DisplayUI shows it as active.
    /// </summary>
    public void RefreshLayer(int mysterious)
    {
        mInfo.mCurTemple = 0;
        if (mInfo.mCurLayer > 0) mInfo.mCanGetGift = true;
        if (mysterious != -1)
        {
            mInfo.mIsMysterPass = 0;
            mInfo.mMysterious = mysterious;
        }

        DisplayUI();
    }

    /// <summary>
    /// Stone levels come from item id % 100, and each level is listed once: ids 305 and 1205 both
    /// give level 5, so a single line is added. The trailing spaces indent the next entry.
    /// </summary>
    public void DisplayRewardInfo(SkyTempleRewardInfo info)
    {
        string txt = "阅历：[ffd130]" + info.mSophisticate.ToString() + "[-]\n";

        if (info.mItemNum > 0)
        {
            txt += "战利品：";
            Dictionary<int, int> stoneDict = new Dictionary<int, int>();
            for (int i = 0; i < info.mItems.Count; i++)
            {
                int level = info.mItems[i] % 100;
                if (!stoneDict.ContainsKey(level))
                {
                    stoneDict[level] = 1;
                    txt += level.ToString() + "级仙石\n            ";
                }
            }
        }
        mRewardLabel.text = txt;

    }

    /// <summary>
    /// A two-button box; only the OK path, through ProcessConFirmCallBack, starts the sweep.
    /// </summary>
    public void confirmStartFarm()
    {
        sMessageBoxInfo boxinfo = new sMessageBoxInfo();

        boxinfo.btnText = "一键扫荡"; boxinfo.anotherBtnText = "取消";

        boxinfo.text = "此层已通关，可点击一键扫荡轻松获得通关奖励。";
        boxinfo.type = MessageBoxType.MB_BothWithoutSel;
        boxinfo.callback = new ProcessBoxCallBack(ProcessConFirmCallBack);

        MessageBoxManager.Instance.MessageBox(boxinfo);
    }

    void ProcessConFirmCallBack(bool IsClickOk, bool isSelect)
    {
        if (IsClickOk)
        {
            startFarmSkyTemple();
        }
    }

    /// <summary>
    /// The totals are reset before the first request, so the final popup covers only this sweep;
    /// the request starts from the current layer and temple.
    /// </summary>
    public void startFarmSkyTemple()
    {
        mFarmExp = 0;
        mFarmItemsDict.Clear();
        GameClient.Instance.startFarmSkyTemple(mInfo.mCurLayer, mInfo.mCurTemple);
    }

    /// <summary>
    /// When the bag is full, the partial totals are shown only if some experience was gained; with
    /// mFarmExp at 0 nothing is shown, even if items were collected.
    /// </summary>
    public void FarmSpaceLimit()
    {
        if(mFarmExp > 0) {  
            string txt = "背包已满，无法继续扫荡，获得[ffd130]" + mFarmExp.ToString() + "[-]点阅历";
            foreach(int itemid in mFarmItemsDict.Keys) {
                TItem tItem = ItemTable.Instance.getItemInfo(mRewardItemType, itemid);
                txt += "  " + UIManager.Instance.mStoneColorDict[tItem.mQuality] + tItem.mName + "x" + mFarmItemsDict[itemid].ToString();
            }   
            
            sMessageBoxInfo boxinfo = new sMessageBoxInfo();
            boxinfo.text = txt;
            boxinfo.type = MessageBoxType.MB_OkWithoutSel;
            boxinfo.callback = null;
            MessageBoxManager.Instance.MessageBox(boxinfo);
        }
    }

    /// <summary>
    /// nTempId is 1-based, so nTempId 3 lights and animates mClears[2] and sets mCurTemple to 3.
    /// </summary>
    public void FarmSkyTemple(int nTempId, SkyTempleGetReward reward, bool isOver)
    {
        (mClears[nTempId-1]).gameObject.active = true;
        TweenScale ts = mClears[nTempId-1].GetComponent<TweenScale>();
        ts.enabled = true;
        // Reset comes before Play so the animation restarts from its start on each step.
        ts.Reset();
        ts.Play(true);

        mFarmExp += reward.mSophisticate;

        for (int i = 0; i < reward.mItemNum; i++)
        {
            int itemid = reward.mItems[i].mItemId;
            int itemnum = reward.mItems[i].mItemNum;
            // Counts for the same item id are summed across all steps of the sweep.
            if (!mFarmItemsDict.ContainsKey(itemid)) {
                mFarmItemsDict[itemid] = itemnum;
            } else {                
                mFarmItemsDict[itemid] = mFarmItemsDict[itemid] + itemnum;
            }            
        }

        mInfo.mCurTemple = nTempId;

        // Until the reply says the sweep is over, the next request is sent from the temple just
        // recorded.
        if (!isOver)
        {         
            GameClient.Instance.startFarmSkyTemple(mInfo.mCurLayer, mInfo.mCurTemple);
        }
        else
        {
            // mCurTemple above 9 means all ten temples are cleared, and the upstairs button is
            // offered below layer 9 only.
            if (mInfo.mCurTemple > 9 && mInfo.mCurLayer < 9)
            {
                ActiveUpstairsBtn(true);
            }

            string txt = "扫荡结束\n获得[ffd130]" + mFarmExp.ToString() + "[-]点阅历";
            foreach (int itemid in mFarmItemsDict.Keys)
            {
                TItem tItem = ItemTable.Instance.getItemInfo(mRewardItemType, itemid);
                txt += "  " + UIManager.Instance.mStoneColorDict[tItem.mQuality] + tItem.mName + "x" + mFarmItemsDict[itemid].ToString();
            }

            sMessageBoxInfo boxinfo = new sMessageBoxInfo();
            boxinfo.text = txt;
            boxinfo.type = MessageBoxType.MB_OkWithoutSel;
            boxinfo.callback = null;
            MessageBoxManager.Instance.MessageBox(boxinfo);

        }

    }

    public void DisplayUI()
    {
        string possestxt = "十殿霸主";

        if (mInfo.mTopPlayerName != string.Empty)
        {
            possestxt += "：" + mInfo.mTopPlayerName;
        }

        mPlayerLabel.text = possestxt;

        // The table lookup is clamped to temple 9, while the shown number is temple + 1 capped at
        // 10, so a top temple of 10 looks up 9 and shows 10.
        int level = mInfo.mTopPlayerTemple;
        if (level > 9) level = 9;
        TSkyTemple toptempinfo = SkyTempleTable.Instance.getSkyTemple(mInfo.mTopPlayerLayer, level);

        if (toptempinfo != null)
        {
            int mtopleve = mInfo.mTopPlayerTemple + 1;
            if (mtopleve > 10) mtopleve = 10;
            mTopTempleLabel.text = "霸主成就：" + toptempinfo.mLayerName + mtopleve.ToString() + "层";
        }

        if (mInfo.mCanGetGift == true)
        {
            ActiveGiftBtn(true);
        }
        else
        {
            ActiveGiftBtn(false);
        }


        int curLayer = mInfo.mCurLayer;
        int curTemple = mInfo.mCurTemple;
        int maxLayer = mInfo.mMaxLayer;
        int maxTemple = mInfo.mMaxTemple;

        // Cleared before the new reward request, so text from another temple is not left showing.
        mRewardLabel.text = string.Empty;
        GameClient.Instance.getSkyTempleReward(curLayer, curTemple);

        TSkyTemple curtempinfo = null;
        // curTemple above 9 means the layer is cleared; it is then looked up as temple 9, and
        // layer 9 gets no upstairs button.
        if (curTemple > 9)
        {
            if (curLayer < 9)
            {
                ActiveUpstairsBtn(true);
            }
            else
            {
                ActiveUpstairsBtn(false);
            }
            curtempinfo = SkyTempleTable.Instance.getSkyTemple(curLayer, 9);
        }
        else
        {
            ActiveUpstairsBtn(false);
            curtempinfo = SkyTempleTable.Instance.getSkyTemple(curLayer, curTemple);
        }

        TSkyTemple maxtempinfo = null;
        if (maxTemple > 9)
        {
            maxtempinfo = SkyTempleTable.Instance.getSkyTemple(maxLayer, 9);
        }
        else
        {
            maxtempinfo = SkyTempleTable.Instance.getSkyTemple(maxLayer, maxTemple);
        }

        mCurTempleLabel.text = curtempinfo.mLayerName;

        // Slots up to maxTemple use the lit sprite (suffix 1) and later slots the dim one (suffix
        // 0); slots 4 and 9 use the b sprites and the others use c. Markers show on slots below
        // curTemple, so curTemple 3 marks slots 0, 1 and 2.
        for (int i = 0; i < mMaxTempleNumPerLayer; i++)
        {
            if (i <= maxTemple)
            {
                if (i == 4 || i == 9)
                    mBosses[i].spriteName = "b1";
                else
                    mBosses[i].spriteName = "c1";
            }
            else
            {
                if (i == 4 || i == 9)
                    mBosses[i].spriteName = "b0";
                else
                    mBosses[i].spriteName = "c0";
            }



            if (i < curTemple)
            {
                mClears[i].gameObject.active = true;
            }
            else
            {
                mClears[i].gameObject.active = false;
            }
        }

        // The mysterious slot shows the active sprite only when mMysterious is above -1 and
        // mIsMysterPass is not 1, and its clear marker is always hidden.
        if (mInfo.mMysterious > -1)
        {
            if (mInfo.mIsMysterPass == 1)
            {
                mBosses[10].spriteName = "m0";
                mClears[10].gameObject.active = false;
                mMysteriousLabel.text = "神秘层:刷新有几率激活";
            }
            else
            {
                mBosses[10].spriteName = "m1";
                mClears[10].gameObject.active = false;
                mMysteriousLabel.text = "神秘层已激活";
            }
        }
        else
        {
            mBosses[10].spriteName = "m0";
            mClears[10].gameObject.active = false;
            mMysteriousLabel.text = "神秘层:刷新有几率激活";
        }



        // Positions are shown 1-based, so curTemple 4 shows 5, and any value above 9 shows 10.
        string curtxt = "当前位置：" + curtempinfo.mLayerName;
        if (curTemple > 9)
        {
            curtxt += "10层\n";
        }
        else
        {
            curtxt += (curTemple + 1).ToString() + "层\n";
        }
        TEnemy curenemy = EnemyTable.Instance.mEnemies[curtempinfo.mEnemyId];
        curtxt += "当前怪物：" + curenemy.mName + "\n";

        curtxt += "最高位置：" + maxtempinfo.mLayerName;
        if (maxTemple > 9)
        {
            curtxt += "10层\n";
        }
        else
        {
            curtxt += (maxTemple + 1).ToString() + "层\n";
        }

        mBasicInfoLabel.text = curtxt;

        // Runs last and sets the main label to the refresh text.
        updateUseGoldMoney();
    }


    void ProcessRefreshCallBack(bool IsClickOk, bool isSelect)
    {
        if (IsClickOk)
        {
            GameClient.Instance.refreshSkyTemple();
        }
    }

    void ProcessUpstairsCallBack(bool IsClickOk, bool isSelect)
    {
        if (IsClickOk)
        {
            GameClient.Instance.upstairsSkyTemple();
        }
    }


    /// <summary>
    /// Buttons are identified by object name. Boss buttons are named "boss" followed by a number,
    /// and that number goes to the server as the temple index; a name that parses to -1 starts the
    /// mysterious fight instead, and only while that fight is active and not passed.
    /// </summary>
    void OnGetChildrenMessage(GameObject childobj)
    {
        string childname = childobj.name;

        if (childname == "closeBtn")
        {
            UIManager.Instance.CloseUi(this.name);
        }
        else if (childname.Contains("boss"))
        {
            int bossid = int.Parse(childname.Replace("boss", string.Empty));
            if (bossid != -1)
            {
                GameClient.Instance.startSkyTempleFight(mInfo.mCurLayer, bossid);
            }
            else
            {
                if(mInfo.mMysterious != -1 && mInfo.mIsMysterPass != 1) {
                    GameClient.Instance.startSkyTempleMysterious();
                }
            }
        }
        else if (childname == "refreshBtn")
        {
            sMessageBoxInfo boxinfo = new sMessageBoxInfo();
            boxinfo.anotherBtnText = "取消";

            // The cost appears in the question only when mGoldMoney is above 0.
            if (mInfo.mGoldMoney > 0)
                boxinfo.text = "您是否确定花费[ff7f32]" + mInfo.mGoldMoney.ToString() + "[-]元宝，回到当前宫殿第一层？";
            else
                boxinfo.text = "您是否确定刷新，回到当前宫殿第一层？";

            boxinfo.type = MessageBoxType.MB_BothWithoutSel;
            boxinfo.callback = new ProcessBoxCallBack(ProcessRefreshCallBack);

            MessageBoxManager.Instance.MessageBox(boxinfo);

        }
        else if (childname == "upStairsBtn")
        {
            // Layer 9 is the top, so nothing happens there; the dialog names the current and next
            // layers through their temple 0 table entries.
            if (mInfo.mCurLayer >= 9) return;

            sMessageBoxInfo boxinfo = new sMessageBoxInfo();
            boxinfo.anotherBtnText = "取消";

            TSkyTemple preinfo = SkyTempleTable.Instance.getSkyTemple(mInfo.mCurLayer, 0);
            TSkyTemple nextinfo = SkyTempleTable.Instance.getSkyTemple(mInfo.mCurLayer + 1, 0);

            boxinfo.text = "你已通关[ffd130]" + preinfo.mLayerName + "[-]，点击确定按钮前往[ffd130]" + nextinfo.mLayerName;
            boxinfo.type = MessageBoxType.MB_BothWithoutSel;
            boxinfo.callback = new ProcessBoxCallBack(ProcessUpstairsCallBack);

            MessageBoxManager.Instance.MessageBox(boxinfo);
        }
        else if (childname == "fightBtn")
        {
            // The fight button starts the sweep directly, without the confirmation that
            // confirmStartFarm shows.
            startFarmSkyTemple();
        }
        else if (childname == "giftBtn")
        {
            GameClient.Instance.getSkyTempleGift();
        }

    }


}
