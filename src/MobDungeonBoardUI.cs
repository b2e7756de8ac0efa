/*
 * Shows the current map's dungeons as up to three horizontally paged screens of buttons.
 * OpenWindow asks GameClient for the map's dungeon list and the vitality purchase info, and covers
 * the board with mClipBoard meanwhile. The reply arrives in OnGetDungeonList, which records each
 * dungeon's state and the sorted group ids; UpdateBoard then rebuilds the buttons and picks the
 * page. Buttons are named Button_<id>_<tag> or Icon_<id>_<tag>, and OnGetChildrenMessage parses
 * those names to enter a dungeon or open the sweep screen. The touch script reports page changes
 * through OnPageChanged, which refreshes the page title.
 */
using UnityEngine;
using ObneTra;
using System.Collections.Generic;
using System;

public class MobDungeonBoardUI : UiBase 
{
	public GameObject buttonPrefab;
	public GameObject buttons;
	public UILabel dungeonTitle;
    public UILabel dungeonAct;
	public UISprite mClipBoard;
	/// <summary>
	/// Keyed by dungeon id for each dungeon in the server reply. The value is the reply's mOk flag,
	/// which enables the sweep button and the name label.
	/// </summary>
	private Dictionary<int,bool> mDungeonInfo;
	/// <summary>
	/// Distinct dungeon group ids, sorted ascending. An entry's index is the page number used when
	/// jumping to a target dungeon.
	/// </summary>
	private List<int> mDungeonPages;
	/// <summary>
	/// The highest group id among the dungeons drawn; UpdateBoard only draws groups 1 to 3.
	/// </summary>
	private int mTotalPage;
	/// <summary>
	/// Zero-based page; DisplayPage looks up the group id mCurPage + 1.
	/// </summary>
	private int mCurPage;
	public GameObject mArrowPanel;
	private List<GameObject> mDots = new List<GameObject>();
	
	private MobUIDrag mDragScript;
	private MobUITauch mTauchScript;
	
	private UILabel mBuyTiliTime;
	
	/// <summary>
	/// Routes the touch script's messages to this panel and finds the label that shows vitality
	/// purchase info.
	/// </summary>
	void Awake()
	{
		mTauchScript = gameObject.GetComponentInChildren<MobUITauch>();
		mTauchScript.mSendMsgObj = gameObject;
		
		mDungeonInfo = new Dictionary<int,bool>();
		mDungeonPages = new List<int>();

		UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
		mFont = UIManager.Instance.MyFont;
		foreach(UILabel label in labels)
		{
			label.font = mFont;
			if(label.name == "buytilitime")
			{
				mBuyTiliTime = label;
			}
		}
    }
	
