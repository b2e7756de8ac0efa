/*
 * Drives the role screen: it shows one equipment panel per party role and a paged bag grid, and
 * routes their button clicks to other screens and server requests. OpenWindow refreshes the role
 * list, requests bag data and builds the role panels. Bag slots are then redrawn two per frame by
 * Update, walking mSetedSpaceNumber up through 60 slots. Clicks from child buttons arrive through
 * OnGetChildrenMessage. Buying bag space and dismissing a role are two-step flows: a click stores
 * state (mBuySpaceNumber, mCurSelFireRoleID) that a later confirmation callback reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Screen script that child buttons and the two swipe panels report back to through their
/// send-target fields, which Awake, DisplayRoleEquip, DisplayOneRoleDetail and DisplayRoleBag point
/// at this object.
/// </summary>
public class MobRoleUI : UiBase
{
    public GameObject mEquipPrefab;
    public GameObject mEquips;
    public GameObject mSpaces;
    public GameObject mStrengthTip;
    public GameObject mTrainTip;
    public GameObject mDestinyTip;
    /// <summary>
    /// One instantiated panel per role, kept in the same index order as mRoles so index i in both
    /// lists refers to the same role.
    /// </summary>
    private List<GameObject> mEquipObjList = new List<GameObject>();
    /// <summary>
    /// Local x of the first role panel; each later panel is placed mEquipWidth further right, so
    /// role 2 sits at -388 + 2 * 430 = 472.
    /// </summary>
    private float mEquipBeginPosX = -388f;
    private float mEquipPosY = -220f;
    private int mEquipWidth = 430;
    public UILabel[] mSpaceNumbers;
    public UISprite[] mSpacePics;
    public UISprite[] mSpaceNumbgs;
	public UISprite[] mSpaceColors;
    public UISprite[] mSpaceBgs;
    /// <summary>
    /// Bag contents keyed by slot index; its mItemNum is the count of unlocked slots, and any slot
    /// at or above it is drawn as locked.
    /// </summary>
    public ObneTra.Bag mItems;
    public List<ObneTra.Role> mRoles;
    MobUITauch mEquipTauch;
    MobUITauch mSpaceTauch;
    public int mCurRolePage;
    public int mCurSpacePage;
    int mMaxPerPage = 12;
    float mSpaceBeginPosX = 52f;
    float mSpacePosY = -120f;
    int mSpaceWidth = 500;
    private bool mFirstLoad;
    /// <summary>
    /// Slot that Update will draw next; -1 means no redraw is running, and any value from 0 to 59
    /// starts or continues the two-slots-per-frame sweep.
    /// </summary>
    public int mSetedSpaceNumber = -1;

    /// <summary>
    /// Maps an equipment type to the icon sprite of its slot for the role being drawn; it is shared
    /// between calls and cleared at the start of each DisplayOneRoleDetail.
    /// </summary>
    Dictionary<int, UISprite> mTempEquipDict = new Dictionary<int, UISprite>();
    Vector3 mIconScale = new Vector3(98f, 98f, 1f);
    Vector3 mVecOne = new Vector3(1f, 1f, 1f);
    /// <summary>
    /// One-based count of bag slots to buy, set when a locked slot is clicked and read by the
    /// purchase confirmation callback; -1 when no purchase is pending.
    /// </summary>
    public int mBuySpaceNumber;
    /// <summary>
    /// Role ID waiting for dismissal confirmation; -1 makes the confirmation callback do nothing.
    /// </summary>
    int mCurSelFireRoleID = -1;
    void Awake()
    {
        mFont = ObneTra.UIManager.Instance.MyFont;
		// Includes inactive children is not requested, so only labels already active at Awake
		// receive the shared font; DisplayOneRoleDetail sets it again on each panel label.
		UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
		foreach(UILabel l in labels) {
			l.font = mFont;
		}
        mCurRolePage = 0;
        mCurSpacePage = 0;
        // The touch components live on the parents of the equipment and bag containers, so both
        // containers must have a parent carrying MobUITauch or these calls fail.
        mEquipTauch = mEquips.transform.parent.gameObject.GetComponent<MobUITauch>();
        mSpaceTauch = mSpaces.transform.parent.gameObject.GetComponent<MobUITauch>();
        mEquipTauch.mSendMsgObj = this.gameObject;
        mSpaceTauch.mSendMsgObj = this.gameObject;
        mFirstLoad = true;
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        CheckTipsShow();
        mBuySpaceNumber = -1;
        // Registers this script with the UI manager only on the first open; later opens reuse that
        // registration.
        if (mFirstLoad)
        {
            mFirstLoad = false;
            ObneTra.UIManager.Instance.mRoleUiScript = this;
        }
        // Roles are sorted on the client before SortRoles caches the list, so panel order follows
        // the sorted order; DisplayRoleEquip then reads that cached list.
        ObneTra.GameClient.Instance.sortPlayerRoles();
        SortRoles();
        ObneTra.GameClient.Instance.getBagData(0);
        DisplayRoleEquip();

    }
    /// <summary>
    /// 根据引导状态检测是否显示对应的tips
    /// </summary>
    public void CheckTipsShow()
    {
        int curStep = ObneTra.GameClient.Instance.MyAccount.mGuideStep;
        var limited = ObneTra.GuideStepTable.Instance.mGuideStepUILimited;
        // Tips are hidden only when the current guide step has an entry; for a step with no entry,
        // every tip keeps whatever state it already had.
        if (limited != null && limited.ContainsKey(curStep))
        {
            // Each tip stays visible only while the step's entry lists its key; a missing key
            // hides it.
            if (!limited[curStep].ContainsKey("2Enhance"))
            {
                mStrengthTip.SetActiveRecursively(false);
            }
            if (!limited[curStep].ContainsKey("1Train"))
            {
                mTrainTip.SetActiveRecursively(false);
            }
            if (!limited[curStep].ContainsKey("0Destiny"))
            {
                mDestinyTip.SetActiveRecursively(false);
            }
        }
    }
    public override void CloseWindow()
    {
        // Clearing both fields stops a pending purchase and any unfinished slot sweep in Update
        // from carrying into the next open.
        mBuySpaceNumber = -1;
        mSetedSpaceNumber = -1;
        base.CloseWindow();
    }
    public ObneTra.Role GetRoleByCurPage()
    {
        // Returns null for a page outside the role list, such as before any roles are loaded.
        if (mCurRolePage >= 0 && mCurRolePage < mRoles.Count)
        {
            return mRoles[mCurRolePage];
        }
        return null;
    }
    public void SortRoles()
    {
        // Keeps a reference to the player's role list rather than a sorted copy, so ordering is
        // whatever sortPlayerRoles left in it.
        mRoles = ObneTra.GameClient.Instance.MyPlayer.mRoles;
    }
    public void DisplaySingleRole(ObneTra.Role role)
    {
        // Finds the panel by matching role ID to its index in mRoles; it relies on
        // DisplayRoleEquip having built a panel for that index.
        for (int i = 0; i < mRoles.Count; ++i)
        {
            if (role.mRoleID == mRoles[i].mRoleID)
            {
                DisplayOneRoleDetail(role, mEquipObjList[i]);
            }
        }
    }
    public void DisplayRoleEquip()
    {
        // Panel count comes from mRoleNum, not from mRoles.Count, so mRoles must hold at least
        // that many entries.
        int roleNumber = ObneTra.GameClient.Instance.MyPlayer.mRoleNum;
        int realNumber = 0;
        for (int i = 0; i < roleNumber; ++i)
        {
            realNumber++;
            // Panels that already exist are refilled in place; only indexes past the end of the
            // list get a new instance.
            if (mEquipObjList.Count > (i))
            {
                DisplayOneRoleDetail(mRoles[i], mEquipObjList[i]);
            }
            else
            {
                Vector3 pos = new Vector3(mEquipBeginPosX + i * mEquipWidth, mEquipPosY, 0f);
                GameObject spaceObj = Instantiate(mEquipPrefab, pos, Quaternion.identity) as GameObject;
                Transform transform = spaceObj.transform;
                transform.parent = mEquips.transform;
                transform.localScale = new Vector3(1f, 1f, 1f);
                transform.localPosition = pos;
                // Puts the new panel on layer 8, the layer the rest of the screen's UI is rendered
                // and picked on.
                spaceObj.layer = 8;
                // The "space" prefix plus index gives each panel a unique name under the equipment
                // container.
                spaceObj.name = "space" + i.ToString();
                MobUIClickButton[] clkbtns = spaceObj.GetComponentsInChildren<MobUIClickButton>();
                foreach (MobUIClickButton btn in clkbtns)
                {
                    btn.mSendMessageObj = this.gameObject;
                }
                mEquipObjList.Add(spaceObj);

                DisplayOneRoleDetail(mRoles[i], spaceObj);
            }
        }
        // Surplus panels from an earlier, larger party are destroyed from the end backwards so
        // RemoveAt never shifts an index still to be visited; with 3 roles and 5 panels, panels 4
        // and 3 go.
        if (realNumber < mEquipObjList.Count)
        {
            for (int i = mEquipObjList.Count - 1; i >= realNumber; --i)
            {
                GameObject spaceObj = mEquipObjList[i];
                mEquipObjList.RemoveAt(i);
                Destroy(spaceObj);
            }
        }
        // Resets the swipe panel to the first role every time the list is rebuilt, and
        // mCurRolePage is reset with it so GetRoleByCurPage stays in step.
        mEquipTauch.PageCount = roleNumber;
        mCurRolePage = 0;
        mEquipTauch.CurPage = 0;

        mEquipTauch.SwitchToNextPage(0, false);
    }

    private void DisplayOneRoleDetail(ObneTra.Role roleinfo, GameObject obj)
    {
        // Indexer lookup, so a role ID missing from the role table throws before anything is
        // drawn.
        ObneTra.TRole info = ObneTra.RoleTable.Instance.mRoleInfo[roleinfo.mRoleID];
        UILabel[] labels = obj.GetComponentsInChildren<UILabel>();
        UISprite[] sprites = obj.GetComponentsInChildren<UISprite>();
        float frac = 1f;
        // A maximum experience of -1 leaves the bar full; otherwise 30 of 120 gives a fill of
        // 0.25. Both values come from the main role, so every panel shows the same bar.
        if (ObneTra.GameClient.Instance.MyMainRole.mMaxExperience != -1)
        {
            frac = (float)ObneTra.GameClient.Instance.MyMainRole.mCurExperience / (float)ObneTra.GameClient.Instance.MyMainRole.mMaxExperience;
        }

        foreach (UILabel label in labels)
        {

			label.font = mFont;
            switch (label.name)
            {
                case "rolename":
                    // Role ID 0 is the player's own character: its name comes from the player
                    // record, while other roles use the table name.
                    if (roleinfo.mRoleID == 0)
                    {
                        label.text = "[e5f3f2]" + ObneTra.GameClient.Instance.MyPlayer.mName + "[-]";
                    }
                    else
                    {
                        label.text = "[e5f3f2]" + info.mName + "[-]";
                    }
                    label.enabled = true;
                    label.MakePixelPerfect();
                    break;
                case "level":
                    // Level text uses the account level, so all role panels show the same level.
                    label.text = "[ffd130]" + ObneTra.GameClient.Instance.MyAccount.mLevel.ToString() + "级[-]";
                    label.enabled = true;
                    label.MakePixelPerfect();
                    break;
                case "joblabel":
                    label.text = "[e5f3f2]职业 [-]" + "[ffd130]" + ObneTra.LoadData.Instance.m_sShipTypeName[roleinfo.mJob] + "[-]";
                    label.enabled = true;
                    label.MakePixelPerfect();
                    break;
                case "lifelabel":
                    label.text = "[e5f3f2]生命 [-]" + "[ffd130]" + roleinfo.mLife.ToString() + "[-]";
                    label.enabled = true;
                    label.MakePixelPerfect();
                    break;
                case "skilllabel":
                    label.text = "[e5f3f2]绝技 [-]" + "[ffd130]" + ObneTra.SkillEffectTable.Instance.GetSkillName(roleinfo.mSkillID) + "[-]";
                    label.enabled = true;
                    label.MakePixelPerfect();
                    break;
                case "phylabel":
		            label.text = "[e5f3f2]神力 [-]" + "[ffd130]" + roleinfo.mCommand.ToString() + "[-]";
		            label.enabled = true;
		            label.MakePixelPerfect();
                    break;
                case "spelabel":
		            label.text = "[e5f3f2]根骨 [-]" + "[ffd130]" + roleinfo.mBlood.ToString() + "[-]";
		            label.enabled = true;
		            label.MakePixelPerfect();
                    break;
                case "maglabel":
		            label.text = "[e5f3f2]灵慧 [-]" + "[ffd130]" + roleinfo.mWise.ToString() + "[-]";
		            label.enabled = true;
		            label.MakePixelPerfect();
                    break;
                case "explabel":
                    label.text = "[ffd130]" + ObneTra.GameClient.Instance.MyMainRole.mCurExperience.ToString() + "/" + ObneTra.GameClient.Instance.MyMainRole.mMaxExperience.ToString() + "[-]";
                    label.enabled = true;
                    label.MakePixelPerfect();
                    break;
		    }
        }
        // Icons are first cleared and made unclickable, then only slots with equipment are turned
        // back on, so a slot whose item was removed ends up blank.
        mTempEquipDict.Clear();
        foreach (UISprite icon in sprites)
        {
            if (icon.name == "pic")
            {
                icon.atlas = null;
                MobUIClickButton clkBtn = icon.GetComponent<MobUIClickButton>();
                if (clkBtn != null)
                {
                    clkBtn.mSendMessageObj = this.gameObject;
                }
                clkBtn.clickEnabled = false;
                // The slot number comes from the parent's name with "equip" stripped, so a parent
                // named anything other than "equip" plus digits makes int.Parse throw.
                int num = int.Parse(icon.gameObject.transform.parent.name.Replace("equip", string.Empty));
                // Converts the slot's position in the panel to the equipment type it holds, e.g.
                // parent "equip2" becomes the icon for type 0 and "equip0" for type 5.
                switch (num)
                {
                    case 0:
                        mTempEquipDict[5] = icon;
                        break;
                    case 1:
                        mTempEquipDict[3] = icon;
                        break;
                    case 2:
                        mTempEquipDict[0] = icon;
                        break;
                    case 3:
                        mTempEquipDict[1] = icon;
                        break;
                    case 4:
                        mTempEquipDict[4] = icon;
                        break;
                    case 5:
                        mTempEquipDict[2] = icon;
                        break;
                }
            }
            else if (icon.name == "color")
            {
                icon.enabled = false;
            }
            else if (icon.name == "roleImg")
            {
                DungeonIcon dicon = icon.gameObject.GetComponent<DungeonIcon>();
                if (dicon == null)
                {
                    dicon = icon.gameObject.AddComponent<DungeonIcon>();
                }
                if (roleinfo.mRoleID == 0)
                {
                    // The player's own character draws its portrait with ID -1; other roles use
                    // their role ID.
                    dicon.DungeonID = -1;
                }
                else
                {
                    dicon.DungeonID = roleinfo.mRoleID;
                }
                dicon.TableType = DungeonIcon.enTableType.eet_role_ex2d;
            }
            else if (icon.name == "slider")
            {
                UIFilledSprite slider = (UIFilledSprite)icon;
                slider.fillAmount = frac;
                slider.enabled = true;
            }
            else if(icon.name =="attrBtn")
            {
                if(roleinfo.mRoleID == 0)
                {
                    // The attribute button moves to x 154 for the player's character and 103 for
                    // others; the y stays and z is forced to -1.
                    icon.transform.parent.transform.localPosition = new Vector3(154f,icon.transform.parent.transform.localPosition.y,-1f);
                }
                else
                {
                    icon.transform.parent.transform.localPosition = new Vector3(103f, icon.transform.parent.transform.localPosition.y, -1f);
                }
            }
            else if (icon.name == "fireBtn")
            {
                if (roleinfo.mRoleID == 0)
                {
                    // The dismiss button's whole parent is hidden for the player's character and
                    // shown for every other role.
                    icon.transform.parent.gameObject.SetActiveRecursively(false);
                }
                else
                {
                    icon.transform.parent.gameObject.SetActiveRecursively(true);
                }
            }
        }
        foreach (ObneTra.RoleEquipment item in roleinfo.mEquipments)
        {
            // An ID or type of -1 marks an empty equipment entry and is skipped; types with no
            // matching slot are also skipped.
            if (item.mID != -1 && item.mType != -1)
            {
                if (mTempEquipDict.ContainsKey(item.mType))
                {
                    UISprite icon = mTempEquipDict[item.mType];
                    //显示装备图片
                    icon.enabled = true;
                    ObneTra.UIManager.Instance.OnCreateIconBackgroundColor(icon, item.mType, item.mID);
                    DungeonIcon dicon = icon.gameObject.GetComponent<DungeonIcon>();
                    if (dicon == null)
                    {
                        dicon = icon.gameObject.AddComponent<DungeonIcon>();
                    }
                    dicon.icon = icon;
                    // Equipment icons use type_id_type as table ID, while bag icons use
                    // type_id_itemIndex; OnGetChildrenMessage parses only the first two parts of
                    // either.
                    dicon.TableID = item.mType.ToString() + "_" + item.mID.ToString() + "_" + item.mType.ToString(); ;
                    // The item's index goes into mDungeonID so a later click can request that
                    // exact item's combine info.
                    dicon.mDungeonID = item.mItemIndex;
                    dicon.mSubItems = item.mSubItems;
                    dicon.mElements = item.mElements;
                    dicon.TableType = DungeonIcon.enTableType.ett_item;
                    icon.gameObject.GetComponent<MobUIClickButton>().clickEnabled = true;
                }
            }
        }
    }

    /// <summary>
    /// 初始roleui的空位空间
    /// </summary>
    public void InitBagSpaceData()
    {
    }
    /// <summary>
    /// Called by a swipe panel after it changes page; the panel is told apart by its object name,
    /// and other names are ignored.
    /// </summary>
    public void OnPageChanged(GameObject childObj)
    {
        MobUITauch tauch = childObj.GetComponent<MobUITauch>();
        if (childObj.name == "spacePanel")
        {
            // Mathf.Abs stores a non-negative page whatever sign CurPage carries.
            mCurSpacePage = Mathf.Abs(tauch.CurPage);
        }
        else if (childObj.name == "rolePanel")
        {
            mCurRolePage = Mathf.Abs(tauch.CurPage);
        }
    }
    /// <summary>
    /// Redraws one bag slot: every visual is reset to the empty look first, then one of three cases
    /// applies, namely locked, holding an item, or empty.
    /// </summary>
    public void DisplayRoleBag(int spacenum)
    {
        UISprite sp = mSpacePics[spacenum];
        DungeonIcon dicon = sp.gameObject.GetComponent<DungeonIcon>();
        MobUIClickButton clkBtn = sp.GetComponent<MobUIClickButton>();
        clkBtn.mSendMessageObj = this.gameObject;
        UISprite spriteBG = mSpaceBgs[spacenum];
        UISprite numbg = mSpaceNumbgs[spacenum];
	    UISprite colorsp = mSpaceColors[spacenum];
	    UILabel numlabel = mSpaceNumbers[spacenum];




        sp.enabled = false;
        dicon.enabled = false;
        colorsp.depth = 4;
        colorsp.gameObject.active = false;
		numbg.enabled = false;
		spriteBG.spriteName = "Mob_SpaceBoard";
		spriteBG.MakePixelPerfect();
		numlabel.enabled = false;

        BoxCollider boxCollider = sp.GetComponent<BoxCollider>();
        // A zero-size collider takes no hits; only the locked case below restores it to unit size.
        boxCollider.size = Vector3.zero;


        // Defaults mean a single, unlocked item until a case below overrides them.
        clkBtn.mNumber = 1;
        clkBtn.mBagLock = false;
        // Slots from the unlocked count upward are locked; with 24 unlocked slots, slot 24 and
        // above show the lock sprite.
        if (spacenum >= mItems.mItemNum)
        {
            spriteBG.spriteName = "lock";
            spriteBG.transform.localScale = mIconScale;
            sp.atlas = null;
            boxCollider.size = mVecOne;
            if (clkBtn != null)
            {
                clkBtn.mBagLock = true;
            }
        }
        else if (mItems.mItems.ContainsKey(spacenum) && mItems.mItems[spacenum].mType != -1 && mItems.mItems[spacenum].mID != -1)
        {
            int id = mItems.mItems[spacenum].mID;
            int type = mItems.mItems[spacenum].mType;
            if (type == 13)
            {
                id = 1;//部分物品的品质是显示为表中的id，不是数据库中的
            }
            ObneTra.TItem info = ObneTra.ItemTable.Instance.getItemInfo(type, id);
			colorsp.gameObject.active = true;
            // The quality frame sprite name is built from the item's quality value in the item
            // table.
            colorsp.spriteName = "Mob_Color" + info.mQuality.ToString();
            colorsp.enabled = true;
			colorsp.MakePixelPerfect();

            sp.enabled = true;
            dicon.enabled = true;
            dicon.icon = sp;
            dicon.mDungeonID = mItems.mItems[spacenum].mItemIndex;
            dicon.TableID = mItems.mItems[spacenum].mType.ToString() + "_" + mItems.mItems[spacenum].mID.ToString() + "_" + mItems.mItems[spacenum].mItemIndex.ToString();
            dicon.mSubItems = mItems.mItems[spacenum].mSubItems;
            dicon.mElements = mItems.mItems[spacenum].mElements;

            dicon.TableType = DungeonIcon.enTableType.ett_item;

            // The stack count label appears only for stacks larger than one, but the click button
            // always carries the real count for the tip window.
            if (mItems.mItems[spacenum].mItemNum > 1)
            {
                numbg.enabled = true;
                numlabel.text = "[daeaee]"+mItems.mItems[spacenum].mItemNum.ToString()+"[-]";
                numlabel.enabled = true;
                numlabel.MakePixelPerfect();
            }
            clkBtn.mNumber = mItems.mItems[spacenum].mItemNum;
        }
        else
        {
            sp.atlas = null;
            dicon.enabled = false;
        }

    }

    #region receive

    void Update()
    {
        // A sweep covers 60 slots, five pages of twelve; each frame draws the current slot and the
        // next one, so 0 to 59 takes 30 frames.
        if (mSetedSpaceNumber >= 0 && mSetedSpaceNumber < 60)
        {
            DisplayRoleBag(mSetedSpaceNumber);
            // When the sweep starts at slot 0, the bag panel gets its five pages, returns to the
            // current page, and a guide event reports that the screen has finished opening.
            if (mSetedSpaceNumber == 0)
            {
                mSpaceTauch.PageCount = 5;
                mSpaceTauch.UpdateCurSlot(0, mCurSpacePage);
                GuidProcesser.instance.PostEvent(GuidProcesser.GuidEventType.ui_openfinish, name, gameObject);
            }
            // Reaching slot 59 ends the sweep by going back to -1; this check happens after each
            // of the two draws.
            if (mSetedSpaceNumber == 59)
            {
                mSetedSpaceNumber = -1;
            }
            else
                mSetedSpaceNumber+=1;

            DisplayRoleBag(mSetedSpaceNumber);
            if (mSetedSpaceNumber == 59)
            {
                mSetedSpaceNumber = -1;
            }
            else
                mSetedSpaceNumber += 1;
        }
    }
    #endregion
    /// <summary>
    /// Shows the cost prompt with a cancel button; the amount and count are only displayed, and the
    /// actual purchase uses mBuySpaceNumber in the callback.
    /// </summary>
    public void ProcessBuyItemSpace(int usemoney, int buynumber)
    {
        ObneTra.sMessageBoxInfo box = new ObneTra.sMessageBoxInfo();
        box.btnText = string.Empty;
        box.anotherBtnText = "取消";
        box.text = "您确定要花费" + usemoney + "元宝开启" + buynumber + "个背包空间？";
        box.type = ObneTra.MessageBoxType.MB_BothWithoutSel;
        box.callback = new ObneTra.ProcessBoxCallBack(ProcessBoxCallBack);
        ObneTra.MessageBoxManager.Instance.MessageBox(box);
    }

    /// <summary>
    /// 在开启空间的回调里面，表明扩充卡的真正意义_开辟房间
    /// </summary>
    /// <param name="IsClickOk"></param>
    /// <param name="isSelect"></param>
    void ProcessBoxCallBack(bool IsClickOk,bool isSelect)
    {
        if (IsClickOk)
        {
            // Buys bag space using the count saved when the locked slot was clicked, not the count
            // shown in the prompt.
            ObneTra.GameClient.Instance.useGoldMoney(ObneTra.UseGoldMoneyTarget.UGMT_BuyBagNum, 0, mBuySpaceNumber);
        }
    }

    void ProcessFireRoleCallBack(bool isClickOk, bool isSelect)
    {
        // Dismisses only after OK and only if a role was selected by the dismiss button.
        if (isClickOk && mCurSelFireRoleID != -1)
        {
            ObneTra.GameClient.Instance.dismissRole(mCurSelFireRoleID);
        }
    }
    #region send

    /// <summary>
    /// 点击物品图标会出现的响应
    /// </summary>
    /// <param name="childObj"></param>
    public void OnGetChildrenMessage(GameObject childObj)
    {
        if (childObj.name == "closeBtn")
        {
            // Every branch that leaves for another screen closes this one first, passing its own
            // object name as the UI name.
            ObneTra.UIManager.Instance.CloseUi(name);
        }
        else if (childObj.name == "destinyBtn")
        {
            ObneTra.UIManager.Instance.CloseUi(name);
            ObneTra.UIManager.Instance.OpenUi("MobDestinyBagUI", true);
        }
        else if (childObj.name == "trainBtn")
        {
            ObneTra.UIManager.Instance.CloseUi(name);
            ObneTra.UIManager.Instance.OpenUi("MobPeiYangUI", true);
        }
        else if (childObj.name == "strengthBtn")
        {
            ObneTra.UIManager.Instance.CloseUi(name);
            ObneTra.UIManager.Instance.OpenUi("MobStrengthUI", true);
        }
        else if (childObj.name == "nextPage")
        {
            // Next passes -1 and previous passes +1, so pages advance in the negative direction
            // and OnPageChanged stores the absolute value.
            mEquipTauch.SwitchToNextPage(-1, true);
        }
        else if (childObj.name == "prePage")
        {
            mEquipTauch.SwitchToNextPage(1, true);
        }
        else if (childObj.name == "pic")
        {
            // If the tip window can't be found, the item is not configured but the tip window is
            // still opened below.
            UiBase ui = ObneTra.UIManager.Instance.getwindowui("MobTipsUI");
            if (ui != null)
            {
                MobUIClickButton btn = childObj.GetComponent<MobUIClickButton>();
                // A locked slot does not show a tip; it returns early after asking the server what
                // the purchase would cost.
                if (btn != null && btn.mBagLock)
                {
                    // A slot parent named "space17" gives index 17 and a purchase count of 18,
                    // i.e. slots up to and including the clicked one.
                    int index = int.Parse(childObj.transform.parent.name.Replace("space", string.Empty));
                    mBuySpaceNumber = index + 1;
                    ObneTra.GameClient.Instance.getUseGoldMoneyInfo(ObneTra.UseGoldMoneyTarget.UGMT_BuyBagNum, 0, mBuySpaceNumber);
                    return;
                }
                else
                {
                    MobTipsUI tipui = ui as MobTipsUI;
                    tipui.TipType = MobTipsUI.enToolTipType.enTT_Item;
                    // Icons without a DungeonIcon return before the tip window is opened.
                    DungeonIcon di = childObj.GetComponent<DungeonIcon>();
                    if (di == null)
                    {
                        return;
                    }
                    tipui.mItemNumber = btn.mNumber;
                    tipui.TipId = di.TableID;


                    // The parent's name decides the source: "space" for bag slots and "equip" for
                    // equipment slots.
                    if (childObj.transform.parent.name.Contains("space"))
                    {
                        string[] strs = di.TableID.Split(new char[] { '_' });

                        int itemType = int.Parse(strs[0]);
                        int itemID = int.Parse(strs[1]);

                        // Item type selects how the tip treats the item: type 11 becomes an
                        // upgradable bag item and stores its index for combining, with no player
                        // role selected.
                        if (itemType == 11)
                        {
                            tipui.mTipItemRoom = MobTipsUI.ItemRoom.IR_BAGCANLVUP;
                            ObneTra.UIManager.Instance.mCurCombineItemIndex = -1;
                            ObneTra.UIManager.Instance.mCurCombinePaperIndex = di.mDungeonID;
                            ObneTra.UIManager.Instance.mCurCombinePlayerRoleID = -1;
                        }
                        else if (itemType == 13)        //gift物品点击直接读物品表里面的内部物品，没必要再从数据库里面提取出来显示
                        {
                            tipui.TipType = MobTipsUI.enToolTipType.enTT_Gift;
                            // Gift tips are keyed by the item's bag index rather than its table
                            // ID, and the gift contents are requested by item ID.
                            tipui.TipId = di.mDungeonID.ToString();
                            tipui.mTipItemRoom = MobTipsUI.ItemRoom.IR_BAG_CANUSE;
                            ObneTra.GameClient.Instance.getGiftInfo(itemID);
                        }
                        else if (itemType == 12 && itemID == 1003)
                        {
                            tipui.mTipItemRoom = MobTipsUI.ItemRoom.IR_BAG_NOSELL;
                        }
                        else
                        {
                            tipui.mTipItemRoom = MobTipsUI.ItemRoom.IR_BAG;
                            tipui.mSubItems = di.mSubItems;
                            tipui.mElements = di.mElements;

                        }
                    }
                    else if (childObj.transform.parent.name.Contains("equip"))
                    {
                        DungeonIcon di2 = childObj.GetComponent<DungeonIcon>();

                        // Equipment tips work on the role on the current page; its index and ID
                        // are recorded so a later combine targets that role.
                        ObneTra.Role role = GetRoleByCurPage();
                        ObneTra.UIManager.Instance.mCurCombinePlayerIndex = role.mRoleIndex;
                        ObneTra.UIManager.Instance.mCurCombinePlayerRoleID = role.mRoleID;
                        if (di2 != null)
                        {
                            ObneTra.GameClient.Instance.getCombineItemInfo(di2.mDungeonID, -1);
                        }
                        tipui.mTipItemRoom = MobTipsUI.ItemRoom.IR_EQUIPED;
                        tipui.mSubItems = di2.mSubItems;
                        tipui.mElements = di2.mElements;

                    }
                }
            }
            ObneTra.UIManager.Instance.OpenUi("MobTipsUI", true);
        }
        else if (childObj.name == "sortBtn")
        {
            ObneTra.GameClient.Instance.sortBag(ObneTra.BagType.BT_Bag);
        }
        else if (childObj.name == "shopBtn")
        {
            // The shop stays closed below level 7 with a message, and this screen stays open.
            if (ObneTra.GameClient.Instance.MyAccount.mLevel < 7)
            {
                ObneTra.MessageBoxManager.Instance.MessageLabel("等级不足7级，商店还未开启");
                return;
            }
            ObneTra.UIManager.Instance.CloseUi(name);
            ObneTra.GameClient.Instance.openShop(1);  //通用商店                 
        }
        else if (childObj.name == "fireBtn")
        {
            ObneTra.Role role = GetRoleByCurPage();
            // The player's own character (ID 0) cannot be dismissed, so the click does nothing.
            if (role.mRoleID == 0)
            {
                return;
            }
            ObneTra.TRole info = ObneTra.RoleTable.Instance.mRoleInfo[role.mRoleID];

            // The ID is saved before the prompt because the callback gets only the button state.
            mCurSelFireRoleID = role.mRoleID;

            ObneTra.sMessageBoxInfo box = new ObneTra.sMessageBoxInfo();
            box.btnText = string.Empty;
            box.anotherBtnText = "取消";
            box.text = "[e5f3f2]您确定要让[-][ffd130]" + info.mName + "[-][e5f3f2]离队吗？";
            box.type = ObneTra.MessageBoxType.MB_BothWithoutSel;
            box.callback = new ObneTra.ProcessBoxCallBack(ProcessFireRoleCallBack);
            ObneTra.MessageBoxManager.Instance.MessageBox(box);
        }
        else if(childObj.name == "attrBtn")
        {
            ObneTra.UIManager.Instance.OpenUi("MobPropertyUI", true);
        }
    }
    #endregion
}
