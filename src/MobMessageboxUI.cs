using ObneTra;
using UnityEngine;

/// <summary>
/// Message box opened by MessageBoxManager.MessageBox: it shows the text and button captions of
/// MessageBoxManager.Instance.mInfo and hands the player's choice to mInfo.callback.
/// </summary>
public class MobMessageboxUI : UiBase
{
    public UILabel mTextLabel;
    public UILabel mOkLabel;
    public UILabel mCancelLabel;
    public GameObject mCancelBtn;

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
        sMessageBoxInfo info = MessageBoxManager.Instance.mInfo;
        mTextLabel.text = info.text;
        mOkLabel.text = info.btnText;
        mCancelLabel.text = info.anotherBtnText;
        // Ok-only boxes show a single button.
        bool both = info.type == MessageBoxType.MB_BothWithSel || info.type == MessageBoxType.MB_BothWithoutSel;
        mCancelBtn.SetActiveRecursively(both);
    }

    void OnGetChildrenMessage(GameObject obj)
    {
        if (obj.name == "okBtn" || obj.name == "cancelBtn")
        {
            // The box closes before the callback runs, so a callback that opens another box keeps
            // it open.
            ProcessBoxCallBack callback = MessageBoxManager.Instance.mInfo.callback;
            UIManager.Instance.CloseUi(this.name);
            if (callback != null)
            {
                callback(obj.name == "okBtn", false);
            }
        }
    }
}