	public override void OpenWindow()
	{
		base.OpenWindow();
		// Covers the board until OnGetDungeonList hides it again.
		mClipBoard.enabled = true;
		//停止自动寻路
		GameClient.Instance.StopShowAutoFindWay();
		
		mCurPage = 0;
		
		Account account = GameClient.Instance.MyAccount;
		if(account != null)
		{
			// The board is built only when the reply reaches OnGetDungeonList, so nothing is drawn
			// here.
			GameClient.Instance.getDungeonList(account.mMapID);
		}
		
		GameClient.Instance.getUseGoldMoneyInfo(UseGoldMoneyTarget.UGMT_BuyVitality, 0, 0);
		// Re-enables the add-vitality button, which OnGetChildrenMessage disables after one
		// purchase request.
		UIManager.Instance.mCanBuyVitality = true;
		
		mArrowPanel.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Clears the target-dungeon request, so the next open falls back to the last page reached.
	/// </summary>
	public override void CloseWindow()
	{
		UIManager.Instance.m_bShowDungeonTip = false;
		UIManager.Instance.m_nDungeonTipNum = -1;
		base.CloseWindow();
	}
	
	/// <summary>
	/// nTime is the number of purchases left and nMoney the price. At zero or below, only the count
	/// is shown.
	/// </summary>
	public void UpdateIBTili(int nTime, int nMoney)
	{
		if(nTime <= 0)
		{
			mBuyTiliTime.text = "[e5f3f2]剩余购买次数 0次";
			return;
		}
		mBuyTiliTime.text = "[e5f3f2]消耗[-][ff7f32]" + nMoney.ToString() + "元宝[-][e5f3f2]购买40点体力\n剩余购买次数 [-][ffd130]" + nTime.ToString() + "次";
	}

    public void UpdateActLabel()
    {
        Account account = GameClient.Instance.MyAccount;
        if (account == null)
            return;

        // Vitality is shown against a fixed cap of 200.
        dungeonAct.text = "[e5f3f2]体力：[-][ffd130]" + account.mVitality.ToString() + "/200[-]";
        dungeonAct.enabled = true;
        dungeonAct.MakePixelPerfect();
    }
	
	public void OnGetDungeonList(DungeonInfo[] info)
	{
		mDungeonInfo.Clear();
		mDungeonPages.Clear();
		Account account = GameClient.Instance.MyAccount;
		if(account != null)
		{
            UpdateActLabel();

			int mapId = account.mMapID;
			Dictionary<int,TMap> mapTables = ObneTra.MapTable.Instance.mMaps;
			// Page ids are taken from every dungeon in the table, not only this map's ones. This
			// happens only when the current map exists in the map table.
			if(mapTables.ContainsKey(mapId) == true)
			{
				Dictionary<int,TDungeon> dungeonTables = ObneTra.DungeonTable.Instance.mDungeons;
				//记录页数
				Dictionary<int,int> pages = new Dictionary<int, int>();
				foreach(TDungeon dungeon in dungeonTables.Values)
				{
					int groupId = dungeon.mDungeonGroupID;
					if(pages.ContainsKey(groupId) == false)
					{
						pages[groupId] = 1;
						mDungeonPages.Add(groupId);
					}
				}
			}
		}
		//记录界面显示信息
		foreach(DungeonInfo dungeon in info)
		{
			// A later entry with the same id overwrites an earlier one.
			mDungeonInfo[dungeon.mDungeonID] = dungeon.mOk; 
		}
		mDungeonPages.Sort();
		
		//更新版面
		UpdateBoard();
		
		//是否需要开启到某个副本按钮
		if(UIManager.Instance.m_bShowDungeonTip == true)
		{
			//根据目标副本停止在某一页
			if(UIManager.Instance.m_nDungeonTipNum != -1)
			{
				// With a target dungeon, mCurPage becomes the index of that dungeon's group in the
				// sorted list. For example, groups [1,2,3] and a target in group 2 give page 1.
				// UpdateBoard then runs a second time so the touch script jumps to that page.
				Dictionary<int,TDungeon> dungeonTables = ObneTra.DungeonTable.Instance.mDungeons;
				foreach(TDungeon dungeon in dungeonTables.Values)
				{
					if(UIManager.Instance.m_nDungeonTipNum == dungeon.mID)
					{
						for(int i = 0; i < mDungeonPages.Count; i++)
						{
							if(mDungeonPages[i] == dungeon.mDungeonGroupID)
							{
								mCurPage = i;
								break;
							}
						}
					}
				}
			}
			//更新
			UpdateBoard();
		}
		
		mClipBoard.enabled = false;
	}
    
    /// <summary>
    /// Destroys and recreates every button on each call, so it can safely run twice for one reply.
    /// </summary>
    void UpdateBoard()
	{
		Account account = GameClient.Instance.MyAccount;
		if(account != null)
		{
			//删除所有子按钮
			Transform[] transforms = buttons.GetComponentsInChildren<Transform>();
			// GetComponentsInChildren includes the container's own transform, which is skipped so
			// that only its children are destroyed.
			foreach(Transform t in transforms)
			{
				if(t.gameObject != buttons)
				{
					GameObject.Destroy(t.gameObject);
				}
			}
			
			//创建页数
			GameObject page1 = new GameObject();
			GameObject page2 = new GameObject();
			GameObject page3 = new GameObject();
            page1.transform.parent = buttons.transform;
            page2.transform.parent = buttons.transform;
            page3.transform.parent = buttons.transform;
			// Three fixed page containers 855 units apart. Group 1, 2 and 3 dungeons go to page1,
			// page2 and page3; other groups are not drawn.
			page1.transform.localPosition = new Vector3(0,0,0);
			page2.transform.localPosition = new Vector3(855,0,0);
            page3.transform.localPosition = new Vector3(1710,0,0);
			page1.transform.localScale = new Vector3(1,1,1);
			page2.transform.localScale = new Vector3(1,1,1);
            page3.transform.localScale = new Vector3(1,1,1);
            page1.layer = 8;
            page2.layer = 8;
            page3.layer = 8;
            page1.name = "page1";
            page2.name = "page2";
            page3.name = "page3";
			
			int mapId = account.mMapID;
			Dictionary<int,TMap> mapTables = ObneTra.MapTable.Instance.mMaps;
			if(mapTables.ContainsKey(mapId) == true)
			{
				TMap map = mapTables[mapId];
				Dictionary<int,TDungeon> dungeonTables = ObneTra.DungeonTable.Instance.mDungeons;
				int page = 1;
				// Walks the map's dungeon list in its own order. Dungeons missing from the server
				// reply get no button.
				foreach(int dungeonId in map.mDungeons)
				{
					if(mDungeonInfo.ContainsKey(dungeonId) == true)
					{
						TDungeon dungeon = dungeonTables[dungeonId];
						if(dungeon.mDungeonGroupID == 1 || dungeon.mDungeonGroupID == 2 || dungeon.mDungeonGroupID == 3)
						{
							// page ends as the highest group reached and sets the page count;
							// starting at 1 keeps at least one page.
							if(dungeon.mDungeonGroupID > page)
							{
								page = dungeon.mDungeonGroupID;
							}
							
							
							int posX = dungeon.mIconX;
							int posY = dungeon.mIconY;
							
							Vector3 pos = new Vector3(posX,posY,0);
							// The parent is set after instantiation, so localPosition is assigned
							// again to place the icon coordinates in page space.
							GameObject dungeonButtons = Instantiate(buttonPrefab,pos,Quaternion.identity) as GameObject;
							Transform dungeonButtonsTransform = dungeonButtons.transform;
							if(dungeon.mDungeonGroupID == 1)
							{
								dungeonButtonsTransform.parent = page1.transform;
							}
							else if(dungeon.mDungeonGroupID == 2)
							{
								dungeonButtonsTransform.parent = page2.transform;
							}
							else if(dungeon.mDungeonGroupID == 3)
							{
								dungeonButtonsTransform.parent = page3.transform;
							}
								
							dungeonButtonsTransform.localScale = new Vector3(1,1,1);
							dungeonButtonsTransform.localPosition = pos;
							dungeonButtons.layer = 8;
							dungeonButtons.name = "Dungeon_" + dungeonId;
							
							//按钮下部label
							UILabel label = dungeonButtons.GetComponentInChildren<UILabel>();
							if(label != null)
							{
								if(mDungeonInfo.ContainsKey(dungeonId) == false)
								{
									label.enabled = false;
								}
								else
								{
									label.font = UIManager.Instance.MyFont;
									label.effectStyle = UILabel.Effect.None;
									label.text = "[ddc800]" + dungeon.mName + "[-]";
									label.MakePixelPerfect();
								}
							}
							
							// Button clicks are reported to this panel's OnGetChildrenMessage.
							MobUIClickButton[] dungeonButtonsClickButtons = dungeonButtons.GetComponentsInChildren<MobUIClickButton>();
							foreach(MobUIClickButton dungeonButton in dungeonButtonsClickButtons)
							{
								dungeonButton.mSendMessageObj = gameObject;
							}
							
							UILabel[] lbs = dungeonButtons.GetComponentsInChildren<UILabel>();
							foreach(UILabel lb in lbs)
							{
								lb.font = mFont;
								// The name label shows only for dungeons whose mOk flag is true.
								if(lb.name == "buttonname")
								{
									if(mDungeonInfo.ContainsKey(dungeonId))
									{
										if(mDungeonInfo[dungeonId])
										{
											lb.enabled = true;
										}
										else
										{
											lb.enabled = false;
									    }
									}
									else
									{
										lb.enabled = false;
									}
								}
							}
							
							UISprite[] dungeonButtonSprites = dungeonButtons.GetComponentsInChildren<UISprite>();
							foreach(UISprite dungeonButtonSprite in dungeonButtonSprites)
							{
								switch(dungeonButtonSprite.name)
								{
								//选择框
								case "sel":
									// The highlight frame shows only on the target dungeon. Here
									// the arrow marks it for players below level 18 or when mOk is
									// false; otherwise the Button case places the arrow by the
									// sweep button.
									if(dungeonId == UIManager.Instance.m_nDungeonTipNum)
									{
										if(GameClient.Instance.MyAccount.mLevel < 18 || (mDungeonInfo.ContainsKey(dungeonId) && mDungeonInfo[dungeonId] == false))
										{
											mArrowPanel.transform.localPosition = new Vector3(dungeonButtonSprite.transform.parent.transform.localPosition.x + 70f , dungeonButtonSprite.transform.parent.transform.localPosition.y + 30f, -10);
											mArrowPanel.SetActiveRecursively(true);
											mArrowPanel.GetComponentInChildren<UILabel>().text = "目标副本";
										}
										
										dungeonButtonSprite.enabled = true;
									}												
									else
									{
										dungeonButtonSprite.enabled = false;
									}
									break;
									//图标
								case "Icon":
									if(mDungeonInfo.ContainsKey(dungeonId))
									{
										dungeonButtonSprite.spriteName = "dungeonIcon";
										// Tag 0 in the name makes a click enter the dungeon.
										dungeonButtonSprite.gameObject.name = "Icon_" + dungeonId + "_" + 0;
										DungeonIcon dungeonIcon = dungeonButtonSprite.gameObject.AddComponent<DungeonIcon>();
										if(dungeonIcon)
										{
											dungeonIcon.icon = dungeonButtonSprite;
											dungeonIcon.DungeonID = dungeonId;
											dungeonIcon.TableType = DungeonIcon.enTableType.ett_dungeon;
										}
									}
									else
									{
										dungeonButtonSprite.spriteName = "lock";
										dungeonButtonSprite.MakePixelPerfect();
									}
									break;
									//按钮
								case "Button":
									// Below level 18 the whole sweep button object is deactivated.
									if(GameClient.Instance.MyAccount.mLevel < 18)
									{
										dungeonButtonSprite.transform.parent.gameObject.SetActiveRecursively(false);
									}
									if(mDungeonInfo.ContainsKey(dungeonId) == true)
									{
										if(mDungeonInfo[dungeonId] == true)
										{
											dungeonButtonSprite.enabled = true;
											// Tag 1 in the name makes a click open the sweep
											// screen.
											dungeonButtonSprite.gameObject.name = "Button_" + dungeonId + "_" + 1;
											
											if(GameClient.Instance.MyAccount.mLevel >= 18 && dungeonId == UIManager.Instance.m_nDungeonTipNum)
											{
												mArrowPanel.transform.localPosition = new Vector3(dungeonButtonSprite.transform.parent.transform.parent.transform.localPosition.x + 70f , dungeonButtonSprite.transform.parent.transform.parent.transform.localPosition.y - 70f, -10);
												mArrowPanel.SetActiveRecursively(true);
												mArrowPanel.GetComponentInChildren<UILabel>().text = "扫荡副本";
											}
										}
										else
										{
											dungeonButtonSprite.enabled = false;
										}
									}
									else
									{
										dungeonButtonSprite.spriteName = string.Empty;
										dungeonButtonSprite.enabled = false;
									}
									break;
								}
							}
						}
					}
				}
				//根据玩家信息处理当前页码
				mTotalPage = page;
				// Without a tip, the board opens on the last page reached; for example, a highest
				// group of 3 gives mCurPage 2.
				if(UIManager.Instance.m_bShowDungeonTip == false)
				{
					mCurPage = page - 1;
				}
				
				mTauchScript.PageCount = mTotalPage;
				mTauchScript.UpdateCurSlot(0, 0);
				// The page reset is skipped only when a tip is shown with no target dungeon. The
				// touch script takes the page negated, and OnPageChanged reads it back through
				// Mathf.Abs.
				if(UIManager.Instance.m_nDungeonTipNum != -1 || UIManager.Instance.m_bShowDungeonTip == false)
				{
					mTauchScript.CurPage = 0;
					mTauchScript.SwitchToNextPage(- mCurPage,false);
				}
				
				DisplayPage();
			}
		}
	}
	
	/// <summary>
	/// Any touch on the board hides the target arrow.
	/// </summary>
	private void OnTauchPressDown()
	{
		mArrowPanel.SetActiveRecursively(false);
	}
	
	public void OnPageChanged(GameObject childObj)
	{
		MobUITauch script = childObj.GetComponent<MobUITauch>();
		mCurPage = Mathf.Abs(script.CurPage);
		DisplayPage();
	}
	
	//显示页码相关副本信息
	void DisplayPage()
	{
		// Group tables are keyed by map id, then by group id; a missing entry leaves the title
		// empty.
		Dictionary<int,Dictionary<int,TDungeonGroup>> dungeonGroupTables = DungeonGroupTable.Instance.mGroupsByMapID;
		dungeonTitle.text = string.Empty;
		if(dungeonGroupTables.ContainsKey(GameClient.Instance.MyAccount.mMapID) == true)
		{
			if(dungeonGroupTables[GameClient.Instance.MyAccount.mMapID].ContainsKey(mCurPage + 1))
			{
				TDungeonGroup group = dungeonGroupTables[GameClient.Instance.MyAccount.mMapID][mCurPage + 1];
				dungeonTitle.text = "[f5dbba]" + group.mBackgroundTitleName + "[-]";
				dungeonTitle.enabled = true;
				dungeonTitle.MakePixelPerfect();
			}
		}
	}
	
	/// <summary>
	/// Every click hides the target arrow first.
	/// </summary>
	void OnGetChildrenMessage(GameObject obj)
	{
		mArrowPanel.SetActiveRecursively(false);
		switch(obj.name)
		{	
		//关闭按钮
		case "closeBtn":
			UIManager.Instance.CloseUi(this.name);
			break;
		
		//增加体力	
		case "addBtn":
			if(UIManager.Instance.mCanBuyVitality)
			{
				// The flag is cleared before the request, so repeated taps send only one purchase
				// until OpenWindow sets it again.
				UIManager.Instance.mCanBuyVitality = false;
				GameClient.Instance.useGoldMoney(UseGoldMoneyTarget.UGMT_BuyVitality, 0, 0);
			}
			break;
			
		default:
			if(obj.name.StartsWith("Button_") || obj.name.StartsWith("Icon_"))
			{
				// Expects exactly three parts (kind, dungeon id and tag), such as Button_12_1;
				// names of any other shape are ignored.
				string[] tips = obj.name.Split('_');
				if(tips.Length != 3)
				{
					return;
				}
				
				
				//体力不足提示
				if (tips[0] == "Button" || tips[0] == "Icon")
				{
					// With no vitality left, a click offers a purchase if any remain, or otherwise
					// shows a no-purchases notice, and enters nothing.
					if (GameClient.Instance.MyAccount.mVitality <= 0)
					{
                        if(GameClient.Instance.MyAccount.mBuyVitalityNum > 0)
                        {
                            GameClientAssist.Instance().PostEvent(GameClientAssist.BtnFlag.enu_vitality, GameClient.Instance.mGoldMoneyUsed);
                        }
                        else
                        {
                            GameClientAssist.Instance().PostEvent(GameClientAssist.BtnFlag.enu_vitality_num, 0);
                        }
						return;
					}
				}
				//end 体力不足提示
												
				int dungeonId = int.Parse(tips[1]);
				int tag = int.Parse(tips[2]);
				if(tag == 1)
				{
					//打开扫荡界面
					UIManager.Instance.mLastSelDungeonId = dungeonId;
					UIManager.Instance.OpenUi("MobDungeonSao", true);
					UIManager.Instance.CloseUi(this.name);
				}
				else
				{
					GameClient.Instance.MyDungeon.ApplyEnterDungeon(dungeonId);
				}
				
				// The panel closes after either action.
				UIManager.Instance.CloseUi(this.name);
			}
			break;
		}
	}
}
