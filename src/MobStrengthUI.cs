/*
 * Drives the equipment strengthening window: it lays out one page of six equipment slots per role,
 * shows the selected piece with its star level and attributes, and asks the game client for server
 * data. OpenWindow sets the advanced button by VIP level, then calls UpdateUI, which rebuilds
 * every role page and ends in UpdateSelectInfo. Called without server data, UpdateSelectInfo sends
 * a strengthen-info request. Called with a StrengthenItemInfo, it fills the attribute, preview and
 * cost text. State shared across calls is the current role index, the selected slot index and the
 * lit selection sprite.
 */
using UnityEngine;
using System.Collections.Generic;
using ObneTra;

#region 装备强化界面(服务器通信)

public partial class MobStrengthUI : UiBase
{
    #region 【变量】
    /// <summary>
    /// Bounds both the per-page slot loop and the valid range of an equipment's mPosition. Slots
    /// are found by the child names "0eq" to "5eq".
    /// </summary>
    private const int MAX_EQUIP_NUM = 6; //武器、衣服、裤子、护腕、戒指、护身符
    public UILabel mLabel_RoleName;
    public UILabel mLabel_RoleMoney;
    public GameObject mTrainTip;
    public GameObject mDestinyTip;
    public UISprite mSpr_SelEquip;
    public UILabel mLabel_SelEquipName;
    public UILabel mLabel_SelEquipDesc;
    public UILabel mLabel_StrengthCostDesc;
    public UILabel mLabel_StrengthCostDescEx;
    public GameObject mStrengthBtnEx;
    public UIGrid mGridEquipmentTemplate;
    public UIGrid mGridAllEquipments;		   //所有的装备
    /// <summary>
    /// Paged swipe control whose CurPage holds the negated role index, so the third role is page
    /// -2.
    /// </summary>
    public MobUITauch mTouch;
    public GameObject mUIEffectPrefab;					//UI特效
    public bool m_CanClickUpdate = true;
    /// <summary>
    /// Index into MyPlayer.mRoles of the page shown. It starts at 0 in Awake and is kept in step
    /// with mTouch by Update.
    /// </summary>
    private int m_CurRoleIndex;
    /// <summary>
    /// A value of -1 means nothing is chosen yet; UpdateSelectInfo then picks the first equipped
    /// position.
    /// </summary>
    private int m_CurSelEquipIndex; //装备显示的位置 -- 0武器、1衣服、2裤子、3护腕、4戒指、5护身符
    #endregion

    #region 【功能接口】
    /// <summary>
    /// Applies the manager's font to the child labels found at wake time; Unity's default
    /// GetComponentsInChildren skips inactive ones. It also caches the advanced button script that
    /// OpenWindow and DoStrengthItem toggle.
    /// </summary>
    private void Awake()
    {
        mFont = ObneTra.UIManager.Instance.MyFont;
        UILabel[] labels = this.gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel tLabel in labels)
        {
            tLabel.font = mFont;
        }

        m_CurRoleIndex = 0;
        
