/*
 * Training panel that raises a role's command, blood and wise attributes. OpenWindow resets the
 * chosen attribute to command, collects the current formation's roles, fills the five head slots
 * and requests training data for the main role. DisplayTrainInfo then draws the attribute values,
 * sets the choosable hooks through InitHook, and shows costs and the level text. Hovering a head
 * slot leads to OnSelectRole, which switches mCurSelRoleIndex and requests that role's data, while
 * clicks routed to OnGetChildrenMessage change mAttriState or send the train request. mAttriState,
 * mRoleTrainInfo and mCurSelRoleIndex are shared by these handlers.
 */
using System;
using UnityEngine;
using ObneTra;
using System.Collections.Generic;

public class InitCultureUi : UiBase
{
    //属性
    public UILabel mCommandLabel;
	public UILabel mBloodLabel;
	public UILabel mWiseLabel;
    
    //内元
	public UILabel mCostSophLabel;
    public UILabel mRadLabel;
    public UILabel mIBLabel;
    public UILabel mCurSophLabel;


    //角色头像
    public GameObject mRole0;
    public GameObject mRole1;
    public GameObject mRole2;
    public GameObject mRole3;
    public GameObject mRole4;
    private List<GameObject> mRoles;

    //鼠标点击时出现的属性对比
    public UILabel mAfter;
	public UILabel mNow;
	public UILabel mCommandAfter;
	public UILabel mCommandNow;
	public UILabel mBloodAfter;
	public UILabel mBloodNow;
	public UILabel mWiseAfter;
	public UILabel mWiseNow;

	public UILabel mOrder;
	public UILabel mDescribe;
    public UISprite mRelifeBtn;

    //转身需消耗的内元
	public UILabel mReLifeCostSophLabel;

    /// <summary>
    /// 以服务端传过来的数值作为获取出战角色的依据，然后客户端排序
    /// </summary>
    private List<Role> mOnFormationRoles;	//角色数组

	/// <summary>
	/// This holds the data read by InitHook, DisplayCostInfo and DisplayReincarnation, and it is
	/// set only by DisplayTrainInfo.
	/// </summary>
	public RoleTrainInfo  mRoleTrainInfo;	//控制角色信息
	/// <summary>
	/// This is the attribute used for the cost display and the train request. It becomes
	/// TPT_Unknown once all three attributes are maxed.
	/// </summary>
	private TrainPropertyType mAttriState;	//统帅，热血，睿智属性集合

    /// <summary>
    /// These check-mark sprites are found by GetHook. Their spriteName, sel or unsel, marks whether
    /// the attribute can still be chosen, and their enabled flag shows the current choice; for
    /// mIBHook it shows the gold option instead.
    /// </summary>
    private UISprite mCommandHook;
    private UISprite mBloodHook;
    private UISprite mWiseHook;
    private UISprite mIBHook;

    /// <summary>
    /// Keeps the player's roles that sit in the current formation, in mRoles order; none if no
    /// formation matches the current ID.
    /// </summary>
    public void SortRoles()
	{
		// A fresh list is built on each call and stays empty when no formation matches
		// mCurFormationID. If several formations share that ID, the last one wins.
		mOnFormationRoles = new List<Role>();
		FormationInfo formationInfo = null;
		foreach (FormationInfo info in GameClient.Instance.MyPlayer.CurFormation.mFormations)
		{
			if (info.mFormationID == GameClient.Instance.MyPlayer.CurFormation.mCurFormationID)
			{
				formationInfo = info;
			}
		}
		if (formationInfo == null)
		{
			return;
		}
		// Roles keep the order of MyPlayer.mRoles and are kept only when the formation's
		// mRoleInFormation has their mRoleIndex as a key.
		foreach (Role role in GameClient.Instance.MyPlayer.mRoles)
		{
			if (formationInfo.mRoleInFormation.ContainsKey(role.mRoleIndex))
			{
				mOnFormationRoles.Add(role);
			}
		}
	}

	/// <summary>
	/// Role index sent with train requests; at -1 the train button does nothing.
	/// </summary>
	private int mCurSelRoleIndex;
	/// <summary>
	/// Sophisticate total at the last display, which DisplayCostInfo compares against to choose the
	/// flash colour.
	/// </summary>
	private int mLastestSoph;

