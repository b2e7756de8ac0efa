/*
 * Shows the player's 49-slot bag. Awake requests bag data and maps each UIClickItem child to its
 * slot number, and UpdateBagData copies the contents of ItemManager's MyBag into those slots.
 * OpenWindow requests data again and redraws at once from whatever MyBag holds. Child button
 * clicks arrive through OnGetChildrenMessage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ObneTra;

public class InitBagUi : UiBase {

	UIClickItem[] bagItems;
	
	public Dictionary<int,Item> mItems;
	public Dictionary<int,UIClickItem> mClickItems;
	public bool mbOpen = false;
	public UILabel mSpaceNum;
	
	void Awake()
	{
		ObneTra.GameClient.Instance.getBagData(0);
		
		InitClickItemSpr();
	}
	
	public override void OpenWindow() 
	{
		base.OpenWindow();
		
		ObneTra.GameClient.Instance.getBagData(0);
		
		UpdateBagData();
		
		mbOpen = true;
	}
	
	public override void CloseWindow()
	{
		base.CloseWindow();
		mbOpen = false;
	}
	
	//收藏创建好以后更新各个封装物体显示状态
	void InitClickItemSpr()
	{
		mClickItems = new Dictionary<int, UIClickItem>();
		bagItems = gameObject.GetComponentsInChildren<UIClickItem>();
		foreach (UIClickItem item in bagItems) 
		{
			// Each slot object must be named "item" followed by its number; for example, "item12"
			// maps to slot 12, and any other name makes int.Parse throw.
			int id = int.Parse(item.name.Replace("item",""));
			mClickItems[id] = item;
			item.m_nSpaceId = id;
			// Bag id 0 marks these slots as bag slots, as opposed to 1 for the store window.
			item.SetBagId(0);
		}
	}
	
	public void UpdateBagData()
	{
		if(ObneTra.ItemManager.Instance.MyBag != null)
		{
			int count = 0;
			int curNum = 0;
			mItems = ObneTra.ItemManager.Instance.MyBag.mItems;
			// Slots 0 to 48 are walked, so mClickItems must hold all 49 keys. A slot missing from
			// mItems is shown locked (state -1), one with mItemIndex -1 is empty (state 0), and
			// one with an item is filled (state 1).
			for(int i=0; i<49;i++)
			{
				if(mItems.ContainsKey(i) == true)
				{
					count++;
					UISprite[] sprites = mClickItems[i].GetComponentsInChildren<UISprite>();
					foreach (UISprite sprite in sprites) 
					{
				   		if( sprite.name == "icon")
				   		{
							if( mItems[i].mItemIndex != -1 )
							{	
								curNum++;
						  		TItem itemInfo = ObneTra.ItemTable.Instance.getItemInfo(mItems[i].mType, mItems[i].mID);
					  			if(itemInfo != null)
					  			{
					   				sprite.atlas = ObneTra.LoadData.Instance.GetAtlasByName(itemInfo.mPicAtlas);
					   				sprite.spriteName = itemInfo.mPicName;
					   				sprite.MakePixelPerfect();
									
									UILabel itemNum = mClickItems[i].GetComponentInChildren<UILabel>();
									// The count text appears only for stacks above one.
									if(mItems[i].mItemNum > 1)
									{
					   						itemNum.text = mItems[i].mItemNum.ToString();
									}
									else
									{
										itemNum.text = string.Empty;
									}
									mClickItems[i].m_nItemIndex = mItems[i].mItemIndex;
									mClickItems[i].m_nItemID = mItems[i].mID;
									mClickItems[i].m_nItemType = mItems[i].mType;
									mClickItems[i].SetItemState(1);
					  			}
							}
							else
							{
					   				sprite.atlas = null;
									UILabel itemNum = mClickItems[i].GetComponentInChildren<UILabel>();
									itemNum.text = string.Empty;
									mClickItems[i].m_nItemID = -1;
									mClickItems[i].m_nItemType = -1;
									mClickItems[i].m_nItemIndex = -1;
									mClickItems[i].SetItemState(0);
							}
				   		} 
					}//end foreach (UISprite sprite in sprites) 
				}
				else
				{
					UISprite[] sprites = mClickItems[i].GetComponentsInChildren<UISprite>();
					foreach (UISprite sprite in sprites) 
					{
				   		if( sprite.name == "icon")
				   		{
							sprite.spriteName = "lock";
								UILabel itemNum = mClickItems[i].GetComponentInChildren<UILabel>();
								itemNum.text = string.Empty;
								mClickItems[i].m_nItemID = -1;
								mClickItems[i].m_nItemType = -1;
								mClickItems[i].m_nItemIndex = -1;
								mClickItems[i].SetItemState(-1);
				   		} 
					}
				}
			}
			// Shown as filled over present slots; for example, 12 filled slots among 30 keys in
			// mItems gives 12/30.
			mSpaceNum.text = "[8B4513]" + curNum.ToString() + "/" + count.ToString() + "[-]";
			mSpaceNum.enabled = true;
		}
	}
  
	// Use this for initialization
	void Start () {
		
		mFont = ObneTra.UIManager.Instance.MyFont;
    	UILabel[] textLabels = this.gameObject.GetComponentsInChildren<UILabel>();

    	foreach (UILabel label in textLabels) {
      		label.font = mFont;
			label.MakePixelPerfect();
    	}
		
		ObneTra.GameClient.Instance.getBagData(0);
	}
	
	/// <summary>
	/// The store button toggles: it closes a visible StoreUI, and otherwise requests store data
	/// with id 1.
	/// </summary>
	void OnGetChildrenMessage(GameObject childObj)
	{
		if(childObj.name == "CloseBtn")
		{
			ObneTra.UIManager.Instance.CloseUi(gameObject.name);
		}
		else if(childObj.name == "StoreBtn")
		{
			if(ObneTra.UIManager.Instance.isVisible("StoreUI"))
			{
				ObneTra.UIManager.Instance.CloseUi("StoreUI");
			}
			else
			{
				ObneTra.GameClient.Instance.getBagData(1);
			}
		}
		else if(childObj.name == "IBShopBtn")
		{
			 ObneTra.GameClient.Instance.openShop(1);
		}
	}
}
