/*
 * Shows the daily activity window: an upper grid with one row per tracked activity and its
 * progress, a lower grid with one row per activity-score reward, and page arrows for both. Data
 * arrives as a DailyAwardInfo, either cached in ms_info by PostIfHasDailyAward or requested from
 * the game client when the window opens, and OnDailyInfo rebuilds both grids from it. Rows are
 * named by their index, which the go and claim buttons read back to find their activity or reward.
 */
using ObneTra;
using UnityEngine;


public class MobDailyHelpUI : UiBase
{
    public UILabel mTodayPower;

    public UIGrid mGridUp;
    public UIGrid mGridDown;

    public GameObject templateTodo;
    public GameObject templateReward;

    /// <summary>
    /// Last info passed to PostIfHasDailyAward; OpenWindow shows it instead of asking the client
    /// when ms_getFromServer is false.
    /// </summary>
    public static DailyAwardInfo ms_info;
    /// <summary>
    /// Cleared only by PostIfHasDailyAward and set back to true by each OpenWindow, so a cached
    /// info serves one opening only.
    /// </summary>
    public static bool ms_getFromServer = true;

    public UISprite mArrowUp;
    public UISprite mArrowDown;
    public UISprite mArrowLeft;
    public UISprite mArrowRight;

    /// <summary>
    /// Touch panels named PanelUp and PanelDown; their page count and current page drive the
    /// arrows.
    /// </summary>
    MobUITauch mUpTauch;
    MobUITauch mDownTauch;
    void Awake()
    {
        mFont = ObneTra.UIManager.Instance.MyFont;
        UILabel[] array_label = gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel each_label in array_label)
            each_label.font = mFont;

