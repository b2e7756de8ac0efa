/*
 * Shows the daily login rewards as a grid with one row per day. OpenWindow either asks GameClient
 * to fetch the login info or, right after OpenIfHasAward, renders the info that call cached in the
 * static fields. OnDailyLoginAwardInfo rebuilds the rows from the template and names each row by
 * its day number. A claim click reads that name back to request the reward for that day, and
 * OnGetAwardSuc finds the same row by name to mark it as claimed.
 */
using UnityEngine;
using ObneTra;

public class MobGiftUI: UiBase 
{
    public UIGrid mGridUp;
    public GameObject templateGift;
    public UILabel loginDays;

    /// <summary>
    /// Shared by OpenIfHasAward and OpenWindow; OpenWindow sets it back to true at its end, so
    /// cached info is used for one opening only.
    /// </summary>
    public static bool ms_getFromServer = true;
    public static DailyLoginAwardInfo ms_info; 

	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
	
    void Awake()
    {
        // Every child label gets the shared UI font, and the label named "label" gets the fixed
        // hint text.
        this.mFont = UIManager.Instance.MyFont;
        UILabel[] lbls = this.gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel lbl in lbls)
        {
            lbl.font = this.mFont;
            if (lbl.name == "label")
            {
                lbl.text = "连续登录天数越多,奖励越丰厚";
            }
        }
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        // The template is hidden so it never shows as a row itself; rows are copies made by
        // AddChildFromTemplate.
        templateGift.SetActiveRecursively(false);
        if (ms_getFromServer)
        {
            GameClient.Instance.getDailyLoginAwardInfo();
        }
        else
        {
            OnDailyLoginAwardInfo(ms_info);
        }
        ms_getFromServer = true;
    }
    void OnGetChildrenMessage(GameObject obj)
    {  
        switch (obj.name)
        {
            case "closeBtn":
                UIManager.Instance.CloseUi(name);
                break;
            case "opendailyhelp":
                {
                    UIManager.Instance.CloseUi(name);
                    UIManager.Instance.OpenUi("MobDailyHelpUI", true);
                    break;
                } 
            case "btnTarget":
                {
                    UIManager.Instance.CloseUi(name);
                    UIManager.Instance.OpenUi("MobTargetSystemUI", true);
                    break;
                }
            case "btnget":
                {// 如果编辑位置 也需要改
                    // The day is parsed from the name of the row two levels up, which
                    // OnDailyLoginAwardInfo sets to mDay; for example, a button inside row "3"
                    // claims day 3.
                    int day = int.Parse(obj.transform.parent.parent.name);
                    GameClient.Instance.getDailyLoginAward(day);
                    break;
                } 
         }
   }


     public void OnGetAwardSuc(int days)
     {
         // If no row has this day's name, nothing changes.
         Transform dayItem = this.mGridUp.transform.FindChild(days.ToString());
         GameObject grid = dayItem != null ? dayItem.gameObject : null;
         if (grid != null)
         {
             GameObject btn = (GameObject)grid.transform.FindChild("btn").gameObject;
             // Does the same thing as the already-claimed branch in OnDailyLoginAwardInfo: it
             // hides the claim button and shows the claimed text.
             btn.transform.FindChild("btnget").gameObject.active = false;
             btn.transform.FindChild("daytxt").GetComponent<UILabel>().text = "已领取";

             
         }
     }
     public static void OpenIfHasAward(DailyLoginAwardInfo info)
     {
         // Opens the window only when some day is claimable and not yet claimed; the first such
         // day stops the scan.
         for (int i = 0; i < info.mLoginInfo.Count; i++)
         {
             if (info.mLoginInfo[i].mCanGetAward && !info.mLoginInfo[i].mIsGotAward)
             {
                 // The flag and the info are set before OpenUiIfNotVisible because opening may
                 // call OpenWindow at once, and OpenWindow reads them.
                 ms_getFromServer = false;
                 ms_info = info;
                 UIManager.Instance.OpenUiIfNotVisible("MobGiftUI");
                 break;
             }
         }
     }

     public void OnDailyLoginAwardInfo(DailyLoginAwardInfo info)
     {
         loginDays.text = "已连续登录" + info.mDays.ToString() + "天";
         // Old rows are cleared first so that repeated calls don't stack duplicate rows.
         mGridUp.ClearActivedChild();
         for (int i = 0; i < info.mLoginInfo.Count; i++)
         {
             GameObject child = mGridUp.AddChildFromTemplate(templateGift, info.mLoginInfo[i].mDay.ToString(), true);
             // The reward text is looked up by mDay, not by the loop index, so each mDay must be a
             // key of g_rewardvalue.
             child.transform.FindChild("desc").GetComponent<UILabel>().text = DailyLoginAwardInfo.g_rewardvalue[info.mLoginInfo[i].mDay];
             GameObject childbtn = child.transform.FindChild("btn").gameObject;
             // There are three states: claimed (button hidden, claimed text), not yet reachable
             // (button hidden, red requirement text), and claimable, which keeps the template's
             // button.
             if (info.mLoginInfo[i].mIsGotAward)
             {
                 childbtn.transform.FindChild("btnget").gameObject.active = false;
                 childbtn.transform.FindChild("daytxt").GetComponent<UILabel>().text = "已领取";
                 
             }
             else if (!info.mLoginInfo[i].mCanGetAward)
             {
                 childbtn.transform.FindChild("btnget").gameObject.active = false;
                 // The last entry reads as "N days or more" and the others as "log in N days"; for
                 // example, a last mDay of 7 gives "7日以上".
                 if (i == info.mLoginInfo.Count - 1)
                 {
                     childbtn.transform.FindChild("daytxt").GetComponent<UILabel>().text = "[ff0000]" + info.mLoginInfo[i].mDay.ToString() + "日以上";
                 }
                 else
                 {
                     childbtn.transform.FindChild("daytxt").GetComponent<UILabel>().text = "[ff0000]登录" + info.mLoginInfo[i].mDay.ToString() + "日";
                 }
                 
             }
         }
         // Lays out the newly added rows in the grid.
         mGridUp.Reposition();
     }


}
