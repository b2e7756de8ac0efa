/*
 * Action panel for one family member. SetOperation chooses which buttons show. Clicking kick or
 * transfer-leader opens a confirmation box whose callback sends the request for targetPlayerName.
 * targetPlayerName, targetPosition and myPosition must be set before SetOperation is called.
 */
using UnityEngine;
using ObneTra;

public class TongUIOperation : MonoBehaviour {

	public GameObject kick; 
	public GameObject leavetong;
	public GameObject transmaster; 
	public GameObject agree; 
	public GameObject disagree; 
	public GameObject doApply; 
	
	public string targetPlayerName;
	
	public FamilyMemberPost targetPosition;
	public FamilyMemberPost myPosition;
	
	int mFlag;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnEnable()
	{
	}
	
	public void SetOperation(int flag)
	{
		mFlag = flag;
		
		// The whole panel hides when the target is the local player or when my post does not
		// compare above the target's.
		if(targetPlayerName == ObneTra.GameClient.Instance.MyPlayer.mName
			|| myPosition <= targetPosition)
		{
			this.gameObject.SetActiveRecursively(false);
		}
		else
		{
			// Flag bits: 2 shows kick, 32 shows transfer, and 8 shows agree and disagree. Flag 10,
			// for example, shows kick, agree and disagree and hides transfer. Leave is always
			// hidden.
			bool isShow = false;
			if(kick!=null)
			{
				isShow = ((flag & 2) == 0) ? false : true;
				kick.SetActiveRecursively(isShow);
			}
			if(leavetong!=null)
			{
				leavetong.SetActiveRecursively(false);
			}
			if(transmaster!=null)
			{
				isShow = ((flag & 32) == 0) ? false : true;
				transmaster.SetActiveRecursively(isShow);
			}
			if(agree!=null)
			{
				agree.SetActiveRecursively(((flag & 8) == 0) ? false : true);
			}
			if(disagree!=null)
			{
				disagree.SetActiveRecursively(((flag & 8) == 0) ? false : true);
			}
			if(doApply != null)
			{
				// doApply shows only when pageFamilyInfo.ms_info has no family name.
				doApply.SetActiveRecursively(string.IsNullOrEmpty(pageFamilyInfo.ms_info.mFamilyName));
			}
		}
		
		UIWidget[] widgets = this.GetComponentsInChildren<UIWidget>();
		// After repositioning, active widgets are refreshed, and each button's clickability
		// follows its widget's active state so hidden buttons can't be clicked.
		GetComponent<UIGrid>().Reposition();
		foreach(UIWidget wig in widgets)
		{
			if(wig.gameObject.active == true)
			{
				wig.MarkAsChanged();
				wig.CheckParent();
			}
			MobUIClickButton btn = wig.GetComponentInChildren<MobUIClickButton>();
			if(btn != null)
			{
				btn.clickEnabled = wig.gameObject.active;
			}
		}
		UIPanel.HideWidgets(this.gameObject, false);
	}
	
	void OnKickMember(bool isok, bool issel)
	{
		if(isok)
		{
			GameClient.Instance.dismissFamilyMember(targetPlayerName);
		}
	}
	
	void OnTransMaster(bool isok, bool issel)
	{
		if(isok)
		{
			GameClient.Instance.changeFamilyMaster(targetPlayerName);
		}
	}
	
	void OnGetChildrenMessage(GameObject obj)
	{
		switch(obj.name)
		{
		case "kick":
			{
				sMessageBoxInfo info = new sMessageBoxInfo();
				info.btnText = "确定";
				info.anotherBtnText = "取消";
				info.text = "您确定将[ffff00]" + targetPlayerName + "[-]请出公会吗";
				info.callback = OnKickMember;
				info.type = ObneTra.MessageBoxType.MB_BothWithoutSel;
				MessageBoxManager.Instance.MessageBox(info);
			}
			break;
		// Leave, agree and disagree clicks do nothing here.
		case "leavetong":
			break;
		case "transmaster": // 转让会长
			{
				sMessageBoxInfo info = new sMessageBoxInfo();
				info.btnText = "确定";
				info.anotherBtnText = "取消";
				info.text = "您确定将会长职位移交给[ffff00]" + targetPlayerName + "[-]吗";
				info.type = ObneTra.MessageBoxType.MB_BothWithoutSel;
				info.callback = OnTransMaster;
				MessageBoxManager.Instance.MessageBox(info);
			}
			break;
		case "agree":
			break;
		case "disagree":
			break;
		}
	}
}
