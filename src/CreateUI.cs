/*
 * Character-creation screen that lets the player pick one of three job pairs, each with two gender
 * variants, and type a role name before asking GameClient to create the role. Awake sets defaults
 * and builds mList, the job-by-gender grid of selectable objects. OnGUI draws the name field on
 * every GUI event and clips the text to a byte budget. OnGetPressMessage, fed by ClickCreate
 * objects, swaps sprites, depths and animations and records mCurJob and mCurGender.
 * OnPressStartBtn checks the name and sends the request, and OnCreateResult takes the outcome,
 * either closing the screen or showing an error through ShowMessageBox.
 */
using System;
using UnityEngine;
using ObneTra;
using System.Collections.Generic;

public class CreateUI :  UiBase
{
    public GameObject mFighter;
    public GameObject mFighterMale;
    public GameObject mFightFemale;
    public GameObject mFencer;
    public GameObject mFencerMale;
    public GameObject mFencerFemale;
    public GameObject mHackbuteer;
    public GameObject mHackbuteerMale;
    public GameObject mHackbutterFemale;

    public UISprite mLimitSpr;
    public UILabel mErrorMsg;

    public GameObject mSel0;
    public GameObject mSel1;

    private int mCurJob;			//当前职业
    private int mCurGender;			//当前选择的人物性别

    private int mMaxLength;							//长度
    private List<List<GameObject>> mList = new List<List<GameObject>>();
    private GUIStyle mInputStyle;

    private string mRoleName = string.Empty;
    public Vector2 inputBoxPosition = new Vector2(549, 541);    //用户输入姓名的位置
    public Vector2 inputBoxSize = new Vector2(150, 25);         //用户输入姓名输入框的大小

    /// <summary>
    /// 初始化UI
    /// </summary>
    void Awake()
    {
        if (!GameClient.Instance.isGame3D)
        {
            // Outside 3D mode the name field moves to a different screen spot, while inputBoxSize
            // stays the same.
            inputBoxPosition = new Vector2(534, 508);
        }
        mRoleName = string.Empty;
        mCurJob = (int)RoleJob.RJ_Frigate;
        mCurGender = (int)RoleGender.RG_MALE;
        // mMaxLength is the character cap passed to GUI.TextField and also the byte budget checked
        // in OnGUI and OnPressStartBtn.
        mMaxLength = 18;
        mInputStyle = new GUIStyle();
        mInputStyle.normal.textColor = Color.white;
        mInputStyle.fontSize = 18;
        mErrorMsg.font = UIManager.Instance.MyFont;
        mErrorMsg.enabled = false;

        // Each inner list holds the male-named object at index 0 and the female-named one at index
        // 1, and the lists go job by job, so OnGetPressMessage can index mList[mJobId -
        // 1][mGenderId].
        List<GameObject> list1 = new List<GameObject>();
        list1.Add(mFighterMale);
        list1.Add(mFightFemale);

        List<GameObject> list2 = new List<GameObject>();
        list2.Add(mFencerMale);
        list2.Add(mFencerFemale);

        List<GameObject> list3 = new List<GameObject>();
        list3.Add(mHackbuteerMale);
        list3.Add(mHackbutterFemale);

        mList.Add(list1);
        mList.Add(list2);
        mList.Add(list3);
    }

    void OnGUI()
    {
        // The control name is set just before the TextField, so the focus check refers to that
        // field, and any shown error is hidden while the field has keyboard focus.
        GUI.SetNextControlName("chat");
        if (GUI.GetNameOfFocusedControl() == "chat")
        {
            mErrorMsg.enabled = false;
        }
        mRoleName = GUI.TextField(new Rect(inputBoxPosition.x, inputBoxPosition.y, inputBoxSize.x, inputBoxSize.y), mRoleName, mMaxLength, mInputStyle);
        
        // This loop estimates the UTF-8 size, counting characters above 128 as 3 and all others as
        // 1, and leaves i as the number of characters that fit in mMaxLength. With 18, six Chinese
        // characters reach exactly 18 and stop at i = 6. Seventeen ASCII letters followed by one
        // Chinese character reach 20, so i is stepped back to 17 and the wide character is cut.
        int length = 0;
        int i = 0;
        foreach (char item in mRoleName)
        {
            if (item > 128)
            {
                length += 3;
            }
            else
            {
                length++;
            }
            i++;
            if (length > mMaxLength)
			{
				i--;
				break;
			}
			if (length == mMaxLength)
			{
				break;
			}
        }
        mRoleName = mRoleName.Substring(0,i);
    }

