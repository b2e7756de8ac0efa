/*
 * Runs the stone-combining window. The player taps bag slots to toggle stones, whose item indices
 * are kept in mItemIdxList. Each change asks GameClient for combine info, which returns through
 * DisplayCombineInfo, and the combine button sends the same list. OnCombineSuccess then shows the
 * resulting stone. The 60 bag slots, 5 pages of 12, are redrawn a few at a time: setting
 * mSetedSpaceNumber to a slot makes Update redraw from there to slot 59.
 */
using System.Collections.Generic;
using ObneTra;
using UnityEngine;

public class MobStoneCombineUI : UiBase
{
	public UILabel mDesc;

	public UISprite mItemImg;

	public UISprite mItemColor;

	private Vector3 mSmallFontSize = new Vector3(24f, 24f, 1f);

	private Vector3 mOrgFontSize = new Vector3(28f, 28f, 1f);

	public GameObject mCombineBtn;

	/// <summary>
	/// Slots across all pages, indexed page * 12 + slot on page.
	/// </summary>
	public GameObject[] mSpaces;

	private Vector3 mIconScale = new Vector3(98f, 98f, 1f);

	public MobUITauch mTauch;

	/// <summary>
	/// Bag contents in slot order; slot n shows mItems[n], and higher slots are empty.
	/// </summary>
	public List<Item> mItems = new List<Item>();

	/// <summary>
	/// Next slot to redraw, or -1 when idle.
	/// </summary>
	public int mSetedSpaceNumber = -1;

	public UILabel mMoneyLabel;

	private Vector3 mVecOne = new Vector3(1f, 1f, 1f);

	/// <summary>
	/// Item indices of the selected stones; toggling keeps them unique.
	/// </summary>
	private List<int> mItemIdxList = new List<int>();

	private void Awake()
	{
		mFont = UIManager.Instance.MyFont;
		UILabel[] componentsInChildren = base.gameObject.GetComponentsInChildren<UILabel>();
		foreach (UILabel uILabel in componentsInChildren)
		{
			uILabel.font = mFont;
		}
		mDesc.lineWidth = 300;
	}

	/// <summary>
	/// Resets the selection, requests the bag data and shows the first of five pages with the
	/// result icon hidden.
	/// </summary>
	public override void OpenWindow()
	{
		base.OpenWindow();
		mDesc.text = "请在仙石背包中选取\n需要合成的仙石";
		mItemIdxList.Clear();
		GameClient.Instance.getStoneBagData();
		mTauch.PageCount = 5;
		mTauch.CurPage = 0;
		mTauch.SwitchToNextPage(0, false);
		mItemImg.enabled = false;
		mItemColor.enabled = false;
		UpdataMoneyLabel();
	}

	public override void CloseWindow()
	{
		// Stops any pending slot redraw so that a closed window isn't updated.
		mSetedSpaceNumber = -1;
		mItemIdxList.Clear();
		base.CloseWindow();
	}

	public void UpdataMoneyLabel()
	{
		mMoneyLabel.text = "银币：[ffd130]" + GameClient.Instance.MyAccount.mMoney;
	}

	/// <summary>
	/// A fixed placeholder text replaces either attribute when the info marks it random. Rates get
	/// two decimals, so 12.5 becomes "12.50%", and the [rrggbb]...[-] spans colour each value in
	/// the label.
	/// </summary>
	public void DisplayCombineInfo(StoneComposeInfo info)
	{
		string text = "随机";
		string text2 = "随机";
		if (!info.mRandomMagicAttribute)
		{
			text = MagicAttributeConverter.convertex((int)info.mBaseMagicAttribute);
		}
		if (!info.mRandomElement)
		{
			text2 = MobStoneManager.Instance.mFiveEleDict[(int)info.mBaseElement];
		}
		string text3 = string.Format("{0:F2}%", info.mLowPercent);
		string text4 = string.Format("{0:F2}%", info.mHighPercent);
		string text5 = "已选仙石数量：[ffd130]" + info.mStoneNum + "[-]\n[ffd130]" + info.mLowLevel + "[-]级仙石成功率：[15f158]" + text3 + "[-]\n[ffd130]" + info.mHighLevel + "[-]级仙石成功率：[9d51e5]" + text4 + "[-]\n仙石属性：" + text + "\n五行属性：" + text2 + "\n[-]合成消耗银币：[ffd130]" + info.mNeedMoney;
		mDesc.text = "[e5f3f2]" + text5;
	}

