using UnityEngine;
using ObneTra;

/// <summary>
/// The tutorial guide's event sink: windows and the game client report what happened (a window
/// finished opening, a page was switched, an item was equipped ...) and the task and level changes
/// that may start a guide. It keeps the last event of each kind.
/// </summary>
public class GuidProcesser
{
    public enum GuidEventType
    {
        ui_openfinish,
        page_switched,
        equipment_equiped,
        star_equiped,
        star_converted,
        star_lvluped,
        peiyang_okbtnshowed,
    }

    public static GuidProcesser instance = new GuidProcesser();

    /// <summary>
    /// Name reported with the last event.
    /// </summary>
    public string mLastEventName = string.Empty;
    public GuidEventType mLastEvent = GuidEventType.ui_openfinish;
    /// <summary>
    /// Last trigger: level, task id and task state (0 accepted, 1 completed, 2 handed in; -1 for a
    /// level-up).
    /// </summary>
    public int mLevel = 0;
    public int mTaskId = -1;
    public int mTaskState = -1;

    public void PostEvent(GuidEventType type, string name, GameObject obj = null)
    {
        mLastEvent = type;
        mLastEventName = name;
    }

    public void TriggerEvent(int level, int taskId, int state)
    {
        mLevel = level;
        mTaskId = taskId;
        mTaskState = state;
    }

    /// <summary>
    /// Forgets the guide state (the game returns to the login).
    /// </summary>
    public void Clear()
    {
        mLastEventName = string.Empty;
        mLevel = 0;
        mTaskId = -1;
        mTaskState = -1;
    }
}
