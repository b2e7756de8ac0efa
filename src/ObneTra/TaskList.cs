using System;
using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_GetTaskList: the current tasks or the tasks that can be accepted, as
    /// mTaskListType (ProcessServerMessage) says.
    /// </summary>
    public class TaskList
    {
        public int mTaskListType;
        public List<TaskInfo> mTasks;
        public List<TaskCanAcceptInfo> mCanAcceptTasks;
        /// <summary>
        /// Layout: mTaskListType:u8; count:i16; then that many <TaskInfo> for CUR_TASK_LIST, or
        /// <TaskCanAcceptInfo> for CAN_ACCECPT_TASK_LIST.
        /// </summary>
        public TaskList(byte[] data, ref int offset)
        {
            this.mTaskListType = data[offset];
            offset += Global.SIZE_BYTE;
            int taskNum = BitConverter.ToInt16(data, offset);
            offset += Global.SIZE_SHORT;
            this.mTasks = new List<TaskInfo>();
            this.mCanAcceptTasks = new List<TaskCanAcceptInfo>();
            for (int i = 0; i < taskNum; ++i)
            {
                if (this.mTaskListType == ProcessServerMessage.CAN_ACCECPT_TASK_LIST)
                {
                    this.mCanAcceptTasks.Add(new TaskCanAcceptInfo(data, ref offset));
                }
                else
                {
                    this.mTasks.Add(new TaskInfo(data, ref offset));
                }
            }
        }
    }
}
