/*
 * Family activities page with two parts: a watering panel for the family growth value and a
 * learning-team panel. Showing the page requests both data sets. Each frame Update runs
 * ProcessWarter, then ProcessLearn; each re-requests when its changed flag is set and rebuilds its
 * grid when its arrived flag is set. Grid rows are named by a number that the click handler parses
 * back: the watering option's absolute cost for familyWater, or the member slot for familyLearn.
 */
using UnityEngine;
using ObneTra;

public class pageFamilyAction : UIPage {
	
	//生长度
	public static FamilyWaterInfo ms_warterInfo = null;
	/// <summary>
	/// Arrived triggers a rebuild from ms_warterInfo, and Changed triggers a new request; the
	/// learning pair below works the same way.
	/// </summary>
	public static bool ms_warterInfoArrived = false;
	public static bool ms_warterInfoChanged = false;
	
	//家族学习
	public static FamilyLearnInfo ms_learnInfo = null;
	public static bool ms_learnInfoArrived = false;
	public static bool ms_learnInfoChanged = false;
	
	// 生长度
	public UILabel 	curGrow;
	public UILabel 	selGrow;
	public UIGrid 	GrowGrid;
	public GameObject GrowTemplate;
	public UILabel 	nextStageDesc;
	
	public GameObject LearnTemplate;
	public UIGrid GridMember;
	
	public MobUIClickButton btnAward;
	
	/// <summary>
	/// True when the local player's name is among the ms_learnInfo members; it decides what an
	/// empty slot's button does.
	/// </summary>
	bool mInLearnTeam = false;
	
	// Use this for initialization
	void Start () {
	}
	
    public override void OnHide()
    {
        base.OnHide();
    }

    public override void OnShow()
    {
        GameClient.Instance.getFamilyWaterInfo();
        GameClient.Instance.getFamilyLearnInfo();
        // The templates stay inactive so only their clones appear.
        GrowTemplate.SetActiveRecursively(false);
        LearnTemplate.SetActiveRecursively(false);
        base.OnShow();
    }
	
	void ProcessLearn()
	{
		if(ms_learnInfoChanged == true)
		{
			GameClient.Instance.getFamilyLearnInfo();
			// Clearing arrived after re-requesting keeps the outdated data from being drawn in the
			// same frame.
			ms_learnInfoArrived = false;
			ms_learnInfoChanged = false;
		}
		if(ms_learnInfoArrived == true)
		{
			btnAward.gameObject.GetComponent<MobUIClickButton>().clickEnabled = ms_learnInfo.mCanGetAward;
			ms_learnInfoArrived = false;
			mInLearnTeam = false;
			foreach(FamilyLearnMemberInfo it in ms_learnInfo.mMembers)
			{
				// The helper marker is stripped so that a player shown as a helper still counts as
				// in the team.
				if(it.mShowName.Replace("<助>", string.Empty) == GameClient.Instance.MyPlayer.mName)
				{
					mInLearnTeam = true;
					break;
				}
			}
			
			int i = 0;
			foreach(FamilyLearnMemberInfo member in ms_learnInfo.mMembers)
			{
				// Rows are named 0, 1, 2 and onward in member order, matching the index btnbook
				// parses to read mMembers.
				GameObject go = GridMember.AddChildFromTemplate(LearnTemplate, i.ToString(), false);
				DungeonIcon icon = go.transform.FindChild("head").GetComponent<DungeonIcon>();
				// The head image is cleared first so an empty slot shows none.
				if(icon.icon != null)
				{
					icon.icon.atlas = null;
					icon.icon.spriteName = string.Empty;
				}
				if(string.IsNullOrEmpty(member.mShowName) == false)
				{
					go.transform.FindChild("Label").GetComponent<UILabel>().text = member.mShowName;
					go.transform.FindChild("btnbook").gameObject.active = false;
					// The icon key is the job number and gender joined by an underscore: job 3
					// with gender 1 gives "3_1".
					icon.TableID = ((int)member.mJob).ToString() + "_" + member.mGender.ToString();
					icon.TableType = DungeonIcon.enTableType.eet_url_job_headicon;
				}
				else
				{
					// Empty slots show the button. Its caption depends on whether the player is
					// already in the team and, if not, on whether mHasFinished is set.
					go.transform.FindChild("btnbook").gameObject.active = true;
					if(!mInLearnTeam)
					{
						if(ms_learnInfo.mHasFinished)
						{
							go.transform.FindChild("Label").GetComponent<UILabel>().text = "协助";
						}
						else
						{
							go.transform.FindChild("Label").GetComponent<UILabel>().text = "加入";
						}
					}
					else
					{
						go.transform.FindChild("Label").GetComponent<UILabel>().text = "元宝召唤";
					}
				}
				++i;
			}
			
			GridMember.Reposition();
		}
	}
	
