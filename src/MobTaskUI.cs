/*
 * Shows the player's tasks in four tabs (main, side, elite and acceptable), laid out three per
 * page with up and down arrows. OpenWindow picks the first tab that has content. DisplayTask
 * restyles the tabs through UpdateTopGrid, rebuilds the grid rows from TasktraceMsg, and requests
 * extra detail for each task. UpdateOneTaskDesc later fills the description and rewards into the
 * matching row, found through mGameObjectByTaskIdDict. OnPageChanged keeps the arrows in step with
 * the current page, and OnGetChildrenMessage handles tab clicks, closing, and the auto-complete
 * button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ObneTra;

public class MobTaskUI : UiBase
{
    /// <summary>
    /// The four tab sprites; only UpdateTopGrid changes their sprite, scale and position.
    /// </summary>
    public UISprite mMainTask;
    public UISprite mChildTask;
    public UISprite mHeroTask;
    public UISprite mCanAccTask;
    public UISprite mUpArrow;
    public UISprite mDownArrow;

    /// <summary>
    /// Paging control; DisplayTask sets its page count, and Awake makes this window its message
    /// object.
    /// </summary>
    public MobUITauch mTauch;
    public UIGrid mGrid;

    public GameObject mElements;//只有一个element

    /// <summary>
    /// The numeric values are compared against the integer mTaskType of task data by casting, so
    /// they must stay equal to those integers.
    /// </summary>
    public enum ScreenTaskType
    {
        STT_Unknown = -1,
        STT_CanAccept = 0,
        STT_Main = 1,
        STT_Child=2,
        STT_Hero=3
    }

    /// <summary>
    /// Rows of the tab currently shown, keyed by task ID. It is cleared at the start of every
    /// DisplayTask, so only rows of the current tab can receive extra info.
    /// </summary>
    private Dictionary<int, GameObject> mGameObjectByTaskIdDict = new Dictionary<int, GameObject>();
    /// <summary>
    /// Main window script, cached the first time the auto button finds that window visible.
    /// </summary>
    private MobMainUi mMainScript = null;

    /// <summary>
    /// Selected tabs are drawn larger (154x68 instead of 142x46) and 4 units lower than unselected
    /// ones.
    /// </summary>
    private Vector3 mSelPos = new Vector3(0, 0, -1);
    private Vector3 mUnSelPos = new Vector3(0, 4, -1);
    private Vector3 mSelScale = new Vector3(154, 68, 1);
    private Vector3 mUnSelScale = new Vector3(142, 46, 1);

    /// <summary>
    /// Sets the shared font on all child labels, makes this object the paging control's message
    /// target, and gives both arrows depth 5.
    /// </summary>
    void Awake()
    {
        mFont = UIManager.Instance.MyFont;
        UILabel[] labels = this.gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel label in labels)
        {
            label.font = mFont;
        }

        mTauch.mSendMsgObj = this.gameObject;
        mUpArrow.depth = 5;
        mDownArrow.depth = 5;
    }

    /// <summary>
    /// Chooses the starting tab from the task data currently held by TasktraceMsg.
    /// </summary>
    public override void OpenWindow()
    {
        base.OpenWindow();
        //default display mau task
        bool bMainTask = false;
        bool bChildTask = false;
        bool bHeroTask = false;
        bool bCanAccTask = false;

        // Acceptable tasks are considered only when there are no current tasks at all.
        if (TasktraceMsg.Instance.mCurTaskDict.Count > 0)
        {
            foreach (TaskInfo info in TasktraceMsg.Instance.mCurTaskDict.Values)
            {
                if (info.mTaskType == (int)ScreenTaskType.STT_Main)
                {
                    bMainTask = true;
                }
                else if (info.mTaskType == (int)ScreenTaskType.STT_Child)
                {
                    bChildTask = true;
                }
                else if (info.mTaskType == (int)ScreenTaskType.STT_Hero)
                {
                    bHeroTask = true;
                }
            }
        }
        else if (TasktraceMsg.Instance.mCanAcceptDict.Count > 0)
        {
            bCanAccTask = true;
        }

        // The priority is main, then side, then elite, then acceptable, with main as the fallback.
        // For example, current tasks of only side and elite types open the side tab.
        if (bMainTask)
        {
            DisplayTask((int)ScreenTaskType.STT_Main);
        }
        else if (bChildTask)
        {
            DisplayTask((int)ScreenTaskType.STT_Child);
        }
        else if (bHeroTask)
        {
            DisplayTask((int)ScreenTaskType.STT_Hero);
        }
        else if (bCanAccTask)
        {
            DisplayTask((int)ScreenTaskType.STT_CanAccept);
        }
        else
        {
            DisplayTask((int)ScreenTaskType.STT_Main);
        }
    }

    /// <summary>
    /// Hides both arrows and the template and removes the cloned rows before the base close, so the
    /// next open starts from an empty grid.
    /// </summary>
    public override void CloseWindow()
    {
        mUpArrow.gameObject.active = false;
        mDownArrow.gameObject.active = false;
        mElements.SetActiveRecursively(false);
        mGrid.ClearActivedChild();
        base.CloseWindow();
    }

    /// <summary>
    /// First resets all four tabs to the unselected sprite, scale and position, then styles the tab
    /// matching tasktype; an unknown type leaves every tab unselected.
    /// </summary>
    public void UpdateTopGrid(int tasktype)
    {
        mMainTask.spriteName = "Mob_Chat_Tag_UnSel";
        mChildTask.spriteName = "Mob_Chat_Tag_UnSel";
        mHeroTask.spriteName = "Mob_Chat_Tag_UnSel";
        mCanAccTask.spriteName = "Mob_Chat_Tag_UnSel";

        mMainTask.transform.localScale = mUnSelScale;
        mChildTask.transform.localScale = mUnSelScale;
        mHeroTask.transform.localScale = mUnSelScale;
        mCanAccTask.transform.localScale = mUnSelScale;

        mMainTask.transform.localPosition = mUnSelPos;
        mChildTask.transform.localPosition = mUnSelPos;
        mHeroTask.transform.localPosition = mUnSelPos;
        mCanAccTask.transform.localPosition = mUnSelPos;

        if (tasktype == (int)ScreenTaskType.STT_Main)
        {
            mMainTask.spriteName = "Mob_Chat_Tag_Sel";
            mMainTask.transform.localScale = mSelScale;
            mMainTask.transform.localPosition = mSelPos;
        }
        else if (tasktype == (int)ScreenTaskType.STT_CanAccept)
        {
            mCanAccTask.spriteName = "Mob_Chat_Tag_Sel";
            mCanAccTask.transform.localScale = mSelScale;
            mCanAccTask.transform.localPosition = mSelPos;
        }
        else if (tasktype == (int)ScreenTaskType.STT_Child)
        {
            mChildTask.spriteName = "Mob_Chat_Tag_Sel";
            mChildTask.transform.localScale = mSelScale;
            mChildTask.transform.localPosition = mSelPos;
        }
        else if (tasktype == (int)ScreenTaskType.STT_Hero)
        {
            mHeroTask.spriteName = "Mob_Chat_Tag_Sel";
            mHeroTask.transform.localScale = mSelScale;
            mHeroTask.transform.localPosition = mSelPos;
        }
    }

    //dispaly one task description for specific info
    public void UpdateOneTaskDesc(TaskExtraInfo info)
    {
        //find game object
        if (mGameObjectByTaskIdDict.ContainsKey(info.mTaskID))
        {
            // A task with no row in the current tab is ignored, for example when the tab has
            // changed since its info was requested.
            GameObject obj = mGameObjectByTaskIdDict[info.mTaskID];
            UILabel[] labels = obj.GetComponentsInChildren<UILabel>();

            foreach (UILabel label in labels)
            {
                if (label.name == "taskdesc")
                {
                    label.text = "任务描述："+info.mDetail;
                }
                else if (label.name == "taskaward")
                {
                    // Appends only positive reward amounts, each wrapped in a color tag closed by
                    // [-] and followed by two spaces. For example, experience 100 and silver 50
                    // give the title followed by exactly those two entries. Items missing from
                    // ItemTable are skipped.
                    string text = "[e5f3f2]任务奖励：";
                    if (info.mRewardExperience > 0)
                    {
                        text += "经验 [ffd130]" + info.mRewardExperience.ToString() + "[-]  ";
                    }

                    if (info.mRewardGoldMoney > 0)
                    {
                        text += "元宝 [ff7f32]" + info.mRewardGoldMoney.ToString() + "[-]  ";
                    }

                    if (info.mRewardMoney > 0)
                    {
                        text += "银币 [ffd130]" + info.mRewardMoney.ToString() + "[-]  ";
                    }

                    if (info.mRewardCredit > 0)
                    {
                        text += "声望 [ffd130]" + info.mRewardCredit.ToString() + "[-]  ";
                    }

                    if (info.mRewardSophisticate > 0)
                    {
                        text += "阅历 [ffd130]" + info.mRewardSophisticate.ToString() + "[-]  ";
                    }

                    if (info.mRewardVitality > 0)
                    {
                        text += "体力 [ffd130]" + info.mRewardVitality.ToString() + "[-]  ";
                    }

                    if (info.mRewardItemNum > 0)
                    {
                        foreach (TaskRewardItemInfo item in info.mRewardItems)
                        {
                            TItem titem = ItemTable.Instance.getItemInfo(item.mItemType, item.mItemID);

                            if (titem != null)
                            {
                                text+=UIManager.Instance.mColorDict[titem.mQuality]+titem.mName+"[-]*"+item.mItemNum+"  ";
                            }
                        }
                    }

                    label.text = text;
                }
            }
        }
    }

    /// <summary>
    /// Clears the window and rebuilds the rows for one tab. Each row is named with a prefix digit,
    /// a dash and its task ID, and each row sends a request for its extra info. The method then
    /// lays out the grid, sets the page count, and shows the down arrow only when there are more
    /// rows than fit on one page.
    /// </summary>
    public void DisplayTask(int tasktype)
    {
        UpdateTopGrid(tasktype);

        // Clearing first keeps late UpdateOneTaskDesc calls from reaching rows of a previous tab.
        mGameObjectByTaskIdDict.Clear();

        mUpArrow.enabled = false;
        mDownArrow.enabled = false;

        mUpArrow.gameObject.active = false;
        mDownArrow.gameObject.active = false;

        mElements.SetActiveRecursively(false);
        mGrid.ClearActivedChild();

        // Counts the rows added; both the page count and the arrow rule depend on it.
        int i = 0;
        Dictionary<int, TaskExtraInfo> tempdict = TasktraceMsg.Instance.mTaskExtraInfoDict;

        // All three current-task tabs share this path and differ only by the type that is matched.
        if (tasktype == (int)ScreenTaskType.STT_Main || tasktype == (int)ScreenTaskType.STT_Child || tasktype == (int)ScreenTaskType.STT_Hero)
        {
            Dictionary<int, TaskInfo> tasks = TasktraceMsg.Instance.mCurTaskDict;
            foreach (int taskid in tasks.Keys)
            {
                if (tasks[taskid].mTaskType == tasktype)
                {
                    i++;

                    // Rows of current tasks use the prefix 0; the auto button handler splits the
                    // name on '-' and takes the part after it as the task ID.
                    GameObject obj = mGrid.AddChildFromTemplate(mElements, "0-" + taskid.ToString(), true);
                    mGameObjectByTaskIdDict[taskid] = obj;

                    UILabel[] labels = obj.GetComponentsInChildren<UILabel>();

                    foreach (UILabel label in labels)
                    {
                        if (label.name == "taskname")
                        {
                            string taskName="[ffdd8b]任务名称：";
                            // The values 1, 2 and 3 equal STT_Main, STT_Child and STT_Hero and
                            // choose the type tag placed before the name.
                            if(tasktype==1){
                                taskName+="[主]";
                            }
                            else if(tasktype==2){
                                taskName+="[支]";
                            }
                            else if(tasktype==3){
                                taskName+="[精]";
                            }
                            taskName+=tasks[taskid].mName;
                            if(tasks[taskid].mCompleted){
                                taskName+="[15f158](已完成)";
                            }
                            label.text = taskName;
                        }
                    }

                    // The reply to this request is what UpdateOneTaskDesc writes into the row
                    // registered above.
                    GameClient.Instance.getTaskExtraInfo(taskid);
                }
            }

        }
        else if(tasktype==(int)ScreenTaskType.STT_CanAccept)
        {
            // Splitting acceptable tasks by type makes the rows appear grouped (main, then side,
            // then elite) whatever order caninfo yields. Tasks of any other type are not shown.
            Dictionary<int, TaskCanAcceptInfo> caninfo = TasktraceMsg.Instance.mCanAcceptDict;
            Dictionary<int, TaskCanAcceptInfo> maininfo = new Dictionary<int, TaskCanAcceptInfo>();
            Dictionary<int, TaskCanAcceptInfo> childinfo = new Dictionary<int, TaskCanAcceptInfo>();
            Dictionary<int, TaskCanAcceptInfo> heroinfo = new Dictionary<int, TaskCanAcceptInfo>();

            foreach (int taskid in caninfo.Keys)
            {
                if (caninfo[taskid].mTaskType == (int)ScreenTaskType.STT_Main)
                {
                    maininfo[taskid] = caninfo[taskid];
                }
                else if (caninfo[taskid].mTaskType == (int)ScreenTaskType.STT_Child)
                {
                    childinfo[taskid] = caninfo[taskid];
                }
                else if (caninfo[taskid].mTaskType == (int)ScreenTaskType.STT_Hero)
                {
                    heroinfo[taskid] = caninfo[taskid];
                }
            }

            foreach (int taskid in maininfo.Keys)
            {
                i++;

                // Acceptable rows use the prefixes 1, 2 and 3 by group, and the task ID still
                // follows the dash.
                GameObject obj = mGrid.AddChildFromTemplate(mElements, "1-" + taskid.ToString(), true);
                mGameObjectByTaskIdDict[taskid] = obj;

                UILabel[] labels = obj.GetComponentsInChildren<UILabel>();

                foreach (UILabel label in labels)
                {
                    if (label.name == "taskname")
                    {
                        label.text = "[ffdd8b]任务名称：[主]" + maininfo[taskid].mName;

                        // A level requirement above the player's level is appended in its own
                        // color, e.g. a limit of 30 for a level 25 player.
                        if (maininfo[taskid].mLevelLimitation > GameClient.Instance.MyAccount.mLevel)
                        {
                            label.text += "[cd1926](" + maininfo[taskid].mLevelLimitation.ToString() + "级可接)";
                        }
                    }
                }

                GameClient.Instance.getTaskExtraInfo(taskid);
            }

            foreach (int taskid in childinfo.Keys)
            {
                i++;

                // Same row building as the main group, with the side tag and the prefix 2.
                GameObject obj = mGrid.AddChildFromTemplate(mElements, "2-" + taskid.ToString(), true);
                mGameObjectByTaskIdDict[taskid] = obj;

                UILabel[] labels = obj.GetComponentsInChildren<UILabel>();

                foreach (UILabel label in labels)
                {
                    if (label.name == "taskname")
                    {
                        label.text = "[ffdd8b]任务名称：[支]" + childinfo[taskid].mName;

                        if (childinfo[taskid].mLevelLimitation > GameClient.Instance.MyAccount.mLevel)
                        {
                            label.text += "[cd1926](" + childinfo[taskid].mLevelLimitation.ToString() + "级可接)";
                        }
                    }
                }

                GameClient.Instance.getTaskExtraInfo(taskid);
            }

            foreach (int taskid in heroinfo.Keys)
            {
                i++;

                // Same row building as the main group, with the elite tag and the prefix 3.
                GameObject obj = mGrid.AddChildFromTemplate(mElements, "3-" + taskid.ToString(), true);
                mGameObjectByTaskIdDict[taskid] = obj;

                UILabel[] labels = obj.GetComponentsInChildren<UILabel>();

                foreach (UILabel label in labels)
                {
                    if (label.name == "taskname")
                    {
                        label.text = "[ffdd8b]任务名称：[精]" + heroinfo[taskid].mName;

                        if (heroinfo[taskid].mLevelLimitation > GameClient.Instance.MyAccount.mLevel)
                        {
                            label.text += "[cd1926](" + heroinfo[taskid].mLevelLimitation.ToString() + "级可接)";
                        }
                    }
                }

                GameClient.Instance.getTaskExtraInfo(taskid);
            }
        }

        //should reposition, after childs are ok
        mGrid.Reposition();

        // Three rows per page, rounded up: 7 rows give (7+2)/3 = 3 pages, and 0 rows give 0.
        mTauch.PageCount = (i + 2) / 3;
        mTauch.CurPage = 0;
        mTauch.SwitchToNextPage(0, false);
        
        // More than 3 rows means a second page exists, so the down arrow starts visible while the
        // up arrow stays hidden on the first page.
        if (i > 3)
        {
            mDownArrow.gameObject.active = true;
            mDownArrow.enabled = true;

        }
    }

    /// <summary>
    /// Shows the arrows for the page the control now reports; its absolute value is used as the
    /// page index. With 3 pages, page 0 shows only down, page 1 shows both, and page 2 shows only
    /// up.
    /// </summary>
    public void OnPageChanged(GameObject obj)
    {
        MobUITauch tauch = obj.GetComponent<MobUITauch>();
        int dir = Mathf.Abs(tauch.CurPage);

        if (dir <= 0)
        {
            mUpArrow.enabled = false;
            mUpArrow.gameObject.active = false;

            if (tauch.PageCount > 1)
            {
                mDownArrow.enabled = true;
                mDownArrow.gameObject.active = true;
            }
        }
        else
        {
            mUpArrow.enabled = true;
            mUpArrow.gameObject.active = true;

            if (dir < tauch.PageCount-1)
            {
                mDownArrow.enabled = true;
                mDownArrow.gameObject.active = true;
            }
            else
            {
                mDownArrow.enabled = false;
                mDownArrow.gameObject.active = false;
            }
        }
    }

    /// <summary>
    /// Routes clicks by the child's object name: the tab buttons rebuild through DisplayTask,
    /// closeBtn closes, and autoBtn marks a task for the main window.
    /// </summary>
    public void OnGetChildrenMessage(GameObject childObj)
    {
        string btnname = childObj.name;
        if (btnname == "closeBtn")
        {
            UIManager.Instance.CloseUi(this.name);
        }
        else if (btnname == "maintaskBtn")
        {
            DisplayTask((int)ScreenTaskType.STT_Main);
        }
        else if (btnname == "childtaskBtn")
        {
            DisplayTask((int)ScreenTaskType.STT_Child);
        }
        else if (btnname == "herotaskBtn")
        {
            DisplayTask((int)ScreenTaskType.STT_Hero);
        }
        else if (btnname == "canacctaskBtn")
        {
            DisplayTask((int)ScreenTaskType.STT_CanAccept);
        }
        else if (btnname == "autoBtn")
        {
            // The button sits two levels below its row, whose name has the form prefix-taskid;
            // "2-1005" yields 1005.
            string objname = childObj.transform.parent.transform.parent.name;
            int taskid = int.Parse(objname.Split('-')[1]);

            //立即完成（自动完成）
            TasktraceMsg.Instance.mCurTaskUiSelTaskid = taskid;
            // Both shared values are stored before the main window is notified, so TaskInfoChanged
            // runs after the selection is in place.
            TasktraceMsg.Instance.mChangeTaskIdByTaskUI = true;

            // The main window script is looked up only while that window is visible; if it is
            // hidden and not yet cached, no notification is sent.
            if (mMainScript == null && UIManager.Instance.isVisible("MobMainUI"))
            {
                mMainScript = UIManager.Instance.getwindowui("MobMainUI") as MobMainUi;
            }

            if (mMainScript != null)
            {
                mMainScript.TaskInfoChanged();
            }
        }
    }
}