	private void Awake()
    {
        mFont = UIManager.Instance.MyFont;
        // Every child label gets the shared font and starts blank and hidden. Each display method
        // re-enables the labels it fills.
        UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
        foreach(UILabel item in labels)
        {
            item.font = mFont;
			item.text = string.Empty;
            item.enabled = false;
        }
        mRoles = new List<GameObject>();
        mRoles.Add(mRole0);
        mRoles.Add(mRole1);
        mRoles.Add(mRole2);
        mRoles.Add(mRole3);
        mRoles.Add(mRole4);

        // The hooks are looked up here, before OpenWindow or DisplayTrainInfo use them.
        GetHook();
    }

	public override void OpenWindow ()
	{
		base.OpenWindow ();
		// Order matters here. Roles are sorted and mOnFormationRoles is rebuilt before
		// UpdateCultureRole reads its Count, and mAttriState is reset so the next DisplayTrainInfo
		// starts from command.
		GameClient.Instance.sortPlayerRoles();
        mAttriState = TrainPropertyType.TPT_Command;    //初始属性选择为统帅属性
        SortRoles();
        UpdateCultureRole();    //更新角色列表，如果列表中含有角色则显示
        // This requests the main role's data. The gold option is turned off, and the sophisticate
        // baseline is captured so the first cost display shows the value without a flash.
        GameClient.Instance.getSingleTrainInfo(GameClient.Instance.MyMainRole.mRoleIndex);
        mIBHook.enabled = false;
        mLastestSoph = GameClient.Instance.MyAccount.mSophisticate;
	}

    public void UpdateCultureRole()
    {

        // Slot 0 always shows the main role, selected and with its name visible. Each slot i above
        // 0 shows mOnFormationRoles[i] when the list is that long; otherwise it is hidden with
        // mRoleIndex -1. With three formation roles, slots 1 and 2 are filled and slots 3 and 4
        // stay empty.
        for (int i = 0; i < mRoles.Count; i++)
        {
            //根据角色头像的数量对角色进行循环次数的控制
            UISprite[] sprites = mRoles[i].GetComponentsInChildren<UISprite>();
            
            UILabel lb = mRoles[i].GetComponentInChildren<UILabel>();
            UIClickCulture co = mRoles[i].GetComponentInChildren<UIClickCulture>();
            foreach (UISprite sp in sprites)
            {
                //角色头像
                if (sp.name == "head")
                {
                    sp.atlas = LoadData.Instance.GetAtlasByName("heroatlas");
                    if (i == 0)
                    {
                        // The main role's head sprite name is its gender followed by its job, so
                        // gender 1 with job 2 gives 12.
                        sp.spriteName = GameClient.Instance.MyPlayer.mGender.ToString() + GameClient.Instance.MyMainRole.mJob.ToString();
                        sp.enabled = true;
                        sp.MakePixelPerfect();
                        lb.text = "[ffff00]" + GameClient.Instance.MyPlayer.mName + "[-]";
                        lb.enabled = true;
                        co.mRoleIndex = GameClient.Instance.MyMainRole.mRoleIndex;
                        mCurSelRoleIndex = GameClient.Instance.MyMainRole.mRoleIndex;
                        co.mIsActive = true;
                        co.mIsSel = true;
                    }
                    else if (i < mOnFormationRoles.Count)
                    {
                        TRole role = RoleTable.Instance.mRoleInfo[mOnFormationRoles[i].mRoleID];
                        sp.spriteName = role.mRoleSpriteName;
                        sp.enabled = true;
                        sp.MakePixelPerfect();
                        lb.text = "[ffff00]" + role.mName + "[-]";
                        lb.enabled = false;
                        co.mRoleIndex = mOnFormationRoles[i].mRoleIndex;
                        co.mIsActive = true;
                        co.mIsSel = false;
                    }
                    else
                    {
                        sp.enabled = false;
                        co.mRoleIndex = -1;
                        co.mIsActive = false;
                        co.mIsSel = false;
                    }
                }
            }
        }
    }

