/*
 * Drives the character-creation screen, a three-page carousel of jobs with a male and a female
 * figure each, plus a name field. Buttons report through OnGetChildrenMessage, figure presses
 * arrive as OnSelectRole and IsPress messages, and page changes arrive as OnChangeFunc. mCurSelJob
 * and mCurSelGender hold the pick that OnPressStartBtn sends with mRoleName, which comes from a
 * random name or the touch keyboard polled in Update. OnCreateResult then closes the screen or
 * shows an error message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObneTra;
using UnityEngine;

public class MobCreateUI : UiBase
{
    public GameObject mRoles;
    public UILabel mPlayerName;
    public UISprite mMale1, mFemale1;
    public UISprite mMale2, mFemale2;
    public UISprite mMale3, mFemale3;
    public UILabel mJobLabel, mJobDesc;
    public UILabel mXingming;
    public UISprite mNextBtn, mPreBtn;
    private MobUIDrag mDragScript;

    // Game Setting
    public GUIStyle mStyle;
    private string mRoleName = string.Empty;
    private TouchScreenKeyboard keyboard;
    /// <summary>
    /// Upper bound on the name's size in UTF-8 bytes, checked when typing ends in Update and again
    /// in OnPressStartBtn.
    /// </summary>
    private int mMaxLength = 18;
    /// <summary>
    /// Zero-based carousel page; DisplayJobDesc reads the job label at key mCurSelPage + 2, so
    /// pages 0, 1, 2 show jobs 2, 3, 4.
    /// </summary>
    private int mCurSelPage;
    /// <summary>
    /// 0 for a male figure, 1 for a female one, as set in OnSelectRole and sent as a byte.
    /// </summary>
    private int mCurSelGender;
    /// <summary>
    /// Job id 2, 3 or 4, matching the keys of mJobLabelDict and cast to RoleJob when creating.
    /// </summary>
    private int mCurSelJob;
    public Vector2 inputBoxPosition = new Vector2(549, 541);
    public Vector2 inputBoxSize = new Vector2(180, 40);
    private Dictionary<int, string> mJobLabelDict = new Dictionary<int, string>();
    private Dictionary<string, string> mJobDescDict = new Dictionary<string, string>(); 
    #region IUi 成员

    void Awake()
    {
        mFont = UIManager.Instance.MyFont;
        mJobLabel.font = mFont;
        mJobDesc.font = mFont;
        mDragScript = base.gameObject.GetComponentInChildren<MobUIDrag>();

        mJobLabelDict[2] = "破金战将";
        mJobLabelDict[3] = "暗雨修罗";
        mJobLabelDict[4] = "焚天法神";
        mJobDescDict["破金战将"] = "无金不破，金属性近程物理职业，任何战斗中无往而不利的杀器，拥有高攻击和不俗的闪避能力。";
        mJobDescDict["暗雨修罗"] = "黑夜的代言人，冰属性远程物理职业，执迷于暗器之道，爆发力强，善于攻击敌人后方。";
        mJobDescDict["焚天法神"] = "火神祝融的后人，火属性远程法系职业，擅长各种火系仙术，法术伤害能力令人惊叹。";
    }
	// Use this for initialization
	void Start () 
	{
	    mFont = UIManager.Instance.MyFont;
        mXingming.font = mFont;
        mXingming.text = "名称";
        mRoleName = NameTable.Instance.randomName();
        mPlayerName.font = mFont;
        mPlayerName.text = mRoleName;
        mStyle = new GUIStyle();
        mStyle.normal.textColor = Color.black;
        mStyle.fontSize = 18;
        mCurSelGender = 1;
        mCurSelJob = 3;
        mCurSelPage = 1;
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        DisplayUI();
    }

    private void DisplayUI()
    {
        // Three pages 750 units wide with page 2 current; the leftmost offset is -2 * 750 = -1500.
        int sel_width = 750;
        mDragScript.mPageNum = 3;
        mDragScript.mCurPageNumber = 2;
        mDragScript.mPageLength = sel_width;
        mDragScript.mLeftPosx = -2 * sel_width;
        mDragScript.SetRolePosition(1);
        // Every female figure is pulled forward and shown white, every male one pushed back and
        // greyed, the same look ChangeSelectPosZ gives a selection.
        UISprite[] sprites = mRoles.GetComponentsInChildren<UISprite>();
        foreach (UISprite s in sprites)
        {
            if (s.name == "female")
            {
                s.depth = 3;
                s.transform.localPosition = new Vector3(s.transform.localPosition.x, s.transform.localPosition.y, -2);
                s.color=Color.white;
            }
            else if (s.name == "male")
            {
                s.depth = 2;
                s.transform.localPosition = new Vector3(s.transform.localPosition.x, s.transform.localPosition.y, -1);
                s.color=Color.gray;
            }
        }
        DisplayJobDesc();
    }

    private void IsPress(bool isPress)
    {
        mDragScript.gameObject.SendMessage("IsPress", isPress);
    }
    /// <summary>
    /// Brings the selected figure to z -2 and depth 3 in full colour and sends its partner back to
    /// z -1, depth 2, grey.
    /// </summary>
    private void ChangeSelectPosZ(UISprite forward, UISprite behind)
    {
        forward.transform.localPosition = new Vector3(forward.transform.localPosition.x, forward.transform.localPosition.y, -2);
        forward.color = Color.white;
        forward.depth = 3;
        behind.transform.localPosition = new Vector3(behind.transform.localPosition.x, behind.transform.localPosition.y, -1);
        behind.color = Color.gray;
        behind.depth = 2;
        
    }
    private void OnChangeFunc(GameObject obj)
    {
        // Drag-script page numbers are one higher than mCurSelPage, e.g. page 3 gives mCurSelPage
        // 2 and label key 4; the text refreshes only when the page changes.
        if (mDragScript.mCurPageNumber - 1 != mCurSelPage)
        {
            mCurSelPage = mDragScript.mCurPageNumber - 1;
            DisplayJobDesc();
        }
    }

    public void OnCreateResult(int result)
    {
        // Result codes other than the four listed are ignored and the screen stays open.
        switch (result)
        {
            case (int)ECreatRoleErrorMessage.RE_CRT_COMPLETE:
                UIManager.Instance.UICamera.enabled = true;
                UIManager.Instance.CloseUi("MobCreateUI");
                Destroy(gameObject);
                break;
            case (int)ECreatRoleErrorMessage.RE_FAIL:
                MessageBoxManager.Instance.MessageLabel("创建角色失败！");
                break;
            case (int)ECreatRoleErrorMessage.RE_ROLE_NAME_EXIST:
                MessageBoxManager.Instance.MessageLabel("名字重复，创建角色失败！");
                break;
            case (int)ECreatRoleErrorMessage.RE_ACCOUNT_NAME_EXIST:
                MessageBoxManager.Instance.MessageLabel("名字非法，创建角色失败！");
                break;
        }
    }

    void OnSelectRole(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        // The parent's name picks the job (job1, job2, job3 give ids 2, 3, 4) and the figure's own
        // name the gender; any name other than male counts as female.
        if (obj.transform.parent.name == "job1")
        {
            mCurSelJob = 2;
            if (obj.name == "male")
            {
                mCurSelGender = 0;
                ChangeSelectPosZ(mMale1, mFemale1);
            }
            else
            {
                mCurSelGender = 1;
                ChangeSelectPosZ(mFemale1, mMale1);
            }
        }
        else if (obj.transform.parent.name == "job2")
        {
            mCurSelJob = 3;
            if (obj.name == "male")
            {
                mCurSelGender = 0;
                ChangeSelectPosZ(mMale2, mFemale2);
            }
            else
            {
                mCurSelGender = 1;
                ChangeSelectPosZ(mFemale2, mMale2);   
            }
        }
        else if (obj.transform.parent.name == "job3")
        {
            mCurSelJob = 4;
            if (obj.name == "male")
            {
                mCurSelGender = 0;
                ChangeSelectPosZ(mMale3, mFemale3);
            }
            else
            {
                mCurSelGender = 1;
                ChangeSelectPosZ(mFemale3, mMale3);
            }
        }
    }

    private void OnPressStartBtn()
    {
        if (mRoleName == string.Empty)
        {
            MessageBoxManager.Instance.MessageLabel("名字不能为空！");
            return;
        }
        // Strips leading and trailing carriage returns and line feeds before the size is measured.
        char[] blankChars = { (char) 13, (char) 10 };
        mRoleName = mRoleName.Trim(blankChars);
        //判断名字长度
        byte[] nameBytes = Encoding.UTF8.GetBytes(mRoleName);
        // The limit is in UTF-8 bytes, not characters: six CJK characters already use 18 bytes.
        if (nameBytes.Length > mMaxLength)
        {
            MessageBoxManager.Instance.MessageLabel("名字太长了！");
            return;
        }
        GameClient.Instance.StartCreateRole(mRoleName, (RoleJob)mCurSelJob, (byte)mCurSelGender);
        // Clearing the name means another press before a new random or typed name reports an empty
        // name.
        mRoleName = string.Empty;
    }

    private void OnRandomName()
    {
        mRoleName = NameTable.Instance.randomName(); ;
        mPlayerName.text = mRoleName;
    }

    private void DisplayJobDesc()
    {
        // mCurSelPage must be 0 to 2 here, otherwise the dictionary lookup throws
        // KeyNotFoundException.
        string job = mJobLabelDict[mCurSelPage + 2];
        string desc = mJobDescDict[job];
        mJobLabel.text = job;
        mJobDesc.text = desc;
    }

    public void OnGetChildrenMessage(GameObject childObj)
    {
        if (childObj == null)
        {
            return;
        }
        if (childObj.name == "enterBtn")
        {
            OnPressStartBtn();
        }
        else if (childObj.name == "randomBtn")
        {
            OnRandomName();
        }
        else if (childObj.name == "nextBtn")
        {
            mDragScript.OnClickChangePage(true);
        }
        else if (childObj.name == "preBtn")
        {
            mDragScript.OnClickChangePage(false);
        }
        else if (childObj.name == "textfield")
        {
            // Any keyboard still open is deactivated before a fresh empty one replaces it; Update
            // takes its text once it reports done.
            if (keyboard != null)
            {
                keyboard.active = false;
            }
            keyboard = TouchScreenKeyboard.Open(System.String.Empty, TouchScreenKeyboardType.Default);
        }
    }
    #endregion

	// Update is called once per frame
	void Update () 
	{
        if ((keyboard != null) && (keyboard.done)) 
        {
            keyboard.active = false;
            mRoleName = keyboard.text;
            int tmpSize = 0;
            int num = 0;
            // Counts any char above 128 as 3 bytes and others as 1, keeping as many whole chars as
            // fit; e.g. 17 ASCII letters then a CJK char reach 20, so num drops back to 17.
            foreach (char c in mRoleName)
            {
                if (c > 128)
                {
                    tmpSize = tmpSize + 3;
                }
                else
                {
                    tmpSize++;
                }
                num++;
                if (tmpSize > mMaxLength)
                {
                    num--;
                    break;
                }
                // Stops exactly at the limit, e.g. six CJK chars reach 3 × 6 = 18 and all six are
                // kept.
                if (tmpSize == mMaxLength)
                {
                    break;
                }
            }
            mRoleName = mRoleName.Substring(0, num);
            mPlayerName.text = mRoleName;
            keyboard = null;
		}
	}
}
