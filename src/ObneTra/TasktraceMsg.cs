using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// The task lists as the server last sent them (current tasks, tasks that can be accepted,
    /// task details, trace texts) and the task the main window's one-key button follows.
    /// </summary>
    public class TasktraceMsg
    {
        /// <summary>
        /// A window that shows the tracked task.
        /// </summary>
        public interface ITasktraceUi
        {
            void ChangeToCurTask();
        }

        private static TasktraceMsg m_self = null;
        public static TasktraceMsg Instance
        {
            get
            {
                if (m_self == null)
                {
                    m_self = new TasktraceMsg();
                }
                return m_self;
            }
        }

        private const int MAIN_TASK_TYPE = 1;   // MobTaskUI.ScreenTaskType.STT_Main

        public Dictionary<int, TaskInfo> mCurTaskDict = new Dictionary<int, TaskInfo>();
        public Dictionary<int, TaskCanAcceptInfo> mCanAcceptDict = new Dictionary<int, TaskCanAcceptInfo>();
        public Dictionary<int, TaskExtraInfo> mTaskExtraInfoDict = new Dictionary<int, TaskExtraInfo>();
        public Dictionary<int, TaskNotify> mTraceDic = new Dictionary<int, TaskNotify>();

        public bool mChangeTaskIdByTaskUI = false;
        public int mCurTaskUiSelTaskid = -1;
        public ITasktraceUi mTasktraceui;

        /// <summary>
        /// The task the one-key button follows, -1 for none: the one picked in the task window
        /// while it is still listed, else the first current main task, else the first current
        /// task, else the first can-accept task with no level limit, else the first
        /// can-accept task (the HUD shows its level and the task button opens MobLimitUI).
        /// </summary>
        public int CurOneKeyTaskId
        {
            get
            {
                if (mCurTaskDict.ContainsKey(mCurTaskUiSelTaskid) || mCanAcceptDict.ContainsKey(mCurTaskUiSelTaskid))
                {
                    return mCurTaskUiSelTaskid;
                }
                foreach (TaskInfo info in mCurTaskDict.Values)
                {
                    if (info.mTaskType == MAIN_TASK_TYPE)
                    {
                        return info.mTaskID;
                    }
                }
                foreach (TaskInfo info in mCurTaskDict.Values)
                {
                    return info.mTaskID;
                }
                foreach (TaskCanAcceptInfo info in mCanAcceptDict.Values)
                {
                    if (info.mLevelLimitation <= 0)
                    {
                        return info.mTaskID;
                    }
                }
                foreach (TaskCanAcceptInfo info in mCanAcceptDict.Values)
                {
                    return info.mTaskID;
                }
                return -1;
            }
        }

        /// <summary>
        /// Link text "{type:value}text{-}" of the one-key task (LinkTextParser's form): its trace
        /// text, else a link to the NPC it goes to (end NPC of a current task, start NPC of a
        /// can-accept task); null if none.
        /// </summary>
        public string CurOneKeyTaskMessage
        {
            get
            {
                int taskId = CurOneKeyTaskId;
                if (mTraceDic.ContainsKey(taskId))
                {
                    return mTraceDic[taskId].mMessage;
                }
                if (mCurTaskDict.ContainsKey(taskId))
                {
                    return "{Npc:" + mCurTaskDict[taskId].mEndNpc + "}" + mCurTaskDict[taskId].mName + "{-}";
                }
                if (mCanAcceptDict.ContainsKey(taskId))
                {
                    return "{Npc:" + mCanAcceptDict[taskId].mStartNpc + "}" + mCanAcceptDict[taskId].mName + "{-}";
                }
                return null;
            }
        }

        /// <summary>
        /// Replaces the can-accept list.
        /// </summary>
        public void UpadteCanAccpetTraceDict(TaskList taskList)
        {
            mCanAcceptDict.Clear();
            foreach (TaskCanAcceptInfo info in taskList.mCanAcceptTasks)
            {
                mCanAcceptDict[info.mTaskID] = info;
            }
        }

        /// <summary>
        /// Replaces the current-task list.
        /// </summary>
        public void UpdateCurTaskDict(TaskList taskList)
        {
            mCurTaskDict.Clear();
            foreach (TaskInfo info in taskList.mTasks)
            {
                mCurTaskDict[info.mTaskID] = info;
            }
        }

        public void UpdateOneCanAcceptDict(TaskCanAcceptInfo info)
        {
            mCanAcceptDict[info.mTaskID] = info;
        }

        /// <summary>
        /// An accepted task leaves the can-accept list.
        /// </summary>
        public void UpdateOneCurTaskDict(TaskInfo info)
        {
            mCanAcceptDict.Remove(info.mTaskID);
            mCurTaskDict[info.mTaskID] = info;
        }

        public void UpdateTaskExtraInfo(TaskExtraInfo info)
        {
            mTaskExtraInfoDict[info.mTaskID] = info;
        }

        public void UpdateTraceDic(TaskNotify notify)
        {
            mTraceDic[notify.mTaskID] = notify;
        }

        /// <summary>
        /// A cancelled task is no longer current nor traced.
        /// </summary>
        public void OnCancelTask(int taskId)
        {
            mCurTaskDict.Remove(taskId);
            mTraceDic.Remove(taskId);
        }

        public void Clear()
        {
            mCurTaskDict.Clear();
            mCanAcceptDict.Clear();
            mTaskExtraInfoDict.Clear();
            mTraceDic.Clear();
            mChangeTaskIdByTaskUI = false;
            mCurTaskUiSelTaskid = -1;
        }
    }
}
