/*
 * Drives the boss-fight HUD: damage ranking, boss HP bar, countdowns and buff or state panels.
 * Awake finds child labels and objects by name and anchors some panels to the screen edges.
 * OpenWindow stores this instance on GameClient's current boss fight and hides the panels that do
 * not match its type. The public Update methods and SetTime push new values in. HP loss is shown
 * by shrinking the bar a little each frame in Update rather than all at once. FixedUpdate
 * refreshes the finish-time countdown every physics step, except in family fights.
 */
using System.Collections.Generic;

using UnityEngine;
using ObneTra;

public class InitBossFightUi : UiBase
{
	/// <summary>
	/// Label for the local player's own damage, filled by UpdateTopInfo.
	/// </summary>
	UILabel mMyInfo;
	UILabel mTime;
	/// <summary>
	/// Holds the "current/max" HP text, while mBar holds the fill sprite.
	/// </summary>
	UILabel mProBar;
	/// <summary>
	/// Template row for the ranking list. It stays hidden, and UpdateTopInfo clones it once per
	/// entry.
	/// </summary>
	GameObject mOneInfo;
	Transform mInfoFathrt;
	/// <summary>
	/// Ranking rows created by the last UpdateTopInfo call. They are destroyed and rebuilt on each
	/// call.
	/// </summary>
	List<GameObject> mLstObj = new List<GameObject>();
	/// <summary>
	/// Set when the displayed HP (mCurBossHp) must animate down toward the target HP (mBossHp).
	/// </summary>
	bool mbChange;
	int mBossHp;
	int mMaxBossHp;
	int mCurBossHp;
	/// <summary>
	/// HP removed from the displayed value on each frame of the animation.
	/// </summary>
	int nChaValue;
	UIFilledSprite mBar;
	GameObject mColTime;
	GameObject mStateObj;
	UILabel mStateInfo;

	UILabel mStateVal;
	UILabel mFinishTime;
	UILabel mInfoFam;
	GameObject mObjBuf;
	GameObject mObjBufFam;
	GameObject mObjFinishTime;
	GameObject mObjDps;
	
	void Awake()
	{
        // 设置字体
        mFont = UIManager.Instance.MyFont;
        // Every child label gets the shared font. The seven named labels are also kept for later
        // updates.
        foreach (UILabel DataLabel in gameObject.GetComponentsInChildren<UILabel>())
        {
            DataLabel.font = mFont;
            switch (DataLabel.name)
            {
				case "myInfo":
					mMyInfo = DataLabel;
					break;
				case "lab_time":
					mTime = DataLabel;
					break;
				case "lab_val":
					mProBar = DataLabel;
					break;
				case "yuaninfo":
					mStateInfo = DataLabel;
					break;
				case "infoFam":
					mInfoFam = DataLabel;
					break;
				case "yuan":
					mStateVal = DataLabel;
					break;
				case "lab_ftime":
					mFinishTime = DataLabel;
					break;
			}
        }
		// Objects are matched by name. Some panels are placed from the screen size, for example
		// Dps at 145 units right of the left edge and 200 above the bottom.
		Transform[] labels = gameObject.GetComponentsInChildren<Transform>();
		foreach(Transform label in labels)
		{			
			if(label.name == "oneInfo")
			{
				mOneInfo = label.gameObject;
			}else if(label.name == "topInfo"){
				mInfoFathrt = label;
			}else if(label.name == "Dps"){
				mObjDps = label.gameObject;
				label.localPosition = new Vector3(-Global.screenWidth/2 + 145,-Global.screenHeight/2 + 200, 0f);
			}else if(label.name == "Hp"){
				label.localPosition = new Vector3(100,(Global.screenHeight/2)-180, 0f);
			}else if(label.name == "Foreground"){
				mBar = label.GetComponent<UIFilledSprite>();
			}else if(label.name == "Buf"){
				mObjBuf = label.gameObject;
				label.localPosition = new Vector3(-Global.screenWidth/2 + 145,-Global.screenHeight/2 + 400, 0f);
			}else if(label.name == "BufFam"){
				mObjBufFam = label.gameObject;
				label.localPosition = new Vector3(-Global.screenWidth/2 + 145,-Global.screenHeight/2 + 400, 0f);
			}else if(label.name == "finishTime"){
				mObjFinishTime = label.gameObject;	
			}else if(label.name == "colTime"){
				mColTime = label.gameObject;			
			}else if(label.name == "bufobj"){
				mStateObj = label.gameObject;
			}
		}
	}
	
