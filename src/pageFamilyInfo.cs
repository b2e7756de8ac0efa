/*
 * Shows the family's name, leader, level, experience, members, announcement, salary and today's
 * events. It also handles the family list, editing the announcement, claiming salary and leaving.
 * OnShow requests the data and clears the static ms_InfoArrived and ms_infoChanged flags. Outside
 * code raises them, and FixedUpdate either asks again or fills the labels from ms_info. An empty
 * family name closes this UI. Other pages read ms_info as the shared family state.
 */
using UnityEngine;

public class pageFamilyInfo : UIPage {
	public static ObneTra.FamilyInfo ms_info = null;
	public static bool ms_InfoArrived = false;
	public static bool ms_infoChanged = false;
	public UILabel lblTongName;
	public UILabel lblMaster;
	public UILabel lblLvl;
	public UILabel lblExp;
	public UILabel lblMember;
	public UILabel lblAnnounce;
	public UILabel lblMoney;
	public UILabel lblEvent;
	public MobUIClickButton btnGetMoney;
	public MobUITauch mTouch;
	public GameObject btnAlterAnnounce;
	
	// Use this for initialization
	void Start () {
		UILabel[] allLabels = this.gameObject.GetComponentsInChildren<UILabel>();
		foreach (UILabel label in allLabels) {
			label.font = ObneTra.UIManager.Instance.MyFont;
		}
		// The edit-announcement button stays hidden until arrived data shows the player's post
		// allows it.
		btnAlterAnnounce.SetActiveRecursively(false);
	}	
	void OnAlterAnnounce(bool isok, bool isel) {
		if (isok) {
			// The edited announcement is read from the message box info's text once input is
			// confirmed.
			ObneTra.GameClient.Instance.modifyFamilyAnnouncement(ObneTra.MessageBoxManager.Instance.mInfo.text);
		}
	}
	private void OnGetChildrenMessage(GameObject obj) {
		switch(obj.name) {
			case "btnTongList" :
				ObneTra.UIManager.Instance.OpenUi("MobTongApplyUI", true);
				break;
			case "alterannounce" :
				ObneTra.sMessageBoxInfo num = new ObneTra.sMessageBoxInfo();
				num.btnText = "确定修改";
				num.anotherBtnText = "取消修改";
				num.prompt = "编辑内容：";
				num.text = "修改宣言";
				num.maxTextLen = 100;
				num.callback = OnAlterAnnounce;
				num.type = ObneTra.MessageBoxType.MB_BothWithoutSel;
				ObneTra.MessageBoxManager.Instance.MessageBoxInput(num);
				break;
			case "btnMoney" :
				ObneTra.GameClient.Instance.getFamilyMoney();			
				break;
			case "btnLeaveTong" :
				ObneTra.sMessageBoxInfo info = new ObneTra.sMessageBoxInfo();
				info.btnText = "确定";
				info.anotherBtnText = "取消";
				info.text = "您确定要离开公会吗";
				info.callback = OnLeaveTong;
				info.type = ObneTra.MessageBoxType.MB_BothWithoutSel;
				ObneTra.MessageBoxManager.Instance.MessageBox(info);
				break;
			default :
				break;
		}
	}
	void OnLeaveTong(bool IsClickOk, bool isSelect) {
		if (IsClickOk) {
			ObneTra.GameClient.Instance.quitFamily();
		}
	}
	void FixedUpdate () {
		if (ms_infoChanged) {
			ObneTra.GameClient.Instance.getFamilyInfo();
			ms_infoChanged = false;
			ms_InfoArrived = false;
		}
		if (ms_InfoArrived) {
			ms_InfoArrived = false;
			lblTongName.text = ms_info.mFamilyName.ToString();
			// The player's family name is updated before the empty check, so leaving a family also
			// clears it there.
			ObneTra.GameClient.Instance.MyPlayer.mFamilyName = lblTongName.text;
			if (string.IsNullOrEmpty(ms_info.mFamilyName)) {
				ObneTra.UIManager.Instance.CloseUi(this.name);
				return;
			}
			lblMaster.text = ms_info.mMasterName.ToString();
			lblMoney.text = "俸禄：" + ms_info.mFamilyMoney.ToString() + "银币";
			// An empty announcement is replaced by a default line.
			if (ms_info.mAnnouncement.Length == 0) {
				lblAnnounce.text = "会长什么都没有写";
			}
			else {
				lblAnnounce.text = ms_info.mAnnouncement;
			}
			lblMember.text = ms_info.mMemberNum.ToString() + "/" + ms_info.mMemberMaxNum.ToString();
			lblLvl.text = ms_info.mLevel.ToString();
			lblExp.text = ms_info.mExperience.ToString() + "/" + ms_info.mMaxExperience.ToString();
			lblEvent.text = string.Empty;
			string eventText = string.Empty;
			foreach (ObneTra.FamilyEventInfo info in ms_info.mFamilyEvent) {
				eventText += ObneTra.FamilyEventName.getEventDesc(info) + "\n";
			}
			// Measured before the new event text is assigned below, so it uses the label's current
			// contents. With a height of 250 and PageSize 100, (250+99)/100 truncates to 3 pages.
			Vector2 size = lblEvent.relativeSize * UILabel.FontZoom;
			float realHeight = size.y * lblEvent.font.size;
			MobUITauch u = lblEvent.transform.parent.GetComponent<MobUITauch>();
			if (u != null) {
				u.PageCount = (int)((realHeight + u.PageSize - 1)/u.PageSize);
			}
			if (eventText.Length == 0) {
				lblEvent.text = "公会今日什么都没有发生";
			}
			else {
				lblEvent.text = eventText;
			}
			btnGetMoney.clickEnabled = ms_info.mCanGetMoney;
			// The permission mask from the player's post is tested for the bit with value 4 to
			// show the edit button.
			btnAlterAnnounce.SetActiveRecursively(!((ObneTra.FamilyPermissionConvertor.permissionFromPost((ObneTra.FamilyMemberPost) ms_info.mSelfPost) & 4) == 0));	
		}
		// Runs every tick once ms_info exists, so outside changes to mCanGetMoney show without a
		// new arrival.
		if (ms_info != null) {
			btnGetMoney.clickEnabled = ms_info.mCanGetMoney;
		}
	}
	
	public override void OnShow() {
		base.OnShow();
		// The salary button stays disabled until family data is known.
		btnGetMoney.clickEnabled = false;
		ObneTra.GameClient.Instance.getFamilyInfo();
		ms_InfoArrived = false;
		ms_infoChanged = false;
		btnAlterAnnounce.SetActiveRecursively(false);
	}
	
	public override void OnHide() {
		base.OnHide();		
	}
	
}
