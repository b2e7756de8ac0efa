/*
 * Shows a paged list of families the player can apply to, plus a panel for creating a family with
 * silver or gold. Opening the window or turning a page requests the list from offset page × 6.
 * Update polls the static arrival flag, builds one row per returned entry, then updates paging and
 * creation costs. Row names carry the absolute index, which the apply button parses back to pick
 * an entry. Creating and joining go through confirmation boxes whose callbacks send the requests.
 */
using UnityEngine;
using ObneTra;

public class MobTongApplyUI : UiBase
{
	/// <summary>
	/// Rows per page: request offsets are page index × 6, and the page count is the total divided
	/// by 6, rounded up.
	/// </summary>
	private const int CountPerPage = 6;
	
	/// <summary>
	/// Polled in Update: when set, the current page is requested again and the flag is cleared.
	/// </summary>
	public static bool ms_infochanged = false;
	
	/// <summary>
	/// Signals that ms_info holds a list response; Update consumes it once and clears it before
	/// rendering.
	/// </summary>
	public static bool ms_infoarrived = false;
	
	/// <summary>
	/// Last received list page: mBeginIndex gives the offset it covers and mFamilies holds that
	/// page's entries.
	/// </summary>
	public static FamilyList ms_info = null;
	
	public UILabel mCreateTongLabel;

	public MobUITauch mTauch;
	public UIGrid mGrid;
	public GameObject mElementTemplate;
	public GameObject CreatePrompt;
	public GameObject CreateRoot;
	
	UILabel lblReqSliver;
	UILabel lblReqGold;
	
	int mCurPageIndex = 0;
	
	void Awake()
	{
		// Every child label gets the shared font, and the two cost labels are found by object
		// name, so renaming them in the scene leaves lblReqGold or lblReqSliver null.
		UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
		foreach(UILabel label in labels)
		{
			label.font = UIManager.Instance.MyFont;
			if(label.name == "reqgold")
			{
				lblReqGold = label;
			}
			else if(label.name == "reqsliver")
			{
				lblReqSliver = label;
			}
		}
		
		// The template stays inactive so only its clones appear; the creation prompt is shown and
		// the creation form hidden.
		mElementTemplate.SetActiveRecursively(false);
		CreatePrompt.SetActiveRecursively(true);
		CreateRoot.SetActiveRecursively(false);
	}
	
	void OnPageChanged()
	{
		// Clearing both flags drops any pending response or refresh meant for the page being left.
		ms_infoarrived = false;
		ms_infochanged = false;
		// A negative page or the same page triggers no request.
		if(mTauch.CurPage >= 0 && mTauch.CurPage != mCurPageIndex)
		{
			mCurPageIndex = mTauch.CurPage;
			GameClient.Instance.getFamilyList(mCurPageIndex * CountPerPage);
		}
	}

	public override void OpenWindow()
	{
		base.OpenWindow();
		// Requests the page remembered from the last visit, so reopening returns to the previous
		// page.
		GameClient.Instance.getFamilyList(mCurPageIndex * CountPerPage);
		
		mElementTemplate.SetActiveRecursively(false);
		CreatePrompt.SetActiveRecursively(true);
		CreateRoot.SetActiveRecursively(false);
	}
	
	void Update ()
	{
		if(ms_infoarrived == true)
		{
			ms_infoarrived = false;
			ms_infochanged = false;
			// A response for another offset, for example one arriving after the user turned the
			// page, is not rendered, though the trimming below still runs.
			if(ms_info.mBeginIndex == mCurPageIndex * CountPerPage)
			{
				// Bounded by both the entries received and the total: page 1 with mBeginIndex 6
				// and mMaxNum 9 yields rows "6", "7" and "8".
				for(int i = 0; i < ms_info.mFamilies.Count && ms_info.mBeginIndex + i < ms_info.mMaxNum; ++i)
				{
					GameObject go = mGrid.AddChildFromTemplate(mElementTemplate.gameObject, (ms_info.mBeginIndex + i).ToString(), false);
					
					go.transform.FindChild("memberline").GetComponent<UILabel>().text = ms_info.mFamilies[i].ToString();
					TongUIMemberInfo MemberInfo = go.GetComponent<TongUIMemberInfo>();
					MemberInfo.playername = ms_info.mFamilies[i].mFamilyName;
					// Both branches set the button's clickability and caption explicitly, so each
					// row reflects the current applied state.
					if(ms_info.mFamilies[i].mHasApplied)
					{
						Transform trans = go.transform.FindChild("applyInBtn");
						trans.GetComponentInChildren<MobUIClickButton>().clickEnabled = false;
						trans.GetComponentInChildren<UILabel>().text = "申请中";
					}
					else
					{
						Transform trans = go.transform.FindChild("applyInBtn");
						trans.GetComponentInChildren<MobUIClickButton>().clickEnabled = true;
						trans.GetComponentInChildren<UILabel>().text = "申请入会";
					}
				}
					
				mGrid.Reposition();
				mGrid.UpdateVisibleGameObject(mTauch.GetComponent<UIPanel>());
				
				// Ceiling division: mMaxNum 9 gives (9 + 5) / 6 = 2 pages, and mMaxNum 0 gives 0.
				int count = (ms_info.mMaxNum + CountPerPage - 1) / CountPerPage;
				mTauch.PageCount = count;
				mTauch.CurPage = mCurPageIndex;
				
				CreatePrompt.SetActiveRecursively(true);
				CreateRoot.SetActiveRecursively(false);
				
				lblReqSliver.text = ms_info.mCreateMoney.ToString() + "银币";
				lblReqGold.text = ms_info.mCreateGoldMoney.ToString() + "元宝";
				CreatePrompt.transform.FindChild("desc").GetComponent<UILabel>().text = "需要等级达到[ffff00]"
					+ ms_info.mCreateLevelLimitation.ToString() + "[-]级\n"
					+ "消耗[ffff00]" + ms_info.mCreateMoney.ToString() + "银币[-]或[ffff00]"
					+ ms_info.mCreateGoldMoney.ToString() + "元宝[-]";
			}
			
			// Removes rows named mMaxNum, mMaxNum+1 and upward until one is not found, clearing
			// rows left from when the list was longer.
			for(int i = ms_info.mMaxNum;;++i)
			{
				if(!mGrid.DelChildrenWithName(i.ToString()))
					break;
			}
		}
		if(ms_infochanged == true)
		{
			GameClient.Instance.getFamilyList(mCurPageIndex * CountPerPage);
			ms_infochanged = false;
		}
	}
	
