/*
 * Requests the announcement and activity text from the server when the window wakes. It shows both
 * texts joined together once the activity text has arrived.
 */
using ObneTra;
using UnityEngine;

public class MobAnnounUI : UiBase
{
    /// <summary>
    /// Static, so both texts persist across instances of this window.
    /// </summary>
    public static string mAnnoun;

    public static string mVitality;

    public UILabel mContent;

    public UILabel mTitle;

    void Awake()
    {
        mFont=UIManager.Instance.MyFont;
        UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel it in labels)
        {
            it.font = mFont;
        }
        GameClient.Instance.getServerInfo(ServerInfoType.SIT_Announcement);
        GameClient.Instance.getServerInfo(ServerInfoType.SIT_Activity);
        mTitle.text="游戏公告";
        mTitle.MakePixelPerfect();
    }
    
    void Start()
    {
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }
    
    public void OnContentArrived(string text)
    {
        mAnnoun=text;
    }

    /// <summary>
    /// The label is updated only here; if this arrives before OnContentArrived, the announcement
    /// part of the text is null or left over from earlier.
    /// </summary>
    public void OnVitalityArrived(string text)
    {
        mVitality=text;
        mContent.text=mAnnoun+mVitality;
        mContent.MakePixelPerfect();
    }
    
    public void OnGetChildrenMessage(GameObject childObj)
    {
        if(childObj.name=="close")
        {
            UIManager.Instance.CloseUi(this.name);}
        }
}