	void Start()
	{
		// Shows whatever HP values were set before the first frame.
		if(null != mProBar)
		{
			mProBar.text = mBossHp.ToString() + "/" + mMaxBossHp.ToString();
		}
		
		if(null != mBar)
		{
			mBar.fillAmount = (float)mBossHp / (float)mMaxBossHp;
		}
	}

	public override void OpenWindow()
	{
		base.OpenWindow();
		// Hides the ranking template so that only its clones are visible.
		mOneInfo.SetActiveRecursively(false);
		GameClient.Instance.m_curBossFight.m_script = this;
		// Family fights hide the normal buff panel and the finish timer. Other fights hide the
		// family buff panel instead.
		if(GameClient.Instance.m_curBossFight.m_curType == eBF_Type.bf_family)
		{
			mObjBuf.SetActiveRecursively(false);
			mObjFinishTime.SetActiveRecursively(false);
		}
		else
		{			
			mObjBufFam.SetActiveRecursively(false);
		}
		
		mInfoFam.text = string.Empty;
	}
	public void OnGetChildrenMessage(GameObject childObj)
    {
		if(childObj.name == "btnClear")
		{
			GameClient.Instance.m_curBossFight.ApplyClear();
		}else if(childObj.name == "btnBuf"){
			GameClient.Instance.m_curBossFight.GetState();
		}
	}
	/// <summary>
	/// Rebuilds the ranking from scratch and updates the player's own damage line.
	/// </summary>
	public void UpdateTopInfo(int mydmg,List<sTopInfo> lst)
	{
        foreach (GameObject obj in mLstObj)
        {
            Destroy(obj);
        }
        mLstObj.Clear();
		// Damage above 100000 is shown in units of ten thousand with integer division, so 256789
		// becomes "25W".
		if(mydmg > 100000)
		{
			mMyInfo.text = (mydmg / 10000).ToString() + "W";
		}else{
			mMyInfo.text = mydmg.ToString();
		}
		// A list of more than five entries leaves the ranking empty, because the old rows were
		// already destroyed above.
		if(lst.Count > 5)
		{
			return ;
		}
		int index = 0;

		foreach(sTopInfo info in lst)
		{
			GameObject item = Instantiate(mOneInfo) as GameObject;
			if(null == item)
				continue;
			item.name = index.ToString() + "_top" ;
			item.transform.parent = mInfoFathrt;
			// Rows stack downward 28 units apart. Index 0 is at y 0 and index 2 at y -56.
			item.transform.localPosition = new Vector3(0,-index * 28,-1f);
			item.transform.localScale = new Vector3(1f,1f,1f);
			index ++;
			UILabel[] labels = item.GetComponentsInChildren<UILabel>();
			foreach(UILabel label in labels)
			{
				if(label.name == "name")
				{
					// index has already been incremented, so ranks shown are 1-based: the first
					// row reads "1. name".
					label.text = index.ToString() + ". " + info.name;
				}
				else
				{
					// Any label other than "name" receives the damage value.
					label.text = info.dmg.ToString();
				}
			}
			mLstObj.Add(item);
		}
	}
	
	/// <summary>
	/// Sets a new target HP and starts the drain animation. Negative HP is clamped to 0.
	/// </summary>
	public void UpdateHp(int curHp,int maxHp)
	{
		mMaxBossHp = maxHp;
		if(curHp < 0)
		{
			mBossHp = 0;
		}
		else
		{
			mBossHp = curHp;
		}
		// Splits the drop over about 15 frames. For example, 1000 shown and 700 target gives 20
		// per frame; a drop of 10 gives 0, which is raised to 1. A rise in HP gives a negative
		// step and returns without animating.
		nChaValue = (mCurBossHp - mBossHp) / 15;
		if(nChaValue < 0)
			return ;
		if( nChaValue == 0)
			nChaValue = 1;
		mbChange = true;
	}
	
	/// <summary>
	/// Sets HP immediately with no animation and cancels any drain in progress. The displayed value
	/// is synced so later UpdateHp calls measure from here.
	/// </summary>
	public void UpdateHpEx(int curHp,int maxHp)
	{
		mBossHp = curHp;
		mMaxBossHp = maxHp;
		mCurBossHp = curHp;
		if(null != mProBar)
		{
			mProBar.text = curHp.ToString() + "/" + maxHp.ToString();
		}
		
		if(null != mBar)
		{
			mBar.fillAmount = (float)curHp/(float)maxHp;
		}
		mbChange = false;
	}
	
