/*
 * Paged list of applications to join the family, 4 per page, with approve and reject per row and
 * per page. Showing the page or turning it requests applications from offset page × CountPerPage.
 * Update polls the static flags, renders a response only if its ms_beginIndex matches the current
 * offset, and trims rows past the total. Rows are named by absolute index, which the agree and
 * disagree handlers turn back into an applicant name.
 */
using UnityEngine;
using System.Collections.Generic;
using ObneTra;

public class pageFamilyApplication : UIPage {

	public static bool ms_infoarrived = false;
	
	public static bool ms_infochanged = false;
	
	public UIGrid mListGrid;
	
	public static int ms_beginIndex = 0;
	
	public static int ms_MaxNum = 0;
	
	public static List<FamilyApplicationInfo> ms_infoList = null;
	
	public TongUIOperation operateUI;
	public MobUITauch mTouch;
	
	public GameObject listtemplate;
	
	public MobUIClickButton btnAgreeAll;
	public MobUIClickButton btnAgreePage;
	public MobUIClickButton btnUnAgreeAll;
	public MobUIClickButton btnUnAgreePage;
	
	/// <summary>
	/// Public static and mutable; offsets and page counts use whatever value it currently holds.
	/// </summary>
	public static int CountPerPage = 4;
	int mCurPageIndex = 0;
	
	// Use this for initialization
	void Start () {
		UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
		foreach(UILabel label in labels)
		{
			label.font = UIManager.Instance.MyFont;
		}
		listtemplate.SetActiveRecursively(false);
		mListGrid.AutoHideUnVisible = true;
		mTouch.PageCount = 1;
	}
	
	void OnEnable()
	{
		listtemplate.SetActiveRecursively(false);
	}
	
	void OnPageChanged()
	{
		ms_infoarrived = false;
		if(mTouch.CurPage >= 0 && mTouch.CurPage != mCurPageIndex)
		{
			mCurPageIndex = mTouch.CurPage;
			GameClient.Instance.getFamilyApplicationList(mCurPageIndex * CountPerPage);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{	
		// Refresh requests are made only while the page's object is active; otherwise the flag
		// stays set until it is.
		if(ms_infochanged == true && gameObject.active == true) {
			GameClient.Instance.getFamilyApplicationList(mCurPageIndex * CountPerPage);
			ms_infochanged = false;
			ms_infoarrived = false;
		}
		
		if(ms_infoarrived == true)
		{
			ms_infochanged = false;
			ms_infoarrived = false;
			if(ms_beginIndex == mCurPageIndex * CountPerPage)
			{
				// With 10 applications, page 2 (offset 8) yields rows "8" and "9".
				for(int i = 0; i < ms_infoList.Count && ms_beginIndex + i < ms_MaxNum; ++i)
				{
					GameObject go = mListGrid.AddChildFromTemplate(listtemplate, (ms_beginIndex + i).ToString(), false);
				
					go.transform.FindChild("memberline").GetComponent<UILabel>().text = ms_infoList[i].ToString();
					go.transform.FindChild("words").GetComponent<UILabel>().text = ms_infoList[i].mMessage;
				}
				mListGrid.Reposition();
				mListGrid.UpdateVisibleGameObject(mTouch.GetComponent<UIPanel>());
				
				// Ceiling division: 10 applications give (10 + 3) / 4 = 3 pages.
				int count = (ms_MaxNum + CountPerPage - 1) / CountPerPage;
				mTouch.PageCount = count;
				mTouch.CurPage = mCurPageIndex;
			}
			
			// Deletes rows named from ms_MaxNum upward until a name is missing, so rows beyond a
			// shrunken total disappear.
			for(int i = ms_MaxNum; ; ++i)
			{
				if(mListGrid.DelChildrenWithName(i.ToString()) != true)
					break;
			}
		}
	}
	
	public override void OnShow()
	{
		base.OnShow();
		// The flags are cleared before the request so that earlier signals don't cause a second
		// fetch or render.
		ms_infoarrived = false;
		ms_infochanged = false;
		GameClient.Instance.getFamilyApplicationList(mCurPageIndex * CountPerPage);
	}
	
	public override void OnHide()
	{
		base.OnHide();
	}
	
	string getPlayerNameByControlName(string ctrlName)
	{
		int index = int.Parse(ctrlName);
		// The absolute index minus ms_beginIndex gives the slot in the current page: "9" with
		// begin index 8 reads ms_infoList[1].
		return ms_infoList[index - ms_beginIndex].mName;
	}
	
	void OnGetChildrenMessage(GameObject obj)
	{	
		switch(obj.name)
		{
		case "agreepage":
			// Sends one approval per application on the current page only.
			foreach(FamilyApplicationInfo info in ms_infoList)
			{
				GameClient.Instance.approvalFamilyApplication(info.mName, true);
			}
			break;
		case "unagreepage":
			foreach(FamilyApplicationInfo info in ms_infoList)
			{
				GameClient.Instance.approvalFamilyApplication(info.mName, false);
			}
			break;
		case "agree":
			{
				// The row is the button's third ancestor.
				string playername = getPlayerNameByControlName(obj.transform.parent.parent.parent.name);
				GameClient.Instance.approvalFamilyApplication(playername, true);
			}
			break;
		case "disagree":
			{
				string playername = getPlayerNameByControlName(obj.transform.parent.parent.parent.name);
				GameClient.Instance.approvalFamilyApplication(playername, false);
			}
			break;
		}
	}
}
