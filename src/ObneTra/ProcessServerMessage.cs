namespace ObneTra
{
    /// <summary>
    /// Task list kinds: the value C2S_GetTaskList sends and TaskList.mTaskListType carries.
    /// </summary>
    public static class ProcessServerMessage
    {
        public const int CUR_TASK_LIST = 0;
        public const int CAN_ACCECPT_TASK_LIST = 1;
    }
}
