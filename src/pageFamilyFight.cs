/*
 * Drives the family fight page. While the page is shown it asks the server for the page data every
 * three seconds through the C2S_FamilyFight text protocol. Static flags ms_infoArrived, ms_msgOk
 * and ms_topList are raised outside this class and handled once each in FixedUpdate. They redraw
 * the boss, round and reward labels, open a confirm box for jx, or show the top list. The jx
 * buttons first send getJx or getJx10 and record m_count. When confirmed, "jx" or "jx10" is sent
 * based on that count.
 */
using UnityEngine;

public class pageFamilyFight : UIPage {
	public UILabel mlabBossName;
	public UILabel mlabNextBossName;
	public UILabel mlabReward;
	public UILabel mlabLun;
	public UILabel mlabJx;
	public UILabel mlabCurReward;
	public UILabel mlabContent;
	public GameObject mBtnFST;
	public GameObject mBtnJx;
	public GameObject mBtnJx10;
	public GameObject mLstKuang;
	public DungeonIcon mIcon;
		
	public static bool ms_infoArrived = false;
	public static ObneTra.FamilyFightData ms_data = null;
	public static bool ms_msgOk = false;
	public static int m_needGold = 0;
	public static bool ms_topList = false;
	public float mUpdateTime = 0.0f;
	public static string m_TopInfo = string.Empty;
	public static bool bOver = false;
	public static int getmoney = 0;
	public static int getcredit = 0;
	private int m_count = 0;
	void Start () {
		
	}
	public override void OnShow() {
		UpdateInfo();
		mLstKuang.SetActiveRecursively(false);
		// Restarts the three-second poll timer, since a request was just sent.
		mUpdateTime = Time.time;
	}
	
	void UpdateInfo() {
		ObneTra.TextProtocol tp = new ObneTra.TextProtocol("C2S_FamilyFight");
		tp.push("GetUiInfo");
		ObneTra.GameClient.Instance.sendTextProtocol(tp);
	}
	
	void FixedUpdate () {
		if (Time.time - mUpdateTime > 3.0f) {
			mUpdateTime = Time.time;
			UpdateInfo();
		}
		if (ms_infoArrived) {
			ms_infoArrived = false;
			
			mlabCurReward.text = "银币：" + getmoney + " 声望：" + getcredit;
			
			bool bbtn = false;
			bool bbtn2 = false;
			// When bOver is set, every field shows a finished state and all three action buttons
			// are hidden.
			if(bOver)
			{
				mlabBossName.text = "无";
				mlabNextBossName.text = "无";
				mlabReward.text = "无";
				
				mlabLun.text = "完成";
				
				mlabJx.text = "无";
				bbtn = false;
				bbtn2 = false;
			}
			else
			{
				string str = "[aa5500]";
				mlabBossName.text = str + ObneTra.EnemyTable.Instance.mEnemies[ms_data.bossid].mName;
				// A nextbossid of 0 means there is no next boss, so it is not looked up in the
				// enemy table.
				if (ms_data.nextbossid == 0) {
					mlabNextBossName.text = "无";
				}
				else {
					mlabNextBossName.text = ObneTra.EnemyTable.Instance.mEnemies[ms_data.nextbossid].mName;
				}
				mlabReward.text = "银币：" + ms_data.money + " 声望：" + ms_data.credit;
				mlabLun.text = ms_data.curlvl + "/" + ms_data.maxlvl;
				mlabJx.text = ms_data.curJx + "/" + ms_data.maxJx;
			
				// When curJx reaches maxJx, the jx and jx10 buttons are hidden and mBtnFST is
				// shown; otherwise the reverse.
				bbtn2 = ms_data.curJx >= ms_data.maxJx ? false : true;
				bbtn = !bbtn2;
				// The boss's fifth role entry supplies the formation head icon ID.
				int roleid = ObneTra.EnemyTable.Instance.mEnemies[ms_data.bossid].mRoles[4]; 
				mIcon.DungeonID = roleid;
				mIcon.TableID = roleid.ToString();
				mIcon.mAdjustSize = false;
				mIcon.TableType = DungeonIcon.enTableType.ett_formationheadicon;
			}
			mBtnFST.SetActiveRecursively(bbtn);
			mBtnJx.SetActiveRecursively(bbtn2);
			mBtnJx10.SetActiveRecursively(bbtn2);
		}
		if (ms_msgOk) {
			ms_msgOk = false;
			ObneTra.sMessageBoxInfo info = new ObneTra.sMessageBoxInfo();
			
			// A needed gold of zero or less shows the free-use message instead of a price.
			if (m_needGold <= 0)
			{
				info.text = "每天可以免费祭血一次，是否确定祭血？";
			}
			else
			{
				info.text = "是否确定花费" + m_needGold + "元宝进行祭血？";
			}
			info.type = ObneTra.MessageBoxType.MB_BothWithoutSel;
			info.callback = ProcessBoxCallBack;
			ObneTra.MessageBoxManager.Instance.MessageBox(info);
		}
		if (ms_topList)
		{
			ms_topList = false;
			mLstKuang.SetActiveRecursively(true);
			mlabContent.text = m_TopInfo;
		}
	}
	void ProcessBoxCallBack(bool IsClickOk, bool isSelect)
	{
		if (IsClickOk)
		{
			string val = string.Empty;
			// Only a count of exactly 1 sends "jx". The initial 0 and 10 both send "jx10".
			if(m_count == 1)
			{
				val = "jx";
			}
			else
			{
				val = "jx10";
			}
			SendJx(val);
		}
	}
	
