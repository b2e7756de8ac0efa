/*
 * Drives the stone recasting window: it lists the player's stones over five pages of twelve slots,
 * lets the player pick one, shows its attributes, element and recast cost, and sends a recast
 * request with an optional lock. Clicks on child objects arrive in OnGetChildrenMessage, which
 * selects a stone through SetRecastStone, toggles the two mutually exclusive lock hooks or fires
 * the recast. Cost text is built from mCurRecastingInfo by DisplayCurRecastingInfo, and
 * UpdateRecastStone writes a recast result into the selected slot. Slot redraws are spread over
 * frames: setting mSetedSpaceNumber to a slot makes Update draw two slots per frame up to slot 59.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ObneTra;

public class MobStoneRecastUI: UiBase
{
    public UILabel mMoneyLabel;
    public UILabel mGoldMoneyLabel;
    public UILabel mDesc;
    public UILabel mItemName;
    public UILabel mAttriLabel;
    public UILabel mFiveEleLabel;
    public UILabel mRecastInfoLabel;
    public UILabel mSucessLabel;
    public UILabel mAttriVipLabel;
    public UILabel mVipLabel;
    public UILabel mRecastBtnName;
    public UISprite mItemImg;
    public UISprite mAttriHook;
    public UISprite mFiveEleHook;
    public UISprite mItemColor;
    public UISprite mAttriBoard;
    public UISprite mFiveEleBoard;
    public GameObject mRecastInfoObj;
    /// <summary>
    /// Slot objects, indexed the same way as mItems; DisplayStoneBag expects each one to hold a
    /// BoxCollider, a DungeonIcon, a UILabel and sprites named "pic" and "color".
    /// </summary>
    public GameObject[] mSpaces;
    public MobUITauch mTauch;
    /// <summary>
    /// Stones in slot order: slot i shows mItems[i], and any slot at or past Count is drawn empty
    /// and made unclickable.
    /// </summary>
    public List<Item> mItems = new List<Item>();
    public StoneRecastingInfo mCurRecastingInfo;
    /// <summary>
    /// Next slot for Update to redraw; -1 means idle, and 0 to 59 means a progressive redraw is
    /// running.
    /// </summary>
    public int mSetedSpaceNumber = -1;
    private Vector3 mSmallFontSize = new Vector3(24.0f, 24.0f, 1.0f);
    private Vector3 mOrgFontSize = new Vector3(28.0f, 28.0f, 1.0f);
    private Vector3 mIconScale = new Vector3(98.0f, 98.0f, 1.0f);
    private Vector3 mVecOne = new Vector3(1.0f, 1.0f, 1.0f);
    /// <summary>
    /// Item index of the selected stone, the value passed to recastingStone.
    /// </summary>
    private int mCurSelItemIndex = -1;
    /// <summary>
    /// Position of the selected stone in mItems; UpdateRecastStone writes the recast result there,
    /// so a slot must have been clicked first or the -1 index throws.
    /// </summary>
    private int mCurSelItemSpaceNum = -1;
    
	// Use this for initialization
    void Awake() 
    {
        // Every child label gets the shared UI font, then five of them are shrunk to the small
        // 24-unit scale.
        mFont = UIManager.Instance.MyFont;
        UILabel[] lableArray = gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel lb in lableArray)
        {
            lb.font = mFont;
        }
        setLableUseSmallFontSize();
    }

    private void setLableUseSmallFontSize()
    {
        mAttriLabel.transform.localScale = mSmallFontSize;
        mFiveEleLabel.transform.localScale = mSmallFontSize;
        mSucessLabel.transform.localScale = mSmallFontSize;
        mAttriVipLabel.transform.localScale = mSmallFontSize;
        mVipLabel.transform.localScale = mSmallFontSize;
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        // Asks the client for bag data, then resets to the no-selection state: description shown,
        // placeholder board, icon hidden and recast panel hidden.
        GameClient.Instance.getStoneBagData();
        mDesc.enabled = true;
        mItemColor.spriteName = "Mob_SpaceBoard";
        mItemColor.MakePixelPerfect();
        mItemImg.enabled = false;
        mRecastInfoObj.SetActiveRecursively(false);
        UpdateMoneyLabel();
        // Five pages of twelve slots give the 60 slots that Update walks through.
        mTauch.PageCount = 5;
        mTauch.CurPage = 0;
        mTauch.SwitchToNextPage(0, false);
    }

    public override void CloseWindow()
    {
        // Stops any pending per-frame slot redraw when the window closes.
        mSetedSpaceNumber = -1;
        base.CloseWindow();
    }

    public void UpdateMoneyLabel()
    {
        mMoneyLabel.text = "银币：[ffd130]" + GameClient.Instance.MyAccount.mMoney.ToString();
        mGoldMoneyLabel.text = "元宝：[ff7f32]" + GameClient.Instance.MyAccount.mGoldMoney.ToString();
    }

    public void DisplayCurRecastingInfo()
    {   
        // Nothing is written until recasting info has been supplied.
        if (mCurRecastingInfo == null)
        {
            return;
        }
        // While free recasts remain, no cost is shown, so lock surcharges only appear once the
        // free count is zero.
        if (mCurRecastingInfo.mFreeNumber > 0)
        {
            mRecastInfoLabel.text = "免费重铸次数：[ffd130]" + mCurRecastingInfo.mFreeNumber.ToString();
        }
        else
        {
            int gold = mCurRecastingInfo.mGoldMoney;
            // At most one surcharge is added because the hooks are exclusive; e.g. base 10 gold
            // with the element hook on and mLockEGoldMoney 5 shows 15.
            if (mAttriHook.enabled)
            {
                gold += mCurRecastingInfo.mLockMAGoldMoney;
            }
            else if (mFiveEleHook.enabled)
            {
                gold += mCurRecastingInfo.mLockEGoldMoney;
            }
            mRecastInfoLabel.text = "花费银币：[ffd130]" + mCurRecastingInfo.mMoney.ToString() + "[-]\n花费元宝：[ff7f32]" + gold.ToString();
        }
    }

    public void UpdateRecastStone(int itemType, int itemID, int itemIndex)
    {
        // Replaces the selected slot's stone with the recast result, redraws only that slot and
        // requests cost info for the new item index.
        mCurSelItemIndex = itemIndex;
        mItems[mCurSelItemSpaceNum].mID = itemID;
        mItems[mCurSelItemSpaceNum].mType = itemType;
        mItems[mCurSelItemSpaceNum].mItemIndex = itemIndex;
        DisplayStoneBag(mCurSelItemSpaceNum);
        GameClient.Instance.getStoneRecastingInfo(itemIndex);

        TItem itemEx = ItemTable.Instance.getItemInfo(itemType, itemID);
        mItemName.text = UIManager.Instance.mStoneColorDict[itemEx.mQuality] + itemEx.mName;
        DungeonIcon dgIcon = mItemImg.GetComponent<DungeonIcon>();
        dgIcon.mDungeonID = itemIndex;
        dgIcon.TableID = itemType.ToString() + "_" + itemID.ToString() + "_" + itemIndex.ToString();
        // Colour key is the second and third digits of the ID, e.g. 31205 gives "12"; an ID with
        // fewer than three digits makes Substring throw ArgumentOutOfRangeException.
        string colorKey = itemID.ToString().Substring(1, 2);
        dgIcon.mColor = (Color)MobStoneManager.Instance.mColorDict[colorKey];
        dgIcon.TableType = DungeonIcon.enTableType.ett_stoneitem;
        mItemColor.spriteName = "Mob_Stone" + itemEx.mQuality.ToString();
        mItemColor.MakePixelPerfect();
        string attriString = "属性:";
        // Each attribute adds a yellow name and green bonus; attributes the converter maps to an
        // empty name are skipped.
        if (itemEx.mAttributes.Count > 0)
        {
            foreach (int attriKey in itemEx.mAttributes.Keys)
            {
                string magString = MagicAttributeConverter.convertex(attriKey);
                if (magString != string.Empty)
                {
                    attriString += ("[ffcf00]" + magString + 
                        "[-][15f158]+" + MagicAttributeConverter.getAttrNum(attriKey,
                        itemEx.mAttributes[attriKey]) + "[-]");
                }
            }
        }
        mAttriLabel.text = attriString;
        mFiveEleLabel.text = "五行:" + MobStoneManager.Instance.mFiveEleDict[itemEx.mQuality];
        // The hooks are left as they were, so the chosen lock carries over to "continue
        // recasting".
        mSucessLabel.text = "仙石重铸成功";
        mRecastBtnName.text = "继续重铸";
    }

    public void SetRecastStone(Item item)
    {
        // Requests cost info for this stone, then opens the recast panel with its icon, name,
        // attributes and element.
        GameClient.Instance.getStoneRecastingInfo(item.mItemIndex);
        mDesc.enabled = false;
        mRecastInfoObj.SetActiveRecursively(true);
        TItem itemEx = ItemTable.Instance.getItemInfo(item.mType, item.mID);
        mItemName.text = UIManager.Instance.mStoneColorDict[itemEx.mQuality] + itemEx.mName;
        DungeonIcon dgIcon = mItemImg.GetComponent<DungeonIcon>();
        mItemImg.enabled = true;
        dgIcon.icon = mItemImg;
        dgIcon.mDungeonID = item.mItemIndex;
        dgIcon.TableID = item.mType.ToString() + "_" + item.mID.ToString() + "_" + item.mItemIndex.ToString();
        string colorKey = item.mID.ToString().Substring(1, 2);
        dgIcon.mColor = (Color)MobStoneManager.Instance.mColorDict[colorKey];
        dgIcon.TableType = DungeonIcon.enTableType.ett_stoneitem;
        mItemColor.spriteName = "Mob_Stone" + itemEx.mQuality.ToString();
        mItemColor.MakePixelPerfect();
        // attribute
        string attriString = "属性:";
        if (itemEx.mAttributes.Count > 0)
        {
            foreach (int attriKey in itemEx.mAttributes.Keys)
            {
                string magString = MagicAttributeConverter.convertex(attriKey);
                if (magString != string.Empty)
                {
                    attriString += ("[ffcf00]" + magString +
                        "[-][15f158]+" + MagicAttributeConverter.getAttrNum(attriKey,
                        itemEx.mAttributes[attriKey]) + "[-]");
                }
            }
        }
        mAttriLabel.text = attriString;
        // Both hooks are cleared for a newly chosen stone, so its cost starts with no lock
        // applied.
        mAttriHook.enabled = false;
        mFiveEleLabel.text = "五行:" + MobStoneManager.Instance.mFiveEleDict[itemEx.mQuality];
        mFiveEleHook.enabled = false;
        // The element lock board needs VIP 3 or higher and the attribute lock board VIP 6 or
        // higher; below that a VIP hint label is shown instead of the board.
        if (GameClient.Instance.MyAccount.mVipLevel < 3) // check vip level
        {
            mVipLabel.enabled = true;
            mFiveEleBoard.enabled = false;
        }
        else
        {
            mVipLabel.enabled = false;
            mFiveEleBoard.enabled = true;
        }
        if (GameClient.Instance.MyAccount.mVipLevel < 6)
        {
            mAttriVipLabel.enabled = true;
            mAttriBoard.enabled = false;
        }
        else
        {
            mAttriVipLabel.enabled = false;
            mAttriBoard.enabled = true;
        }
        mSucessLabel.text = "点击勾选锁定属性\n重铸后可保留被锁定属性";
        mRecastBtnName.text = "重 铸";
    }

    public void DisplayStoneBag(int spaceNum)
    {
        // Redraws one slot from mItems; spaceNum must be below mSpaces.Length.
        BoxCollider icon_collider = mSpaces[spaceNum].GetComponentInChildren<BoxCollider>();
        DungeonIcon icon = mSpaces[spaceNum].GetComponentInChildren<DungeonIcon>();
        UILabel label = mSpaces[spaceNum].GetComponentInChildren<UILabel>();
        UISprite[] sprite = mSpaces[spaceNum].GetComponentsInChildren<UISprite>();
        UISprite iconSprite = null;
        UISprite colorSprite = null;
        foreach (UISprite sp in sprite)
        {
            if (sp.name == "pic")
            {
                iconSprite = sp;
            }
            else if (sp.name == "color")
            {
                colorSprite = sp;
            }
        }
        // Everything is hidden first so that an empty slot keeps nothing from the stone it showed
        // before.
        iconSprite.enabled = false;
        icon.enabled = false;
        colorSprite.depth = 4;
        colorSprite.gameObject.active = false;
        label.enabled = false;
        // A slot with no stone loses its collider, so clicks on it go nowhere.
        if (spaceNum >= mItems.Count)
        {
            icon_collider.enabled = false;
            iconSprite.atlas = null;
        }
        else
        {
            Item item = mItems[spaceNum];
            TItem itemEx = ItemTable.Instance.getItemInfo(item.mType, item.mID);
            colorSprite.gameObject.active = true;
            colorSprite.spriteName = "Mob_Stone" + itemEx.mQuality.ToString();
            colorSprite.enabled = true;
            colorSprite.MakePixelPerfect();
            icon_collider.enabled = true;
            iconSprite.enabled = true;
            icon.enabled = true;
            icon.icon = iconSprite;
            icon.mDungeonID = item.mItemIndex;
            icon.TableID = item.mType.ToString() + "_" + item.mID.ToString() + "_" + item.mItemIndex.ToString();
            string colorKey = item.mID.ToString().Substring(1, 2);
            icon.mColor = (Color)MobStoneManager.Instance.mColorDict[colorKey];
            icon.TableType = DungeonIcon.enTableType.ett_stoneitem;
            label.text = UIManager.Instance.mStoneColorDict[itemEx.mQuality] + itemEx.mName;
            label.transform.localScale = mSmallFontSize;
            label.enabled = true;
        }
    }

    void OnGetChildrenMessage(GameObject childobj)
    {
        // Dispatches on the clicked child's name; each branch returns after handling its click.
        string name = childobj.name;
        if (name == "closeBtn")
        {
            UIManager.Instance.CloseUi(base.name);
            UIManager.Instance.OpenUi("MobStoneUI", true);
            return;
        }
        if (name == "bg")
        {
            // Slot index comes from the parent and grandparent names: "space5" under "page2" gives
            // 2*12+5 = 29; clicks on slots with no stone are ignored.
            int spaceNum = int.Parse(childobj.transform.parent.name.Replace("space", string.Empty));
            int pageNum = int.Parse(childobj.transform.parent.transform.parent.name.Replace("page", string.Empty));
            int spaceIndex = pageNum * 12 + spaceNum;
            if (spaceIndex < mItems.Count)
            {
                mCurSelItemSpaceNum = spaceIndex;
                mCurSelItemIndex = mItems[spaceIndex].mItemIndex;
                SetRecastStone(mItems[spaceIndex]);
            }
            return;
        }
        if (name == "fiveeleboard")
        {
            // Same VIP threshold that SetRecastStone uses to show this board, so clicks below it
            // do nothing.
            if (GameClient.Instance.MyAccount.mVipLevel < 3)
            {
                return;
            }
            // Toggles this lock; turning it on clears the other hook, and the cost text is
            // refreshed either way.
            mFiveEleHook.enabled = !mFiveEleHook.enabled;
            if (mFiveEleHook.enabled)
            {
                mAttriHook.enabled = false;
            }
            DisplayCurRecastingInfo();
            return;
        }
        if (name == "attriboard")
        {
            if (GameClient.Instance.MyAccount.mVipLevel < 6)
            {
                return;
            }
            mAttriHook.enabled = !mAttriHook.enabled;
            if (mAttriHook.enabled)
            {
                mFiveEleHook.enabled = false;
            }
            DisplayCurRecastingInfo();
            return;
        }
        if (name == "stoneMainBtn") // stone main page
        {
            UIManager.Instance.CloseUi(base.name);
            UIManager.Instance.OpenUi("MobStoneUI", true);
            return;
        }
        if (name == "stoneCombineBtn") // stone combine
        {
            UIManager.Instance.CloseUi(base.name);
            UIManager.Instance.OpenUi("MobStoneCombineUI", true);
            return;
        }
        if (name == "recastBtn") // recasting stone
        {
            // The attribute lock is checked first, though only one hook can be on at a time; with
            // neither on, a normal recast is sent.
            if (mAttriHook.enabled) // check lock attribute
            {
                GameClient.Instance.recastingStone(mCurSelItemIndex, StoneRecastingOption.SRO_LockMagicAttribute);
                return;
            }
            if (mFiveEleHook.enabled)
            {
                GameClient.Instance.recastingStone(mCurSelItemIndex, StoneRecastingOption.SRO_LockElement);
                return;
            }
            GameClient.Instance.recastingStone(mCurSelItemIndex, StoneRecastingOption.SRO_Normal);
        }
    }

	// Update is called once per frame
	void Update () 
    {
        // Draws up to two slots per frame; the inner check is needed because the first pass can
        // reset the counter to -1 at slot 59, e.g. starting at 58 draws 58 and 59, then goes idle.
        if (mSetedSpaceNumber >= 0 && mSetedSpaceNumber < 60)
        {
            for (int i = 0; i < 2; ++i)
            {
                if (mSetedSpaceNumber >= 0 && mSetedSpaceNumber < 60)
                {
                    DisplayStoneBag(mSetedSpaceNumber);
                    if (mSetedSpaceNumber == 59)
                    {
                        mSetedSpaceNumber = -1;
                    }
                    else
                    {
                        ++mSetedSpaceNumber;
                    }
                }
            }
        }
	}
}