    private void GetHook()
    {
        // Each hook is searched for by a fixed name among the sprites under its label's parent. If
        // no sprite has that name, the field stays null.
        UISprite[] comhook = mCommandLabel.transform.parent.GetComponentsInChildren<UISprite>();
        UISprite[] bloodhook = mBloodLabel.transform.parent.GetComponentsInChildren<UISprite>();
        UISprite[] wisehook = mWiseLabel.transform.parent.GetComponentsInChildren<UISprite>();
        UISprite[] ibhook = mIBLabel.transform.parent.GetComponentsInChildren<UISprite>();

        foreach (UISprite item in comhook)
        {
            if (item.name == "commandsel")
            {
                mCommandHook = item;
            }
        }
        foreach (UISprite item in bloodhook)
        {
            if (item.name == "bloodsel")
            {
                mBloodHook = item;
            }
        }
        foreach (UISprite item in wisehook)
        {
            if (item.name == "wisesel")
            {
                mWiseHook = item;
            }
        }
        foreach (UISprite item in ibhook)
        {
            if (item.name == "IBsel")
            {
                mIBHook = item;
            }
        }
    }

    public void DisplayTrainInfo(RoleTrainInfo info)
    {
        mRoleTrainInfo = info;
		// NGUI colour markup shows the base value in tan, the trained bonus in green, a red full
		// marker when that attribute is maxed, and then the shared training cap.
		mCommandLabel.text = "[ffdd8b]统帅 "+info.mCommand.ToString() + "[-]" + "[00ff00]" + "+" + info.mCulturedCommand.ToString();
		if (info.mIsCulturedCommandMax)
		{
			mCommandLabel.text += "[-]" + "[FF0000]" + "（满）";
        }
		mCommandLabel.text += "[-]" + "    " + "[ffdd8b]" + "当前培养上限 " + info.mPropertyMax.ToString() + "[-]";
        mCommandLabel.enabled = true;

		mBloodLabel.text = "[ffdd8b]热血 " + info.mBlood.ToString() + "[-]" + "[00ff00]" + "+" + info.mCulturedBlood.ToString();
		if (info.mIsCulturedBloodMax)
		{
			mBloodLabel.text += "[-]" + "[FF0000]" + "（满）";
        }
		mBloodLabel.text += "[-]" + "    " + "[ffdd8b]" + "当前培养上限 " + info.mPropertyMax.ToString() + "[-]";
        mBloodLabel.enabled = true;


		mWiseLabel.text = "[ffdd8b]睿智 " + info.mWise.ToString() + "[-]" + "[00ff00]" + "+" + info.mCulturedWise.ToString();
		if (info.mIsCulturedWiseMax)
		{
			mWiseLabel.text += "[-]" + "[FF0000]" + "（满）";
        }
		mWiseLabel.text += "[-]" + "    " + "[ffdd8b]" + "当前培养上限 " + info.mPropertyMax.ToString() + "[-]";
        mWiseLabel.enabled = true;

		// InitHook runs before DisplayCostInfo because it may change mAttriState, which selects
		// the cost figures shown.
		InitHook ();
        DisplayCostInfo();
        DisplayReincarnation();
    }

