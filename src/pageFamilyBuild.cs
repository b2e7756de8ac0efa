/*
 * Shows the family build page: level, rank, experience, contribution, salary bonuses and the
 * privileges for this level and the next. It also offers donations in fixed tiers. Public static
 * fields act as a handoff. This class only clears ms_infoArrived and ms_infoChanged, so both are
 * raised from outside, and ms_familyConstructInfo is read as the latest data. FixedUpdate either
 * asks for the data again or draws what has arrived. A donation goes through a confirm box whose
 * callback sends the stored amount.
 */
using UnityEngine;

public class pageFamilyBuild : UIPage {
	public static ObneTra.FamilyConstructInfo ms_familyConstructInfo = null;
	public static bool ms_infoArrived = false;
	public static bool ms_infoChanged = false;
	/// <summary>
	/// Donation tiers. The first character of a button's grandparent name picks one of these four
	/// entries.
	/// </summary>
	public static int[] gs_offer = new int[] { 1, 10, 100, 1000 };
	public UILabel lblMyOffer;
	public UILabel lblCurLvl;
	public UILabel lblRank;
	public UILabel lblOfferToMoney;
	public UILabel lblCurPower1;
	public UILabel lblCurPower2;
	public UILabel lblCurExtraMoney;
	public UISlider expSlider;
	public MobUIClickButton btnGetMoney;
	void Start () {
	
	}
	
	void FixedUpdate () {
		// Nothing is drawn or requested until the family info page holds a non-empty family name.
		if (pageFamilyInfo.ms_info == null || string.IsNullOrEmpty (pageFamilyInfo.ms_info.mFamilyName)) {
			return;
		}
		if (ms_infoChanged) {
			ObneTra.GameClient.Instance.getFamilyConstructInfo();
			// Both flags are cleared and the tick ends, so only data that arrives after this
			// request gets drawn.
			ms_infoChanged = false;
			ms_infoArrived = false;
			return;
		}
		if (ms_infoArrived) {
			ms_infoArrived = false;			
			lblOfferToMoney.text = "当前等级：" + ms_familyConstructInfo.mMoneyToMeritorious.ToString() + "银币=1贡献度";
			// Additions are in hundredths of a percent. With a base of 5000 and an addition of
			// 200, this gives 5000/10000*200 = 100, and the label below shows 200/100 = 2.0%.
			int levelAddition = (int)(ms_familyConstructInfo.mBaseFamilyMoney / 10000.0f * ms_familyConstructInfo.mFamilyLevelAddition);
			int meritoriousAddition = (int)(ms_familyConstructInfo.mBaseFamilyMoney / 10000.0f * ms_familyConstructInfo.mSelfMeritoriousAddition);
			int extraMoney = ms_familyConstructInfo.mBaseFamilyMoney + levelAddition + meritoriousAddition;
			lblCurLvl.text = "当前等级：" + ms_familyConstructInfo.mLevel.ToString();
			lblRank.text = "公会排名：" + ms_familyConstructInfo.mRank.ToString();
			expSlider.sliderValue = (float)ms_familyConstructInfo.mExperience / (float) ms_familyConstructInfo.mMaxExperience;
			float toDisp = expSlider.sliderValue * 100;
			expSlider.transform.FindChild("explabel").GetComponent<UILabel>().text = "[ffff00]当前经验:" + ms_familyConstructInfo.mExperience + "/" + ms_familyConstructInfo.mMaxExperience + "(" + toDisp.ToString("f2") + "%)";
			lblMyOffer.text = "当前贡献：" + ms_familyConstructInfo.mSelfMeritorious.ToString(); 
			lblCurExtraMoney.text = "基础俸禄：" + ms_familyConstructInfo.mBaseFamilyMoney.ToString() + "\r\n公会等级加成：" + levelAddition + "\n贡献度加成：" + meritoriousAddition + "\n总计：" + extraMoney;			
			lblCurPower1.text = "[80f080]当前等级特权[-]\n成员上限：" + ms_familyConstructInfo.mCurMaxMemberNum.ToString() + "\n俸禄加成：[ffff00]" + (ms_familyConstructInfo.mFamilyLevelAddition / 100.0).ToString("f1") + "%[-]\n";
			// A next member cap of 0 is read as the highest level already reached.
			if (ms_familyConstructInfo.mNextMaxMemberNum == 0) {
				lblCurPower2.text = "已达到最高级";
			}
			else {
				lblCurPower2.text = "[80f080]下一等级特权[-]\n成员上限：" + ms_familyConstructInfo.mNextMaxMemberNum.ToString() + "\n俸禄加成：[ffff00]" + (ms_familyConstructInfo.mNextFamilyLevelAddtion / 100.0).ToString("f1") + "%[-]\n";				
			}
		}
		// The money button's state is copied from the family info every tick, not only when new
		// data arrives.
		if (pageFamilyInfo.ms_info != null) {
			btnGetMoney.clickEnabled = pageFamilyInfo.ms_info.mCanGetMoney;
		}
	}
	void OnBtnOffer(bool isok, bool isel) {
		if (isok) {
			// Reads back the amount stored in InOutParam when the box was opened. int.Parse throws
			// if that text is not numeric.
			int num = int.Parse(ObneTra.MessageBoxManager.Instance.mInfo.InOutParam);
			ObneTra.GameClient.Instance.donateFamily(num);
		}
	}
	private void OnGetChildrenMessage(GameObject obj) {
		switch(obj.name) {			
			case "getMoney" :
				ObneTra.GameClient.Instance.getFamilyMoney();
				break;
			case "btnOffer" :
				// A grandparent name starting with "2" picks tier 100, so the cost is 100 ×
				// mMoneyToMeritorious silver. Only a leading digit from 0 to 3 indexes gs_offer.
				int anum = int.Parse(obj.transform.parent.parent.name.Substring(0,1));
				ObneTra.sMessageBoxInfo info = new ObneTra.sMessageBoxInfo();
				info.btnText = "确定";
				info.anotherBtnText = "取消";
				int moneyToMer =  ms_familyConstructInfo.mMoneyToMeritorious;
				info.text = "您确定花费[ff0000]" + gs_offer[anum] * moneyToMer + "银币[-]提升[ffff00]" + gs_offer[anum].ToString() + "[-]点贡献度吗";
				info.callback = OnBtnOffer;
				info.InOutParam = gs_offer[anum].ToString();
				info.type = ObneTra.MessageBoxType.MB_BothWithoutSel;
				ObneTra.MessageBoxManager.Instance.MessageBox(info);
				break;
			default:
				break;
		}
	}
	public override void OnShow() {
		base.OnShow();
		// A pending arrival flag is dropped, so the page redraws only from the reply to this
		// request.
		ms_infoArrived = false;
		ObneTra.GameClient.Instance.getFamilyConstructInfo();
	}
	public override void OnHide() {
		base.OnHide();		
	}
	
}