	void ProcessWarter()
	{
		if(ms_warterInfoChanged == true)
		{
			GameClient.Instance.getFamilyWaterInfo();
			ms_warterInfoChanged = false;
			ms_warterInfoArrived = false;
		}
		if(ms_warterInfoArrived)
		{
			ms_warterInfoArrived = false;
			string tempDesc = string.Empty;
			curGrow.text = "当前生长度：" + ms_warterInfo.mWater;
			int index = 0;
			foreach(FamilyWaterInfo.AwardInfo info in ms_warterInfo.mAwardInfo)
			{
				// Colours come from mColorDict starting at key 1, since index is incremented
				// before use.
				string color = UIManager.Instance.mColorDict[++index];
				tempDesc += "成长度达到" + info.mWaterNeed.ToString() + "结出：" + color + info.mName + "[-]\n";
			}
			nextStageDesc.text = tempDesc;
			
			if(!ms_warterInfo.mHasWatered)
			{
				selGrow.text = "每日只能浇灌1次,请选择浇灌方式：";
			}
			else
			{
				selGrow.text = "[ff0000]您今日已经浇灌过了[-]";
			}
			
			index = 0;
			
			foreach(FamilyWaterInfo.WaterInfo info in ms_warterInfo.mWaterInfo)
			{
				// A negative cost marks a VIP-locked option, and its absolute value is both the
				// VIP level shown and the row name: -3 gives row "3" and "Vip3".
				int vip = Mathf.Abs(info.mGoldMoneyNeed);
				GameObject go = GrowGrid.AddChildFromTemplate(GrowTemplate,
					vip.ToString(), false);
				
				string color = UIManager.Instance.mColorDict[++index];
				
				go.transform.FindChild("btnname").GetComponent<UILabel>().text =
					color + info.mName + "[-]";
				if(info.mGoldMoneyNeed < 0)
				{
					go.transform.FindChild("btnadd").GetComponent<MobUIClickButton>().clickEnabled = false;
					go.transform.FindChild("desc").GetComponent<UILabel>().text = 
						"[ff0000]Vip" + vip.ToString() + "开启[-]\n" 
						+ color + "生长度+" + info.mWaterProduced.ToString() + "[-]";
				}
				else
				{
					// Free and gold options are clickable only if the player has not watered
					// today.
					go.transform.FindChild("btnadd").GetComponent<MobUIClickButton>().clickEnabled = !ms_warterInfo.mHasWatered;
					
					if(info.mGoldMoneyNeed > 0)
					{
						go.transform.FindChild("desc").GetComponent<UILabel>().text = 
							color + info.mGoldMoneyNeed.ToString() + "[FF7200]元宝[-]\n生长度+" + info.mWaterProduced.ToString() + "[-]";
					}
					else if(info.mGoldMoneyNeed == 0)
					{
						go.transform.FindChild("desc").GetComponent<UILabel>().text = 
							color + "免费\n生长度+" + info.mWaterProduced.ToString() + "[-]";
					}
				}
				
			}
			
			GrowGrid.Reposition();
		}
	}
	
	// Update is called once per frame
	void Update () {
		ProcessWarter();
		ProcessLearn();
	}
	
	void OnGetChildrenMessage(GameObject obj)
	{
		switch(obj.name)
		{
		case "btnadd":
			{
				// The row name is the absolute cost set in ProcessWarter, passed on as the
				// watering type.
				int type = int.Parse(obj.transform.parent.name);
				GameClient.Instance.familyWater(type);
			}
			break;
		case "btnbook":
			int index = int.Parse(obj.transform.parent.name);
			// Only empty slots act. Outside the team the click joins directly; inside it, it asks
			// to confirm a gold summon and carries the slot index as text in InOutParam.
			if(string.IsNullOrEmpty(ms_learnInfo.mMembers[index].mShowName))
			{
				if(!mInLearnTeam)
				{
					GameClient.Instance.familyLearn(index, false, false);
				}
				else if(mInLearnTeam)
				{
					sMessageBoxInfo info = new sMessageBoxInfo();
					info.btnText = "确定";
					info.anotherBtnText = "取消";
					info.text = "您确定花费[ffff00]50元宝[-]召唤一个队友吗";
					info.callback = CallBackGold;
					info.type = ObneTra.MessageBoxType.MB_BothWithoutSel;
					info.InOutParam = index.ToString();
					MessageBoxManager.Instance.MessageBox(info);
				}
			}
			break;
		case "btnaward":
			// The award claim uses slot 0 with the third argument set.
			GameClient.Instance.familyLearn(0, false, true);
			break;
		}
	}
	
	void CallBackGold(bool ok, bool sel)
	{
		if(ok)
		{
			// Parses the slot index stored in InOutParam and requests the summon with the gold
			// flag set.
			GameClient.Instance.familyLearn(int.Parse(MessageBoxManager.Instance.mInfo.InOutParam), true, false);
		}
	}
}
