/*
 * Nine-ring state lives in static fields, so it outlives this window and is filled whether or not
 * the board is shown. Update redraws the task list once per arrival flag and redraws the refresh
 * countdown every frame. Buttons whose names end in "_N" pick a row by index. Buttons that act on
 * the accepted task do nothing unless mCurSelectTask points at a real row. The go button closes
 * the board first and then follows the accepted task's link.
 */
using System;
using System.Collections.Generic;
using ObneTra;
using UnityEngine;

/// <summary>
/// Nine-ring task board. GameClient's S2C_NineTask* handlers fill the static fields and raise
/// mRequestInfoArrive; Update then redraws the board. Buttons go out through GameClient's
/// onNineTask* requests.
/// </summary>
public class MobNineTaskUI : UiBase
{
    /// <summary>
    /// One board row; sTaskParam is the target count shown after the progress, and sLink is link
    /// text in LinkTextParser form.
    /// </summary>
    public class Task
    {
        public string sTaskName;
        public string sTaskDesc;
        public string sLink;
        public int sTaskID;
        public int sTaskParam;
        public int sTaskDif;
        public int sSoph;
        public int sSilver;
        public int sPromptStarPrice;
    }

    /// <summary>
    /// Rows in display order; "acceptBtn_N" and mCurSelectTask both index into this list.
    /// </summary>
    public static List<Task> mTaskTable = new List<Task>();
    /// <summary>
    /// Index in mTaskTable of the accepted task, -1 when none is accepted.
    /// </summary>
    public static int mCurSelectTask = -1;
    public static int mRefreshPrice = 0;
    public static int mTaskNum = 0;
    /// <summary>
    /// Seconds until the next free refresh, counted from mQueryTime.
    /// </summary>
    public static int mNextRefreshTime = 0;
    public static int mCurtTaskCount = 0;
    public static int mDayAcceptNum = 0;
    public static int mSingleRingSilver = 0;
    public static int mUltimateSilver = 0;
    /// <summary>
    /// In the same whole-second unit as GetSystemSeconds; it is the moment mNextRefreshTime counts
    /// down from.
    /// </summary>
    public static long mQueryTime = 0;
    public static int mCurTaskProgress = 0;
    public static int mCompleteTask = 0;
    /// <summary>
    /// One arrival gives one redraw; Update clears the flag before drawing.
    /// </summary>
    public static bool mRequestInfoArrive = false;

    public static long GetSystemSeconds
    {
        // Ticks are 100-nanosecond units, 10,000,000 per second, so this gives whole seconds of
        // local time.
        get { return DateTime.Now.Ticks / 10000000; }
    }

    public UILabel mInfoLabel;
    public UILabel mTaskLabel;
    public UILabel mRefreshLabel;

    void Awake()
    {
        mFont = UIManager.Instance.MyFont;
        UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel label in labels)
        {
            label.font = mFont;
        }
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        GameClient.Instance.onNineTaskOpen();
    }

    void Update()
    {
        if (mRequestInfoArrive)
        {
            mRequestInfoArrive = false;
            DisplayTasks();
        }
        DisplayRefreshTime();
    }

    void DisplayTasks()
    {
        mInfoLabel.text = "[e5f3f2]今日已接任务：[ffd130]" + mDayAcceptNum + "[-]  当前环数：[ffd130]" + mCurtTaskCount
            + "[-]\n每环奖励银币：[ffd130]" + mSingleRingSilver + "[-]  九环奖励银币：[ffd130]" + mUltimateSilver;
        string text = string.Empty;
        for (int i = 0; i < mTaskTable.Count; i++)
        {
            Task task = mTaskTable[i];
            text += i + ". [ffdd8b]" + task.sTaskName + "[-] 难度 [ffd130]" + task.sTaskDif + "[-]"
                + "\n" + task.sTaskDesc + "  阅历 [ffd130]" + task.sSoph + "[-] 银币 [ffd130]" + task.sSilver + "[-]";
            // Only the accepted row shows its state and star price; a nonzero mCompleteTask marks
            // it done, otherwise progress reads as, say, "3/5".
            if (i == mCurSelectTask)
            {
                text += (mCompleteTask != 0) ? "  [15f158](已完成)[-]" : "  [15f158](进行中 " + mCurTaskProgress + "/" + task.sTaskParam + ")[-]";
                text += "\n升星消耗元宝：[ff7f32]" + task.sPromptStarPrice + "[-]";
            }
            text += "\n";
        }
        mTaskLabel.text = text;
    }

    void DisplayRefreshTime()
    {
        // Example: mNextRefreshTime 600, mQueryTime 1000, now 1150 gives 450 seconds left on the
        // countdown; from 1600 on, the gold price shows instead.
        long left = mNextRefreshTime - (GetSystemSeconds - mQueryTime);
        if (left > 0)
        {
            mRefreshLabel.text = "[e5f3f2]免费刷新：" + UIManager.Instance.GetCountDownTime((int)left);
        }
        else
        {
            mRefreshLabel.text = "[e5f3f2]刷新消耗元宝：[ff7f32]" + mRefreshPrice;
        }
    }

    void OnGetChildrenMessage(GameObject obj)
    {
        string btn = obj.name;
        // False when nothing is accepted (-1) or the table no longer has that row, so cancel,
        // upgrade, commit and go are ignored.
        bool hasTask = mCurSelectTask >= 0 && mCurSelectTask < mTaskTable.Count;
        if (btn == "closeBtn")
        {
            UIManager.Instance.CloseUi(this.name);
        }
        else if (btn.StartsWith("acceptBtn_"))
        {
            // "acceptBtn_N" accepts row N of the table.
            int index = int.Parse(btn.Substring("acceptBtn_".Length));
            if (index < mTaskTable.Count)
            {
                GameClient.Instance.onNineTaskAccept(mTaskTable[index].sTaskID, index);
            }
        }
        else if (btn == "cancelBtn" && hasTask)
        {
            GameClient.Instance.onNineTaskCancel(mTaskTable[mCurSelectTask].sTaskID, mCurSelectTask);
        }
        else if (btn == "upgradeBtn" && hasTask)
        {
            GameClient.Instance.onNineTaskUpgrade();
        }
        else if (btn == "commitBtn" && hasTask)
        {
            GameClient.Instance.onNineTaskCommit();
        }
        else if (btn == "refreshBtn")
        {
            GameClient.Instance.onNineTaskGoldRefresh();
        }
        else if (btn == "goBtn" && hasTask)
        {
            string type = string.Empty;
            string value = string.Empty;
            // Only type and value are used; the shown text is discarded. A link with no braces
            // leaves type empty, which ProcessLinkEvent logs as unsupported.
            new LinkTextParser().Parse(mTaskTable[mCurSelectTask].sLink, ref type, ref value);
            UIManager.Instance.CloseUi(this.name);
            LinkTextParser.ProcessLinkEvent(type, value);
        }
    }
}