	public void OnCombineSuccess(int itemIndex, int itemType, int itemID)
	{
		mItemIdxList.Clear();
		mItemImg.enabled = true;
		TItem itemInfo = ItemTable.Instance.getItemInfo(itemType, itemID);
		DungeonIcon component = mItemImg.GetComponent<DungeonIcon>();
		component.icon = mItemImg;
		component.TableID = itemType + "_" + itemID + "_" + itemIndex;
		component.DungeonID = itemIndex;
		// The colour key is the second and third digits of the ID, for example 41203 gives "12",
		// so IDs need at least three digits.
		string key = itemID.ToString().Substring(1, 2);
		component.mColor = MobStoneManager.Instance.mColorDict[key];
		component.TableType = DungeonIcon.enTableType.ett_stoneitem;
		mItemColor.enabled = true;
		mItemColor.spriteName = "Mob_Stone" + itemInfo.mQuality;
		mItemColor.MakePixelPerfect();
		mDesc.text = UIManager.Instance.mStoneColorDict[itemInfo.mQuality] + itemInfo.mName;
	}

	private void OnGetChildrenMessage(GameObject childobj)
	{
		string text = childobj.name;
		if (text == "closeBtn")
		{
			UIManager.Instance.CloseUi(base.name);
			UIManager.Instance.OpenUi("MobStoneUI", true);
		}
		else if (text == "stoneMainBtn")
		{
			UIManager.Instance.CloseUi(base.name);
			UIManager.Instance.OpenUi("MobStoneUI", true);
		}
		else if (text == "stoneRecastBtn")
		{
			UIManager.Instance.CloseUi(base.name);
			UIManager.Instance.OpenUi("MobStoneRecastUI", true);
		}
		else if (text == "bg")
		{
			// The slot is read from the parent "spaceN" and grandparent "pageM" names, for example
			// page 2, space 5 gives 29. Taps on empty slots do nothing.
			int num = int.Parse(childobj.transform.parent.name.Replace("space", string.Empty));
			int page = int.Parse(childobj.transform.parent.transform.parent.name.Replace("page", string.Empty));
			int num2 = page * 12 + num;
			if (num2 < mItems.Count)
			{
				int mItemIndex = mItems[num2].mItemIndex;
				if (mItemIdxList.Contains(mItemIndex))
				{
					mItemIdxList.Remove(mItemIndex);
					OnSelStone(num2, false);
				}
				else
				{
					mItemIdxList.Add(mItemIndex);
					OnSelStone(num2, true);
				}
				// With no stones left selected the prompt returns; otherwise an unknown-stone
				// frame is shown while the combine info is requested.
				if (mItemIdxList.Count < 1)
				{
					mDesc.text = "请在仙石背包中选取\n需要合成的仙石";
					mItemImg.enabled = false;
					mItemColor.enabled = false;
				}
				else
				{
					mItemImg.enabled = false;
					mItemColor.enabled = true;
					mItemColor.spriteName = "Mob_UnknownStone";
					mItemColor.MakePixelPerfect();
					GameClient.Instance.getStoneComposeInfo(mItemIdxList);
				}
			}
		}
		else if (text == "combineBtn" && mItemIdxList.Count > 0)
		{
			GameClient.Instance.composeStone(mItemIdxList);
		}
	}

