/*
 * Switches between tab pages with title buttons. Each MobPageTitleBtn binds itself, on awake, to
 * the UIPage on its mSendMessageObj. A click asks that page's mPageSet to show it. UIPageSet keeps
 * the ordered mPages list and the one page currently shown. ShowPage swaps the active page, calls
 * OnHide and OnShow, and moves the selected sprite name, position and scale from the old title
 * button to the new one. Start and OpenWindow both hide every page and then show the first one.
 */
using UnityEngine;
using System.Collections.Generic;


public class MobPageTitleBtn : MobUIClickButton {
	
	public override void OnAwake() {
		base.OnAwake();
		// With no target object there is no page to bind, so nothing is registered and no warning
		// is logged.
		if (mSendMessageObj == null) {
			return;
		}
		UIPage page = mSendMessageObj.GetComponent<UIPage>();
		if (page != null) {
			// ShowPage can restyle a title only after this link is set; a page without it switches
			// without any title change.
			page.btn = this;
		}
		else {
			Debug.LogWarning(base.name + " should bind with uipage");
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnClick() {
		if (mSendMessageObj == null) {
			return;
		}
		UIPage page = mSendMessageObj.GetComponent<UIPage>();
		if (page != null && page.mPageSet != null) {
			page.mPageSet.ShowPage(page);
		}
	}
}

public class UIPage : MonoBehaviour {
	public UIPageSet mPageSet;
	private MobPageTitleBtn mButton;
	public MobPageTitleBtn btn {
		get {
			return mButton;
		}
		set {
			mButton = value;
		}
	}
	// Use this for initialization
	void Start () {
	
	}
	public virtual void OnShow() {
	}
	public virtual void OnHide() {
	}
}


public class UIPageSet : UiBase {
	public List<UIPage> mPages = new List<UIPage>();
	private  UIPage mCurShowPage = null;
	public Vector3 titleSelectedSize;
	public Vector3 titleUnSelectedSize;
	public Vector3 titleSelectedLocation;
	public Vector3 titleUnSelectedLocation;
	public string titleSelName;
	public string titleUnSelName;
	void Awake() {
		UILabel[] allLabels = this.gameObject.GetComponentsInChildren<UILabel>();
		foreach (UILabel label in allLabels) {
			// Child labels are switched to the shared UIManager font before Start hides the pages.
			label.font = ObneTra.UIManager.Instance.MyFont;
		}
	}
	// Use this for initialization
	void Start () {
		// Pages are deactivated first, so only the page passed to ShowPage stays visible.
		foreach (UIPage page in mPages) {
			page.gameObject.SetActiveRecursively(false);
		}
		if (mPages.Count > 0) {
			ShowPage(mPages[0]);
		}
	}
	
	public void OnGetChildrenMessage(GameObject obj) {
		
		
	}
	
	public override void OpenWindow () {
		base.OpenWindow();
		foreach (UIPage page in mPages) {
			page.gameObject.SetActiveRecursively(false);
		}
		if (mPages.Count > 0) {
			ShowPage(mPages[0]);
		}
	}
	public void ShowPage(UIPage page) {
		// Only a page that is both current and active is skipped; a current page deactivated
		// elsewhere is shown again and gets OnShow once more.
		if (page == mCurShowPage && page.gameObject.active == true) {
			return;
		}
		if (mCurShowPage != null) {
			if (mCurShowPage.btn != null) {
				if (mCurShowPage.btn.mSprite != null) {
					mCurShowPage.btn.mSprite.spriteName = titleUnSelName;
				}
				mCurShowPage.btn.transform.localPosition = titleUnSelectedLocation;
				mCurShowPage.btn.transform.localScale = titleUnSelectedSize;
			}
			// The old page is deactivated before its OnHide runs, so OnHide sees an inactive
			// object.
			mCurShowPage.gameObject.SetActiveRecursively(false);
			mCurShowPage.OnHide();
		}
		// The page is recorded before activation, so its OnShow runs while it is already current.
		mCurShowPage = page;
		page.gameObject.SetActiveRecursively(true);
		mCurShowPage.OnShow();
		if (mCurShowPage.btn != null) {
			if (mCurShowPage.btn.mSprite != null) {
				mCurShowPage.btn.mSprite.spriteName = titleSelName;
			}
			mCurShowPage.btn.transform.localPosition = titleSelectedLocation;
			mCurShowPage.btn.transform.localScale = titleSelectedSize;
		}
	}
}