        // Panels with other names are skipped; if one is missing, its field stays null.
        MobUITauch[] array_touch = gameObject.GetComponentsInChildren<MobUITauch>();
        foreach (MobUITauch each_touch in array_touch)
            if (each_touch.name == "PanelUp")
            {
                mUpTauch = each_touch;
            }
            else if (each_touch.name == "PanelDown")
            {
                mDownTauch = each_touch;
            }
    }
    public override void OpenWindow()
    {
        base.OpenWindow();
        templateTodo.SetActiveRecursively(false);
        templateReward.SetActiveRecursively(false);

        if (ms_getFromServer)
        {
            ObneTra.GameClient.Instance.getDailyAwardInfo();
        }
        else
        {
            OnDailyInfo(ms_info);
        }
        ms_getFromServer = true;
        mArrowUp.enabled = false;
        mArrowDown.enabled = false;
        mArrowLeft.enabled = false;
        mArrowRight.enabled = false;
    }
    #region button handle
    public void OnGetChildrenMessage(GameObject obj)
    {
        switch (obj.name)
        {
            case "closeBtn":
                UIManager.Instance.CloseUi(name);
                break;
            case "btngo":
                {
                    UIManager.Instance.CloseUi(name);
                    // Each button sits one level below its index-named row, so the grandparent's
                    // name is the activity index; btngo opens that activity's UI, except
                    // MobXiuXingUI, which goes through practice instead.
                    int index = int.Parse(obj.transform.parent.parent.name);
                    if(DailyAwardInfo.g_dailyopenui[index] == "MobXiuXingUI")
                    {
                        //修行重做
                        GameClient.Instance.practice();
                    }
                    else
                    {
                        UIManager.Instance.OpenUi(DailyAwardInfo.g_dailyopenui[index], true);
                    }
                }
                break;
            case "btnget":
                {
                    // Same index lookup as btngo, here the reward index sent to claim the award.
                    int index = int.Parse(obj.transform.parent.parent.name);
                    ObneTra.GameClient.Instance.getDailyAward(index);
                }
                break;
        }
    }

    public void OnGetDailyAwardSuc(int index)
    {

        // Locates the reward row by its index name, hides its claim button and marks it claimed
        // without rebuilding other rows.
        GameObject reward = mGridDown.transform.FindChild(index.ToString()).gameObject;
        GameObject btnreward = reward.transform.FindChild("3btnReward").gameObject;
        btnreward.transform.FindChild("btnget").gameObject.active = false;
        reward.transform.FindChild("1txtDesc").GetComponent<UILabel>().text = "[00ffff]已领取";
    }

    #endregion

    //友好显示，如果有奖励需要领取，就显示本界面
    public static void PostIfHasDailyAward(DailyAwardInfo info)
    {
        ms_info = info;
        // Stops at the first reward that is unclaimed and whose requirement is met; e.g. activity
        // 60 against requirements 30 and 80, with the first unclaimed, opens the window. ms_info
        // is stored even when nothing opens.
        for (int i = 0; i < info.mAwardGet.Length; ++i)
        {
            if (info.mAwardGet[i] == true)
                continue;
            int highest = DailyAwardInfo.g_rewardRequire[i];
            if (info.mActivity >= highest)
            {
                ms_getFromServer = false;
                UIManager.Instance.OpenUiIfNotVisible("MobDailyHelpUI");
                break;
            }
        }
    }

    public void OnPageChanged(GameObject obj)
    {
        // Arrows change only when a panel has more than one page: page 0 shows only the forward
        // arrow (down or right), any other page only the back arrow.
        if (obj.name == "PanelUp")
        {
            if (mUpTauch.mPageCount > 1)
            {
                if(mUpTauch.CurPage == 0)
                {
                    mArrowDown.enabled = true;
                    mArrowUp.enabled = false;
                }
                else
                {
                    mArrowDown.enabled = false;
                    mArrowUp.enabled = true;
                }
            }
        }
        else if(obj.name == "PanelDown")
        {
            if (mDownTauch.mPageCount > 1)
            {
                if (mDownTauch.CurPage == 0)
                {
                    mArrowRight.enabled = true;
                    mArrowLeft.enabled = false;
                }
                else
                {
                    mArrowRight.enabled = false;
                    mArrowLeft.enabled = true;
                }
            } 
        }
    }

    public void OnDailyInfo(DailyAwardInfo info)
    {
        mTodayPower.text = "今日活跃度:[ff8000]" + info.mActivity.ToString();

        //update the jinri rijin
        int todoLen = info.mCurValue.Length;
        int end = 0;
        mGridUp.ClearActivedChild();

        for (end = 0; end < todoLen; ++end)
        {
            GameObject obj = mGridUp.AddChildFromTemplate(templateTodo, end.ToString(), true);
            // action name
            obj.transform.FindChild("1name").GetComponent<UILabel>().text =
                DailyAwardInfo.g_dailyname[end] + "  [15f158]+" + DailyAwardInfo.g_dailyActionNumber[end];
            obj.transform.FindChild("2count").GetComponent<UILabel>().text = info.mCurValue[end].ToString()
                + "/" + info.mMaxValue[end].ToString();

            //below level,no interface
            if (GameClient.Instance.MyAccount.mLevel < DailyAwardInfo.g_dailyLevelRequire[end])
            {
                GameObject labelbtn = obj.transform.FindChild("3labelbtn").gameObject;
                labelbtn.transform.FindChild("btngo").GetComponent<MobUIClickButton>().clickEnabled = false;
                labelbtn.transform.FindChild("btntxt").GetComponent<UILabel>().text = "[ff0000]" + DailyAwardInfo.g_dailyLevelRequire[end] + "级开启";
                continue;
            }

            // goto interface
            if (DailyAwardInfo.g_dailyopenui[end] != string.Empty)
            {
                // already done
                if (info.mCurValue[end] >= info.mMaxValue[end])
                {
                    obj.transform.FindChild("3labelbtn").FindChild("btngo").GetComponent<MobUIClickButton>().clickEnabled = false;
                }
                continue;
            }
            else //do not need open ui
            {
                obj.transform.FindChild("3labelbtn").gameObject.SetActiveRecursively(false);
            }
        }
        mGridDown.ClearActivedChild();

        // Reward rows end in one of three states: claimed (button hidden), claimable (button
        // shown), or not reached (button hidden, red text).
        for (end = 0; end < info.mAwardGet.Length; ++end)
        {
            GameObject obj = mGridDown.AddChildFromTemplate(templateReward, end.ToString(), true);
            GameObject objc = obj.transform.FindChild("3btnReward").gameObject;
            // already get
            if (info.mAwardGet[end] == true)
            {
                obj.transform.FindChild("1txtDesc").GetComponent<UILabel>().text = "[00ffff]已领取";
                objc.transform.FindChild("btnget").gameObject.active = false;
            }
            else // not get
            {
                // enable to get
                if (info.mActivity >= DailyAwardInfo.g_rewardRequire[end])
                {
                    obj.transform.FindChild("1txtDesc").GetComponent<UILabel>().text = "[ffff00]可领取";
                }
                else // disable to get
                {
                    objc.transform.FindChild("btnget").gameObject.active = false;
                    obj.transform.FindChild("1txtDesc").GetComponent<UILabel>().text = "[ff0000]不可领取";
                }
            }
            obj.transform.FindChild("2txtRequire").GetComponent<UILabel>().text = DailyAwardInfo.g_rewardRequire[end].ToString() + "活跃度";
            objc.transform.FindChild("btntxt").GetComponent<UILabel>().text = DailyAwardInfo.g_rewardvalue[end];
        }

        //adjust grids
        mGridDown.Reposition();
        mGridUp.Reposition();

        // set pages
        mUpTauch.mPageCount = info.mCurValue.Length / 11 + 1;
        mDownTauch.mPageCount = info.mAwardGet.Length / 6 + 1;

        // Same arrow rule as OnPageChanged, applied to the pages just computed.
        if (mUpTauch.mPageCount > 1)
        {
            if (mUpTauch.CurPage == 0)
            {
                mArrowDown.enabled = true;
                mArrowUp.enabled = false;
            }
            else
            {
                mArrowDown.enabled = false;
                mArrowUp.enabled = true;
            }
        }

        if (mDownTauch.mPageCount > 1)
        {
            if (mDownTauch.CurPage == 0)
            {
                mArrowRight.enabled = true;
                mArrowLeft.enabled = false;
            }
            else
            {
                mArrowRight.enabled = false;
                mArrowLeft.enabled = true;
            }
        }
    }
}
