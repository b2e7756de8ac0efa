/*
 * Shows a dungeon fight result: a victory or failure badge, one reward tile for each positive
 * reward counter, and one cloned tile per reward item. OpenWindow re-runs Awake to find the
 * template objects by child name and hide them. InitData then reads MessageBoxManager's fight
 * result, places the tiles on row y 0 and queues each tile with its target slot in mlstGobj.
 * Update slides the queued tiles toward their slots until all have arrived. A button press closes
 * the panel, and Clear resets the fixed tiles or destroys the item clones.
 */
using UnityEngine;
using ObneTra;
using System.Collections.Generic;
using System;

public class InitMobDungeonOver : UiBase 
{
	
	int mExpNum;		//用于显示经验
	int mSilverNum;		//用于显示银币
	int mSophNum;		//用于显示阅历
	bool mbIsWin;		//是否胜利
	
	
	GameObject mVictory;		//胜利图标
	GameObject mFailure;		//失败图标
	
	GameObject mItemObj;		//道具
	GameObject mObjYY;			//阅历
	GameObject mObjJJ;			//经验
	GameObject mObjGold;		//金币
	GameObject mObjMoney;		//银币
	/// <summary>
	/// Tiles waiting to slide into place, in slot order; Clear destroys the item clones and then
	/// empties the list.
	/// </summary>
	List<ObneTra.sMoveInfo> mlstGobj = new List<ObneTra.sMoveInfo>();

	/// <summary>
	/// Set at the end of InitData and cleared by Update once a frame passes with no tile moving.
	/// </summary>
	bool mMoveStart;
	/// <summary>
	/// Next free slot. InitData resets it to 0 and increments it after each tile, and AddObjToLst
	/// reads it to pick that tile's target.
	/// </summary>
	int m_curIdx;
	bool mbIsOpen;