	private void DisplayCostInfo()
	{
        mCurSophLabel.enabled = true;
        // An equal total shows plain text, a drop flashes red and a rise flashes green. The
        // baseline is then updated, so the next call compares against this value.
        if (mLastestSoph == GameClient.Instance.MyAccount.mSophisticate)
        {
            mCurSophLabel.text = "[ffdd8b]" + GameClient.Instance.MyAccount.mSophisticate.ToString() + "[-]";
        }
        else if (mLastestSoph > GameClient.Instance.MyAccount.mSophisticate)
        {
            UIAnimManger.Instance.FlashLabel(mCurSophLabel.gameObject, GameClient.Instance.MyAccount.mSophisticate.ToString(), Color.red, new Color32(255, 221, 139, 225));
        }
        else
        {
            UIAnimManger.Instance.FlashLabel(mCurSophLabel.gameObject, GameClient.Instance.MyAccount.mSophisticate.ToString(), Color.green, new Color32(255, 221, 139, 255)); 
        }
        mLastestSoph = GameClient.Instance.MyAccount.mSophisticate;

		// With TPT_Unknown no branch matches, so the three cost labels keep their previous text
		// while still being enabled below.
		if (mAttriState == TrainPropertyType.TPT_Command)
		{
			mCostSophLabel.text = "[ffdd8b]" + mRoleTrainInfo.mSophisticateNeedForCommand.ToString() + "[-]";
			// The percent is divided by 100 before display, so a stored 5000 shows as 50%.
			mRadLabel.text = "[ffdd8b]" + (mRoleTrainInfo.mPercentForCommand /100).ToString() + "%" + "    （每失败一次提升1%成功率）";
			mIBLabel.text = "[ffff00]花费[-]" + "[ffdd8b] " + mRoleTrainInfo.mGoldMoneyNeedForCommand.ToString() + " [-]" + "[ffff00]元宝  [-]"+"[ffdd8b]100%[-]"+"[ffff00]培养成功[-]";
		}
		else if (mAttriState == TrainPropertyType.TPT_Blood)
		{
			mCostSophLabel.text = "[ffdd8b]" + mRoleTrainInfo.mSophisticateNeedForBlood.ToString() + "[-]";
            mRadLabel.text = "[ffdd8b]" + (mRoleTrainInfo.mPercentForBlood /100).ToString() + "%" + "    （每失败一次提升1%成功率）";
			mIBLabel.text = "[ffff00]花费[-]" + "[ffdd8b] " + mRoleTrainInfo.mGoldMoneyNeedForBlood.ToString() + " [-]" + "[ffff00]元宝  [-]"+"[ffdd8b]100%[-]"+"[ffff00]培养成功[-]";
		}
		else if (mAttriState == TrainPropertyType.TPT_Wise)
		{
			mCostSophLabel.text = "[ffdd8b]" + mRoleTrainInfo.mSophisticateNeedForWise.ToString() + "[-]";
			mRadLabel.text = "[ffdd8b]" + (mRoleTrainInfo.mPercentForWise /100).ToString() + "%" + "    （每失败一次提升1%成功率）";
			mIBLabel.text = "[ffff00]花费[-]" + "[ffdd8b] " + mRoleTrainInfo.mGoldMoneyNeedForWise.ToString() + " [-]" + "[ffff00]元宝  [-]"+"[ffdd8b]100%[-]"+"[ffff00]培养成功[-]";
        }

        mCostSophLabel.enabled = true;
        mRadLabel.enabled = true;
        mIBLabel.enabled = true;
    }

	private void DisplayReincarnation()
	{
        // Below level 80, the sprites under mDescribe's parent are hidden, a description is shown
        // and the relife button is deactivated. At level 80 or above, nothing here changes.
        if (GameClient.Instance.MyMainRole.mLevel < 80)
        {
            UISprite[] sprites = mDescribe.transform.parent.GetComponentsInChildren<UISprite>();
            foreach (UISprite spr in sprites)
            {
                spr.enabled = false;
            }
            string str = string.Empty;
            // When mRoleID is 0 the ship type comes from MyMainRole's job; otherwise it comes from
            // the RoleTable entry for that ID.
            if (mRoleTrainInfo.mRoleID == 0)
            {
                str = LoadData.Instance.m_sShipTypeName[GameClient.Instance.MyMainRole.mJob];
            }
            else
            {
                TRole role = RoleTable.Instance.mRoleInfo[mRoleTrainInfo.mRoleID];
                str = LoadData.Instance.m_sShipTypeName[role.mJob];
            }
            string str1 = string.Empty;
            str1 += "[ffdd8b]" + str + "\n\n";
            str1 += "每次成功培养属性+2\n\n"
                + "统帅 可以增加普通攻击和普通防御\n"
                + "热血 可以增加技能攻击和技能防御\n"
                + "睿智 可以增加法术攻击和法术防御"
                + "[-]";
            mDescribe.text = str1;
            mDescribe.enabled = true;
            mRelifeBtn.gameObject.active = false;
        }
    }

