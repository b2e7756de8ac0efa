/*
 * Drives a dungeon sweep window: it binds NGUI labels and the three sweep buttons by object name,
 * shows the selected dungeon's enemies, vitality and experience, and runs a chosen number of
 * sweeps one at a time. A button press calls OnStart, then control moves through the eInfoStep
 * state. In next, FixedUpdate sends one raid request and waits. OnDisplaySingleResult builds that
 * run's report and switches to show, where FixedUpdate prints one line per fixed step before
 * returning to next. Reward totals build up across the runs and are printed with the last result.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ObneTra;

public class InitMobDungeonSao : UiBase
{
	/// <summary>
	/// States of the report loop: wait does nothing until a start or a result arrives, show prints
	/// mCurInfos one line per FixedUpdate, and next requests another run if any remain.
	/// </summary>
	private enum eInfoStep
	{
		wait,
		show,
		next
	}
	
	private const string color1 = "[f9ce3d]";
	private const string color2 = "[57DD86]";
	private const string color3 = "[19e2e7]";
	private const string color4 = "[ec5608]";
	
	/// <summary>
	/// -1 means no dungeon; OnGetChildrenMessage starts a sweep only when this is zero or above,
	/// and OpenWindow replaces it with the last selected dungeon.
	/// </summary>
	public int mRaidDungeonId = -1;
	public GameObject mShowTexts;
	
	UILabel mLabTili;
	UILabel mLabCun;
	UILabel mLabDungeonName;
	
	UILabel mLabTips;
	UILabel mLabEnemys;
	UILabel mLabNeedTili3;
	UILabel mLabNeedTili5;
	UILabel mLabNeedTili10;
	
	bool mbIsStart;
	/// <summary>
	/// mRaidCount counts the runs still to request; mRaidBegin is the round number printed in the
	/// next report and is reset to 1 by OnStart.
	/// </summary>
	int mRaidCount;
	int mRaidBegin;
	
	/// <summary>
	/// Totals for one sweep: OnStart resets the ints, while the collections are cleared only after
	/// the summary prints.
	/// </summary>
	int mStatExp;
	int mStatMoney;
	int mStatSoph;
	Dictionary<string, int> mStatItem = new Dictionary<string, int>();
	Dictionary<string, int> mStatMaterial = new Dictionary<string, int>();
	List<int> mGoldMoneyLst = new List<int>();
	
	List<UISprite> mLstSao = new List<UISprite>();
	UISprite mSao3;
	UISprite mSao5;
	UISprite mSao10;
	
	BoxCollider mTouchBox;
	
	string[] mCurInfos;
	/// <summary>
	/// Index of the next mCurInfos line to print; it goes back to 0 each time a run is requested.
	/// </summary>
	int mnInfoIdx;
	eInfoStep mcurInfoStep;
	
	UIFilledSprite mExpSlider;
	UILabel mExpLabel;
	UILabel mBuyTiliTime;
	
	void Awake()
	{
		mFont = UIManager.Instance.MyFont;
		// Labels are matched by two fixed names or by parts split on '_', such as lab_need_5,
		// where the third part picks the 3, 5 or 10 run cost label; any third part other than 3 or
		// 5 falls to the 10 label.
		UILabel[] labels = base.gameObject.GetComponentsInChildren<UILabel>();
		foreach(UILabel l in labels)
		{
			l.font = mFont;
			if("expname" == l.name)
			{
				mExpLabel = l;
				mExpLabel.effectStyle = UILabel.Effect.Outline;
				mExpLabel.effectColor = new Color32(109, 52, 18, 255);
			}
			else if("buytilitime" == l.name)
			{
				mBuyTiliTime = l;
			}
			else
			{
				string[] str = l.name.Split('_');
				if(str[0] == "lab")
				{
					switch(str[1])
					{
						case "cun":
							mLabCun = l;
							break;
						case "role":
							mLabDungeonName = l;
							mLabDungeonName.pivot = UIWidget.Pivot.Left;
							break;
						case "tili":
							mLabTili = l;
							break;
						case "tips":
							mLabTips = l;
							break;
						case "enemys":
							mLabEnemys = l;
							break;
						case "need":
							if(str[2] == "3")
								mLabNeedTili3 = l;
							else if(str[2] == "5")
								mLabNeedTili5 = l;
							else
								mLabNeedTili10 = l;
							break;
					}
				}
			}
			
			// Every label, whatever its name, moves one unit toward negative z and is resized to
			// its pixel size.
			l.transform.localPosition -= Vector3.forward;
			l.MakePixelPerfect();
		}
		
		UIFilledSprite[] filled = base.gameObject.GetComponentsInChildren<UIFilledSprite>();
		foreach(UIFilledSprite l in filled)
		{
			if("expslider" == l.name)
				mExpSlider = l;
		}
			
		UISprite[] sprites = base.gameObject.GetComponentsInChildren<UISprite>();
		foreach(UISprite sp in sprites)
		{
			// Sprites named btn_sao_N become the sweep buttons, set to z -1 and kept in mLstSao so
			// all their captions can be swapped together; btn_cancel sprites are destroyed.
			string[] str1 = sp.name.Split('_');
			if(str1[0] != "btn")
				continue;
			if(str1[1] == "sao")
			{
				if(str1[2] == "3")
					mSao3 = sp;
				else if(str1[2] == "5")
					mSao5 = sp;
				else
					mSao10 = sp;
				sp.transform.localPosition = new Vector3(sp.transform.localPosition.x, sp.transform.localPosition.y, -1);
				mLstSao.Add(sp);
			}
			else if(str1[1] == "cancel")
			{
				GameObject.Destroy(sp.gameObject);
			}
		}
		
		// The drag area only drags, and its collider starts disabled until OnFinish enables it
		// after a sweep.
		MobUITauch tuch = base.gameObject.GetComponentInChildren<MobUITauch>();
		if(tuch != null)
			tuch.OnlyDrag = true;
		mTouchBox = tuch.GetComponent<BoxCollider>();
		if(mTouchBox != null)
			mTouchBox.enabled = false;
		
		// The report area is a 500 by 270 layout that grows downward, scrolls itself and keeps at
		// most 20 entries; onRaid in FixedUpdate writes into it.
		MobChatManager.Instance.mDungeonRaidLayout = new NGUILayout(mShowTexts, new Rect(0, 0, 500, 270));
        MobChatManager.Instance.mDungeonRaidLayout.SetDownToward();
        MobChatManager.Instance.mDungeonRaidLayout.SetAutoScroll();
        MobChatManager.Instance.mDungeonRaidLayout.SetMaxSize(20);
	}
	
	/// <summary>
	/// The caption is the first label under the sprite's parent, so a button's sprite and caption
	/// must share a parent.
	/// </summary>
	public void ChangeLabelName(UISprite sprite, string txt)
	{
		UILabel lab = sprite.transform.parent.GetComponentInChildren<UILabel>();
		if(lab != null)
			lab.text = txt;
	}
	
	public void UpdateExp()
	{
		// Multiplying by 1f forces float division: 250 of 1000 experience gives 0.25, shown as
		// 25.00% with a quarter-filled bar.
		float a = GameClient.Instance.MyMainRole.mCurExperience*1f/GameClient.Instance.MyMainRole.mMaxExperience;
		mExpLabel.text = string.Format("[ffd130]{0:F2}%", a*100);
		mExpSlider.fillAmount = a;
	}
	
	public string GetLabelName(UISprite sprite)
	{
		UILabel lab = sprite.transform.parent.GetComponentInChildren<UILabel>();
		if(lab != null)
			return lab.text;
		return string.Empty;
	}

	public override void OpenWindow()
	{
		base.OpenWindow();
		foreach(UISprite sp in mLstSao)
			ChangeLabelName(sp, "扫荡");
		
		// Opening clears the report area and tips, then reads the dungeon picked elsewhere, which
		// the table lookups below index by.
		MobChatManager.Instance.mDungeonRaidLayout.ClearLayout();
		mLabTips.text = string.Empty;
		mCurInfos = null;
		mRaidDungeonId = UIManager.Instance.mLastSelDungeonId;
		DisplayEnemysName();
		mLabDungeonName.text = DungeonTable.Instance.mDungeons[mRaidDungeonId].mName;
		mLabCun.text = MapTable.Instance.mMaps[GameClient.Instance.MyAccount.mMapID].mName;
		UpdateTili();
		
		// Asks the client for the vitality purchase cost and allows the add button to send a
		// purchase request again.
		GameClient.Instance.getUseGoldMoneyInfo(UseGoldMoneyTarget.UGMT_BuyVitality, 0, 0);
        UIManager.Instance.mCanBuyVitality = true;
		
		UpdateExp();
	}
	
	void DisplayEnemysName()
	{
		Dictionary<string, int> tEnemys = GameClient.Instance.getEnemyNameInDungeon(mRaidDungeonId);
		// Builds one line per enemy name followed by x and its count.
		string strName = "怪物：\n";
		foreach(string str in tEnemys.Keys)
		{
			strName += str + "x" + tEnemys[str] + "\n";
		}
		mLabEnemys.text = strName;
	}
	
	public void UpdateIBTili(int nTime, int nMoney)
	{
		// Zero or negative remaining purchases shows only the zero count; otherwise the price and
		// the remaining count are shown.
		if(nTime <= 0)
		{
			mBuyTiliTime.text = "[e5f3f2]剩余购买次数 0次";
		}
		else
		{
			mBuyTiliTime.text = "[e5f3f2]消耗[-][ff7f32]" + nMoney.ToString() + "元宝[-][e5f3f2]购买40点体力\n剩余购买次数 [-][ffd130]" + nTime.ToString() + "次";
		}
	}
	
	public void UpdateTili()
	{
		int tili = GameClient.Instance.MyAccount.mVitality;
		mLabTili.text = "[cc760e]" + tili.ToString() + "[814c02]/200";
		
		// Each button needs 5 vitality per run: 15 for 3 runs, 25 for 5 and 50 for 10, so with 20
		// vitality only the 3-run button is enabled. A button that is short of vitality is greyed
		// and disabled only while it shows the start caption, so a button showing the cancel
		// caption mid-sweep stays clickable.
		if(15 <= tili)
		{
			mLabNeedTili3.text = "[57DD86]需要15点体力";
			mSao3.GetComponent<BoxCollider>().enabled = true;
			mSao3.color = Color.white;
		}
		else
		{
			mLabNeedTili3.text = "[ec5608]需要15点体力";
			if(mSao3.transform.parent.GetComponentInChildren<UILabel>().text == "扫荡")
			{
				mSao3.GetComponent<BoxCollider>().enabled = false;
				mSao3.color = new Color(.3f, .3f, .3f, 1);
			}
		}
		
		if(25 <= tili)
		{
			mLabNeedTili5.text = "[57DD86]需要25点体力";
			mSao5.GetComponent<BoxCollider>().enabled = true;
			mSao5.color = Color.white;
		}
		else
		{
			mLabNeedTili5.text = "[ec5608]需要25点体力";
			if(mSao5.transform.parent.GetComponentInChildren<UILabel>().text == "扫荡")
			{
				mSao5.GetComponent<BoxCollider>().enabled = false;
				mSao5.color = new Color(.3f, .3f, .3f, 1);
			}
		}
		
		if(50 <= tili)
		{
			mLabNeedTili10.text = "[57DD86]需要50点体力";
			mSao10.GetComponent<BoxCollider>().enabled = true;
			mSao10.color = Color.white;
		}
		else
		{
			mLabNeedTili10.text = "[ec5608]需要50点体力";
			if(mSao10.transform.parent.GetComponentInChildren<UILabel>().text == "扫荡")
			{
				mSao10.GetComponent<BoxCollider>().enabled = false;
				mSao10.color = new Color(.3f, .3f, .3f, 1);
			}
		}
	}
	
	void OnGetChildrenMessage(GameObject obj)
	{
		if(obj == null)
			return;
		// Child names split on '_': the second part picks the action, and for btn_sao_5 the third
		// part gives a run count of 5.
		string[] str = obj.name.Split('_');
		
		if(str[1] == "exit")
		{
			UIManager.Instance.CloseUi(this.name);
		}
		else if(str[1] == "sao")
		{
			UISprite sp = obj.GetComponent<UISprite>();
			string strName = GetLabelName(sp);
			
			// The same button starts or cancels depending on its caption, so the caption must stay
			// "取消" until the last requested result has printed.
			if(strName == "扫荡")
			{
				// Ignored while a sweep is running; the count must be 1 to 10 and a dungeon must
				// be selected.
				if(!mbIsStart)
				{
					int nCount = int.Parse(str[2]);
					if(mRaidDungeonId >= 0 && nCount > 0 && nCount <= 10)
					{
						OnStart(nCount);
					}
				}
			}
			else if(mbIsStart)
			{
				OnCancel(string.Empty);
			}
		}
		else if(str[1] == "add")
		{
			// The flag blocks repeated purchase requests. It is restored here only when
			// AddVitality returns false, and OpenWindow sets it true again.
			if(UIManager.Instance.mCanBuyVitality)
			{
				UIManager.Instance.mCanBuyVitality = false;
                if(GameClient.Instance.AddVitality())
                {
                    UpdateTili();
                }
                else
                    UIManager.Instance.mCanBuyVitality = true;
            }
		}
	}
	
	public void OnDisplaySingleResult(RaidsResult result)
	{
		// Non-Ok results change no state, so the loop stays in wait and no further run is
		// requested.
		if(result.mResult != RaidsDungeonResult.RDR_Ok)
			return;
		
		string retStr = string.Empty;
		retStr += "[57DD86]\n第" + mRaidBegin.ToString() + "轮";
		mRaidBegin++;
		int nIndex = 1;
		foreach(RaidsFightResult rr in result.mRewardInfo)
		{
			retStr += "\n第" + nIndex.ToString() + "场战斗";
			retStr += "[f9ce3d]\n经验[57DD86]+" + rr.mRewardExperience.ToString() + "[f9ce3d] 阅历[57DD86]+" + rr.mRewardSophisticate.ToString();
			mStatExp += rr.mRewardExperience;
			mStatSoph += rr.mRewardSophisticate;
			mStatMoney += rr.mRewardMoney;
			// Items with type below 6 go to mStatItem and the rest to mStatMaterial. Both are
			// keyed by item name, so the same item from different runs is summed, and unknown item
			// ids are skipped.
			if(rr.mRewardItemNum > 0)
			{
				retStr += "[57DD86]\n战利品:[19e2e7]";
				foreach(DungeonRewardItem ri in rr.mItems)
				{
					TItem tItem = ItemTable.Instance.getItemInfo(ri.mType, ri.mID);
					if(tItem != null)
					{
						retStr += " " + tItem.mName + "*" + ri.mNum;
						if(tItem.mType < 6)
						{
							if(mStatItem.ContainsKey(tItem.mName))
							{
								mStatItem[tItem.mName] += ri.mNum;
							}
							else
							{
								mStatItem[tItem.mName] = ri.mNum;
							}
						}
						else
						{
							if(mStatMaterial.ContainsKey(tItem.mName))
							{
								mStatMaterial[tItem.mName] += ri.mNum;
							}
							else
							{
								mStatMaterial[tItem.mName] = ri.mNum;
							}
						}
					}
				}
				retStr += "\n";
			}
			nIndex++;
		}
		
		retStr += "\n\n[fbfa00]副本通关:";
		retStr += "[f9ce3d]\n经验[57DD86]+" + result.mDungeonResult.mRewardExperience.ToString() + "[f9ce3d] 银币[57DD86]+" + result.mDungeonResult.mRewardMoney.ToString();
		mStatExp += result.mDungeonResult.mRewardExperience;
		mStatSoph += result.mDungeonResult.mRewardSophisticate;
		mStatMoney += result.mDungeonResult.mRewardMoney;
		// The reward heading is printed once if there are items, gold money or both.
		if(result.mDungeonResult.mRewardItemNum > 0 || result.mDungeonResult.mRewardGoldMoney > 0)
			retStr += "[f9ce3d]\n副本奖励:[19e2e7]";
		if(result.mDungeonResult.mRewardItemNum > 0)
		{
			foreach(DungeonRewardItem ri in result.mDungeonResult.mItems)
			{
				TItem tItem = ItemTable.Instance.getItemInfo(ri.mType, ri.mID);
				if(tItem != null)
				{
					retStr += " " + tItem.mName;
					if(tItem.mType < 6)
					{
						if(mStatItem.ContainsKey(tItem.mName))
						{
							mStatItem[tItem.mName] += ri.mNum;
						}
						else
						{
							mStatItem[tItem.mName] = ri.mNum;
						}
					}
					else
					{
						if(mStatMaterial.ContainsKey(tItem.mName))
						{
							mStatMaterial[tItem.mName] += ri.mNum;
						}
						else
						{
							mStatMaterial[tItem.mName] = ri.mNum;
						}
					}
				}
			}
		}
		if(result.mDungeonResult.mRewardGoldMoney > 0)
		{
			retStr += "元宝 +" + result.mDungeonResult.mRewardGoldMoney.ToString();
			// Gold money is kept per run and summed only in the summary.
			mGoldMoneyLst.Add(result.mDungeonResult.mRewardGoldMoney);
		}
		
		// mbIsStart is false here after the last run was requested or after a cancel, so the sweep
		// summary follows that run's report.
		if(!mbIsStart)
		{
			retStr += "[57DD86]\n\n扫荡结算";
			retStr += "[f9ce3d]\n经验[57DD86]+" + mStatExp + "[f9ce3d] 阅历[57DD86]+" + mStatSoph + "[f9ce3d] 银币[57DD86]+" + mStatMoney + "[-]";
			if(mStatItem.Count > 0 || mStatMaterial.Count > 0 || mGoldMoneyLst.Count > 0)
			{
				retStr += "\n战利品：";
				foreach(KeyValuePair<string, int> kp in mStatMaterial)
				{
					retStr += " " + kp.Key + "*" + kp.Value;
				}
				// Items are listed once per unit, so 3 of one item prints its name three times,
				// while materials print as name*count.
				foreach(KeyValuePair<string, int> kp in mStatItem)
				{
					for(int nPos = 0; nPos < kp.Value; nPos++)
					{
						retStr += " " + kp.Key;
					}
				}
				int nGoldMoney = 0;
				foreach(int nTemp in mGoldMoneyLst)
				{
					nGoldMoney += nTemp;
				}
				if(nGoldMoney > 0)
				{
					retStr += " 元宝+" + nGoldMoney;
				}
			}

			mStatItem.Clear();
			mStatMaterial.Clear();
			mGoldMoneyLst.Clear();
		}
		
		// Splitting on newlines lets FixedUpdate print the report one line per fixed step.
		mCurInfos = retStr.Split('\n');
		mcurInfoStep = eInfoStep.show;
	}
	
	void OnStart(int nCount)
	{
		MobChatManager.Instance.mDungeonRaidLayout.ClearLayout();
		mLabEnemys.text = string.Empty;
		// The loop starts in next, so the next FixedUpdate sends the first request.
		mRaidCount = nCount;
		mbIsStart = true;
		mRaidBegin = 1;
		mStatExp = 0;
		mStatMoney = 0;
		mStatSoph = 0;
		foreach(UISprite sp in mLstSao)
			ChangeLabelName(sp, "取消");
		mcurInfoStep = eInfoStep.next;
		if(mTouchBox != null)
			mTouchBox.enabled = false;
		
		mLabTips.transform.localPosition = Vector3.zero;
		mLabTips.text = "        ";
	}
	
	public void OnCancel(string txt)
	{
		// Stops further requests. A result for a run already requested, if it arrives, sees
		// mbIsStart false, prints the summary and leads to OnFinish.
		mbIsStart = false;
		mRaidCount = 0;
		// A non-empty message is appended to the tips label on a new line.
		if(txt != string.Empty)
			mLabTips.text += "\n[f9ce3d]" + txt;
		mcurInfoStep = eInfoStep.wait;
		foreach(UISprite sp in mLstSao)
			ChangeLabelName(sp, "扫荡");
	}
	
	public void OnFinish()
	{
		foreach(UISprite sp in mLstSao)
			ChangeLabelName(sp, "扫荡");
		// Vitality is refreshed after the captions return to the start caption, so the greying
		// checks in UpdateTili apply again.
		UpdateTili();
		if(mTouchBox != null)
			mTouchBox.enabled = true;
		mcurInfoStep = eInfoStep.wait;
	}
	
	public override void CloseWindow()
	{
		// Cancelling first keeps FixedUpdate from sending more requests after the window closes.
		OnCancel(string.Empty);
		mLabTips.text = string.Empty;
		base.CloseWindow();
	}
	
	void FixedUpdate()
	{
		if(mcurInfoStep == eInfoStep.next)
		{
			if(mRaidCount > 0)
			{
				// Requests one run at a time; the next request waits until this result has been
				// shown line by line.
				GameClient.Instance.raidsDungeon(mRaidDungeonId, 1, false);
				mcurInfoStep = eInfoStep.wait;
				mnInfoIdx = 0;
				mRaidCount--;
				// Clearing mbIsStart at zero marks this as the last run before its result arrives,
				// which triggers the summary and OnFinish; the captions stay until OnFinish.
				if(mRaidCount == 0)
					mbIsStart = false;
			}
		}
		else if(mcurInfoStep == eInfoStep.show)
		{
			if(mCurInfos == null)
			{
				mcurInfoStep = eInfoStep.wait;
				return;
			}
			// After the last line the loop returns to next to request another run; if the sweep
			// has ended, OnFinish moves it to wait instead.
			if(mCurInfos.Length <= mnInfoIdx)
			{
				mCurInfos = null;
				mcurInfoStep = eInfoStep.next;
				if(!mbIsStart)
					OnFinish();
			}
			else
			{
				MobChatManager.Instance.onRaid(mCurInfos[mnInfoIdx]);
				mnInfoIdx++;
			}
		}
	}
}