	/// <summary>
	/// Only the child sprite named "sel" is switched.
	/// </summary>
	public void OnSelStone(int spaceNum, bool isSel)
	{
		UISprite[] componentsInChildren = mSpaces[spaceNum].GetComponentsInChildren<UISprite>();
		foreach (UISprite uISprite in componentsInChildren)
		{
			if (uISprite.name == "sel")
			{
				if (isSel)
				{
					uISprite.enabled = true;
				}
				else
				{
					uISprite.enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// Hides every part of the slot first. An empty slot also loses its collider so it can't be
	/// tapped; a filled one gets icon, quality frame, name and tooltip data. The slot needs
	/// children named "pic" and "color".
	/// </summary>
	public void DisplayStoneBag(int spaceNum, bool isSel)
	{
		BoxCollider componentInChildren = mSpaces[spaceNum].GetComponentInChildren<BoxCollider>();
		DungeonIcon componentInChildren2 = mSpaces[spaceNum].GetComponentInChildren<DungeonIcon>();
		UILabel componentInChildren3 = mSpaces[spaceNum].GetComponentInChildren<UILabel>();
		UISprite[] componentsInChildren = mSpaces[spaceNum].GetComponentsInChildren<UISprite>();
		UISprite uISprite = null;
		UISprite uISprite2 = null;
		UISprite[] array = componentsInChildren;
		foreach (UISprite uISprite3 in array)
		{
			if (uISprite3.name == "pic")
			{
				uISprite = uISprite3;
			}
			else if (uISprite3.name == "color")
			{
				uISprite2 = uISprite3;
			}
			else if (uISprite3.name == "sel")
			{
				if (isSel)
				{
					uISprite3.enabled = true;
				}
				else
				{
					uISprite3.enabled = false;
				}
			}
		}
		uISprite.enabled = false;
		componentInChildren2.enabled = false;
		uISprite2.depth = 4;
		uISprite2.enabled = false;
		componentInChildren3.enabled = false;
		if (spaceNum >= mItems.Count)
		{
			componentInChildren.enabled = false;
			uISprite.atlas = null;
			return;
		}
		Item item = mItems[spaceNum];
		TItem itemInfo = ItemTable.Instance.getItemInfo(item.mType, item.mID);
		uISprite2.enabled = true;
		uISprite2.spriteName = "Mob_Stone" + itemInfo.mQuality;
		uISprite2.enabled = true;
		uISprite2.MakePixelPerfect();
		componentInChildren.enabled = true;
		uISprite.enabled = true;
		componentInChildren2.enabled = true;
		componentInChildren2.icon = uISprite;
		componentInChildren2.mDungeonID = item.mItemIndex;
		componentInChildren2.TableID = item.mType + "_" + item.mID + "_" + item.mItemIndex;
		string key = item.mID.ToString().Substring(1, 2);
		componentInChildren2.mColor = MobStoneManager.Instance.mColorDict[key];
		componentInChildren2.TableType = DungeonIcon.enTableType.ett_stoneitem;
		componentInChildren3.text = UIManager.Instance.mStoneColorDict[itemInfo.mQuality] + itemInfo.mName;
		componentInChildren3.transform.localScale = mSmallFontSize;
		componentInChildren3.enabled = true;
	}

	private void Update()
	{
		// Redraws two slots per frame, so a pass from slot 0 takes 30 frames. The inner check
		// stops at the slot-59 reset to -1.
		if (mSetedSpaceNumber >= 0 && mSetedSpaceNumber < 60)
		{
			for (int i = 0; i < 2; i++)
			{
				if (mSetedSpaceNumber >= 0 && mSetedSpaceNumber < 60)
				{
					DisplayStoneBag(mSetedSpaceNumber, false);
					if (mSetedSpaceNumber == 59)
					{
						mSetedSpaceNumber = -1;
					}
					else
					{
						mSetedSpaceNumber++;
					}
				}
			}
		}
	}
}