        //强化界面Y按钮
        mUpgradeScriptEx = mStrengthBtnEx.GetComponentInChildren<MobUIClickButton>();
    }

    public void RefreshRoleEquip()
    {
        // Converts the local role slot to the role's own index before asking the client for that
        // role's detail info.
        int iSeverIndex = GameClient.Instance.MyPlayer.mRoles[m_CurRoleIndex].mRoleIndex;
        GameClient.Instance.getRoleDetailInfo(iSeverIndex, true);
    }

    public void PlayHammerEffect()
    {
        Animation anim = mUIEffectPrefab.GetComponentInChildren<Animation>();
        if (anim != null)
        {
            // Calling Stop before Play restarts the clip from its start, even while a previous
            // hammer strike is still playing.
            anim.Stop();
            anim.Play();
        }

        ParticleSystem[] pars = mUIEffectPrefab.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem par in pars)
        {
            par.Play();
        }
    }

    public void UpdateRoleName()
    {
        //先用角色ID获得角色名称再刷新
        int tRoleID = GameClient.Instance.MyPlayer.mRoles[m_CurRoleIndex].mRoleID;
        string roleName = "NoName";
        // Role ID 0 takes the player's own name. Other IDs come from the role table, and an ID
        // missing from it keeps "NoName".
        if (tRoleID == 0)
        {
            roleName = GameClient.Instance.MyPlayer.mName;
        } else
        {
            if (ObneTra.RoleTable.Instance.mRoleInfo.ContainsKey(tRoleID))
                roleName = ObneTra.RoleTable.Instance.mRoleInfo[tRoleID].mName;
        }

        mLabel_RoleName.text = string.Format("[1be353]{0}[-]", roleName);
    }

    public void DisplayRoleMoney()
    {
        mLabel_RoleMoney.text = "[daeaee]银币：" + GameClient.Instance.MyAccount.mMoney.ToString() + "[-]";
    }

    public void UpdateUI()
    {
        // An out-of-range role index leaves the whole window untouched, grids included.
        if (m_CurRoleIndex < 0 || m_CurRoleIndex >= GameClient.Instance.MyPlayer.mRoleNum)
        {
            return;
        }

        UpdateRoleName();
        DisplayRoleMoney();

        UIGrid tGrid = null;
        int i = 0;
        for (i = 0; i < GameClient.Instance.MyPlayer.mRoles.Count; i++)
        {
            // Builds one page per role, named by its index plus "equipgrid" so the cleanup loop
            // below can find surplus pages by the same names. The template is hidden in
            // OpenWindow, so each clone is activated here.
            GameObject tobj = mGridAllEquipments.AddChildFromTemplate(mGridEquipmentTemplate.gameObject, i.ToString() + "equipgrid", false);
            tobj.SetActiveRecursively(true);
            tGrid = tobj.GetComponent<UIGrid>();
            for (int j = 0; j < MAX_EQUIP_NUM; j++)
            {
                // The first pass blanks every slot, so a slot with nothing equipped shows empty
                // rather than an earlier item.
                Transform tTrans = tGrid.transform.FindChild(j.ToString() + "eq");
                tTrans.FindChild("pic").GetComponent<UISprite>().enabled = false;
                tTrans.FindChild("pic").GetComponent<BoxCollider>().enabled = false;
                tTrans.FindChild("effect").GetComponent<UISprite>().enabled = false;

                //容错处理，只有一个处于显示状态
                UISprite tSprite = tTrans.FindChild("sel").GetComponent<UISprite>();
                // Highlights other than mSelectSprite are switched off. The slot matching the
                // current role and selected index is lit and becomes mSelectSprite.
                if (tSprite != mSelectSprite)
                {
                    tSprite.enabled = false;
                }
                if (i == m_CurRoleIndex && j == m_CurSelEquipIndex)
                {
                    tSprite.enabled = true;
                    mSelectSprite = tSprite;
                }

                tTrans.FindChild("name").GetComponent<UILabel>().text = string.Empty;
                Transform tColor = tTrans.FindChild("color");
                if (tColor != null)
                {
                    tColor.GetComponent<UISprite>().enabled = false;
                }
            }

            // The second pass fills slots from the role's equipment list, placing each piece by
            // its mPosition rather than its list order.
            for (int j = 0, jEnd = GameClient.Instance.MyPlayer.mRoles[i].mEquipmentNum; j < jEnd; j++)
            {
                RoleEquipment tEquipment = GameClient.Instance.MyPlayer.mRoles[i].mEquipments[j];
                if (tEquipment.mPosition < 0 || tEquipment.mPosition >= MAX_EQUIP_NUM)
                {
                    Global.DebugLogError("REquip.mPosition Error ==> " + tEquipment.mPosition);
                }
                int iPosition = tEquipment.mPosition;

                TItem tItem = ItemTable.Instance.getItemInfo(iPosition, tEquipment.mID);
                if (tItem != null)
                {
                    Transform tTrans = tGrid.transform.FindChild(iPosition.ToString() + "eq");
                    DungeonIcon mIcon = tTrans.GetComponentInChildren<DungeonIcon>();
                    // The icon carries the type_ID pair in TableID; a click on pic parses the
                    // first part back into the selected index.
                    mIcon.DungeonID = tEquipment.mItemIndex;
                    mIcon.TableID = tEquipment.mType.ToString() + "_" + tEquipment.mID.ToString();
                    mIcon.TableType = DungeonIcon.enTableType.ett_item;

                    UISprite tIcon = tTrans.FindChild("pic").GetComponent<UISprite>();
                    tIcon.enabled = true;

                    BoxCollider tCollider = tIcon.GetComponent<BoxCollider>();
                    if (tCollider != null)
                    {
                        tCollider.enabled = true;
                    }

                    // The strengthen count splits into a tier of ten stars and a star within it.
                    // For 15 the tier is (15-1)/10 = 1 and the star is 5. For 20 the tier is 1 and
                    // the star is 10, because a remainder of 0 is shown as the tenth star.
                    int tPreLevel = 0;	//转为100%起始
                    if (tItem.mStrengthenTime > 0)
                    {
                        tPreLevel = (tItem.mStrengthenTime - 1) / 10;
                    }
                    int tAfterLevel = tItem.mStrengthenTime % 10;
                    if (tAfterLevel == 0)
                    {
                        tAfterLevel = 10;
                    }
                    string tStr = string.Empty;
                    // Tier names come from the manager's dictionary; a tier with no entry falls
                    // back to the raw strengthen count.
                    if (UIManager.Instance.mStrengthIntToStrDict.ContainsKey(tPreLevel))
                    {
                        tStr = UIManager.Instance.mStrengthIntToStrDict[tPreLevel] + tAfterLevel.ToString() + "星[-]";
                    }
                    else
                    {
                        tStr = tItem.mStrengthenTime + "星[-]";
                    }

                    tTrans.FindChild("name").GetComponent<UILabel>().text = UIManager.Instance.mColorDict[tItem.mQuality] + tItem.mName + "\n" + tStr;
                    UIManager.Instance.OnCreateIconBackgroundColor(tIcon, tEquipment.mType, tEquipment.mID);
                }
            }
        }

        //删除多余的装备栏
        while (true)
        {
            // Deletes pages named for indices from the role count upward and stops at the first
            // index for which the call returns false. This removes pages left over from a longer
            // role list.
            if (!mGridAllEquipments.DelChildrenWithName(i.ToString() + "equipgrid"))
            {
                break;
            }
            ++i;
        }

        // Storing the negated role index as the page matches Update, which reads it back through
        // Mathf.Abs.
        mTouch.PageCount = GameClient.Instance.MyPlayer.mRoles.Count;

        // Setting maxPerLine to the page count lays all role pages out in one row.
        mGridAllEquipments.maxPerLine = mTouch.PageCount;
        mTouch.CurPage = -m_CurRoleIndex;
        mGridAllEquipments.Reposition();

        UpdateSelectInfo();
    }

    /// <summary>
    /// Scans the current role's equipment for the first piece whose item-table type equals the
    /// requested position. Entries with a type or ID of -1 and items missing from the table are
    /// skipped. It returns null when nothing matches or the position is outside weapon to statue.
    /// </summary>
    private RoleEquipment FindEquipByType(EquipmentPosition EquipType)
    {
        if (EquipType < EquipmentPosition.EP_Weapon || EquipType > EquipmentPosition.EP_Statue)
        {
            return null;
        }

        for (int i = 0, iEnd = GameClient.Instance.MyPlayer.mRoles[m_CurRoleIndex].mEquipmentNum; i < iEnd; ++i)
        {
            RoleEquipment tEquipment = GameClient.Instance.MyPlayer.mRoles[m_CurRoleIndex].mEquipments[i];
            if (tEquipment.mType == -1 || tEquipment.mID == -1)
            {
                continue;
            }
            TItem tItem = ItemTable.Instance.getItemInfo(tEquipment.mType, tEquipment.mID);
            if (tItem == null)
            {
                continue;
            }

            if (EquipType == (EquipmentPosition)tItem.mType)
            {
                return tEquipment;
            }
        }

        return null;
    }

    /// <summary>
    /// targetInfo is the server's strengthen preview. When it names a slot other than the one now
    /// selected, it is only logged and dropped, so a reply for an earlier selection cannot
    /// overwrite the panel.
    /// </summary>
    public void UpdateSelectInfo(StrengthenItemInfo targetInfo = null)
    {
        UpdateRoleName();

        if (targetInfo != null && targetInfo.mItemType != m_CurSelEquipIndex)
        {
            Global.DebugLog("targetInfo.mItemType-->" + targetInfo.mItemType);
            Global.DebugLog("m_CurSelEquipIndex-->" + m_CurSelEquipIndex);
            return;
        }

        // Clears the large icon first, so it stays hidden when no equipped piece is found.
        mSpr_SelEquip.atlas = null;
        mSpr_SelEquip.spriteName = string.Empty;
        mSpr_SelEquip.enabled = false;

        TItem tItem = null;
        RoleEquipment tEquipment = null;
        // With no selection, the first position from weapon to statue that has an equipped piece
        // becomes the selection. If none has one, the index stays -1.
        if (m_CurSelEquipIndex == -1)
        {
            for (int i = (int)EquipmentPosition.EP_Weapon; i <= (int)EquipmentPosition.EP_Statue; ++i)
            {
                tEquipment = FindEquipByType((EquipmentPosition)i);
                if (tEquipment != null)
                {
                    m_CurSelEquipIndex = i;
                    break;
                }
            }
        }
        else
        {
            tEquipment = FindEquipByType((EquipmentPosition)m_CurSelEquipIndex);
        }

        if (tEquipment != null)
        {
            tItem = ItemTable.Instance.getItemInfo(tEquipment.mType, tEquipment.mID);
            if (tItem != null)
            {
                DungeonIcon mIcon = mSpr_SelEquip.GetComponent<DungeonIcon>();
                mIcon.TableID = tEquipment.mType.ToString() + "_" + tEquipment.mID.ToString();
                mIcon.TableType = DungeonIcon.enTableType.ett_item;

                UIManager.Instance.OnCreateIconBackgroundColor(mSpr_SelEquip, tEquipment.mType, tEquipment.mID);
                mSpr_SelEquip.enabled = true;

                // Uses the same tier and star split as the slot labels in UpdateUI.
                int tPreLevel = 0;		//转为100%起始
                if (tItem.mStrengthenTime > 0)
                {
                    tPreLevel = (tItem.mStrengthenTime - 1) / 10;
                }
                int tAfterLevel = tItem.mStrengthenTime % 10;
                if (tAfterLevel == 0)
                {
                    tAfterLevel = 10;
                }
                string tStr = string.Empty;
                if (UIManager.Instance.mStrengthIntToStrDict.ContainsKey(tPreLevel))
                {
                    tStr = UIManager.Instance.mStrengthIntToStrDict[tPreLevel] + tAfterLevel.ToString() + "星[-]";
                }
                else
                {
                    tStr = tItem.mStrengthenTime + "星[-]";
                }
                mLabel_SelEquipName.text = UIManager.Instance.mColorDict[tItem.mQuality] + tItem.mName + "\n" + tStr;

                // The current attributes are built here but reach the label only on the targetInfo
                // branch below.
                string tContent = "[d1650e]当前属性[-]\n";
                foreach (int iTag in tItem.mAttributes.Keys)
                {
                    int iMagicType = iTag;
                    int ivalue = tItem.mAttributes[iTag];
                    tContent += string.Format("[daeaee]{0}[-][d4d532]+{1}[-]\n" , 
                                              MagicAttributeConverter.convertex(iMagicType) , 
                                              ivalue.ToString());
                }

                if (targetInfo != null)
                {
                    // At the top level only a notice is appended; the cost labels keep their
                    // earlier text.
                    if (targetInfo.mResult == ItemStrengthenResult.ISR_Cannot)
                    {
                        tContent += "已经强化到最高等级了！";
                    }
                    else
                    {
                        // Lists each attribute of the next item with its gain. A current 120 and
                        // next 150 show "+150(+30)", and an attribute the current item lacks shows
                        // a gain of 0.
                        TItem nextItem = ItemTable.Instance.getItemInfo(targetInfo.mItemType, targetInfo.mItemID);
                        if (nextItem != null)
                        {
                            tContent += "\n\n[d1650e]强化后属性[-]\n";
                            foreach (int iNextTag in nextItem.mAttributes.Keys)
                            {
                                int iMagicType = iNextTag;
                                int iValue = nextItem.mAttributes[iNextTag];
                                int iMinus = 0;
                                if (tItem.mAttributes.ContainsKey(iNextTag))
                                {
                                    iMinus = iValue - tItem.mAttributes[iNextTag];
                                }
                                tContent += string.Format("[daeaee]{0}[-][d4d532]+{1}(+{2})\n" , 
                                                          MagicAttributeConverter.convertex(iMagicType) , 
                                                          iValue.ToString() , 
                                                          iMinus.ToString());
                            }
                        }

                        mLabel_StrengthCostDesc.text = string.Format("[e5f3f2]消耗 [-][ffd130]{0} 银币[-]" , targetInfo.mMoney);
                        mLabel_StrengthCostDesc.MakePixelPerfect();
                        mLabel_StrengthCostDesc.enabled = true;

                        // A non-positive advanced cost shows the level-too-low text instead of a
                        // price.
                        if (targetInfo.mMoneyEx <= 0)
                        {  
                            mLabel_StrengthCostDescEx.text = "[cd1926]等级不足，无法提升";
                        }
                        else
                        {
                            mLabel_StrengthCostDescEx.text = string.Format("[e5f3f2]消耗 [-][ffd130]{0} 银币[-]" , targetInfo.mMoneyEx);
                        }
                        mLabel_StrengthCostDescEx.MakePixelPerfect();
                    }
    
                    // Advanced strengthening targets star 1 of the next tier, so the hint is set
                    // only when tier+1 has a name. For an item at tier 1, the tier-2 name is
                    // shown.
                    if (UIManager.Instance.mStrengthIntToStrDict.ContainsKey(tPreLevel + 1))
                    {
                        mLabel_StrengthCostDescExDesc.text = "使用进阶强化可将装备直接提升到[ffd130]" + UIManager.Instance.mStrengthIntToStrDict[tPreLevel + 1] + "1星[-]";
                        mLabel_StrengthCostDescExDesc.MakePixelPerfect();
                    }
    
                    mLabel_SelEquipDesc.text = tContent;
                    mLabel_SelEquipDesc.MakePixelPerfect();
                    mLabel_SelEquipDesc.enabled = true;
                }
                else
                {
                    //在服务器告知可强化属性时再做显示
                    GameClient.Instance.getStrengthenItemInfo(tEquipment.mItemIndex);
                }
            }
        }
        else
        {
            // With no equipped piece found, the name, description and base cost are blanked.
            mLabel_SelEquipName.text = string.Empty;
            mLabel_SelEquipDesc.text = string.Empty;
            mLabel_StrengthCostDesc.text = string.Empty;
        }
    }

    /// <summary>
    /// 打开窗口
    /// </summary>
    public override void OpenWindow()
    {
        base.OpenWindow();

        // Guide tips are settled before the pages are built.
        CheckTipsShow();

        //隐藏武器、衣服、裤子、护腕、戒指、护身符模版
        mGridEquipmentTemplate.gameObject.SetActiveRecursively(false);

        //按钮点击打开
        if (mUpgradeScript != null)
        {
            // Both buttons are re-enabled on each open because DoStrengthItem disables them when
            // it sends a request.
            mUpgradeScript.clickEnabled = true;
        }

        //强化界面Y按钮
        if (mUpgradeScriptEx != null)
        {
            mUpgradeScriptEx.clickEnabled = true;
        }

        //vip等级为0，不能进行进阶强化
        if (GameClient.Instance.MyAccount.mVipLevel < 1)
        {
            mStrengthBtnEx.SetActiveRecursively(false);
            mLabel_StrengthCostDescEx.enabled = false;
            mLabel_StrengthCostDescExDesc.enabled = false;
        }
        else
        {
            mStrengthBtnEx.SetActiveRecursively(true);
            mLabel_StrengthCostDescEx.enabled = true;
            mLabel_StrengthCostDescExDesc.enabled = true;
        }

        // UpdateUI runs last, so pages are built after the template is hidden and the buttons are
        // set.
        UpdateUI();
    }

    /// <summary>
    /// 关闭窗口
    /// </summary>
    public override void CloseWindow()
    {
        base.CloseWindow();
    }
    #endregion

    #region 【新手引导】
    /// <summary>
    /// For the player's current guide step, hides the train and destiny tips that the step's entry
    /// does not list. A step with no entry, or a null table, leaves both tips as they are.
    /// </summary>
    public void CheckTipsShow()
    {
        int tGuideStep = GameClient.Instance.MyAccount.mGuideStep;

        Dictionary<int, Dictionary<string, int>> dict = ObneTra.GuideStepTable.Instance.mGuideStepUILimited;
        if (dict != null && dict.ContainsKey(tGuideStep))
        {
            if (!dict[tGuideStep].ContainsKey("1Train"))
            {
                mTrainTip.SetActiveRecursively(false);
            }
            if (!dict[tGuideStep].ContainsKey("0Destiny"))
            {
                mDestinyTip.SetActiveRecursively(false);
            }
        }
    }
    #endregion
}

#endregion
