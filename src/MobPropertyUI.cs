/*
 * Shows a role's combat attributes, one page per role, plus a row of cards describing each role.
 * OpenWindow sorts the player's roles and requests detail info for each. The static ms_infoArrived
 * flag, which OpenWindow clears and Update polls, triggers one rebuild of the cards when set.
 * Paging goes through a MobUITauch found by the "Roles" object name, and OnPageChanged fills the
 * 18 attribute labels for the page's role.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using ObneTra;

public class MobPropertyUI : UiBase
{
	public GameObject mPropertyTemplate;
	public GameObject mConcreteTemplate;
	public UIGrid mConcreteGrid;
	public UIGrid mPrepertyGrid;
	public UILabel mTitle;
	public UILabel mLife;
	public static bool ms_infoArrived = false;

	private Player mPlayer;
	private MobRoleUI mAssist;
	private int mID;
	private int Page;
	List<UILabel> mPropertyList = new List<UILabel>();
	private MobUITauch mTouch;
	/// <summary>
	/// Job descriptions keyed by job name, used for the main role's card.
	/// </summary>
	Dictionary<String, String> mJobIntroduce = new Dictionary<string, string>();

	void Awake()
	{
		mFont = ObneTra.UIManager.Instance.MyFont;
		UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
		foreach (UILabel t in labels)
		{
			t.font = mFont;
		}
		
		mTitle.text = "属性";
		mTitle.MakePixelPerfect();
		mLife.MakePixelPerfect();

		mJobIntroduce["破金战将"] = "无金不破，金属性近程物理职业，任何战斗中无往而不利的杀器，拥有高攻击和不俗的闪避能力。";
		mJobIntroduce["暗雨修罗"] = "黑夜的代言人，冰属性远程物理职业，执迷于暗器之道，爆发力强，善于攻击敌人后方。";
		mJobIntroduce["焚天法神"] = "火神祝融的后人，火属性远程法系职业，擅长各种火系仙术，法术伤害能力令人惊叹。";
		// InitData looks up "Roles" and the MobRoleUI window and creates the 18 attribute rows, so
		// those must exist when Awake runs.
		InitData();
	}

	public override void OpenWindow()
	{
		base.OpenWindow();

		ms_infoArrived = false;
		mPropertyTemplate.SetActiveRecursively(false);
		mConcreteTemplate.SetActiveRecursively(false);
		mPlayer = GameClient.Instance.MyPlayer;
		GameClient.Instance.sortPlayerRoles();
		mTouch.mPageCount = mPlayer.mRoleNum;
		// All role cards go on one line.
		mConcreteGrid.maxPerLine = mPlayer.mRoles.Count;
		GetRoleInfoFromServer ();
	}

    void GetRoleInfoFromServer()
    {
        // Requests details for every role with a non-zero ID, then for the role at index 0 last,
        // whatever its ID.
        for (int i = 0; i != mPlayer.mRoleNum; i++)
        {
            if (mPlayer.mRoles[i].mRoleID != 0)
            {
                GameClient.Instance.getRoleDetailInfo(mPlayer.mRoles[i].mRoleIndex, true);
            }
        }
        GameClient.Instance.getRoleDetailInfo(mPlayer.mRoles[0].mRoleIndex, true);
    }

	private void AddElement(int pos)
	{
		string job = (LoadData.Instance.m_sShipTypeName)[mPlayer.mRoles[pos].mJob];
		// mID is shared state overwritten by each card, ending at the last card's role ID.
		mID = mPlayer.mRoles[pos].mRoleID;
		GameObject obj = mConcreteGrid.AddChildFromTemplate(mConcreteTemplate, pos.ToString(), false);
		obj.transform.FindChild("job").GetComponent<UILabel>().text = "职业:" + job;
		obj.transform.FindChild("job").GetComponent<UILabel>().MakePixelPerfect();
		obj.transform.FindChild("0values").transform.FindChild("value0").GetComponent<UILabel>().text = "神力：[ffd130]" + mPlayer.mRoles[pos].mCommand.ToString();
		obj.transform.FindChild("1values").transform.FindChild("value1").GetComponent<UILabel>().text = "根骨：[ffd130]" + mPlayer.mRoles[pos].mBlood.ToString();
		obj.transform.FindChild("2values").transform.FindChild("value2").GetComponent<UILabel>().text = "灵慧：[ffd130]" + mPlayer.mRoles[pos].mWise.ToString();
		DungeonIcon icon = obj.transform.FindChild("head").GetComponent<DungeonIcon>();
		if (icon == null)
			icon = obj.transform.FindChild("head").gameObject.AddComponent<DungeonIcon>();
		icon.TableID = mID.ToString();
		icon.DungeonID = mID;
		icon.TableType = DungeonIcon.enTableType.ett_formationheadicon;

		// ID 0 is the player's own role: its text comes from mJobIntroduce, which holds only three
		// job names, so any other job name throws KeyNotFoundException.
		if (mID != 0)
		{
			obj.transform.FindChild("content").GetComponent<UILabel>().text = RoleTable.Instance.mRoleInfo[mID].mRoleDesc;
			obj.transform.FindChild("content").GetComponent<UILabel>().MakePixelPerfect();
			obj.transform.FindChild("name").GetComponent<UILabel>().text = RoleTable.Instance.mRoleInfo[mID].mName;
			obj.transform.FindChild("name").GetComponent<UILabel>().MakePixelPerfect();
		}
		else
		{
			obj.transform.FindChild("content").GetComponent<UILabel>().text = mJobIntroduce[job];
			obj.transform.FindChild("content").GetComponent<UILabel>().MakePixelPerfect();
			obj.transform.FindChild("name").GetComponent<UILabel>().text = mPlayer.mName;
			obj.transform.FindChild("name").GetComponent<UILabel>().MakePixelPerfect();
		}
	}

	private void InitData()
	{
		mPlayer = GameClient.Instance.MyPlayer;
		mTouch = GameObject.Find("Roles").GetComponent<MobUITauch>();
		mAssist = UIManager.Instance.getwindowui("MobRoleUI") as MobRoleUI;

		for (int i = 0; i != 18; i++)
		{
			// Rows are created in order, so index i of mPropertyList is the label OnPageChanged
			// fills for attribute i.
			GameObject temp = mPrepertyGrid.AddChildFromTemplate(mPropertyTemplate, i.ToString(),true);
			mPropertyList.Add(temp.transform.FindChild("content").GetComponent<UILabel>());
		}
	}

	void Start()
	{

	}

	private void UpdateGridData()
	{
		int i;
		for (i = 0; i != mPlayer.mRoleNum; i++)
		{
			AddElement(i);
		}
		// Deletes cards left from a larger earlier roster by name: after 3 roles it removes "3",
		// "4" and so on until a name is not found.
		for (; mConcreteGrid.DelChildrenWithName(i.ToString()); i++)
		{
		}
		mConcreteGrid.Reposition();

		if (mAssist != null && mTouch != null)
		{
			// Resets the pager, then jumps to MobRoleUI's current role page; the negative step
			// follows MobUITauch's negative page numbering.
			mTouch.CurPage = 0;
			mTouch.SwitchToNextPage(-mAssist.mCurRolePage, false);
		}
	}

	private void OnPageChanged()
	{
		// Pages are numbered negatively, so the absolute value is the role index.
		Page = Mathf.Abs(mTouch.CurPage);
		mLife.text = "生命值:[ffd130]" + mPlayer.mRoles[Page].mLife;
		mPropertyList[0].text = "普通攻击:[ffd130]" + mPlayer.mRoles[Page].mAttackPsy;
		mPropertyList[1].text = "普通防御:[ffd130]" + mPlayer.mRoles[Page].mDefensePsy.ToString();
		mPropertyList[2].text = "绝技攻击:[ffd130]" + mPlayer.mRoles[Page].mAttackSki.ToString();
		mPropertyList[3].text = "绝技防御:[ffd130]" + mPlayer.mRoles[Page].mDefenseSki.ToString();
		mPropertyList[4].text = "法术攻击:[ffd130]" + mPlayer.mRoles[Page].mAttackMag.ToString();
		mPropertyList[5].text = "法术防御:[ffd130]" + mPlayer.mRoles[Page].mDefenseMag.ToString();
		mPropertyList[6].text = "伤害提升:[ffd130]" + getAttriStringByPercent(mPlayer.mRoles[Page].mDamageUp);
		mPropertyList[7].text = "免伤:[ffd130]" + getAttriStringByPercent(mPlayer.mRoles[Page].mDurable);
		mPropertyList[8].text = "命中:[ffd130]" + getAttriStringByPercent(mPlayer.mRoles[Page].mHitRate);
		mPropertyList[9].text = "闪避:[ffd130]" + getAttriStringByPercent(mPlayer.mRoles[Page].mDodge);
		mPropertyList[10].text = "破击:[ffd130]" + getAttriStringByPercent(mPlayer.mRoles[Page].mStormRate);
		mPropertyList[11].text = "格挡:[ffd130]" + getAttriStringByPercent(mPlayer.mRoles[Page].mParry);
		mPropertyList[12].text = "暴击:[ffd130]" + getAttriStringByPercent(mPlayer.mRoles[Page].mCritical);
		mPropertyList[13].text = "韧性:[ffd130]" + getAttriStringByPercent(mPlayer.mRoles[Page].mRobustRate);
		mPropertyList[14].text = "暴击效果:[ffd130]" + getAttriStringByPercent(mPlayer.mRoles[Page].mCriticalEffect);
		mPropertyList[15].text = "破甲:[ffd130]" + getAttriStringByPercent(mPlayer.mRoles[Page].mAntiDefenseRate);
		mPropertyList[16].text = "必杀:[ffd130]" + getAttriStringByPercent(mPlayer.mRoles[Page].mKillRate);
		mPropertyList[17].text = "初始气势:[ffd130]" + mPlayer.mRoles[Page].mMorale.ToString();
	}

	private string getAttriStringByPercent(int nNum)
	{
		// Divides by 100 with integer truncation: 1550 gives "15%", 99 gives "0%", and zero or
		// negative gives "0%".
		if (nNum <= 0)
		{
			return "0%";
		}
		
        return (nNum / 100).ToString() + "%";
	}

	void Update()
	{
		// Polled each frame; the flag is cleared after the rebuild so the cards are built once per
		// arrival.
		if (ms_infoArrived)
		{
			UpdateGridData();
			ms_infoArrived = false;
		}
	}

	void OnGetChildrenMessage(GameObject obj)
	{
		switch (obj.name)
		{
		case "NextPage":
			// Next moves by -1 and previous by +1, matching the negative page numbering.
			mTouch.SwitchToNextPage(-1, true);
			break;
		case "PrePage":
			mTouch.SwitchToNextPage(1, true);
			break;
		case "close":
            UIManager.Instance.CloseUi("MobPropertyUI");
			break;
		}
	}
}