    //点击随机名称按钮触发，以字符串格式输出
    void OnPressRandomBtn(GameObject obj)
    {
        // The random name replaces whatever was typed, and OnGUI clips it to the budget on its
        // next pass.
        mRoleName = NameTable.Instance.randomName();
    }

    public void ShowMessageBox(string str)
    {
        mErrorMsg.text = str;
        mErrorMsg.enabled = true;
    }

    //点击开始按钮
    void OnPressStartBtn(GameObject obj)
    {
        if (mRoleName == string.Empty)
        {
            ShowMessageBox("名字不能为空！");
            return;
        }
        // Only CR and LF are trimmed, and only at the ends. The length check below then uses the
        // real UTF-8 encoding instead of the estimate in OnGUI.
        char[] chars = { '\r', '\n' };
        mRoleName = mRoleName.Trim(chars);
        byte[] strBytes = System.Text.Encoding.UTF8.GetBytes(mRoleName);
        if (strBytes.Length > mMaxLength)
        {
            ShowMessageBox("名字太长了！");
            return;
        }
        // mCurGender is sent as a byte. The name is cleared right after sending, so a failed
        // result leaves the field empty.
        GameClient.Instance.StartCreateRole(mRoleName, (RoleJob)mCurJob, (byte)mCurGender);
        mRoleName = string.Empty;
    }

    public void OnCreateResult(int result)
    {
        // Any result code other than the four listed leaves the screen unchanged and shows no
        // message.
        switch (result)
        {
            case (int)GameConst.HandShakeCode.GEC_SUCCESS:
                UIManager.Instance.UICamera.enabled = true;
                UIManager.Instance.CloseUi("CreateUI");
                // On success the UI camera is re-enabled, the screen is closed and this GameObject
                // is destroyed.
                Destroy(gameObject);
                break;
            case (int)GameConst.HandShakeCode.GEC_BASE:
                ShowMessageBox("创建角色失败！");
                break;
            case (int)GameConst.HandShakeCode.NAME_REP:
                ShowMessageBox("名字重复，创建角色失败！");
                break;
            case (int)GameConst.HandShakeCode.NANE_IIIEGAL:
                ShowMessageBox("名字非法，创建角色失败！");
                break;
        }
    }