	void OnCreateBySliver(bool yes, bool sel)
	{
		if(yes)
		{
			if(mCreateTongLabel.text.Length > 0)
			{
				// false selects the silver path of createFamily; OnCreateByGlod passes true for
				// gold.
				GameClient.Instance.createFamily(mCreateTongLabel.text, false);
			}
		}
	}
	
	void OnCreateByGlod(bool yes, bool sel)
	{
		if(yes)
		{
			if(mCreateTongLabel.text.Length > 0)
			{
				GameClient.Instance.createFamily(mCreateTongLabel.text, true);
			}
		}
	}
	
	void OnJoinTong(bool yes, bool sel)
	{
		if(yes)
		{
			// Sends the family name stored when the box opened, with mInfo.text as the entered
			// message; MobTongUIAlterAnnounce writes the edited text into mInfo.text before
			// calling back.
			GameClient.Instance.applyJoinFamily(MessageBoxManager.Instance.mInfo.InOutParam, MessageBoxManager.Instance.mInfo.text);
		}
	}
	
	void OnGetChildrenMessage(GameObject obj)
	{
		switch(obj.name)
		{
		case "goldmoneyCreateBtn":
		{
			// A name length outside 1–24 characters shows a message instead of a confirmation.
			if(mCreateTongLabel.text.Length <= 0 || mCreateTongLabel.text.Length > 24)
			{
				MessageBoxManager.Instance.MessageLabel("要求公会名长度为[ffff00]1-12个汉字[-]");
			}
			else
			{
				sMessageBoxInfo info = new sMessageBoxInfo();
				info.btnText = "确定";
				info.anotherBtnText = "取消";
				info.maxTextLen = 50;
				info.text = "是否花费[ffff00]" + ms_info.mCreateGoldMoney.ToString() + "[-]元宝创建公会";
				info.callback = OnCreateByGlod;
				info.type = ObneTra.MessageBoxType.MB_BothWithoutSel;
				MessageBoxManager.Instance.MessageBox(info);
			}
		}
			break;
		case "applyInBtn":
		{
			// The button's grandparent is the row, named by absolute index; subtracting
			// mBeginIndex gives the slot in the current page, so row "8" with mBeginIndex 6
			// selects mFamilies[2].
			int index = int.Parse(obj.transform.parent.parent.name);
			sMessageBoxInfo info = new sMessageBoxInfo();
			info.btnText = "申请";
			info.anotherBtnText = "取消";
			info.text = "申请入会";
			info.maxTextLen = 50;
			info.prompt = "加入公会:[80f080]" + ms_info.mFamilies[index - ms_info.mBeginIndex].mFamilyName + "[-] 等级:"
					 + ms_info.mFamilies[index - ms_info.mBeginIndex].mLevel.ToString()
					 + "\n请输入留言：";
			info.callback = OnJoinTong;
			// The family name travels in InOutParam and reaches OnJoinTong through
			// MessageBoxManager.Instance.mInfo.
			info.InOutParam = ms_info.mFamilies[index - ms_info.mBeginIndex].mFamilyName;
			info.type = ObneTra.MessageBoxType.MB_BothWithoutSel;
			MessageBoxManager.Instance.MessageBoxInput(info);
		}
			break;
		case "moneyCreateBtn":
		{
			if(mCreateTongLabel.text.Length <= 0 || mCreateTongLabel.text.Length > 24)
			{
				MessageBoxManager.Instance.MessageLabel("要求公会名长度为[ffff00]1-8个汉字或1-24个字符[-]");
			}
			else
			{
				sMessageBoxInfo info = new sMessageBoxInfo();
				info.btnText = "创建";
				info.anotherBtnText = "取消";
				info.text = "是否花费[ffff00]" + ms_info.mCreateMoney.ToString() + "银币[-]创建公会";
				info.callback = OnCreateBySliver;
				info.type = ObneTra.MessageBoxType.MB_BothWithoutSel;
				MessageBoxManager.Instance.MessageBox(info);
			}
		}
			break;
		case "createcancelBtn":
			CreatePrompt.SetActiveRecursively(true);
			CreateRoot.SetActiveRecursively(false);
			break;
		case "createBtn":
			// createBtn swaps to the creation form; createcancelBtn swaps back to the prompt.
			CreatePrompt.SetActiveRecursively(false);
			CreateRoot.SetActiveRecursively(true);
			break;
		case "closeBtn":
			UIManager.Instance.CloseUi(this.gameObject.name);
			break;
		}
	}
}