	/// <summary>
	/// Forces the bar to empty and keeps the last known max for the text.
	/// </summary>
	public void Over()
	{
		mBossHp = 0;
		mCurBossHp = 0;
		if(null != mProBar)
		{
			mProBar.text = "0/" + mMaxBossHp.ToString();
		}
		
		if(null != mBar)
		{
			mBar.fillAmount = 0f;
		} 
	}
	/// <summary>
	/// Pads single digits, so 7 becomes "07".
	/// </summary>
	public void SetTime(long nTime)
	{
		if(null != mTime)
		{
			if(nTime < 10)
			{
				mTime.text = "0" + nTime.ToString();
			}else{
				mTime.text = nTime.ToString();
			}
			
			// The countdown object is hidden once time reaches 0 and shown again while time is
			// positive. The first expiry also sets the UIManager scene flag.
			if(nTime <= 0 && mColTime.active)
			{
				mColTime.SetActiveRecursively(false);
				if(!UIManager.Instance.m_bSceneWhirl)
				{
					UIManager.Instance.m_bSceneWhirl = true;
				}
			}
			else if(nTime > 0 && !mColTime.active)
			{
				mColTime.SetActiveRecursively(true);
			}
		}
	}
	void SetFinishTime()
	{
		BossFight tmpFight = GameClient.Instance.m_curBossFight;
		if(null != tmpFight)
		{
			// The remaining time is split by 3600 and 60. For example, 3725 becomes "1:02:05": the
			// hours are not padded, but minutes and seconds are.
			long tmptm = tmpFight.m_finishTime - tmpFight.GetSysTicks();
			if(tmptm > 0)
			{
				long nHour = tmptm / 3600;
				long nMin = (tmptm % 3600)/60;
				long nSec = (tmptm % 3600) % 60;
				string min;
				if(nMin < 10)
				{
					min = "0" + nMin.ToString();
				}
				else
				{
					min = nMin.ToString();
				}
				string sec;
				if(nSec < 10)
				{
					sec = "0" + nSec.ToString();
				}
				else
				{
					sec = nSec.ToString();
				}
				mFinishTime.text =  nHour .ToString() + ":"+min +  ":" + sec;
			}else{
				mFinishTime.text = "0:0:0";
			}
		}
	}
	
	public void UpdateStateInfoEx(int count)
	{
		// count is followed by a literal "0%", so 3 participants show a "+30%" damage line.
		mInfoFam.text = "伤害[00ff00]+" + count.ToString() + "0%\n\n[ffffff]当前参战：[00ff00]" + count.ToString() + "[ffffff]人";
	}
	public void UpdateStateInfo(int nGoldVal,string info)
	{
		if(mStateObj == null)
			return ;
		// A value of -1 hides the state panel. Any other value shows it with the amount.
		if(nGoldVal == - 1)
		{
			mStateObj.SetActiveRecursively(false);
		}
		else
		{
			if(!mStateObj.active)
			{
				mStateObj.SetActiveRecursively(true);
			}
			mStateVal.text = nGoldVal.ToString() + "元宝";
			
		}
		if(null != mStateInfo)
		   mStateInfo.text = info;
	}
	/// <summary>
	/// Steps the displayed HP toward the target each frame. The step is clamped so the display
	/// never goes below mBossHp, and the text and bar are redrawn from the stepped value.
	/// </summary>
	void Update()
	{
		if(mbChange)
		{			
			if(mCurBossHp <= 0 || mCurBossHp <= mBossHp)
			{
				mbChange = false;
			}
			
			mCurBossHp -= nChaValue;
			if(mCurBossHp < mBossHp)
			{
				mCurBossHp = mBossHp;
			}
			if(null != mProBar)
			{
				mProBar.text = mCurBossHp.ToString() + "/" + mMaxBossHp.ToString();
			}
			
			if(null != mBar)
			{
				mBar.fillAmount = (float)mCurBossHp/(float)mMaxBossHp;
			}
		}
	}
	void FixedUpdate()
	{
		if(GameClient.Instance.m_curBossFight.m_curType != eBF_Type.bf_family)
			SetFinishTime();
	}
}