	private void InitHook()
	{
        // All three hooks start choosable and visible. Maxed attributes are then marked unsel in
        // the order command, blood, wise, and each one is checked only if the one before it is
        // maxed.
        mCommandHook.spriteName = "sel";
        mBloodHook.spriteName = "sel";
        mWiseHook.spriteName = "sel";

        mCommandHook.enabled = true;
        mBloodHook.enabled = true;
        mWiseHook.enabled = true;
		if (mRoleTrainInfo.mIsCulturedCommandMax)
		{
            mCommandHook.spriteName = "unsel";
			if (mRoleTrainInfo.mIsCulturedBloodMax)
			{
                mBloodHook.spriteName = "unsel";
				if (mRoleTrainInfo.mIsCulturedWiseMax)
				{
                    mWiseHook.spriteName = "unsel";
					mAttriState = TrainPropertyType.TPT_Unknown;
				}
				else
				{
					// With command and blood maxed and wise open, the wise hook shows only when
					// wise is already the choice.
					if (mAttriState != TrainPropertyType.TPT_Wise)
					{
                        mWiseHook.enabled = false;
					}
				}
			}
			else
			{
				// With command maxed and blood open, the choice moves to blood and the wise hook
				// is hidden, unless wise is already chosen; in that case the blood hook is hidden
				// instead.
				if (mAttriState != TrainPropertyType.TPT_Wise)
				{
					mAttriState = TrainPropertyType.TPT_Blood;
                    mWiseHook.enabled = false;
				}
				else
				{
					mBloodHook.enabled = false;
				}
			}
		}
		else
		{
			// With command not maxed, only the hook of the current choice stays visible, and
			// whether blood or wise is maxed is not checked here.
			if (mAttriState == TrainPropertyType.TPT_Command)
			{
                mBloodHook.enabled = false;
                mWiseHook.enabled = false;
			}
			else if (mAttriState == TrainPropertyType.TPT_Blood)
			{
                mBloodHook.enabled = true;
                mWiseHook.enabled = false;
                mCommandHook.enabled = false;
			}
			else if (mAttriState == TrainPropertyType.TPT_Wise)
			{
                mBloodHook.enabled = false;
                mWiseHook.enabled = true;
                mCommandHook.enabled = false;
			}
		}
	}

    private void OnGetChildrenMessage(GameObject obj)
    {
        if (obj == null)
            return;
        switch (obj.name)
        {
            case "closeBtn":
                UIManager.Instance.CloseUi(name);
                break;
			case "commandsel":
				{
					// An unsel sprite means the attribute is maxed, so the click is ignored.
					if (obj.GetComponent<UISprite>().spriteName == "unsel")
						return;

					mAttriState = TrainPropertyType.TPT_Command;
                    mCommandHook.enabled = true;
                    mBloodHook.enabled = false;
                    mWiseHook.enabled = false;
					DisplayCostInfo();
					break;
				}
			case "bloodsel":
				{
					if (obj.GetComponent<UISprite>().spriteName == "unsel")
						return;

					mAttriState = TrainPropertyType.TPT_Blood;
                    mCommandHook.enabled = false;
                    mBloodHook.enabled = true;
                    mWiseHook.enabled = false;
					DisplayCostInfo();
					break;
				}
			case "wisesel":
				{
					if (obj.GetComponent<UISprite>().spriteName == "unsel")
						return;

					mAttriState = TrainPropertyType.TPT_Wise;
                    mCommandHook.enabled = false;
                    mBloodHook.enabled = false;
                    mWiseHook.enabled = true;
					DisplayCostInfo();
					break;
				}
            case "IBsel":
                // The hook's visibility itself is the flag passed to train as its third argument.
                mIBHook.enabled = !mIBHook.enabled;
                break;
            case "culBtn":
                {
					// No request is sent while no role is selected.
					if (mCurSelRoleIndex != -1)
					{
                        GameClient.Instance.train(mCurSelRoleIndex, mAttriState, mIBHook.enabled);
					}
					break;
                }
        }
    }

    private void OnSelectRole(GameObject obj)
    {
        //如果选中的角色头像为null，不作任何处理，返回
        if (obj == null)
        {
            return;
        }
        //若角色头像对应的角色实例中活动状态为非活动状态，返回
        if (!obj.GetComponentInChildren<UIClickCulture>().mIsActive || obj.GetComponentInChildren<UIClickCulture>().mRoleIndex == -1)
        {
            return;
        }
        for (int i = 0; i < mRoles.Count; i++)
        {
            UIClickCulture co = mRoles[i].GetComponentInChildren<UIClickCulture>();
            // Inactive or index -1 slots were already rejected above. The matching slot is found
            // by comparing each slot's name with the name of the hovered object's parent; it is
            // selected and its training data requested, and all other slots are deselected.
            if (mRoles[i].name == obj.transform.parent.name)
            {
                co.OnSelect(true);
                mCurSelRoleIndex = co.mRoleIndex;
                GameClient.Instance.getSingleTrainInfo(co.mRoleIndex);
            }
            else
            {
                co.OnSelect(false);
            }
        }
    }

    private void OnUnSelectRole(UIClickCulture script)
    {
        if(script ==null)
            return;
        // This clears only this one head and leaves mCurSelRoleIndex unchanged.
        script.OnSelect(false);
    }

    void Update()
    {
    }
}