    //鼠标点击面板触发的事件，实现鼠标点击角色背景选择相应角色
    private void OnGetPressMessage(GameObject childObj)
    {
        // clk describes the clicked object. mJobId is 1-based, since it is used as mJobId - 1 into
        // mList, and mGenderId indexes a two-entry pair, which picks the selected object and its
        // partner.
        ClickCreate clk = childObj.GetComponent<ClickCreate>();
        
        // Clicking the object that is already both in the active pair and selected does nothing.
        if (clk.mSelGroupState == 1 && clk.mSelState == 1) return;

        List<GameObject> gol = mList[clk.mJobId - 1];
        GameObject objSel = gol[clk.mGenderId];
        
        GameObject objUnsel;
        if (clk.mGenderId == 0) objUnsel = gol[1];
        else objUnsel = gol[0];
        ClickCreate cpt = objUnsel.GetComponent<ClickCreate>();

        // mSel0 is the previously selected object and mSel1 its partner. Both are restored to the
        // plain background and a gender-only portrait before the new pair is styled.
        if (mSel0 != null)
        {
            UISprite[] sprs = mSel0.GetComponentsInChildren<UISprite>();
            foreach (UISprite spr in sprs)
            {
                if (spr.name == "bg")
                {
                    spr.spriteName = "characterBG";
                    spr.MakePixelPerfect();
                }
                if (spr.name == "pic")
                {
                    spr.spriteName = mSel0.GetComponent<ClickCreate>().mGenderId.ToString();
                    spr.MakePixelPerfect();
                }
            }

            // Only a previous selection from another job pair is shrunk back through the
            // ScaledRole animation on its parent, so switching gender within the same pair keeps
            // the pair enlarged.
            if (mSel0 != objSel && mSel0 != objUnsel)
            {
                mSel0.transform.parent.GetComponent<Animation>().Play("ScaledRole");
            }

            mSel0.GetComponent<ClickCreate>().mSelGroupState = 0;
        }

        mSel0 = objSel;
        // The pair container is enlarged only when the clicked object was not already in the
        // active pair.
        if (clk.mSelGroupState != 1)
        {
            mSel0.transform.parent.GetComponent<Animation>().Play("ScaleOrgRole");
        }

        if (mSel1 != null)
        {
            UISprite[] sprs = mSel1.GetComponentsInChildren<UISprite>();
            foreach (UISprite spr in sprs)
            {
                if (spr.name == "bg")
                {
                    spr.spriteName = "characterBG";
                    spr.MakePixelPerfect();
                }
                else if (spr.name == "pic")
                {
                    spr.spriteName = mSel1.GetComponent<ClickCreate>().mGenderId.ToString();
                    spr.MakePixelPerfect();
                }
            }
            mSel1.GetComponent<ClickCreate>().mSelGroupState = 0;
        }

        mSel1 = objUnsel;
        // Depths 1 and 2 for the partner and 3 and 4 for the selection draw the selected card's
        // background and portrait above the partner's.
        UISprite[] sprite = objUnsel.GetComponentsInChildren<UISprite>();
        foreach (UISprite spr in sprite)
        {
            if (spr.name == "bg")
            {
                spr.spriteName = "characterBG";
                spr.depth = 1;
                spr.MakePixelPerfect();
            }
            else if(spr.name == "pic")
            {
                spr.spriteName = cpt.mGenderId.ToString();
                spr.depth = 2;
                spr.MakePixelPerfect();
            }
        }

        UISprite[] sprites = objSel.GetComponentsInChildren<UISprite>();
        foreach (UISprite spr in sprites)
        {
            if (spr.name == "bg")
            {
                spr.spriteName = "characterSelBG";
                spr.depth = 3;
                spr.MakePixelPerfect();
            }
            else if (spr.name == "pic")
            {
                // The selected portrait name joins the gender id and the zero-based job index, so
                // gender 1 with mJobId 2 gives sprite 11.
                spr.spriteName = clk.mGenderId.ToString() + (clk.mJobId - 1).ToString();
                spr.depth = 4;
                spr.MakePixelPerfect();
            }
        }

        // SelRole and UnSelRole play only when the clicked object was not selected before.
        // Otherwise the sprites are restyled without replaying the animations.
        if (clk.mSelState == 0)
        {
            Animation objAnim = objSel.GetComponent<Animation>();
            objAnim.Play("SelRole");

            Animation objAnima = objUnsel.GetComponent<Animation>();
            objAnima.Play("UnSelRole");
        }
        // Both objects of the pair are marked as the active group, but only the clicked one as
        // selected. These flags drive the early return above on the next click.
        clk.mSelGroupState = 1;
        cpt.mSelGroupState = 1;

        clk.mSelState = 1;
        cpt.mSelState = 0;

        // mCurJob is stored as mJobId + 1, so mJobId 2 is later sent to StartCreateRole as job 3.
        mCurJob = clk.mJobId + 1;
        mCurGender = clk.mGenderId;
    }
}
