/*
 * Drives a shop window from shared static state: the goods list, the free item, the refresh
 * counters and the timers, together with the flags ms_infoArrived and ms_infoChanged. Update polls
 * these flags each frame and either asks GameClient for fresh data or redraws through
 * DisplayGoods. DisplayGoods fills the free slot and the VIP counters, and adds one grid child per
 * good, named by its list index. Clicks arrive in OnGetChildrenMessage, which records the chosen
 * good in mGoodsIndex and opens either MobTipsUI or a confirm box. ProcessEventExCallBack then
 * sends the purchase or the refresh. mGoodsIndex and mIsRefresh let only one purchase or refresh
 * wait for confirmation at a time.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ObneTra;

public class MobMagicShopUI : UiBase
{
    /////////////////////////////////////////
    public GameObject mFreeContainer = null;
    public GameObject mConcreteFree = null;

    public GameObject mRefreshContainer = null;

    public GameObject mGoodsTemplate = null;
    public UIGrid mGoodsGrid = null;

    /////////////////////////////////////////
    public UILabel mTitleName = null;
    public UILabel mElapseTime = null;

    public UIAtlas mAtlas = null;

    /// <summary>
    /// One shop entry. An sType of -1 marks the entry as already taken, and DisplayItem then hides
    /// the slot. The purchase request is built from the pair sRewardIndex and sRewardId.
    /// </summary>
    public struct MagicShopGoods
    {
        public int sRewardIndex;
        public int sRewardId;
        public int sType;
        public int sMainID;
        public int sSubID;
        public int sCount;
        public int sMoneyType;
        public int sPrice;
    }

    private int mLimitNum = 999;

    bool mIsRefresh = false;
    bool mIsNotice = false;

    /// <summary>
    /// -1 means no purchase is waiting; any other value is the mGoods index of the good shown in
    /// the open confirm box or tips window.
    /// </summary>
    int mGoodsIndex = -1;
    public static int mGoodsNum = 0;
    private sMessageBoxInfo mBoxInfo = new sMessageBoxInfo();

    public static bool ms_infoArrived = false;
    public static bool ms_timeinfoArrived = false;
    public static bool ms_infoChanged = false;

    private static MobMagicShopUI mSelf = null;

    public static MobMagicShopUI Instance
    {
        get
        {
			if( null == mSelf )
			{
				mSelf = new MobMagicShopUI();
			}
			return mSelf;
        }
    }

	public static List<MagicShopGoods> mGoods = new List<MagicShopGoods>();
	public static MagicShopGoods mFreeItem = new MagicShopGoods();

	public static int RefreshPrice = 0;
	public static int LeftFreeCount = 0;
	public static int LeftGoldCount = 0;

    /// <summary>
    /// Both countdowns are in seconds, counted from mQueryTm. Update asks for new data once the
    /// refresh interval has passed, and it shows the close interval as the on-screen countdown.
    /// </summary>
    public static int mRefreshSecondsLeft = 0;
    public static int mCloseSecondsLeft = 0;

	public static bool msOpenOnProtocol = false;
	public static Int64 mQueryTm = 0;

	private static int mNoticeTime = 300;

	/// <summary>
	/// DateTime ticks are 100 ns units, so dividing by 10,000,000 gives whole seconds of local
	/// time.
	/// </summary>
	public static long GetSystemSeconds
	{
		get { return DateTime.Now.Ticks/10000000; }
	}

	void Awake()
	{
		mFont = UIManager.Instance.MyFont;
		UILabel[] labelArr = gameObject.GetComponentsInChildren<UILabel>();
		foreach (UILabel label in labelArr)
		{
			label.font = mFont;
		}

		mTitleName.text = "琅琊寰洞";

		mAtlas = GetComponentInChildren<UISprite>().atlas;
	}

	/// <summary>
	/// Amounts of 10000 or more are divided by 10000 and printed with no decimals plus the 万
	/// suffix. For example, 123456 becomes 12.3456, which prints as "12万", while 9999 stays "9999".
	/// </summary>
	public static string Formatprice(int num)
	{
		string strRet = string.Empty;
		if(num >= 10000)
		{
			strRet = ((float)(num)/10000).ToString("f0") + "万";
		}
		else
		{
			strRet = num.ToString();
		}

		return strRet;
	}

	/// <summary>
	/// Resets the slot's icon and count, then fills it in. Items use a DungeonIcon keyed
	/// "main_sub". Every other type uses an atlas sprite picked by the type's display name.
	/// FreeFlag leaves out the price line, and an sType of -1 hides the slot and shows the taken
	/// text.
	/// </summary>
	void DisplayItem(GameObject container, MagicShopGoods goods, bool FreeFlag)
	{
		GameObject item = container;

		DungeonIcon icon = item.transform.FindChild("icon").GetComponent<DungeonIcon>();
		if (icon == null)
		{
			icon = item.transform.FindChild("icon").gameObject.AddComponent<DungeonIcon>();
		}

		// Clears the previous sprite first, because the free-item container is redrawn on every
		// DisplayGoods call.
		if(icon.icon != null)
		{
			icon.icon.atlas = null;
			icon.icon.spriteName = string.Empty;
		}

		UILabel num = item.transform.FindChild("num").GetComponent<UILabel>();
		num.text = string.Empty;
		
		if(goods.sType != -1)
		{
			UILabel info = item.transform.FindChild("info").GetComponent<UILabel>();

			string Errorstr = string.Empty;

			UISprite color  = item.transform.FindChild("color").GetComponent<UISprite>();
			
			if(goods.sType == (int)AttributeName.AttrType_Ex.GMSHOP_AT_ITEM)
			{
				TItem item_obj = ItemTable.Instance.getItemInfo(goods.sMainID, goods.sSubID);
				if(item_obj != null)
				{
					info.text = UIManager.Instance.mColorDict[item_obj.mQuality] + item_obj.mName + "[-]";
					UIManager.Instance.OnCreateIconBackgroundColor(color, goods.sMainID, goods.sSubID);
					// A count of 1 shows no "X" label.
					if(goods.sCount > 1)
					{
						num.text  = "X" + Formatprice(goods.sCount);
					}
				}
				else
				{
					Errorstr = "Exception";
				}
			}
			else
			{
				info.text = AttributeName.g_AttributeName[goods.sType];
				item.transform.FindChild("color").GetComponent<UISprite>().spriteName = "Mob_Color2";
				item.transform.FindChild("color").GetComponent<UISprite>().atlas  = mAtlas;
				item.transform.FindChild("color").GetComponent<UISprite>().depth  = 3;
			}


			if(goods.sType != (int)AttributeName.AttrType_Ex.GMSHOP_AT_ITEM)
			{
				if(goods.sCount > 1)
				{
					num.text  = "X" + Formatprice(goods.sCount);
				}

				// Non-item goods draw on the plain UISprite of the "icon" child, not through
				// DungeonIcon.
				icon = null;
				UISprite  icon2 = item.transform.FindChild("icon").GetComponent<UISprite>();

				icon2.atlas  = mAtlas;
				icon2.depth  = 4;

				// Picks the sprite by the type's display name. A name not listed here leaves
				// spriteName unchanged by this switch.
				switch(AttributeName.g_AttributeName[goods.sType])
				{
				case "银币":
					icon2.spriteName = "icon";
					break;
				case "元宝":
					icon2.spriteName = "Mob_Gold";
					break;
				case "声望":
					icon2.spriteName = "credit";
					break;
				case "阅历":
					icon2.spriteName = "shopitise";
					break;
				case "体力":
					icon2.spriteName = "vility";
					break;
                case "财宝":
                    icon2.spriteName = "Mob_Gold";
                    break;
				}

				icon2.MakePixelPerfect();
			}
			else
			{
				icon.TableID   = goods.sMainID.ToString() + "_" + goods.sSubID.ToString();
				icon.TableType = DungeonIcon.enTableType.ett_item;
			}

			// Gold prices get the orange NGUI colour tag; "[-]" closes the colour.
			if(FreeFlag == false)
			{
				if(goods.sMoneyType == (int)(AttributeName.AttrType_Ex.GMSHOP_AT_GOLD))
				{
					info.text += "\n[f08519]" + Formatprice(goods.sPrice) + AttributeName.g_AttributeName[goods.sMoneyType] + "[-]";
				}
				else
				{
					info.text += "\n" + Formatprice(goods.sPrice) + AttributeName.g_AttributeName[goods.sMoneyType];
				}
			}
		}
		else if(goods.sType == -1)
		{
			item.transform.FindChild("color").GetComponent<UISprite>().enabled = false;
			item.transform.FindChild("info").GetComponent<UILabel>().text  = string.Empty;
			item.transform.FindChild("num").GetComponent<UILabel>().text   = string.Empty;
			item.transform.FindChild("icon").GetComponent<UISprite>().enabled = false;
			item.transform.FindChild("btnTxt").GetComponent<UILabel>().text   = "已经领取";
		}
	}

	public static int ms_curVip = 0;

	/// <summary>
	/// Also stores the VIP level in ms_curVip, so that Update can spot a later VIP change and
	/// re-query.
	/// </summary>
	public void DisplayVIPCount(int free_cnt, int money_cnt)
	{
		int vip_level = GameClient.Instance.MyAccount.mVipLevel;
		ms_curVip = vip_level;

		mRefreshContainer.transform.FindChild("Tip").GetComponent<UILabel>().text = "刷新需要\n[f08519]" + RefreshPrice + "元宝[-]";

		mRefreshContainer.transform.FindChild("vip").GetComponent<UILabel>().text = "[f08519]VIP" + vip_level + "[-]享有\n" +
			"免费刷新剩:[ffd130]" + free_cnt + "[-]次\n" +
			"元宝刷新剩:[ffd130]" + money_cnt + "[-]次";
	}

	/// <summary>
	/// Grid children are named "0", "1" and so on, because OnGetChildrenMessage parses the clicked
	/// slot's index back from its parent's name.
	/// </summary>
	public void DisplayGoods()
	{
		if(mFreeItem.sType != -1)
		{
			mConcreteFree.transform.FindChild("btnTxt").GetComponent<UILabel>().text = "免费领取";
		}

		DisplayItem(mConcreteFree, mFreeItem, true);

		DisplayVIPCount(LeftFreeCount, LeftGoldCount);

		int i = 0;
		foreach(MagicShopGoods goods in mGoods)
		{
			GameObject item_id = mGoodsGrid.AddChildFromTemplate(mGoodsTemplate, i.ToString(), false);

			DisplayItem(item_id, goods, false);
			i++;
		}

		// Deletes the children left from a longer earlier list until a name is missing. For
		// example, with 8 slots before and 6 goods now, it deletes "6" and "7" and stops at "8".
		while (true)
		{
			if( !mGoodsGrid.DelChildrenWithName( i.ToString() ) )
			{
				break;
			}
			i++;
		}

		// A selection made before this redraw may now sit at another position. It is found again
		// by its reward id and index. If it is gone, it is dropped, so a later confirm shows the
		// list-changed message.
		if(mGoodsIndex != -1)
		{
			bool bSearch = false;
			for(int j=0; j!=mGoods.Count; ++j)
			{
				if(mTmpRewardID == mGoods[j].sRewardId)
				{
					if(mTmpRewardIndex == mGoods[j].sRewardIndex)
					{
						mGoodsIndex = j;
						bSearch = true;
						break;
					}
				}
			}

			if(bSearch == false)
			{
				mGoodsIndex = -1;
			}
		}

		mGoodsGrid.Reposition();
	}

    public override void OpenWindow()
    {
        base.OpenWindow();
        mGoodsTemplate.SetActiveRecursively(false);
    }


    void Start()
    {
        mFreeContainer.transform.FindChild("content").GetComponent<UILabel>().text = "有缘人，你好！这里是琅琊寰洞，每隔4小时刷新一次。你可以在这里买到意想不到的打折商品！你我有缘，送一件礼物先！";
		mConcreteFree.transform.FindChild("btnTxt").GetComponent<UILabel>().text = "免费领取";

        mRefreshContainer.transform.FindChild("content").GetComponent<UILabel>().text = "看看可有喜欢的宝贝！点击商品便可购买！什么？不喜欢！那就点击刷新商品，换一批宝贝看看！";
        mRefreshContainer.transform.FindChild("btnTxt").GetComponent<UILabel>().text = "刷新商品";
    }

	public static int CanOpen()
	{
		return -1;
	}

	/// <summary>
	/// Sends the query and restarts the timing from now, with a 30-second re-query interval.
	/// Clearing ms_timeinfoArrived stops Update's timer checks until the next data arrives, so the
	/// request is not repeated every frame.
	/// </summary>
	public static void OpenMagicShop()
	{
		GameClient.Instance.OpenMagicShop();
		msOpenOnProtocol = false;
		mQueryTm = GetSystemSeconds;
		mRefreshSecondsLeft = 30;
		ms_timeinfoArrived = false;
	}

	/// <summary>
	/// Only one of the first three branches runs per frame, in this order: a change notice triggers
	/// a new query, new data triggers a redraw, and a VIP level change triggers a new query.
	/// </summary>
	void Update()
	{
		if(ms_infoChanged == true)
		{
			ms_infoChanged = false;

			ms_infoArrived = false;
			GameClient.Instance.OpenMagicShop();
			msOpenOnProtocol = false;
		}
		else if(ms_infoArrived == true)
		{
			ms_timeinfoArrived = true;
			DisplayGoods();
			ms_infoArrived = false;
		}
		else if(GameClient.Instance.MyAccount.mVipLevel != ms_curVip)
		{
			ms_curVip = GameClient.Instance.MyAccount.mVipLevel;
			OpenMagicShop();
		}
		
		// When the refresh interval has passed, it re-queries. If the five-minute notice was shown
		// earlier, it also announces the refresh.
		if(ms_timeinfoArrived && GetSystemSeconds >= mQueryTm + mRefreshSecondsLeft)
		{
			if(mIsNotice == true)
			{
				mIsNotice = false;
				ObneTra.MessageBoxManager.Instance.ShowHorseLamp("琅琊寰洞商品已刷新，欢迎各位前往选购！");
			}

			OpenMagicShop();
		}

		if(ms_timeinfoArrived && GetSystemSeconds < mCloseSecondsLeft + mQueryTm)
		{
			// Gives the seconds remaining. For example, with mQueryTm = 1000, mCloseSecondsLeft =
			// 600 and now = 1300, the result is 300, which fires the notice. Update runs many
			// times within that second, so mIsNotice keeps the notice from repeating.
			Int64 elapseTime = mQueryTm + mCloseSecondsLeft - GetSystemSeconds;
			if(elapseTime == mNoticeTime && mIsNotice == false)
			{
				mIsNotice = true;
				ObneTra.MessageBoxManager.Instance.ShowHorseLamp("距离琅琊寰洞商品刷新还有5分钟！");
			}

			if(elapseTime < 0)
			{
				elapseTime = 0;
			}
			mElapseTime.text = "距离刷新还剩:" + ObneTra.UIManager.Instance.GetCountDownTime((int)elapseTime, true);
		}
	}


	/// <summary>
	/// Serves both the purchase box and the refresh box. On OK it buys the waiting good if one is
	/// still valid. If the redraw dropped the good, it reports that the list changed. On cancel it
	/// clears both pending states.
	/// </summary>
	void ProcessEventExCallBack(bool isOk, bool isSelect)
	{
		if (isOk)
		{
			if(mGoodsIndex != -1)
			{
				GameClient.Instance.BuyMagicShopItem(mGoods[mGoodsIndex].sRewardIndex, mGoods[mGoodsIndex].sRewardId);
				mGoodsIndex = -1;
			}
			else if(mIsRefresh == false)
			{
				ObneTra.MessageBoxManager.Instance.MessageLabel("商品列表已发生变化");
			}

			if(mIsRefresh == true)
			{
				mIsRefresh = false;
				GameClient.Instance.RefreshMagicShop();
			}
		}
		else
		{
			mGoodsIndex = -1;
			mIsRefresh = false;
		}
	}

	/// <summary>
	/// Reuses the one mBoxInfo for every two-button confirm and routes the answer to
	/// ProcessEventExCallBack.
	/// </summary>
	public void DisplayMessage(string content)
	{
		mBoxInfo.btnText = "确定";
		mBoxInfo.anotherBtnText = "取消";
		mBoxInfo.text = content;

		mBoxInfo.type = MessageBoxType.MB_BothWithoutSel;
		mBoxInfo.callback = new ProcessBoxCallBack(ProcessEventExCallBack);
		
		MessageBoxManager.Instance.MessageBox(mBoxInfo);
	}

	/// <summary>
	/// Scans mGoods in order for the first entry with the given sRewardIndex and returns its
	/// position, or -1 if none matches.
	/// </summary>
	int GetGoodListIndexBuyGoodsServerIndex(int sidx)
	{
		int idx = 0;
		foreach(MagicShopGoods goods in mGoods)
		{
			if(goods.sRewardIndex == sidx)
			{
				return idx;
			}
			idx++;
		}
		return -1;
	}

	/// <summary>
	/// The button callback from MobTipsUI. "10buybtn" goes on to the confirm box, and any other
	/// button drops the selection. A negative mGoodsIndex here means a redraw dropped the good
	/// while the tips window was open.
	/// </summary>
	void OnBuyFromTips(string objname)
	{
		if(objname == "10buybtn")
		{
			if(mGoodsIndex < 0)
			{
				ObneTra.MessageBoxManager.Instance.MessageLabel("商品列表已发生变化");
				return;
			}

			string objname2 = string.Empty;
			if(mGoods[mGoodsIndex].sType == (int)(AttributeName.AttrType_Ex.GMSHOP_AT_ITEM))
			{
				TItem item = ItemTable.Instance.getItemInfo(mGoods[mGoodsIndex].sMainID, mGoods[mGoodsIndex].sSubID);
				objname2 = UIManager.Instance.mColorDict[item.mQuality] + item.mName + "[-]";
			}
			else if(mGoods[mGoodsIndex].sType != (int)(AttributeName.AttrType_Ex.GMSHOP_AT_ITEM))
			{
				objname2 = AttributeName.g_AttributeName[mGoods[mGoodsIndex].sType];
			}
			
			string gold = string.Empty;
			if(mGoods[mGoodsIndex].sMoneyType == (int)(AttributeName.AttrType_Ex.GMSHOP_AT_GOLD))
			{
				gold = "[f08519]";
			}
			else if(mGoods[mGoodsIndex].sMoneyType == (int)(AttributeName.AttrType_Ex.GMSHOP_AT_MONEY))
			{
				gold = "[ffffff]";
			}

			DisplayMessage("确定花费:"  + gold + Formatprice(mGoods[mGoodsIndex].sPrice) + AttributeName.g_AttributeName[mGoods[mGoodsIndex].sMoneyType] + "[-]购买\n[ffff00]" + objname2 + " X" + Formatprice(mGoods[mGoodsIndex].sCount) + "[-]吗？");
		}
		else
		{
			mGoodsIndex = -1;
		}
	}

	/// <summary>
	/// These keep the identity of the selected good, so DisplayGoods can find it again after the
	/// list is redrawn.
	/// </summary>
	static int mTmpRewardIndex = 0;
	static int mTmpRewardID = 0;
	/// <summary>
	/// Handles clicks by the clicked child's name.
	/// </summary>
	void OnGetChildrenMessage( GameObject obj )
	{
		switch(obj.name)
		{
			case "close":
			{
				ObneTra.UIManager.Instance.CloseUi("MobMagicShopUI");
			}
			break;
			case "receive":
			{
				GameClient.Instance.GetFreeMagicShopItem();
			}
			break;
			case "refresh":
			{
				// A refresh is offered only when no purchase is waiting, and the reverse holds in
				// the "rect" case, so only one confirm is ever pending.
				if(mIsRefresh == false && mGoodsIndex == -1)
				{
					mIsRefresh = true;
					DisplayMessage("确定刷新吗?");
				}
			}
			break;
			case "rect":
			{
				if(mGoodsIndex == -1 && mIsRefresh == false)
				{
					// The parent's name is the list index that DisplayGoods gave the grid child.
					mGoodsIndex = int.Parse(obj.transform.parent.name);

					TItem item = ItemTable.Instance.getItemInfo(mGoods[mGoodsIndex].sMainID, mGoods[mGoodsIndex].sSubID);

					mTmpRewardIndex = mGoods[mGoodsIndex].sRewardIndex;
					mTmpRewardID = mGoods[mGoodsIndex].sRewardId;

					string objname = string.Empty;
					if(mGoods[mGoodsIndex].sType == (int)(AttributeName.AttrType_Ex.GMSHOP_AT_ITEM))
					{
						objname = UIManager.Instance.mColorDict[item.mQuality] + item.mName + "[-]";
					}
					else if(mGoods[mGoodsIndex].sType != (int)(AttributeName.AttrType_Ex.GMSHOP_AT_ITEM))
					{
						objname = AttributeName.g_AttributeName[mGoods[mGoodsIndex].sType];
					}

					string gold = string.Empty;
					if(mGoods[mGoodsIndex].sMoneyType == (int)(AttributeName.AttrType_Ex.GMSHOP_AT_GOLD))
					{
						gold = "[f08519]";
					}
					else if(mGoods[mGoodsIndex].sMoneyType == (int)(AttributeName.AttrType_Ex.GMSHOP_AT_MONEY))
					{
						gold = "[ffffff]";
					}
					
					// Items and equipment show the tips window first. The confirm box then comes
					// from its buy button through OnBuyFromTips, so this path returns without
					// calling DisplayMessage.
					if(mGoods[mGoodsIndex].sType == (int)(AttributeName.AttrType_Ex.GMSHOP_AT_ITEM) || mGoods[mGoodsIndex].sType == (int)(AttributeName.AttrType_Ex.GMSHOP_AT_EQUIP))
					{
						UiBase ui = UIManager.Instance.getwindowui("MobTipsUI");
						if(ui != null)
						{
							MobTipsUI tips = ui as MobTipsUI;
							tips.TipType = MobTipsUI.enToolTipType.enTT_Item;
							tips.mItemNumber = mGoods[mGoodsIndex].sCount;
							tips.TipId = mGoods[mGoodsIndex].sMainID.ToString() + "_" + mGoods[mGoodsIndex].sSubID.ToString();
							tips.mBtnCallBack = new MobTipsUI.ProcessTipCallBack(OnBuyFromTips);
							tips.mTipItemRoom = MobTipsUI.ItemRoom.IR_MAGIC_SHOP;
						}
						UIManager.Instance.OpenUi("MobTipsUI", true);
						return;
					}

					DisplayMessage("确定花费:"  + gold + Formatprice(mGoods[mGoodsIndex].sPrice) + AttributeName.g_AttributeName[mGoods[mGoodsIndex].sMoneyType] + "[-]购买\n[ffff00]" + objname + " X" + Formatprice(mGoods[mGoodsIndex].sCount) + "[-]吗？");
				}
			}
			break;
		}
	}
}
