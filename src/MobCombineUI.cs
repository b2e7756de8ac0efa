/*
 * Shows the item-combine window: which equipment becomes which item, which role holds the source
 * equipment, the consumed materials with owned and needed counts, and the normal and gold-paid
 * combine buttons. OpenWindow hides the role picker, shows the gold option by VIP level and asks
 * the game client for combine info using the item and paper indices kept on UIManager.
 * DisplayWindow reads UIManager's mCurCombineInfo and fills every section. Child clicks arrive in
 * OnGetChildrenMessage, which sends combine requests, toggles a role picker built from roles that
 * own matching equipment, or leaves for the screen that yields a material. UIManager's mCurCombine
 * fields carry the selection between these calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class MobCombineUI : UiBase
{
    public GameObject mChildUI;
	public UILabel mIBLabel;
    public GameObject mEquipSpace;
    public GameObject mItemSpace;
    public GameObject mTargetSpace;
    public GameObject mRoles;
    public GameObject mGoldCombineBtn;

    private bool mIsRoleOpen = false;
    /// <summary>
    /// Role picker slots, keyed by the number after "rolepic" in each sprite's name.
    /// </summary>
    private Dictionary<int, UISprite> mRoleSprDict;

    /// <summary>
    /// Item index of the equipment to consume; -1 means none is chosen and the label shows "0/1".
    /// </summary>
    private int mMainItemIndex;
    /// <summary>
    /// Cached by DisplayWindow so OnChangeSelPlayer can update it without searching the hierarchy.
    /// </summary>
    private UISprite mRoleSprite = null;
    private UISprite mRoleItemSprite = null;
    /// <summary>
    /// Cached by DisplayWindow so OnChangeOrgItem can rewrite the count without searching.
    /// </summary>
    private UILabel mRoleItemLabel = null;
    /// <summary>
    /// Colour-tagged name of the source equipment, reused as the label prefix whenever the chosen
    /// index changes.
    /// </summary>
    private string mRoleItemName;
    public ObneTra.CombineItemInfo mCombineInfo = null;

    /// <summary>
    /// Maps a picker sprite's object name to its role; filled by DisplayRoleWindow.
    /// </summary>
    public Dictionary<string, ObneTra.Role> mCanSelRoleDict;
    /// <summary>
    /// Maps a role id to that role's matching equipment item index.
    /// </summary>
    public Dictionary<int, int> mRoleOwnedEquipIndexDict;

    /// <summary>
    /// Set true in OpenWindow and cleared by the first combine-button click, so each opening sends
    /// at most one request from the two combine buttons.
    /// </summary>
    public bool mCanCombine = false;

    void Awake()
    {
        mCanSelRoleDict = new Dictionary<string, ObneTra.Role>();
        mRoleOwnedEquipIndexDict = new Dictionary<int, int>();
        mFont = ObneTra.UIManager.Instance.MyFont;
        UILabel[] labels = base.gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel label in labels)
        {
            label.font = mFont;
        }

        mRoleSprDict = new Dictionary<int, UISprite>();
        UISprite[] rolesprs = mRoles.GetComponentsInChildren<UISprite>();
        foreach (UISprite spr in rolesprs)
        {
            if (spr.name.Contains("rolepic"))
            {
                // "rolepic3" becomes key 3; DisplayRoleWindow expects keys 0 to 8.
                mRoleSprDict[int.Parse(spr.name.Replace("rolepic", string.Empty))] = spr;
            }
        }
    }

    public override void OpenWindow()
    {
        base.OpenWindow();

        // The role picker starts hidden on every opening.
        this.mChildUI.SetActiveRecursively(false);

		// Below VIP level 4 the gold combine button and its cost label are hidden; the click
		// handler repeats the same check.
		if (ObneTra.GameClient.Instance.MyAccount.mVipLevel < 4)
		{
			this.mGoldCombineBtn.SetActiveRecursively(false);
			this.mIBLabel.enabled = false;
		}
		else
		{
			this.mGoldCombineBtn.SetActiveRecursively(true);
			this.mIBLabel.enabled = true;
		}

        // The reply is shown by DisplayWindow, which reads UIManager's mCurCombineInfo.
        ObneTra.GameClient.Instance.getCombineItemInfo(ObneTra.UIManager.Instance.mCurCombineItemIndex, ObneTra.UIManager.Instance.mCurCombinePaperIndex);

        mCanCombine = true;
    }

    public override void CloseWindow()
    {
        // Clears the shared indices so the next opening starts from nothing.
        ObneTra.UIManager.Instance.mCurCombineItemIndex = -1;
        ObneTra.UIManager.Instance.mCurCombinePaperIndex = -1;
        base.CloseWindow();
    }

    void CloseRoleWindow()
    {
        mIsRoleOpen = false;

        this.mChildUI.SetActiveRecursively(mIsRoleOpen);
    }

    private void DisplayRoleWindow()
    {
        // Both maps are cleared on every toggle, including when the picker closes.
        mCanSelRoleDict.Clear();
        mRoleOwnedEquipIndexDict.Clear();
        mIsRoleOpen = !mIsRoleOpen;

        this.mChildUI.SetActiveRecursively(mIsRoleOpen);

        if (mIsRoleOpen)
        {
            // Empties all nine slots and removes their icons, so roles from an earlier opening do
            // not linger.
            for (int i = 0; i < 9; ++i)
            {
                mRoleSprDict[i].atlas = null;

                DungeonIcon di = mRoleSprDict[i].gameObject.GetComponent<DungeonIcon>();
                if (di != null)
                {
                    DestroyImmediate(di);
                }
            }

            int currindex = 0;
            // Fills slots from 0 upward with only the roles that own matching equipment, so a slot
            // number is not a role's position.
            foreach (ObneTra.Role role in ObneTra.GameClient.Instance.MyPlayer.mRoles)
            {
                int roleequipindex = GetRoleIsOwnedEqiup(role, mCombineInfo.mOriginItemType, mCombineInfo.mOriginItemID);
                if (roleequipindex != -1)
                {
                    DungeonIcon di = mRoleSprDict[currindex].gameObject.GetComponent<DungeonIcon>();
                    if (di == null)
                    {
                        di = mRoleSprDict[currindex].gameObject.AddComponent<DungeonIcon>();
                    }

                    di.icon = mRoleSprDict[currindex];
                    di.mDungeonID = role.mRoleID;
                    di.TableID = role.mRoleID.ToString();
                    di.mAdjustSize = false;
                    di.TableType = DungeonIcon.enTableType.ett_formationheadicon;

                    // Keyed by the slot's object name, which is how a rolepic click is mapped back
                    // to a role.
                    mCanSelRoleDict[di.name] = role;
                    mRoleOwnedEquipIndexDict[role.mRoleID] = roleequipindex;

                    ++currindex;
                }
            }
        }
    }

	/// <summary>
	/// Returns the item index of the first equipment whose slot equals ntype and whose id falls in
	/// the same thousand-block as id, or -1 if none does. 12345 and 12999 both divide to 12 and
	/// match; 13000 does not.
	/// </summary>
	private int GetRoleIsOwnedEqiup(ObneTra.Role role, int ntype, int id)
	{
		foreach (ObneTra.RoleEquipment re in role.mEquipments)
		{
			if (re.mPosition == ntype && re.mID / 1000 == id / 1000)
			{
				return re.mItemIndex;
			}
		}

		return -1;
	}

    public void DisplayWindow()
    {
        mCombineInfo = ObneTra.UIManager.Instance.mCurCombineInfo;
        mMainItemIndex = mCombineInfo.mMainItemIndex;

        UILabel[] dislabels = this.gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel dislabel in dislabels)
        {
            // Blanks every label except the title, the two combine-button names and the item
            // description before refilling.
            if (dislabel.name != "titlename"
                && dislabel.name != "ibcomName"
				&& dislabel.name != "comName" && dislabel.name != "itemdesc")
                dislabel.text = string.Empty;
        }

		// Cost shown for the gold-paid combine.
		mIBLabel.text = "[ffcf00]消耗：[-][15f158]" + mCombineInfo.mGoldMoneyNeed.ToString() + "元宝[-]";

        //合成物品
        ObneTra.TItem comitem = ObneTra.ItemTable.Instance.getItemInfo(mCombineInfo.mTargetItemType, mCombineInfo.mTargetItemID);

        //原始物品
        ObneTra.TItem orgitem = ObneTra.ItemTable.Instance.getItemInfo(mCombineInfo.mOriginItemType, mCombineInfo.mOriginItemID);

        //enable合成物品
        if (comitem != null && orgitem != null && mCombineInfo.mMaterialNum > 0)
        {
            // Reached only when both the target and source items are known and at least one
            // material is listed; the material section below is filled in either case.
            UISprite[] itemsprites = mTargetSpace.GetComponentsInChildren<UISprite>();
            foreach (UISprite spr in itemsprites)
            {
                if (spr.name == "pic")
                {
                    DungeonIcon di = spr.gameObject.GetComponent<DungeonIcon>();
                    if (di == null)
                    {
                        di = spr.gameObject.AddComponent<DungeonIcon>();
                    }

                    di.icon = spr;
                    di.TableID = mCombineInfo.mTargetItemType.ToString() + "_" + mCombineInfo.mTargetItemID.ToString();
                    di.TableType = DungeonIcon.enTableType.ett_item;

                    ObneTra.UIManager.Instance.OnCreateIconBackgroundColor(spr, mCombineInfo.mTargetItemType, mCombineInfo.mOriginItemID);
                }
            }

            UILabel comItemDesc = mTargetSpace.GetComponentInChildren<UILabel>();
			// The first line holds the target's quality-coloured name and star count, and each
			// attribute with a non-empty display name adds one more line.
			comItemDesc.text = ObneTra.UIManager.Instance.mColorDict[comitem.mQuality] + comitem.mName + "    " + comitem.mStrengthenTime.ToString() + "星\n[-]" ;
            foreach (int nKey in comitem.mAttributes.Keys)
            {
                string mKey = ObneTra.MagicAttributeConverter.convertex(nKey);
                if (mKey != string.Empty)
                {
                    comItemDesc.text += "[ffcf00]" + mKey + "[-] [15f158]+" + ObneTra.MagicAttributeConverter.getAttrNum(nKey, comitem.mAttributes[nKey]) + "[-]\n";
                }
            }

            comItemDesc.enabled = true;
            comItemDesc.MakePixelPerfect();

            //所使用的装备
            UISprite[] roleitemsprites = this.mEquipSpace.gameObject.GetComponentsInChildren<UISprite>();
            UILabel[] roleitemlabels = this.mEquipSpace.gameObject.GetComponentsInChildren<UILabel>();
            foreach (UILabel label in roleitemlabels)
            {
                if (label.name == "itemname")
                {
                    if (mRoleItemLabel == null)
                    {
                        mRoleItemLabel = label;
                    }

					mRoleItemName = ObneTra.UIManager.Instance.mColorDict[orgitem.mQuality] + orgitem.mName + "[-]\n";
					label.text = mRoleItemName;
                    // Shows 0/1 when no source equipment index is chosen, otherwise 1/1.
                    if (mMainItemIndex == -1)
                    {
                        label.text += "[ffcf00]0/[-][ff7200]1[-]";
                    }
                    else
                    {
                        label.text += "[ffcf00]1/1[-]";
                    }
                }
            }

            foreach (UISprite spr in roleitemsprites)
            {
                if (spr.name == "pic")
                {
                    // "pic" sprites are told apart by their parent: "item" shows the source
                    // equipment, "role" the selected role.
                    if (spr.transform.parent.name == "item")
                    {
                        if (mRoleItemSprite == null)
                        {
                            mRoleItemSprite = spr;
                        }

                        DungeonIcon di = spr.gameObject.GetComponent<DungeonIcon>();
                        if (di == null)
                        {
                            di = spr.gameObject.AddComponent<DungeonIcon>();
                        }

                        di.icon = spr;
                        di.TableID = mCombineInfo.mOriginItemType.ToString() + "_" + mCombineInfo.mOriginItemID.ToString();
                        di.TableType = DungeonIcon.enTableType.ett_item;

                        ObneTra.UIManager.Instance.OnCreateIconBackgroundColor(spr, mCombineInfo.mOriginItemType, mCombineInfo.mOriginItemID);
                    }
                    else if (spr.transform.parent.name == "role")
                    {
                        if (mRoleSprite == null)
                        {
                            mRoleSprite = spr;
                        }

                        // Restores the role chosen earlier, which UIManager keeps between
                        // openings.
                        OnChangeSelPlayer(ObneTra.UIManager.Instance.mCurCombinePlayerRoleID);
                    }
                }
            } 
        }

        // Material slots keyed by the number in their parent's name, so "item2" gives 2.
        Dictionary<int, UISprite> pdict = new Dictionary<int, UISprite>();

        //消耗物品
        UISprite[] mitemsprites = mItemSpace.GetComponentsInChildren<UISprite>();
        foreach (UISprite spr in mitemsprites)
        {
            if (spr.name == "pic")
            {
                int nindex = int.Parse((spr.transform.parent.name).Replace("item", string.Empty));
                pdict[nindex] = spr;

                // Each slot is emptied and its mNumber set to -1, which the click handler treats
                // as nothing to open.
                spr.atlas = null;
                DungeonIcon di = spr.gameObject.GetComponent<DungeonIcon>();
                if (di != null)
                {
                    Destroy(di);
                }

                MobUIClickButton mob = spr.gameObject.GetComponent<MobUIClickButton>();
                if (mob != null)
                {
                    mob.mNumber = -1;
                }
            }
        }

        int nindex2 = 0;
        // Materials go in list order into slots 0, 1 and so on, all as item type 12. An unknown
        // item or a missing slot leaves that slot empty, but the index still advances.
        foreach (ObneTra.CombineMaterialInfo comateiral in mCombineInfo.mMaterials)
        {
            ObneTra.TItem orgitem2 = ObneTra.ItemTable.Instance.getItemInfo(12, comateiral.mItemID);
            if (orgitem2 != null && pdict.ContainsKey(nindex2))
            {
                DungeonIcon di = pdict[nindex2].gameObject.AddComponent<DungeonIcon>();
                di.icon = pdict[nindex2];
                di.TableID = "12_" + comateiral.mItemID.ToString();
                di.TableType = DungeonIcon.enTableType.ett_item;

                MobUIClickButton mob = pdict[nindex2].gameObject.GetComponent<MobUIClickButton>();
                if (mob != null)
                {
                    // Stores the material's dungeon id for the click handler.
                    mob.mNumber = comateiral.mDungeonID;
                }

                ObneTra.UIManager.Instance.OnCreateIconBackgroundColor(pdict[nindex2], 12, comateiral.mItemID);

                UILabel itemlabel = pdict[nindex2].transform.parent.gameObject.GetComponentInChildren<UILabel>();
                if (itemlabel != null)
                {
					// Shows owned over needed: 3 owned of 5 gives "3/" and then "5" in the
					// shortage colour; when enough is owned, the other colour is used.
					itemlabel.text = ObneTra.UIManager.Instance.mColorDict[orgitem2.mQuality] + orgitem2.mName + "[-]\n[ffcf00]" + comateiral.mItemRealNum.ToString() + "/[-]";
                    if (comateiral.mItemRealNum < comateiral.mItemNum)
                    {
                        itemlabel.text += "[ff7200]" + comateiral.mItemNum.ToString() + "[-]";
                    }
                    else
                    {
                        itemlabel.text += "[ffcff0]" + comateiral.mItemNum.ToString() + "[-]";
                    }
                }
            }

            ++nindex2;
        }
    }

    public void CombineSucess()
    {
        // Announces the combined item by name, refreshes role detail when a role index is set,
        // then closes the window.
        ObneTra.TItem comitem = ObneTra.ItemTable.Instance.getItemInfo(mCombineInfo.mTargetItemType, mCombineInfo.mTargetItemID);
        if (comitem != null)
        {
            ObneTra.MessageBoxManager.Instance.MessageLabel("恭喜您成功合成了" + comitem.mName + "！");
        }

        if (ObneTra.UIManager.Instance.mCurCombinePlayerIndex != -1)
        {
            ObneTra.GameClient.Instance.getRoleDetailInfo(ObneTra.UIManager.Instance.mCurCombinePlayerIndex, true);
        }

        ObneTra.UIManager.Instance.CloseUi(base.name);
    }

    /************************************************************************/
    /* 事件响应
    /************************************************************************/
    public void OnChangeOrgItem(int ItemIndex)
    {
        mMainItemIndex = ItemIndex;

        // Relies on mRoleItemLabel having been cached by DisplayWindow.
        mRoleItemLabel.text = mRoleItemName;
        if (mMainItemIndex == -1)
        {
            mRoleItemLabel.text += "[ffcf00]0/[-][ff7200]1[-]";
        }
        else
        {
            mRoleItemLabel.text += "[ffcf00]1/1[-]";
        }
    }

    public void OnChangeSelPlayer(int roleID)
    {
        ObneTra.UIManager.Instance.mCurCombinePlayerRoleID = roleID;

        // Clears the portrait, then makes sure it has a collider and a click button whose
        // mSendMessageObj is this window's object.
        mRoleSprite.atlas = null;

        MobUIClickButton mobc = mRoleSprite.gameObject.GetComponent<MobUIClickButton>();
        BoxCollider box = mRoleSprite.gameObject.GetComponent<BoxCollider>();
        if (box == null)
        {
            box = mRoleSprite.gameObject.AddComponent<BoxCollider>();
        }

        if (mobc == null)
        {
            mobc = mRoleSprite.gameObject.AddComponent<MobUIClickButton>();
            mobc.mSendMessageObj = base.gameObject;
        }

        DungeonIcon icon = mRoleSprite.gameObject.GetComponent<DungeonIcon>();
        if (icon == null)
        {
            icon = mRoleSprite.gameObject.AddComponent<DungeonIcon>();
        }

        icon.icon = mRoleSprite;
        icon.mDungeonID = ObneTra.UIManager.Instance.mCurCombinePlayerRoleID;
        // TableID becomes "MobRoleUI" when either the role id or the item index is -1; otherwise
        // it is empty.
        if (ObneTra.UIManager.Instance.mCurCombinePlayerRoleID == -1 || ObneTra.UIManager.Instance.mCurCombineItemIndex == -1)
        {
            icon.TableID = "MobRoleUI";
        }
        else
        {
            icon.TableID = string.Empty;
        }

        icon.mAdjustSize = false;
        icon.TableType = DungeonIcon.enTableType.ett_formationheadicon;
    }

    public void NoticePlayerUseGoldMoneyCombine()
    {
		// Asks whether to pay mGoldMoneyNeed gold to make up missing materials. Only the cancel
		// button gets text, and the answer arrives in ProcessBoxCallBack.
		ObneTra.sMessageBoxInfo smb = new ObneTra.sMessageBoxInfo();
		smb.btnText = string.Empty;
		smb.anotherBtnText = "取消";
        smb.text = "[e5f3f2]您的材料不足，你是否花费[-][15f158]" + mCombineInfo.mGoldMoneyNeed.ToString() + "元宝[-][e5f3f2]补齐材料直接合成？";
		smb.type = ObneTra.MessageBoxType.MB_BothWithoutSel;
		smb.callback = new ObneTra.ProcessBoxCallBack(ProcessBoxCallBack);
		ObneTra.MessageBoxManager.Instance.MessageBox(smb);
    }

	void ProcessBoxCallBack(bool IsClickOk, bool isSelect)
	{
		// Confirming sends a gold-paid combine with the current source equipment index.
		if (IsClickOk)
		{
			ObneTra.GameClient.Instance.combineItem(mMainItemIndex, mCombineInfo.mCombineItemIndex, ObneTra.ItemCombineOption.ICO_UseGold);
		}
	}

    public void OnGetChildrenMessage(GameObject childObj)
    {
        if (childObj == null)
        {
            return;
        }
        
        if (childObj.name == "closeBtn")
        {
            ObneTra.UIManager.Instance.CloseUi(base.name);
        }
        else if (childObj.name == "comBtn")
        {
            if (mCanCombine)
            {
                // Cleared before sending, so repeat clicks send nothing until OpenWindow sets it
                // again.
                mCanCombine = false;
                ObneTra.GameClient.Instance.combineItem(mMainItemIndex, mCombineInfo.mCombineItemIndex, ObneTra.ItemCombineOption.ICO_Normal);
            }
        }
        else if (childObj.name == "ibcomBtn")
        {
			// The same VIP-4 threshold that hides this button in OpenWindow.
			if (ObneTra.GameClient.Instance.MyAccount.mVipLevel < 4)
			{
				return;
			}

            if (mCanCombine)
            {
                mCanCombine = false;
                ObneTra.GameClient.Instance.combineItem(mMainItemIndex, mCombineInfo.mCombineItemIndex, ObneTra.ItemCombineOption.ICO_UseGold);
            }
        }
        else if (childObj.name == "pic")
        {
            // The role portrait toggles the picker. A material slot with a stored dungeon id
            // closes this window and leaves for where that material comes from.
            if (childObj.transform.parent.name == "role")
            {
                DisplayRoleWindow();
            }
            else if (childObj.transform.parent.name.Contains("item"))
            {
                MobUIClickButton mobbutton = childObj.GetComponent<MobUIClickButton>();
                if (mobbutton != null && mobbutton.mNumber != -1)
                {
                    ObneTra.UIManager.Instance.CloseUi(base.name);
                    // item dungeon id
                    if (mobbutton.mNumber >= 10000000)
                    {
                        // Numbers of 10000000 or more go out as a "Dungeon" link; smaller ones are
                        // stored on UIManager and open "MobYXFBUI".
                        LinkTextParser.ProcessLinkEvent("Dungeon", mobbutton.mNumber.ToString());
                    }
                    else
                    {
                        ObneTra.UIManager.Instance.m_nYXDungeonNum = mobbutton.mNumber;
                        LinkTextParser.ProcessLinkEvent("OpenUi", "MobYXFBUI");
                    }
                }
            }
        }
        else if (childObj.name.Contains("rolepic"))
        {
            // Picking a role selects it, switches the source equipment to that role's matching
            // item index, and stores the role index used by CombineSucess. It then closes the
            // picker.
            if (mCanSelRoleDict.ContainsKey(childObj.name))
            {
                OnChangeSelPlayer(mCanSelRoleDict[childObj.name].mRoleID);
                OnChangeOrgItem(mRoleOwnedEquipIndexDict[mCanSelRoleDict[childObj.name].mRoleID]);
                ObneTra.UIManager.Instance.mCurCombinePlayerIndex = mCanSelRoleDict[childObj.name].mRoleIndex;
                CloseRoleWindow();
            }
        }
        else if (childObj.name == "RoleUI")
        {
            // Closes the picker without changing the selection.
            CloseRoleWindow();
        }
    }
}