	void GetJx(string val)
	{		
		// Players below level 35 get a message and no request is sent. SendJx skips this check.
		if(ObneTra.GameClient.Instance.MyAccount.mLevel < 35)
		{
			ObneTra.MessageBoxManager.Instance.MessageLabel("对不起，此操作需要35级。");
			return;
		}
		
		ObneTra.TextProtocol tp = new ObneTra.TextProtocol("C2S_FamilyFight");
		tp.push(val);
		ObneTra.GameClient.Instance.sendTextProtocol(tp);
	}
	void SendJx(string val)
	{
		ObneTra.TextProtocol tp = new ObneTra.TextProtocol("C2S_FamilyFight");
		tp.push(val);
		ObneTra.GameClient.Instance.sendTextProtocol(tp);
	}
	void enterBossMap() {
		// Entry is refused locally while the player is inside a dungeon.
		if (ObneTra.GameClient.Instance.MyDungeon.IsDungeon) {
			ObneTra.MessageBoxManager.Instance.MessageLabel("对不起，您当前在副本当中。");
			return;
		}
		ObneTra.TextProtocol tp = new ObneTra.TextProtocol("C2S_FamilyFight");
		tp.push("enter");
		ObneTra.GameClient.Instance.sendTextProtocol(tp);
	}
	void getreward() {
		ObneTra.TextProtocol tp = new ObneTra.TextProtocol("C2S_FamilyFight");
		tp.push("getreward");
		ObneTra.GameClient.Instance.sendTextProtocol(tp);
	}
	void OnGetChildrenMessage(GameObject obj) {
		switch(obj.name) {
			case "jxbtn" :
				GetJx("getJx");
				m_count = 1;
				break;
			case "jxbtn10" :
				GetJx("getJx10");
				m_count = 10;
				break;
			case "zhaohuan" :
				enterBossMap();
				break;
			case "getreward" :
				getreward();
				break;
			case "jxTop" :
				// The old list text is cleared now. The list panel opens when ms_topList is
				// raised.
				SendJx("getTop");
				mlabContent.text = string.Empty;
				break;
			case "btnExit" :
				mLstKuang.SetActiveRecursively(false);
				break;
			default :
				break;
		}
	}
}