	/// <summary>
	/// Children are matched by exact name. This lookup runs again on every OpenWindow, so all
	/// templates are hidden before InitData shows the ones it needs.
	/// </summary>
	void Awake()
	{
		ObneTra.UIManager uiInstance = ObneTra.UIManager.Instance;
		UILabel[] lbs = gameObject.GetComponentsInChildren<UILabel>();
		foreach(UILabel lb in lbs)
		{
			lb.font = uiInstance.MyFont;
		}
		
		Transform[] tfs = gameObject.GetComponentsInChildren<Transform>();
		foreach(Transform tf in tfs)
		{
			if(tf.name == "Victory")
			{
				mVictory = tf.gameObject;
				tf.gameObject.SetActiveRecursively(false);
			}
			else if(tf.name == "Failure")
			{
				mFailure = tf.gameObject;
				tf.gameObject.SetActiveRecursively(false);
			}
			else if(tf.name == "it")
			{
				mItemObj = tf.gameObject;
				tf.gameObject.SetActiveRecursively(false);
			}
			else if(tf.name == "yy")
			{
				mObjYY = tf.gameObject;
				tf.gameObject.SetActiveRecursively(false);
			}
			else if(tf.name == "jj")
			{
				mObjJJ = tf.gameObject;
				tf.gameObject.SetActiveRecursively(false);
			}
			else if(tf.name == "jin")
			{
				mObjGold = tf.gameObject;
				tf.gameObject.SetActiveRecursively(false);
			}
			else if(tf.name == "yin")
			{
				mObjMoney = tf.gameObject;
				tf.gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	/// <summary>
	/// Slots 0 to 4 sit on a row at -650, and slots 5 and up on a row drawn from -570 to -521,
	/// because integer Range excludes its max. Even slots sit 50 higher, so slot 2 ends at -600.
	/// </summary>
	float RandomPosY()
	{
		float y = 0f;
		
		if(m_curIdx >= 5)
		{
			y = UnityEngine.Random.Range(-570,-520);
		}
		else
		{
			y = UnityEngine.Random.Range(-650,-650);
		}
		
		if(m_curIdx % 2 == 0)
			y += 50;
		
		return y;
	}
	
	void AddObjToLst(GameObject obj)
	{
		sMoveInfo o = new sMoveInfo();
		o.obj = obj;
		// Five columns 90 apart starting at -180, so slot 7 gets x = 7 % 5 * 90 - 180 = 0. The
		// slot must be read before InitData increments m_curIdx.
		o.pos = new Vector3(m_curIdx % 5 * 90 -180, RandomPosY(), -0.01f);
		mlstGobj.Add(o);
	}

	//打开界面
	public override void OpenWindow()
	{
		base.OpenWindow();
		Awake();
		InitData();
	}
	
	//显示胜利页面信息
	public void InitData()
	{

		mExpNum = ObneTra.MessageBoxManager.Instance.mDungeonFightResult.mRewardExperience;
		mSilverNum = ObneTra.MessageBoxManager.Instance.mDungeonFightResult.mRewardMoney;
		mSophNum = ObneTra.MessageBoxManager.Instance.mDungeonFightResult.mRewardSophisticate;
		mbIsWin = ObneTra.MessageBoxManager.Instance.mDungeonFightResult.mWin;
			
		//显示胜负图标

		mVictory.SetActiveRecursively(true);
		// Both badges are activated, and the unused one is parked at x 9999 instead of being
		// hidden.
		mFailure.SetActiveRecursively(true);
		if ( mbIsWin )
		{
			mVictory.transform.localPosition = new Vector3(0,180,0);
			mFailure.transform.localPosition = new Vector3(9999,0,0);
		}
		else
		{
			mFailure.transform.localPosition = new Vector3(0,180,0);
			mVictory.transform.localPosition = new Vector3(9999,0,0);
		}
		
		m_curIdx = 0;

		//显示经验
		if (mExpNum > 0)
		{
			mObjJJ.SetActiveRecursively(true);
			// Tiles start on row y 0, and Update slides them to the slot that AddObjToLst
			// computes.
			mObjJJ.transform.localPosition = new Vector3(m_curIdx  * 90 - 180, 0, -0.01f);
			UILabel lb = mObjJJ.GetComponentInChildren<UILabel>();
			if ( lb != null )
			{
				lb.text = "经验[00ff00] +" + mExpNum.ToString();
			}

			AddObjToLst(mObjJJ);
			m_curIdx ++;
		}
		//显示阅历
		if (mSophNum > 0)
		{
			mObjYY.SetActiveRecursively(true);
			mObjYY.transform.localPosition = new Vector3(m_curIdx  * 90 - 180, 0, -0.01f);
			UILabel lb = mObjYY.GetComponentInChildren<UILabel>();
			if ( lb != null )
			{
				lb.text = "阅历[00ff00] +" + mSophNum.ToString();
			}
			
			AddObjToLst(mObjYY);
			m_curIdx ++;
		}
		//显示银币
		if (mSilverNum > 0)
		{
			mObjMoney.SetActiveRecursively(true);
			mObjMoney.transform.localPosition = new Vector3(m_curIdx  * 90 - 180, 0, -0.01f);
			UILabel lb = mObjMoney.GetComponentInChildren<UILabel>();
			if ( lb != null )
			{
				lb.text = "银币[00ff00] +" + mSilverNum.ToString();
			}
			
			AddObjToLst(mObjMoney);
			m_curIdx ++;
		}

		
		// Entries with no item table row are skipped without using a slot, so the next item takes
		// that index.
		foreach (ObneTra.DungeonRewardItem rewardItem in ObneTra.MessageBoxManager.Instance.mDungeonFightResult.mItems)
		{
			TItem itemInfo = ObneTra.ItemTable.Instance.getItemInfo(rewardItem.mType, rewardItem.mID);
			if (itemInfo == null)
			{
				continue;
			}
			
			// Each item clones the hidden template under the same parent and keeps the name it.
			// Clear relies on that name to destroy clones rather than reset them.
			GameObject obj = Instantiate(mItemObj) as GameObject;
			if (obj == null)
				continue;
			
			obj.transform.parent = mItemObj.transform.parent;
			obj.transform.localScale = new Vector3(1, 1, 1);
			
			obj.name = "it";
			obj.SetActiveRecursively(true);
			
			obj.transform.localPosition = new Vector3(m_curIdx  % 5 * 90 - 180, 0, -0.01f);
			UILabel lb = obj.GetComponentInChildren<UILabel>();
			if ( lb != null )
			{
				lb.text = itemInfo.mName + "[00ff00] *" + rewardItem.mNum.ToString();
			}

			DungeonIcon dungeonIcon = obj.gameObject.GetComponentInChildren<DungeonIcon>();
			if ( dungeonIcon != null )
			{
				dungeonIcon.icon = dungeonIcon.GetComponent<UISprite>();
				dungeonIcon.TableID = itemInfo.mType.ToString() + "_" + itemInfo.mID.ToString();
				dungeonIcon.TableType = DungeonIcon.enTableType.ett_item;
			}
			
			AddObjToLst(obj);
				
			m_curIdx++;
		}
		mMoveStart = true;
	}


	/// <summary>
	/// The fixed reward tiles are reused on the next open, so they are only moved back to the
	/// origin.
	/// </summary>
	void Clear()
	{
		foreach(sMoveInfo o in mlstGobj)
		{
			if (o.obj.name == "it")
			{
				GameObject.Destroy(o.obj);
			}
			else
			{
				o.obj.transform.localPosition = Vector3.zero;
			}
		}
		mlstGobj.Clear();
	}
	
	public void OnGetChildrenMessage(GameObject childObj) 
	{
		if (childObj.name == "btn_GoOn")
		{
			ObneTra.UIManager.Instance.CloseUi(this.name);
			ObneTra.MessageBoxManager.Instance.mShowFightResult = false;
			
			// After the last fight the reward panel opens, and the flag is reset so that it opens
			// only once.
			if (ObneTra.MessageBoxManager.Instance.mIsLastFight == true)
			{
				ObneTra.UIManager.Instance.OpenUi("MobDungeonReward", true);
				ObneTra.MessageBoxManager.Instance.mIsLastFight = false;
			}

			Clear();
			
			//战斗失败提示
			if(!mbIsWin)
			{
				// mbIsWin still holds this fight's result here, because Clear does not change it.
				MobNoticeUI.PostEvent(TUINotice.enNoticeReason.enr_fight_failed, GameClient.Instance.MyAccount.mLevel, 0, null);
			}
			return;
		}
		else if (childObj.name == "btn_Replay")
		{
			// Replay clears mShowedFightResult, which is a different flag from the one the
			// continue button clears.
			GameClient.Instance.MyDungeon.m_FightRender.AgainPlayFight();
			ObneTra.MessageBoxManager.Instance.mShowedFightResult = false;
			ObneTra.UIManager.Instance.CloseUi(this.name);

			Clear();
		}
	}

	void Update()
	{
		if(mMoveStart)
		{
			int moveCount = 0;
			// sMoveInfo is a class, so setting over here updates the entry stored in the list.
			foreach(sMoveInfo o in mlstGobj)
			{
				if(o.over)
					continue;

				// Being within 1 unit counts as arrived; the tile stays where it is and is not
				// snapped onto pos.
				if(Vector3.Distance(o.obj.transform.localPosition, o.pos) <= 1)
				{
					o.over = true;
					continue;
				}
				
				// A tile moves at most 30 units per frame, so one that is 600 units away needs 20
				// frames.
				o.obj.transform.localPosition = Vector3.MoveTowards(o.obj.transform.localPosition, o.pos, 30f);
				moveCount++;
			}
			
			// The animation ends on the first frame in which every tile is already marked or
			// within range.
			if(moveCount == 0)
			{
				mMoveStart = false;
			}
		}
	}
}
