using ObneTra;
using UnityEngine;

/// <summary>
/// Older task window "TaskUI": the current tasks of TasktraceMsg, redrawn by CheckUpdate when a
/// task is cancelled or finished.
/// </summary>
public class InitTaskUi : UiBase
{
    public UILabel mTaskLabel;

    public override void OpenWindow()
    {
        base.OpenWindow();
        CheckUpdate();
    }

    public void CheckUpdate()
    {
        string text = string.Empty;
        foreach (TaskInfo info in TasktraceMsg.Instance.mCurTaskDict.Values)
        {
            text += info.mName + (info.mCompleted ? "(已完成)" : string.Empty) + "\n";
        }
        mTaskLabel.text = text;
    }

    void OnGetChildrenMessage(GameObject obj)
    {
        if (obj.name == "closeBtn")
        {
            UIManager.Instance.CloseUi(gameObject.name);
        }
    }
}
