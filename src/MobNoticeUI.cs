using System.Collections.Generic;
using ObneTra;
using UnityEngine;

/// <summary>
/// Notice popup: shows the first notice of matchinfoList (text, picture and a button that opens
/// the notice's window), then the next, until the list is empty.
/// </summary>
public class MobNoticeUI : UiBase
{
    public static List<TUINoticeInfo> matchinfoList = new List<TUINoticeInfo>();

    public UILabel mNoticeLabel;
    public UILabel mBtnLabel;
    public UISprite mPic;

    /// <summary>
    /// Queues the "uinotice" row that matches the event, if there is one, and shows it.
    /// </summary>
    public static void PostEvent(TUINotice.enNoticeReason reason, int level, int param, string key)
    {
        TUINoticeInfo info = TUINotice.GetNotice(reason, level, param, key);
        if (info != null)
        {
            matchinfoList.Add(info);
            UIManager.Instance.OpenUiIfNotVisible("MobNoticeUI");
        }
    }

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
        DisplayNotice();
    }

    void DisplayNotice()
    {
        if (matchinfoList.Count == 0)
        {
            return;
        }
        TUINoticeInfo.NoticeParam notice = matchinfoList[0].noticeParam;
        mNoticeLabel.text = notice.noticetxt;
        mBtnLabel.text = notice.btnName;
        mPic.atlas = LoadData.Instance.GetAtlasByName(notice.atlasname);
        mPic.spriteName = notice.spritename;
    }

    void OnGetChildrenMessage(GameObject obj)
    {
        if ((obj.name != "okBtn" && obj.name != "closeBtn") || matchinfoList.Count == 0)
        {
            return;
        }
        string openUiName = matchinfoList[0].noticeParam.openUiName;
        matchinfoList.RemoveAt(0);
        if (matchinfoList.Count == 0)
        {
            UIManager.Instance.CloseUi(this.name);
        }
        else
        {
            DisplayNotice();
        }
        if (obj.name == "okBtn" && !string.IsNullOrEmpty(openUiName))
        {
            GameClientAssist.OpenUIByName(openUiName);
        }
    }
}
