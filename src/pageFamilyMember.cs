/*
 * Lists family members in pages of five inside a scrolling grid. OnShow and OnPageChanged ask the
 * server for the rows starting at the current page. Outside code fills the static list, total and
 * start index and raises ms_infoarrived. FixedUpdate first finds the player's own post in the list
 * and writes it back into the family info. Rows are built only when the reply's start index
 * matches the current page. Each row comes from a template, is named by its absolute index and
 * gets operation options based on permissions.
 */
using UnityEngine;
using System.Collections.Generic;

public class pageFamilyMember : UIPage {
	public static List<ObneTra.FamilyMemberInfo> ms_infoList = null;
	public static int ms_MaxNum = 0;	
	public static bool ms_infoarrived = false;
	public static bool ms_infochanged = false;
	public static int ms_beginIndex = 0;
	public MobUITauch mTouch;
	public UIGrid mListGrid;
	public TongUIMemberInfo lineTemplate;
	public TongUIOperation operateUI;
	private int mCurPageIndex = 0;
	private const int CountPerPage = 5;
	
	
	// Use this for initialization
	void Start () {
		mListGrid.AutoHideUnVisible = true;
		mTouch.AutoHideUnVisible = true;
	}
	
	
	void OnEnable() {
		
		// The template itself is hidden each time the page is enabled, so only copies appear.
		lineTemplate.gameObject.SetActiveRecursively(false);
	}
	
	
	void FixedUpdate () {
		if (ms_infoarrived) {
			ObneTra.FamilyMemberPost my_post = ObneTra.FamilyMemberPost.FMP_Normal;
			my_post = (ObneTra.FamilyMemberPost)pageFamilyInfo.ms_info.mSelfPost;
			foreach (ObneTra.FamilyMemberInfo info in ms_infoList) {
				if (info.mPlayerName == ObneTra.GameClient.Instance.MyPlayer.mName) {
					my_post = info.mPost;
					// The post found in the member list overrides the stored one for later
					// permission checks.
					pageFamilyInfo.ms_info.mSelfPost = my_post;
					break;
				}
			}
			
			ms_infoarrived = false;
			ms_infochanged = false;
			// A reply for another page, such as start index 10 while page 0 is shown, is ignored.
			if (ms_beginIndex == mCurPageIndex * CountPerPage) {
				// Rows stop at the total count, even if the list holds more entries.
				for (int i = 0; i < ms_infoList.Count && ms_beginIndex + i < ms_MaxNum; i++) {
					GameObject obj = mListGrid.AddChildFromTemplate(lineTemplate.gameObject, (ms_beginIndex + i).ToString(), false);
					obj.transform.FindChild("memberline").GetComponent<UILabel>().text = ms_infoList[i].ToString();
					TongUIOperation op = obj.transform.FindChild("operate").FindChild("operateUI").GetComponent<TongUIOperation>();
					if (op) {
						int myPermission = ObneTra.FamilyPermissionConvertor.permissionFromPost(((ObneTra.FamilyMemberPost)(pageFamilyInfo.ms_info.mSelfPost)));
						op.targetPlayerName = ms_infoList[i].mPlayerName;
						op.targetPosition = ms_infoList[i].mPost;
						op.myPosition = my_post;
						op.SetOperation(myPermission);
					}
				}
				mListGrid.Reposition();
				mListGrid.UpdateVisibleGameObject(mTouch.GetComponent<UIPanel>());
				// Rounds up, so 12 members give (12+4)/5 = 3 pages.
				int pageCount = (ms_MaxNum + CountPerPage - 1) / CountPerPage;
				mTouch.PageCount = pageCount;
				mTouch.CurPage = mCurPageIndex;
			}
			int nameid = ms_MaxNum;
			// Removes rows named from the total count upward until a name is missing, dropping
			// rows left over after the member count falls.
			while(mListGrid.DelChildrenWithName(nameid.ToString()) == true)
				nameid +=1;
		}
		if (ms_infochanged) {
			ObneTra.GameClient.Instance.getFamilyMemberList(mCurPageIndex * CountPerPage);
			ms_infochanged = false;
		}
	}
	
	public override void OnShow() {
		base.OnShow();
		ObneTra.GameClient.Instance.getFamilyMemberList(mCurPageIndex * CountPerPage);
	}
	
	public override void OnHide() {
		base.OnHide();	
	}
	
	void OnPageChanged() {
		ms_infoarrived = false;
		// A negative page, or the page already shown, sends no request.
		if (mTouch.CurPage >= 0 && mTouch.CurPage != mCurPageIndex) {
			mCurPageIndex = mTouch.CurPage;
			ObneTra.GameClient.Instance.getFamilyMemberList (mCurPageIndex * CountPerPage);
		}
	}
	void OnGetChildrenMessage(GameObject obj) {
		switch(obj.name) {
		case "bg":
			break;
		default :
			break;
		}
	}
}
