/*
 * Builds and refreshes the arena window. Awake styles every child label, creates the recent-fight
 * layout in the shared UIArenaManager, collects the inspector-assigned ladder rows, top slots and
 * rank digit sprites into lists, and starts a cooldown coroutine. OpenWindow only asks GameClient
 * for arena data. CheckUpdate then redraws every section from UIArenaManager.Instance.mArenaInfo,
 * so that object must be filled before it is called. Button clicks from child objects arrive
 * through OnGetChildrenMessage, and ladder attack buttons carry the rank that DisPlayLadderInfo
 * stores in them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ObneTra;

public class InitArenaUi : UiBase {

	public GameObject mUIObject;
	
	/*top 3 players property*/
	public GameObject mTop1;
	public GameObject mTop2;
	public GameObject mTop3;
	
	/*ladder property*/
	public UISprite mOwnerNum0;
	public UISprite mOwnerNum1;
	public UISprite mOwnerNum2;
	public UISprite mOwnerNum3;
	public GameObject mLadder1;
	public GameObject mLadder2;
	public GameObject mLadder3;
	public GameObject mLadder4;
	public GameObject mLadder5;
	public GameObject mLadder6;
	public GameObject mLadder7;
	public GameObject mLadder8;
	public GameObject mLadder9;
	public GameObject mLadder10;
	
	/*bottom property*/	
	public UILabel mRankNum;
	public UILabel mRankTime;
	public UILabel mRankDesc;
	public UILabel mPersonInfo;
	
	public UILabel mCenterDesc;
	public UILabel mChallengeTime;
	public UILabel mCenterName;
	
	/// <summary>
	/// Digit sprites for the player's own rank, stored units first (mOwnerNum3 at index 0) so
	/// DisPlayCenterInfo can fill them starting from the lowest digit.
	/// </summary>
	private List<UISprite> mOwnerNums = new List<UISprite>();
	private List<GameObject> mLadders = new List<GameObject>();
	private List<GameObject> mTops = new List<GameObject>();
	
	private static Dictionary<string, int> di;
	
	/// <summary>
	/// Number of top-player slots walked by DisPlayTop; it must not exceed the three entries added
	/// to mTops.
	/// </summary>
	private int mMaxTopPlayerNum = 3;
	
	/// <summary>
	/// Local x positions for a ladder row's rank digits. mPos0 to mPos3 run left to right for four
	/// digits, and mPos1/mPos2 are used for two. mPosLeft, mPosCenter and mPosRight are used for
	/// three digits, and mPosCenter alone for one.
	/// </summary>
	private float mPos0 = -203f;
	private float mPos1 = -184f;
	private float mPos2 = -165f;
	private float mPos3 = -146f;
	private float mPosCenter = -175f;
	private float mPosRight = -156f;
	private float mPosLeft = -196f;
	
	void Awake()
	{
		mFont = UIManager.Instance.MyFont;
		UILabel[] textLabels = this.gameObject.GetComponentsInChildren<UILabel>();

		foreach (UILabel label in textLabels) {
			label.font = mFont;
			label.transform.localScale = new Vector3(14,14,1);
			label.MakePixelPerfect();
		}

		// The recent-fight layout rectangle differs between 3D and 2D clients. The layout must
		// exist before DisPlayRecentInfo clears and fills it.
		if( GameClient.Instance.isGame3D == true )
		{
			UIArenaManager.Instance.InitRecentLayout(mUIObject, new Rect(315, 220, 800, 200));
		}
		else
		{
			UIArenaManager.Instance.InitRecentLayout(mUIObject, new Rect(270, 160, 800, 200));
		}
			
		mRankDesc.text = string.Empty;
		mRankDesc.enabled = true;
		mCenterDesc.text = "[8B4513]每天9点、12点、18点，都会获得5次挑战次数[-]";
		mCenterDesc.enabled = true;
		
		mCenterDesc.MakePixelPerfect();

		mLadders.Add(mLadder1);
		mLadders.Add(mLadder2);
		mLadders.Add(mLadder3);
		mLadders.Add(mLadder4);
		mLadders.Add(mLadder5);
		mLadders.Add(mLadder6);
		mLadders.Add(mLadder7);
		mLadders.Add(mLadder8);
		mLadders.Add(mLadder9);
		mLadders.Add(mLadder10);
		
		mTops.Add(mTop1);
		mTops.Add(mTop2);
		mTops.Add(mTop3);
		
		// Added in reverse so index 0 holds the units digit, matching the digit loop in
		// DisPlayCenterInfo.
		mOwnerNums.Add(mOwnerNum3);
		mOwnerNums.Add(mOwnerNum2);
		mOwnerNums.Add(mOwnerNum1);
		mOwnerNums.Add(mOwnerNum0);
		
		// From here the cooldown ticks once per second, independent of OpenWindow or CheckUpdate.
		StartCoroutine(CalColddown());
	}
	
	public override void OpenWindow()
	{
		base.OpenWindow();

		// Only sends the request; this method redraws nothing, CheckUpdate does that from
		// mArenaInfo.
		GameClient.Instance.getArenaInfo();
	}
	
	void DisPlayPersonInfo()
	{
		mPersonInfo.text = "[8B4513]银币：" + GameClient.Instance.MyAccount.mMoney.ToString() + "\n";
		mPersonInfo.text += "元宝：" + GameClient.Instance.MyAccount.mGoldMoney.ToString() + "\n";
		mPersonInfo.text += "声望：" + GameClient.Instance.MyPlayer.mCredit.ToString() + "\n";
		mPersonInfo.text += "阅历：" + GameClient.Instance.MyAccount.mSophisticate.ToString() + "\n";
		mPersonInfo.text += "战斗力：" + GameClient.Instance.MyAccount.mBattlePoint.ToString() + "\n";
		// Ranks are stored zero-based and shown one-based, so a stored mMaxRank of 0 displays as
		// 1.
		mPersonInfo.text += "历史最高排名：" + (UIArenaManager.Instance.mArenaInfo.mMaxRank + 1).ToString() + "\n";
		mPersonInfo.text += "当前连胜：" + UIArenaManager.Instance.mArenaInfo.mArenaWinNum.ToString() +"[-]";
		mPersonInfo.enabled = true;
		
		mPersonInfo.MakePixelPerfect();
	}
	
	void DisPlayTop()
	{
		// Slots beyond the number of top players received are hidden rather than removed. For
		// example, with two top players the third slot has all its sprites and labels disabled.
		for(int i=0; i < mMaxTopPlayerNum; i++)
		{
			UISprite[] sprs = mTops[i].GetComponentsInChildren<UISprite>();
			UILabel[] labels = mTops[i].GetComponentsInChildren<UILabel>();
			if( i >= UIArenaManager.Instance.mArenaInfo.mTopArenaPlayer.Count )
			{
				foreach(UISprite spr in sprs)
				{
					spr.enabled = false;	
				}
				foreach(UILabel label in labels)
				{
					label.enabled = false;	
				}
				continue;
			}
			foreach(UISprite spr in sprs)
			{
				// Every head image is set to the same fixed sprite, not one per player.
				if(spr.name == "headImg")
				{
					spr.atlas = LoadData.Instance.GetAtlasByName("heroatlas");
					spr.spriteName = "npc1002";
				}
				spr.enabled = true;	
			}
			foreach(UILabel label in labels)
			{
				if(label.name == "rank")
				{
					label.text = "[8B4513]排名" + (i+1).ToString() + "位[-]";
				}
				else if(label.name == "name")
				{
					// The name label is filled only if it carries UIClickPlayerName, which also
					// receives the player's mIndex.
					UIClickPlayerName clickplayer = label.gameObject.GetComponent<UIClickPlayerName>();
					if(clickplayer != null)
					{
						clickplayer.mPlayerIndex = UIArenaManager.Instance.mArenaInfo.mTopArenaPlayer[i].mIndex;
						label.text = "[8B4513]" + UIArenaManager.Instance.mArenaInfo.mTopArenaPlayer[i].mName + "[-]";
					}
				}
				label.enabled = true;
				label.MakePixelPerfect();
			}
		}
	}
	
	void DisPlayLadderInfo()
	{
		int index = 0;
		// Fills at most ten ladder rows in list order; rows left over after the list ends are
		// hidden by the loop at the bottom.
		foreach (ArenaPlayerInfo ladderArenaPlayer in UIArenaManager.Instance.mArenaInfo.mArenaPlayer)
		{
			if( index >= 10 )break;
			
			LadderLabelUi ladderUi = mLadders[index].GetComponent<LadderLabelUi>();
			ladderUi.mLadderNum = ladderArenaPlayer.mRank;
			// The attack button keeps the zero-based rank, and OnGetChildrenMessage passes it to
			// attackArenaPlayer.
			ladderUi.gameObject.GetComponentInChildren<UIClickButton>().mNumber = ladderArenaPlayer.mRank;
			
			// The player's own row is recognised by name equality and gets the green background;
			// every other row gets red.
			if(GameClient.Instance.MyPlayer.mName.Equals(ladderArenaPlayer.mName))
			{
				ladderUi.mBackGround.spriteName = "greenBG";
			}
			else
			{
				ladderUi.mBackGround.spriteName = "redBG";
			}
			
			// Digit sprites ordered units first, the same scheme as mOwnerNums.
			List<UISprite> nums = new List<UISprite>();
			nums.Add(ladderUi.mNum3);
			nums.Add(ladderUi.mNum2);
			nums.Add(ladderUi.mNum1);
			nums.Add(ladderUi.mNum0);
			
			if(ladderUi != null)
			{
				foreach(UISprite spr in mLadders[index].GetComponentsInChildren<UISprite>())
				{
					spr.enabled = true;
				}
				ladderUi.mName.gameObject.active = true;
				ladderUi.mName.text = ladderArenaPlayer.mName;
				ladderUi.mName.enabled = true;
				ladderUi.mName.MakePixelPerfect();
			
				ladderUi.mLv.text = ladderArenaPlayer.mLevel.ToString();
				ladderUi.mLv.enabled = true;
				ladderUi.mLv.MakePixelPerfect();
				
				// Splits the one-based rank into digits, lowest first. A stored rank of 0 becomes
				// 1 with j = 1. A stored 122 becomes 123, giving nums[0]='3', nums[1]='2',
				// nums[2]='1' and j = 3.
				int rank = ladderArenaPlayer.mRank + 1;
				int j = 0;
				while(rank != 0)
				{
					int num = rank%10;
					nums[j].spriteName = num.ToString();
					nums[j].enabled = true;
					rank = rank/10;
					j++;
				}
				
				//to resume the right position when continue use hide/show
				if( j <= nums.Count)
				{
					// Positions are reset on every refresh because a row may have shown a
					// different digit count before. With three digits the units sprite goes right
					// (mPosRight), tens to the centre and hundreds to the left.
					if(j == 1)
					{
						nums[0].transform.localPosition = new Vector3(mPosCenter, nums[0].transform.localPosition.y);
					}
					else if(j == 2)
					{
						nums[0].transform.localPosition = new Vector3(mPos2, nums[0].transform.localPosition.y);
						nums[1].transform.localPosition = new Vector3(mPos1, nums[1].transform.localPosition.y);
					}
					else if(j == 3)
					{
						nums[0].transform.localPosition = new Vector3(mPosRight, nums[0].transform.localPosition.y);
						nums[1].transform.localPosition = new Vector3(mPosCenter, nums[1].transform.localPosition.y);
						nums[2].transform.localPosition = new Vector3(mPosLeft, nums[2].transform.localPosition.y);
					}
					else if(j == 4)
					{
						nums[0].transform.localPosition = new Vector3(mPos3, nums[0].transform.localPosition.y);
						nums[1].transform.localPosition = new Vector3(mPos2, nums[1].transform.localPosition.y);
						nums[2].transform.localPosition = new Vector3(mPos1, nums[2].transform.localPosition.y);
						nums[3].transform.localPosition = new Vector3(mPos0, nums[3].transform.localPosition.y);
					}
				}
				
				// Digit sprites this rank does not use are disabled; for example, j = 2 hides
				// nums[2] and nums[3].
				for(; j<nums.Count; j++)
				{
					nums[j].enabled = false;
				}
			}
			index++;
		}
		
		// Rows past the received players are hidden: the level label, the name object and every
		// sprite, including the background.
		for(; index < mLadders.Count; index++)
		{
			LadderLabelUi ladderUi = mLadders[index].GetComponent<LadderLabelUi>();
			ladderUi.mLv.enabled = false;
			ladderUi.mName.gameObject.active = false;	
			UISprite[] ladderNum = mLadders[index].GetComponentsInChildren<UISprite>();
			
			foreach(UISprite spr in ladderNum)
			{
				spr.enabled = false;
			}
		}
	}
	
	void DisPlayRecentInfo()
	{
		// Cleared first so each refresh rebuilds the list instead of appending to it.
		UIArenaManager.Instance.recentFightLayout.ClearLayout();
		foreach (ArenaFightRecord record in UIArenaManager.Instance.mArenaInfo.mLastArenaFightRecord)
		{
			string tempStr = "[8B4513]";
			// mTime is an age in seconds. Under an hour it is shown in minutes, under a day in
			// hours, otherwise in days; for example, 7200 takes the hours branch and shows 2.
			if(record.mTime < 1 * 60 * 60)
			{
				tempStr += (record.mTime/60).ToString() + "分钟前";
			}
			else if(record.mTime < 1 * 24 * 60 * 60)
			{
				tempStr += (record.mTime/3600).ToString() + "小时前";
			}
			else
			{
				tempStr += (record.mTime/86400).ToString() + "天前";
			}
			// mIsAttack marks fights the player started. In the other branch, a false mIsWin
			// selects the text in which the player won.
			if(record.mIsAttack)
			{
				if(record.mIsWin)
				{
					tempStr += "[32CD32]你挑战了[-]" + "[1E90FF]" + record.mOtherName + "[-]" + " [32CD32]你获胜了！";
				}
				else
				{
					tempStr += "[FF0000]你挑战了[-]" + "[1E90FF]" + record.mOtherName + "[-]" + " [FF0000]你战败了！";
				}
			}
			else
			{
				tempStr += "[1E90FF]" + record.mOtherName + "[-]";
				if(!record.mIsWin)
				{
					tempStr += "[32CD32]挑战了你，你获胜了！";
				}
				else
				{
					tempStr += "[FF0000]挑战了你，你战败了！";
				}
			}
			// Each record becomes its own horizontal row in the layout.
			UIArenaManager.Instance.recentFightLayout.BeginHorizontal(25.0f);
			UIArenaManager.Instance.recentFightLayout.Label(tempStr, string.Empty, 0.0f);
			UIArenaManager.Instance.recentFightLayout.EndHorizontal();
		}
	}
	
	void DisPlayAwardInfo()
	{
		// mRank is zero-based, so the shown rank is one higher.
		mRankNum.text = "[8B4513]当前排名：" + (UIArenaManager.Instance.mArenaInfo.mRank + 1).ToString() +  "\n";
		mRankNum.text += "领奖时间：[-]";
		mRankNum.enabled = true;
		mRankNum.MakePixelPerfect();
		
		ArenaRewardInfo otherReward = UIArenaManager.Instance.mArenaInfo.mOtherReward;
		ArenaRewardInfo selfReward = UIArenaManager.Instance.mArenaInfo.mSelfReward;
		
		// Two reward blocks are written, the other reward first and the player's own second. A
		// credit or money amount of zero is left out of the text.
		mRankDesc.text = "[1E90FF]" + (otherReward.mRank +1).ToString() + "名[-]\n";
		mRankDesc.text += "[8B4513]进阶排名奖励：";
		if(otherReward.mRewardCredit != 0)
		{
			mRankDesc.text += otherReward.mRewardCredit.ToString() + "声望" + "  ";
		}
		
		if(otherReward.mRewardMoney != 0)
		{
			mRankDesc.text += otherReward.mRewardMoney.ToString() + "银币"; 
		}
		mRankDesc.text += "[-]\n\n";
		mRankDesc.text += "[1E90FF]" + (selfReward.mRank +1).ToString() + "名[-]\n";
		mRankDesc.text += "[8B4513]进阶排名奖励：";
		if(selfReward.mRewardCredit != 0)
		{
			mRankDesc.text += selfReward.mRewardCredit.ToString() + "声望" + "  ";
		}
		if(selfReward.mRewardMoney != 0)
		{
			mRankDesc.text += selfReward.mRewardMoney.ToString() + "银币"; 
		}
		mRankDesc.text += "[-]";
		mRankDesc.enabled = true;
		
		mRankDesc.MakePixelPerfect();
	}
	
	void DisPlayCenterInfo()
	{
		mCenterName.text = "[8B4513]" + GameClient.Instance.MyPlayer.mName;
		mCenterName.enabled = true;
		mCenterName.MakePixelPerfect();
		
		// Same digit split as the ladder rows: it writes mOwnerNums from the units digit up and
		// hides the unused ones, but does not reposition them.
		int rank = UIArenaManager.Instance.mArenaInfo.mRank + 1;
		int i = 0;
		while(rank != 0)
		{
			int num = rank%10;
			mOwnerNums[i].spriteName = num.ToString();
			mOwnerNums[i].enabled = true;
			rank = rank/10;
			i++;
		}
		for(; i<mOwnerNums.Count; i++)
		{
			mOwnerNums[i].enabled = false;
		}
		
		// The maximum of 15 challenges is fixed in the text.
		mChallengeTime.text = "[8B4513]挑战次数：" + UIArenaManager.Instance.mArenaInfo.mArenaPoint.ToString() + "/15[-]";
		mChallengeTime.enabled = true;
		mChallengeTime.MakePixelPerfect();
	}
	
	/// <summary>
	/// A null child is ignored, and any name not listed falls through the switch without effect.
	/// </summary>
	void OnGetChildrenMessage(GameObject childObj)
	{
		if(childObj == null)
		{
			return;
		}
		switch(childObj.name)
		{
			case "RoleBtn":
			UIManager.Instance.OpenUi("RoleUI", true);
			break;

			case "BagBtn":
			UIManager.Instance.OpenUi("BagUI", true);
			break;

			case "FormationBtn":
			UIManager.Instance.OpenUi("FormationUI", true);
			break;

			case "StrengthBtn":
			UIManager.Instance.OpenUi("StrengthUI", true);
			break;

			case "closeBtn":
			case "ReturnBtn":
			// name here is this component's own object name, so the arena window closes itself and
			// then unhides the other opened windows.
			UIManager.Instance.CloseUi(name);
			UIManager.Instance.UnHideAllOpenUi();
			break;
			
			case "attackBtn":
			UIClickButton clickbutton = childObj.GetComponent<UIClickButton>();
			// A mNumber of -1 means the button was never given a rank, so no attack is sent.
			if(clickbutton != null && clickbutton.mNumber != -1)
			{
				GameClient.Instance.attackArenaPlayer(clickbutton.mNumber);
			}
			break;
		}
	}

	/// <summary>
	/// Redraws every section from the current mArenaInfo. Each DisPlay method reads it directly, so
	/// arena data must already be loaded.
	/// </summary>
	public void CheckUpdate()
	{
		DisPlayTop();
		DisPlayLadderInfo();
		DisPlayPersonInfo();
		DisPlayCenterInfo();
		DisPlayAwardInfo();
		DisPlayRecentInfo();
	}
	
	/// <summary>
	/// Decrements the shared mCDTime once a second and clamps it at 0. The countdown label is
	/// updated only while this window is visible, and it is hidden once the time reaches 0.
	/// </summary>
	IEnumerator CalColddown()
	{
		while(true)
		{
			yield return new WaitForSeconds(1.0f);
			UIArenaManager.Instance.mCDTime--;
			if(UIArenaManager.Instance.mCDTime < 0)
			{
				UIArenaManager.Instance.mCDTime = 0;
			}
	
			if(UIManager.Instance.isVisible(this.gameObject.name))
			{
				if(UIArenaManager.Instance.mCDTime>0)
				{
					mRankTime.text = "[8B4513]" + UIManager.Instance.GetCountDownTime(UIArenaManager.Instance.mCDTime) + "[-]";
					mRankTime.enabled = true;
					mRankTime.MakePixelPerfect();
				}
				else
				{
					mRankTime.enabled = false;
				}
			}
		}
	}
}

/// <summary>
/// Per-row references for one ladder entry, assigned in the inspector and written by
/// DisPlayLadderInfo. mLadderNum receives the row's zero-based rank and stays -1 until then.
/// </summary>
public class LadderLabelUi : MonoBehaviour {
	public UISprite mBackGround;
	public UISprite mNum0;
	public UISprite mNum1;
	public UISprite mNum2;
	public UISprite mNum3;
	public UISprite mCamp;
	public UILabel  mLv;
	public UILabel  mName;
	
	public int mLadderNum = -1;
	
	void Update () {
	
	}
}
