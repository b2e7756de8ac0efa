/*
 * Drives the arena screen: ladder boards, reward summary, fight history and the challenge flow.
 * Opening the window clears the board map and selection, then asks GameClient for arena data.
 * CheckUpdate redraws every section from UIArenaManager's arena info. Clicking a board selects a
 * target and shows only that board's challenge button, and the challenge button then buys points,
 * offers a cooldown clear, or attacks. FixedUpdate counts both shared cooldowns down once per
 * second, and refreshes the reward text while the window is visible.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using ObneTra;

public class MobArenaUI : UiBase
{
	public UILabel	creditLabel;
	public UILabel	arenaPointLabel;
	public UILabel	rewardLabel;
	public UILabel	historyLabel;

	public GameObject[] boards;
	public GameObject uiObject;
	public UIAtlas arenaAtlas;

	/// <summary>
	/// Maps board index to that board's challenge button object. It is filled by DisplayLadderInfo
	/// and emptied by OpenWindow.
	/// </summary>
	private Dictionary<int, GameObject> mChallengeDict = new Dictionary<int, GameObject>();

	/// <summary>
	/// Accumulates frame time so the cooldowns tick once per whole second.
	/// </summary>
	private float deltatm;
	/// <summary>
	/// The selected opponent's player index and rank. -1 means nothing is selected.
	/// </summary>
	private int mTargetPlayerIndex = 0;
	private int mTargetPlayerRank = 0;
	/// <summary>
	/// Label used to show the fight cooldown. It is picked up when a board is selected.
	/// </summary>
	private UILabel mFightCDLabel;
	
	void Awake()
	{
		mFont = UIManager.Instance.MyFont;
		foreach (UILabel DataLabel in gameObject.GetComponentsInChildren<UILabel>())
        {
            DataLabel.font = mFont;
        }

		mTargetPlayerIndex = -1;
		mTargetPlayerRank = -1;
	}
	
	/// <summary>
	/// Redraws all four sections from the current arena info.
	/// </summary>
	public void CheckUpdate()
	{
		DisplayLadderInfo();
		DisplayAwardInfo();
		DisplayRecentInfo();
		DisplayOtherInfo();
	}
	
	public void DisplayOtherInfo()
	{
		Player myplayer = GameClient.Instance.MyPlayer;
		if(myplayer != null)
		{
			creditLabel.text = "[e5f3f2]声望：[-][ffd130]" + myplayer.mCredit + "[-]";
			arenaPointLabel.text = "[e5f3f2]剩余次数：[-][ffd130]" + UIArenaManager.Instance.mArenaInfo.mArenaPoint + "[-]";
		}
	}
	
	public void DisplayAwardInfo()
	{
		ArenaRewardInfo selfreward = UIArenaManager.Instance.mArenaInfo.mSelfReward;
		// The server rank is 0-based and shown 1-based, so mRank 0 reads "1". A negative mRank
		// falls back to the fixed 2001.
		int rank = 2001;
		if(UIArenaManager.Instance.mArenaInfo.mRank >= 0)
			rank = UIArenaManager.Instance.mArenaInfo.mRank + 1;
		
		rewardLabel.text = "[e5f3f2]我的排名 [-][ff7f32]第" + rank.ToString() + "名[-]\n";
		rewardLabel.text += UIManager.Instance.GetCountDownTime(UIArenaManager.Instance.mCDTime) + "[-][e5f3f2]后可以获得 [-][ffd130]";
		// Only nonzero reward parts are appended.
		if(selfreward.mRewardCredit != 0)
			rewardLabel.text += selfreward.mRewardCredit.ToString() + "声望 ";
		if(selfreward.mRewardMoney != 0)
			rewardLabel.text += selfreward.mRewardMoney.ToString() + "银币[-] ";
		
		rewardLabel.MakePixelPerfect();
	}
	
	/// <summary>
	/// Shows the button and its label and sprite for the matching board only. Other buttons have
	/// both components disabled, then their object is deactivated. Passing -1 hides them all, since
	/// keys are board indices from 0 up.
	/// </summary>
	public void UpdateChallengeDict(int number)
	{
		foreach(int key in mChallengeDict.Keys)
		{
			if(key == number)
			{
				mChallengeDict[key].SetActiveRecursively(true);
				mChallengeDict[key].GetComponentInChildren<UILabel>().enabled = true;
				mChallengeDict[key].GetComponentInChildren<UISprite>().enabled = true;
			}
			else
			{
				mChallengeDict[key].SetActiveRecursively(true);
				mChallengeDict[key].GetComponentInChildren<UILabel>().enabled = false;
				mChallengeDict[key].GetComponentInChildren<UISprite>().enabled = false;
				mChallengeDict[key].SetActiveRecursively(false);
			}
		}
	}
	
	public void DisplayLadderInfo()
	{
		int index = 0;
		int playerindex = -1;
		Account myaccount = GameClient.Instance.MyAccount;
		if(myaccount != null)
			playerindex = myaccount.mPlayerIndex;
		
		// Fills at most six boards in list order. The entry whose mIndex equals the player's own
		// index gets a different name colour.
		foreach(ArenaPlayerInfo info in UIArenaManager.Instance.mArenaInfo.mArenaPlayer)
		{		
			if(index >= 6)
				break;
			GameObject boardObject = boards[index];
			foreach(UISprite sprite in boardObject.GetComponentsInChildren<UISprite>())
			{
	            switch (sprite.name)
	            {
                	case "Icon":
						sprite.atlas = null;
						DungeonIcon icon = sprite.gameObject.GetComponent<DungeonIcon>();
						if(icon == null )
						{
							icon = sprite.gameObject.AddComponent<DungeonIcon>();
						}
						icon.icon = sprite;
						// The icon table key joins job and gender, for example job 2 and gender 1
						// give "2_1".
						icon.TableID =((int)info.mJob).ToString()+"_"+info.mGender.ToString();
						icon.mAdjustSize=false;
						icon.TableType = DungeonIcon.enTableType.ett_normalnpc;
	                    break;
                	case "IconFlash":
						sprite.atlas = arenaAtlas;
						sprite.spriteName = "ABoardFlash";
                    	break;
                	case "Selected":
						sprite.atlas = null;
						sprite.spriteName = string.Empty;
						break;
            		case "ChallengeBtn":
						sprite.transform.parent.gameObject.SetActiveRecursively(true);
						// Registers this board's button so UpdateChallengeDict can toggle it. It
						// is hidden again right after, until a board is clicked.
						mChallengeDict[index] = sprite.transform.parent.gameObject;
						break;
            		default:
                		break;
	            }
			}
			UpdateChallengeDict(-1);
			foreach(UILabel label in boardObject.GetComponentsInChildren<UILabel>())
			{
				if(label.name == "Description")
				{
					if(playerindex == info.mIndex)
						label.text = "[15f158]"+info.mName+"[-]\r\n[ffd130]"+(info.mRank + 1).ToString()+"名 Lv" + info.mLevel.ToString();
					else
						label.text = "[e5f3f2]"+info.mName+"[-]\r\n[ffd130]"+(info.mRank + 1).ToString()+"名 Lv" + info.mLevel.ToString();
					
					label.enabled = true;
				}
			}
			index++;
		}
		
		// Boards beyond the player list are blanked: icon component removed, sprites cleared,
		// button hidden, and the first label emptied.
		for( ; index < boards.Length; index++)
		{
			GameObject boardObject = boards[index];
			foreach(UISprite sprite in boardObject.GetComponentsInChildren<UISprite>())
			{
	            switch (sprite.name)
	            {
                	case "Icon":
						 DungeonIcon icon = sprite.gameObject.GetComponent<DungeonIcon>();
						if(icon != null)
							Destroy(icon);
						sprite.atlas = null;
                    	break;
                	case "IconFlash":
						sprite.atlas = null;
						sprite.spriteName = string.Empty;
                    	break;
                	case "Selected":
						sprite.atlas = null;
						sprite.spriteName = string.Empty;
						break;
            		case "ChallengeBtn":
						sprite.transform.parent.gameObject.SetActiveRecursively(false);
						break;
            		default:
                		break;
	            }
			}
			UILabel labeldes = boardObject.GetComponentInChildren<UILabel>();
			if(null != labeldes)
			{
				labeldes.text = string.Empty;
			}
		}
	}
	
	void DisplayRecentInfo()
	{
		historyLabel.text = string.Empty;
		foreach(ArenaFightRecord info in UIArenaManager.Instance.mArenaInfo.mLastArenaFightRecord)
		{
			string name = "[e5f3f2]";
			// mTime is an age in seconds and uses integer division. For example, 90 gives 1 minute
			// and 5400 gives 1 hour; anything under 60 shows 0 minutes.
			if(info.mTime < 3600)
				name += (info.mTime / 60).ToString() + "分钟前";
			else if(info.mTime < 3600 * 24)
				name += (info.mTime / 3600).ToString() + "小时前";
			else
				name += (info.mTime / 3600 / 24).ToString() + "天前";
			
			Global.DebugLog("record:" + info.mOtherName + ":" + info.mTime);
			if(info.mIsAttack)
			{
				if(info.mIsWin)
				{
					name += "[e5f3f2]你挑战[-][ffd130]" + info.mOtherName + "[-],[e5f3f2]成功！";
					// mRank -1 marks an unchanged rank. Otherwise the new 0-based rank is shown
					// plus one.
					if(info.mRank == -1)
					{
						name += "排名不变";
					}
					else
						name += "排名升到第" + (info.mRank + 1).ToString() + "名";

				}
				else
				{
					name += "[e5f3f2]你挑战[-][ffd130]" + info.mOtherName + "[-],[e5f3f2]失败！排名不变"; 
				}
			}
			else
			{
				name += "[ffd130]" + info.mOtherName + "[-]";
				// In records where the player was challenged, mIsWin is read from the challenger's
				// side: false means the player won and kept their rank.
				if(!info.mIsWin)
				{
					name += "[e5f3f2]挑战了你，你获胜了！排名不变";
				}
				else
				{
					name += "[e5f3f2]挑战了你，你战败了！";
					if(info.mRank == -1)
					{
						name += "排名不变";
					}
					else
						name += "排名降到第" + (info.mRank + 1).ToString() + "名";
				}
			}
			historyLabel.text += name + "\r\n";
		}
	}
	
	public override void OpenWindow()
	{
		base.OpenWindow();
		// Board buttons and the target are reset, so a stale selection cannot be attacked before
		// new data is drawn.
		mChallengeDict.Clear();
		mTargetPlayerIndex = -1;
		mTargetPlayerRank = -1;
		GameClient.Instance.getArenaInfo();
	}
	
	public override void CloseWindow()
	{
		base.CloseWindow();
	}

	public void OnGetChildrenMessage(GameObject childObj)
    {
		string name = childObj.name;
        // Board clicks are named "BoardBlock_N". For example, "BoardBlock_3" selects player entry
        // 3 if it exists and is not the player's own entry.
        if (name.StartsWith("BoardBlock_"))
        {
			try
			{
				int number = int.Parse(name.Split('_')[1]);
				if(number >= 0 && number < UIArenaManager.Instance.mArenaInfo.mArenaPlayer.Count)
				{
					int playerIndex = UIArenaManager.Instance.mArenaInfo.mArenaPlayer[number].mIndex;
					Account myAccount = GameClient.Instance.MyAccount;
					if(myAccount.mPlayerIndex != playerIndex)
					{
						UpdateChallengeDict(number);
						mTargetPlayerIndex = playerIndex;
						mTargetPlayerRank = UIArenaManager.Instance.mArenaInfo.mArenaPlayer[number].mRank;
						
						// Only the chosen board shows the selection sprite and hides its
						// description. Each "ChallengeName" label found becomes the cooldown
						// label, so the last one found is kept.
						for (int i = 0; i < boards.Length; i++)
						{
							GameObject boardObject = boards[i];
							UISprite[] sprites = boardObject.GetComponentsInChildren<UISprite>();
							foreach (UISprite sprite in sprites)
							{
								switch (sprite.name)
								{
									case "Selected":
										if(number == i)
										{
											sprite.atlas = arenaAtlas;
											sprite.spriteName = "ASelectedIcon";
										}
										else
										{
											sprite.atlas = null;
											sprite.spriteName = string.Empty;
										}
				                     break;
								 }
							}
		            		UILabel[] labels = boardObject.GetComponentsInChildren<UILabel>();
			            	foreach (UILabel label in labels)
							{
								if(label.name == "Description")
								{
									if(number == i)
									{
										label.enabled = false;
									}
									else
									{
										label.enabled = true;
									}
								}
								else if(label.name == "ChallengeName")
								{
									mFightCDLabel = label;
									UpdateFightCDLabel();	
								}
							}
						}
					}
				}
			}
			catch (FormatException e)
			{
				Global.DebugLog(e.Message);
			}
		}
		else
		{
        	switch (childObj.name)
			{		
	            case "CloseBtn":
					UIManager.Instance.CloseUi(this.name);
					UIManager.Instance.LastOpenFromArenaUI = string.Empty;
					break;
	
				case "ChallengeBtn":
					// Checks are made in order: no points left opens the buy-point flow, then an
					// active cooldown asks to clear it, and only then is the selected opponent
					// attacked. The attack is sent by rank, not by index.
					if(UIArenaManager.Instance.mArenaInfo.mArenaPoint <= 0)
					{
						GameClient.Instance.getUseGoldMoneyInfo(UseGoldMoneyTarget.UGMT_BuyArenaPoint, 0, 0);
					}
					else if(UIArenaManager.Instance.mFightCDTime > 0)
					{
						sMessageBoxInfo msginfo = new sMessageBoxInfo();
						msginfo.text = "您确定要花费10元宝清除挑战冷却时间？";
						msginfo.type = MessageBoxType.MB_BothWithoutSel;
						msginfo.callback = ProcessClearColddownCallBack;
						MessageBoxManager.Instance.MessageBox(msginfo);					
					}
					else if(mTargetPlayerIndex != -1)
					{
						Account myAccount = GameClient.Instance.MyAccount;
						if(myAccount.mPlayerIndex != mTargetPlayerIndex)
						{
							GameClient.Instance.attackArenaPlayer(mTargetPlayerRank);
						}
					}
					break;
				// Each of these buttons closes the arena, opens the named screen and records that
				// name in LastOpenFromArenaUI. CloseBtn resets it to empty.
				case "EquipBtn":
					UIManager.Instance.CloseUi(this.name);
					UIManager.Instance.OpenUi("MobRoleUI",true);
					UIManager.Instance.LastOpenFromArenaUI = "MobRoleUI";
					break;
				case "StrengthenBtn":
					UIManager.Instance.CloseUi(this.name);
					UIManager.Instance.OpenUi("MobStrengthUI",true);
					UIManager.Instance.LastOpenFromArenaUI = "MobStrengthUI";
					break;
				case "CTrainBtn":
					UIManager.Instance.CloseUi(this.name);
					UIManager.Instance.OpenUi("MobPeiYangUI",true);
					UIManager.Instance.LastOpenFromArenaUI = "MobPeiYangUI";
					break;
				case "DestinyBtn":
					UIManager.Instance.CloseUi(this.name);
					UIManager.Instance.OpenUi("MobDestinyBagUI",true);
					UIManager.Instance.LastOpenFromArenaUI = "MobDestinyBagUI";
					break;
				case "FormationBtn":
					UIManager.Instance.CloseUi(this.name);
					UIManager.Instance.OpenUi("MobFormationUI",true);
					UIManager.Instance.LastOpenFromArenaUI = "MobFormationUI";
					break;
				case "AddTiliBtn":
					GameClient.Instance.getUseGoldMoneyInfo(UseGoldMoneyTarget.UGMT_BuyArenaPoint, 0, 0);
					break;
				}
		}
    }
    /// <summary>
    /// Asks the player to confirm the quoted gold cost. On OK, ProcessBoxCallBack spends it on one
    /// more arena point.
    /// </summary>
    public void ProcessOnBuyArenaTime(int goldnum)
	{
		sMessageBoxInfo msginfo = new sMessageBoxInfo();
		msginfo.text = "您确定要花费"+goldnum.ToString()+"元宝增加一次竞技场挑战次数？";
		msginfo.btnText = string.Empty;
		msginfo.anotherBtnText = "取消";
		msginfo.type = MessageBoxType.MB_BothWithoutSel;
		msginfo.callback = ProcessBoxCallBack;
		MessageBoxManager.Instance.MessageBox(msginfo);	
	}
	
	/// <summary>
	/// Informational box only. It has no callback, so nothing is bought.
	/// </summary>
	public void WaringBuyArenaTimeOver()
	{
		sMessageBoxInfo msginfo = new sMessageBoxInfo();
		msginfo.text = "您今天的购买次数已用完，每天零点会增加15次挑战次数。";
		msginfo.btnText = string.Empty;
		msginfo.anotherBtnText = "取消";
		msginfo.type = MessageBoxType.MB_OkWithoutSel;
		msginfo.callback = null;
		MessageBoxManager.Instance.MessageBox(msginfo);	
	}

	/// <summary>
	/// Runs only when the cooldown-clear prompt is confirmed.
	/// </summary>
	void ProcessClearColddownCallBack(bool IsClickOk, bool isSelect)
    {
         if (IsClickOk)
         {
			GameClient.Instance.useGoldMoney(UseGoldMoneyTarget.UGMT_ClearArenaColddown, 0, 0);
         }
    }
	
	void ProcessBoxCallBack(bool IsClickOk, bool isSelect)
    {
         if (IsClickOk)
         {
			GameClient.Instance.useGoldMoney(UseGoldMoneyTarget.UGMT_BuyArenaPoint, 0, 0);
         }
    }
	
	void UpdateFightCDLabel()
	{
		if(null != mFightCDLabel)
		{
			if(UIArenaManager.Instance.mFightCDTime > 0)
			{
				mFightCDLabel.text = UIManager.Instance.GetCountDownTime(UIArenaManager.Instance.mFightCDTime);		
			}
			else if(mFightCDLabel.text != "挑 战")
			{
				mFightCDLabel.text = "挑 战";		
			}
		}
	}
	
	void FixedUpdate()
	{
		// Inside FixedUpdate, Time.deltaTime returns the fixed step. Subtracting 1 instead of
		// zeroing keeps the remainder, so 1.02 leaves 0.02 for the next tick.
		deltatm += Time.deltaTime;
        if (deltatm > 1.0f)
        {
            deltatm -= 1.0f;
			UIArenaManager.Instance.mCDTime--;
			UIArenaManager.Instance.mFightCDTime--;
			
			// Both counters are clamped at 0 after decrementing, so they never display negative
			// time.
			if(UIArenaManager.Instance.mFightCDTime <= 0)
			{
				UIArenaManager.Instance.mFightCDTime = 0;
			}
			UpdateFightCDLabel();
			
			if(UIArenaManager.Instance.mCDTime < 0)
				UIArenaManager.Instance.mCDTime = 0;
			
			// The reward countdown text is rebuilt only while this window is visible.
			if(UIManager.Instance.isVisible(this.gameObject.name))
			{
				DisplayAwardInfo();
			}
        }
	}
}
