/*
 * Shows the 49-slot store the same way the bag window shows the bag. Awake hides the count label
 * and maps each UIClickItem child, named "item" plus its slot number, to that slot with bag id 1.
 * OpenWindow redraws at once from ItemManager's MyStore through DisplayWindow, which does nothing
 * while MyStore is null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ObneTra;

public class InitStoreUi : UiBase {

	public UILabel mNumLabel;
	private Dictionary<int,UIClickItem> mClickItems = new Dictionary<int, UIClickItem>();
	
	
	void Awake()
	{
		mNumLabel.font = ObneTra.UIManager.Instance.MyFont;
		// Hidden until DisplayWindow has store data to count.
		mNumLabel.enabled = false;
		InitClickItemSpr();
	}

	void InitClickItemSpr()
	{
		UIClickItem[] items = gameObject.GetComponentsInChildren<UIClickItem>();
		foreach (UIClickItem item in items) 
		{
			int id = int.Parse(item.name.Replace("item",""));
			mClickItems[id] = item;
			item.m_nSpaceId = id;
			item.SetBagId(1);
		}
	}
	
	//open store window and display store items
	public override void OpenWindow()
	{	
		base.OpenWindow();
		DisplayWindow();
	}
	
	public void DisplayWindow()
	{
		if(ObneTra.ItemManager.Instance.MyStore != null)
		{
			int count = 0;
			int curNum = 0;
			Dictionary<int,Item> items = ObneTra.ItemManager.Instance.MyStore.mItems;
			// Every slot 0 to 48 must exist in mClickItems. Slots missing from the store's items
			// are locked (state -1), items with mItemIndex -1 are empty (state 0), and the rest
			// are filled (state 1).
			for(int i=0;i<49;i++)
			{
				if(items.ContainsKey(i) == true)
				{
					count++;
					UISprite[] sprites = mClickItems[i].GetComponentsInChildren<UISprite>();
					foreach (UISprite sprite in sprites) 
					{
				   		if( sprite.name == "icon")
				   		{
							if( items[i].mItemIndex != -1 )
							{
								curNum++;
						  		// The item's atlas and sprite names come from ItemTable, looked up
						  		// by type and id.
						  		TItem itemInfo = ObneTra.ItemTable.Instance.getItemInfo(items[i].mType, items[i].mID);
					  			sprite.atlas = ObneTra.LoadData.Instance.GetAtlasByName(itemInfo.mPicAtlas);
					  			sprite.spriteName = itemInfo.mPicName;
					   			sprite.MakePixelPerfect();
					  				
									UILabel itemNum = mClickItems[i].GetComponentInChildren<UILabel>();
									if(items[i].mItemNum > 1)
									{
					   						itemNum.text = items[i].mItemNum.ToString();
									}
									else
									{
										itemNum.text = string.Empty;
									}
								mClickItems[i].m_nItemIndex = items[i].mItemIndex;
								mClickItems[i].m_nItemID = items[i].mID;
								mClickItems[i].m_nItemType = items[i].mType;
								mClickItems[i].SetItemState(1);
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
					}
				}
				else
				{
					UISprite[] sprites = mClickItems[i].GetComponentsInChildren<UISprite>();
					foreach (UISprite sprite in sprites) 
					{
				   		if( sprite.name == "icon")
				   		{
							sprite.spriteName = "lock";
							sprite.MakePixelPerfect();
							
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
			// Shows filled slots over slots present in the store; for example, 5 filled among 20
			// gives 5/20.
			mNumLabel.text = "[302208]" + curNum.ToString() + "/" +count.ToString() + "[-]";
			mNumLabel.enabled = true;
		}
	}
	
	void OnGetChildrenMessage(GameObject childObj)
	{
		// Only the close button is handled; the window closes itself by its own object name.
		if(childObj.name == "closeBtn")
		{
			ObneTra.UIManager.Instance.CloseUi(gameObject.name);
		}
	}
}
