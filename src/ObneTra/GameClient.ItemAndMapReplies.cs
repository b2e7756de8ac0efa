/*
 * Handles server replies about party roles, shops, the bag, equipment, strengthening, combining,
 * skills, formations, maps, the arena and training, and turns each result into client state, UI
 * refreshes and messages. Most handlers follow one path: store the reply in a shared manager
 * singleton or on the player, then redraw the matching window only if it is visible or exists,
 * then show a message. Handlers that reset flags such as mCanStrengthItem, mCanUpgradeKeji,
 * mCanTrain or mCanChangeFormation do so for every result, so the UI can send the next request.
 * Successful changes often send follow-up requests (getBagData, getRoleDetailInfo,
 * getRepurchaseList, getFormation) instead of editing local data. Map entry goes through
 * mMapQueue, so only the first queued map starts loading.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

namespace ObneTra
{
    public partial class GameClient
	{
        private void onDismissRole(MoveRoleOutResultType result, int roleID)
        {
			// Only MRORT_Ok changes local data; every other listed result just shows a failure
			// message, and a result not listed does nothing.
			switch (result)
			{
			case MoveRoleOutResultType.MRORT_Ok:
				// Looks for the dismissed role by ID and removes it; the loop stops right after
				// RemoveAt, so the index shift caused by the removal never skips an entry. If no
				// role matches, nothing is removed but the success message still shows.
				for (int i = 0; i < Instance.MyPlayer.mRoleNum; i++)
				{
					Role role = Instance.MyPlayer.mRoles[i];
					if (role.mRoleID == roleID)
					{
						// The flag is set before the role list changes, marking new role info for
						// MobPropertyUI.
						MobPropertyUI.ms_infoArrived = true;
						Instance.MyPlayer.mRoles.RemoveAt(i);
						// mRoleNum is kept by hand alongside the list, so it has to drop by one
						// with each removal to stay equal to the list count.
						Instance.MyPlayer.mRoleNum--;
						break;
					}
				}
				MessageBoxManager.Instance.MessageLabel("离队成功！");
				// The role window is redrawn only when visible; its sorting and equipment display
				// then read the role list that is now one shorter.
				if (UIManager.Instance.isVisible("MobRoleUI"))
				{
					MobRoleUI mobRoleUi = UIManager.Instance.getwindowui("MobRoleUI") as MobRoleUI;
					if (mobRoleUi != null)
					{
						mobRoleUi.SortRoles();
						mobRoleUi.DisplayRoleEquip();
					}
				}
				break;
			case MoveRoleOutResultType.MRORT_HasEquipment:
				MessageBoxManager.Instance.MessageLabel("还有装备，离队失败！");
				break;
			case MoveRoleOutResultType.MRORT_HasDestiny:
				MessageBoxManager.Instance.MessageLabel("还有星命，离队失败！");
				break;
			case MoveRoleOutResultType.MRORT_IsMainRole:
				MessageBoxManager.Instance.MessageLabel("主角色不能离队");
				break;
			case MoveRoleOutResultType.MRORT_Unknown:
				MessageBoxManager.Instance.MessageLabel("系统错误，离队失败！");
				break;
			}
        }
       
        
        private void onOpenShop(Shop shop)
		{
            UIShopManager.Instance.mShopInfo = shop;
            // A main UI name that starts with "Mob" selects the mobile layout, which uses a single
            // shop window; otherwise the shop and the bag open side by side.
            if (UIManager.MAINUI_NAME.StartsWith("Mob"))
            {
                UIManager.Instance.OpenUiIfNotVisible("MobShopUI");
            }
            else
            {                
                UIManager.Instance.OpenUiIfNotVisible("ShopUI");
                UIManager.Instance.OpenUiIfNotVisible("BagUI");
            }
		}

		private void onGetRepurchaseList(List<RepurchaseItem> items)
		{
			// The list is stored first and the update flag raised, so a shop window that opens
			// later can still pick it up even when no window is refreshed here.
			UIShopManager.Instance.items = items;
			UIShopManager.Instance.mNeedUpdateRepurchase = true;
            if (UIManager.MAINUI_NAME.StartsWith("Mob"))
            {
                if (UIManager.Instance.isVisible("MobShopUI"))
                {
                    MobShopUI mobShopUi = UIManager.Instance.getwindowui("MobShopUI") as MobShopUI;
                    if (mobShopUi != null)
                    {
                        mobShopUi.DisplayGoodsList();
                    }
                }
            }
            else
            {
                // The desktop branch skips the visibility check and only requires the window
                // object to exist.
                InitShopUi shopUi = UIManager.Instance.getwindowui("ShopUI") as InitShopUi;
                if (shopUi != null)
                {
                    shopUi.CheckUpdate();
                }
            }
		}

		private void onRepurchaseItem(RepurchaseResult result)
		{
			switch (result)
			{
			case RepurchaseResult.RR_Ok:
				// After a buy-back the server state is fetched again: the repurchase list, and bag
				// type 0, which onGetBagData treats as the main bag.
				getRepurchaseList();
				getBagData(0);
				break;
			case RepurchaseResult.RR_Failed:
				MessageBoxManager.Instance.MessageLabel("系统错误，请稍后再试！");
				break;
			case RepurchaseResult.RR_NoEnoughBag:
				MessageBoxManager.Instance.MessageLabel("背包空间不足，回购失败！");
				break;
			case RepurchaseResult.RR_NoMoreMoney:
				// Accounts at level 21 or higher get the enu_money prompt with mGoldMoneyUsed;
				// lower levels get the enu_buy prompt. onBuyItem and onStrengthenItem use the same
				// split.
				if (Instance.MyAccount.mLevel >= 21)
				{
					GameClientAssist.Instance().PostEvent(
					    GameClientAssist.BtnFlag.enu_money,
					    Instance.mGoldMoneyUsed);
				}
				else
				{
					GameClientAssist.Instance().PostEvent(GameClientAssist.BtnFlag.enu_buy, 0);
				}
				break;
			}
		}

		private void onGetBagData(Bag bag)
		{
			// Only bag type 0 is kept, as ItemManager.MyBag; type 1 and any other type are
			// ignored.
			switch (bag.mBagType)
			{
			    case 0:
                {
                    ItemManager.Instance.MyBag = bag;
                    if (UIManager.Instance.isVisible("MobRoleUI"))
                    {
                        MobRoleUI mobRoleUi = UIManager.Instance.getwindowui("MobRoleUI") as MobRoleUI;
                        if (mobRoleUi != null)
                        {
                            mobRoleUi.mItems = bag;
                            // The role window gets the new bag and its mSetedSpaceNumber is reset
                            // to 0 for that bag.
                            mobRoleUi.mSetedSpaceNumber = 0;
                        }
                    }

                    if (UIManager.Instance.isVisible("MobShopUI"))
                    {
                        MobShopUI mobShopUi = UIManager.Instance.getwindowui("MobShopUI") as MobShopUI;
                        if (mobShopUi != null)
                        {
                            mobShopUi.BagListChanged();
                        }
                    }
                    break;
                }
				case 1:
				    break;
			}
		}
			

		public void onEquipItem(ItemEquipInfo equipResult)
		{
			if (equipResult.mResult == EquipItemResult.EIR_Ok)
			{
				// A successful equip refreshes both sides of the move: the main bag and the detail
				// of the role in mRoleIndex. The guide system then gets an equipment_equiped
				// event.
				Instance.getBagData(0);
				Instance.getRoleDetailInfo(equipResult.mRoleIndex, true);
				MessageBoxManager.Instance.MessageLabel("装备成功！");
                GuidProcesser.instance.PostEvent(GuidProcesser.GuidEventType.equipment_equiped, string.Empty, null);
			}
			else if (equipResult.mResult == EquipItemResult.EIR_JobLimitation)
			{
				MessageBoxManager.Instance.MessageLabel("职业不符！");
			}
			else if (equipResult.mResult == EquipItemResult.EIR_LevelLimitation)
			{
				MessageBoxManager.Instance.MessageLabel("等级不足！");
			}
			else
			{
				MessageBoxManager.Instance.MessageLabel("系统错误，请稍后再试！");
			}
		}

		public void onUnequipItem(ItemUnequipInfo unequipResult)
		{
			// A failed unequip is always reported as a full bag, since mOk holds no reason.
			if (unequipResult.mOk)
			{
				Instance.getBagData(0);
				Instance.getRoleDetailInfo(unequipResult.mRoleIndex, true);
			}
			else
			{
				MessageBoxManager.Instance.MessageLabel("背包已满！");
			}
		}

		public void onStrengthenItem(ItemStrengthenInfo info)
		{
			// The strengthen flags are reset before the result is checked, so both upgrade buttons
			// accept clicks again whether the attempt worked or not.
			UIManager.Instance.mCanStrengthItem = true;
			MobStrengthUI mobStrUI = (UIManager.Instance.getwindowui("MobStrengthUI") as MobStrengthUI);
			if (mobStrUI != null)
			{
				if (mobStrUI.mUpgradeScript != null)
				{
					mobStrUI.mUpgradeScript.clickEnabled = true;
				}
				if (mobStrUI.mUpgradeScriptEx != null)
				{
					mobStrUI.mUpgradeScriptEx.clickEnabled = true;
				}
			}

		    switch (info.mResult) {
		        // These four results are all successful strengthenings; the extra cases only
		        // change which message shows, and ISR_NoColddown and ISR_Ok show none.
		        case ItemStrengthenResult.ISR_Ok:
		        case ItemStrengthenResult.ISR_DoubleLevel:
		        case ItemStrengthenResult.ISR_NoFee:
		        case ItemStrengthenResult.ISR_NoColddown:
		            if (UIManager.Instance.isVisible("MobStrengthUI")) {
		                mobStrUI.PlayHammerEffect();
		                mobStrUI.RefreshRoleEquip();
		            }

		            // The role to refresh is read by mSelectTipNum from UIStrengthManager, the
		            // selection the strengthen UI keeps, not from any field of the reply.
		            var role = MyPlayer.mRoles [UIStrengthManager.Instance.mSelectTipNum];
		            getRoleDetailInfo (role.mRoleIndex, true);
		            Global.DebugLog (info.mNewItem + ":" + info.mResult);
		            // The new item is looked up by its type and ID; when the item table has no
		            // entry, no bonus message is shown.
		            var itemInfo = ItemTable.Instance.getItemInfo (info.mNewItem.mType, info.mNewItem.mID);
		            if (itemInfo != null) {
		                string itemName = itemInfo.mName;
		                switch (info.mResult) {
		                    case ItemStrengthenResult.ISR_NoColddown:
		                        break;
		                    case ItemStrengthenResult.ISR_DoubleLevel:
		                        MessageBoxManager.Instance.MessageLabel ("强化暴击！装备等级连升2星！");
		                        break;
		                    case ItemStrengthenResult.ISR_NoFee:
		                        MessageBoxManager.Instance.MessageLabel ("强化暴击！本次强化不消耗银币！");
		                        break;
		                    default:
		                        break;
		                }
		            }
		            break;
		        case ItemStrengthenResult.ISR_LevelLimitation:
		            MessageBoxManager.Instance.MessageLabel ("强化已达上限，强化失败！");
		            break;
		        case ItemStrengthenResult.ISR_NotEnoughMoney:
		            // Same level-21 split as in onRepurchaseItem, used to prompt for money.
		            if (Instance.MyAccount.mLevel >= 21) {
		                GameClientAssist.Instance ().PostEvent (
		                    GameClientAssist.BtnFlag.enu_money,
		                    Instance.mGoldMoneyUsed);
		            } else {
		                GameClientAssist.Instance ().PostEvent (GameClientAssist.BtnFlag.enu_buy, 0);
		            }

		            break;
		        case ItemStrengthenResult.ISR_NotEnoughTime:
		            MessageBoxManager.Instance.MessageLabel ("强化失败，请先清除强化冷却时间！");
		            break;
		        case ItemStrengthenResult.ISR_VipLevelLimitation:
		            MessageBoxManager.Instance.MessageLabel ("强化失败，VIP等级不足！");
		            break;
		    }
		}

		public void onGetStrengthenItemInfo(StrengthenItemInfo info)
		{
			// The info is stored before either window is redrawn, since both windows display the
			// item from it.
			UIStrengthManager.Instance.mItemInfo = info;		    
		    if (UIManager.Instance.isVisible("StrengthUI")) {
		        InitStrengthUi strUI = UIManager.Instance.getwindowui ("StrengthUI") as InitStrengthUi;
		        // The desktop strengthen window is cleared and then its equipment and strength
		        // panels are drawn again, in that order.
		        strUI.ClearEquipWindow ();
		        strUI.DisPlayEquip ();
		        strUI.DisPlayStrength ();
		    }

            if (UIManager.Instance.isVisible("MobStrengthUI"))
            {
                MobStrengthUI mobStrUI = UIManager.Instance.getwindowui("MobStrengthUI") as MobStrengthUI;
                mobStrUI.UpdateSelectInfo(info);
            }
		}

		public void onGetStrengthenItemColddown(StrengthenItemColddown info)
		{
			// Only the cooldown value is stored; no window is told here.
			UIStrengthManager.Instance.mCDTime = info.mColddown;
		}

		public void onBuyItem(int nOk)
		{
			// Result codes 1 to 6 are handled: 1 is success, 2 not enough money (level-21 split),
			// 3 not enough gold money, 4 to 6 the other shortages. Any other code does nothing.
			switch (nOk)
			{
			case 1:
				getBagData(0);
				MessageBoxManager.Instance.MessageLabel("购买成功！");
				break;
			case 2:
				if (Instance.MyAccount.mLevel >= 21)
				{
					GameClientAssist.Instance().PostEvent(
					    GameClientAssist.BtnFlag.enu_money,
					    Instance.mGoldMoneyUsed);
				}
				else
				{
					GameClientAssist.Instance().PostEvent(GameClientAssist.BtnFlag.enu_buy, 0);
				}
				break;
			case 3:
				GameClientAssist.Instance().PostEvent(GameClientAssist.BtnFlag.enu_goldmoney, 0);
				break;
			case 4:
				MessageBoxManager.Instance.MessageLabel("阅历不足，购买失败！");
				break;
			case 5:
				MessageBoxManager.Instance.MessageLabel("道具不足，购买失败！");
				break;
			case 6:
				MessageBoxManager.Instance.MessageLabel("背包空间不足，购买失败！");
				break;
			}
			// For code 1 the bag is requested again here, after the switch case already requested
			// it.
			if (nOk == 1)
			{
				getBagData(0);
			}
		}

		public void onSellItem(bool ok)
		{
			// A failed sale does nothing at all; no message is shown.
			if (ok)
			{
				getBagData(0);
				getRepurchaseList();
				// Setting this label name switches the shop selection to the "repoBtn" tab, so the
				// sold item appears in the buy-back list that is requested above.
				UIShopManager.Instance.mCurSelLabelName = "repoBtn";
				MessageBoxManager.Instance.MessageLabel("出售成功！");
				if (UIManager.Instance.isVisible("ShopUI"))
				{
					InitShopUi shopUi = UIManager.Instance.getwindowui("ShopUI") as InitShopUi;
					if (shopUi != null)
					{
						shopUi.CheckUpdate();
					}
				}
			}
		}

		private void onGetCombineItemInfo(CombineItemInfo info)
		{
			// The whole reply and its two indices are stored on UIManager, where the combine
			// window reads them when it redraws.
			UIManager.Instance.mCurCombineInfo = info;
			UIManager.Instance.mCurCombineItemIndex = info.mMainItemIndex;
			UIManager.Instance.mCurCombinePaperIndex = info.mCombineItemIndex;	
		    if (UIManager.Instance.isVisible("MobCombineUI")) {
		        MobCombineUI mobCombineUi = UIManager.Instance.getwindowui ("MobCombineUI") as MobCombineUI;
		        if (mobCombineUi != null) {

		            mobCombineUi.DisplayWindow ();
		        }
		    }

            // The tips window is switched to the IR_EQUIPEDCANLVUP mode only when the server says
            // the item can be combined and the window is showing.
            if (info.mCanCombine && UIManager.Instance.isVisible("MobTipsUI"))
            {
                MobTipsUI mobTipsUi = UIManager.Instance.getwindowui("MobTipsUI") as MobTipsUI;
                if (mobTipsUi != null)
                {
                    mobTipsUi.mTipItemRoom = MobTipsUI.ItemRoom.IR_EQUIPEDCANLVUP;
                    mobTipsUi.SetItemFrom();
                }
            }
		}

		private void onCombineItem(ItemCombineResult result, int mainItemIndex, int combineItemIndex)
		{
		    // The combine window is looked up without checking visibility, so mCanCombine is
		    // restored for every result whenever the window object exists.
		    MobCombineUI mobCombineUi = UIManager.Instance.getwindowui ("MobCombineUI") as MobCombineUI;
		    if (mobCombineUi != null) {
		        mobCombineUi.mCanCombine = true;
		    }

			switch (result)
			{
			case ItemCombineResult.ICR_MainItemInvalid:
				MessageBoxManager.Instance.MessageLabel("装备不足，合成失败！");
				break;
			case ItemCombineResult.ICR_NotEnougthGoldMoney:
				GameClientAssist.Instance().PostEvent(
				    GameClientAssist.BtnFlag.enu_goldmoney, 0);
				break;
			case ItemCombineResult.ICR_NotEnougthMaterial:
				MessageBoxManager.Instance.MessageLabel("材料不足，合成失败！");
				// With VIP level 4 or more, a shortage of material also suggests paying gold
				// money, if the combine window exists.
				if (MyAccount.mVipLevel >= 4 && mobCombineUi != null) {
                    mobCombineUi.NoticePlayerUseGoldMoneyCombine ();
				}
			    break;
			case ItemCombineResult.ICR_Failed:
				MessageBoxManager.Instance.MessageLabel("选择装备出错！");
			    break;
			case ItemCombineResult.ICR_Ok:
			    {					
					if (mobCombineUi != null)
					{
						mobCombineUi.CombineSucess();
					}
				}
				break;
			case ItemCombineResult.ICR_VipLevelLimitation:
				MessageBoxManager.Instance.MessageLabel("VIP等级不足，合成失败！");
				break;
			}
		}

		private void onUpgradeSkill(SkillUpgradeResult result, int oldSkillID, int newSkillID)
		{
			// The upgrade flag is reset for every result, the same way as in
			// onUpgradePassiveSkill.
			UIManager.Instance.mCanUpgradeKeji = true;
			switch (result)
			{
			case SkillUpgradeResult.SUR_Failed:
			case SkillUpgradeResult.SUR_NotOwner:
				MessageBoxManager.Instance.MessageLabel("提升失败！");
				break;
			case SkillUpgradeResult.SUR_LevelLimitation:
				MessageBoxManager.Instance.MessageLabel("等级不足！");
				break;
			case SkillUpgradeResult.SUR_NotEnoughSophisticate:
				MessageBoxManager.Instance.MessageLabel("阅历不足！");
				break;
			case SkillUpgradeResult.SUR_Cannot:
				MessageBoxManager.Instance.MessageLabel("已经提升到最高级！");
				break;
			case SkillUpgradeResult.SUR_Ok:
				MessageBoxManager.Instance.MessageLabel("升级成功！");
				// On success the skill info is requested again; the reply's old and new skill IDs
				// are not used.
				Instance.getSkillInfo();
				break;
			}
		}

		private void onUpgradePassiveSkill(PassiveSkillUpgradeResult result, int oldSkillID, int newSkillID)
		{
			UIManager.Instance.mCanUpgradeKeji = true;
			switch (result)
			{
			case PassiveSkillUpgradeResult.PSUR_Failed:
			case PassiveSkillUpgradeResult.PSUR_NotOwner:
				MessageBoxManager.Instance.MessageLabel("提升失败！");
				break;
			case PassiveSkillUpgradeResult.PSUR_LevelLimitation:
				MessageBoxManager.Instance.MessageLabel("等级不足！");
				break;
			case PassiveSkillUpgradeResult.PSUR_NotEnoughSophisticate:
				MessageBoxManager.Instance.MessageLabel("阅历不足！");
				break;
			case PassiveSkillUpgradeResult.PSUR_Cannot:
				MessageBoxManager.Instance.MessageLabel("已经提升到最高级！");
				break;
			case PassiveSkillUpgradeResult.PSUR_Ok:
				MessageBoxManager.Instance.MessageLabel("升级成功！");
				// The passive skill list is requested again; onGetPassiveSkillInfo shows it when
				// it arrives.
				getPassiveSkillInfo();
				break;
			}
		}

		public void onUpgradeFormation(FormationUpgradeResult result, int oldFormationID, int newFormationID, FormationInfo info)
		{
            if (result == FormationUpgradeResult.FUR_Ok)
            {
                // The active formation ID moves to the new ID only if the upgraded formation was
                // the active one.
                if (MyPlayer.CurFormation.mCurFormationID == oldFormationID)
                {
                    MyPlayer.CurFormation.mCurFormationID = newFormationID;
                }
                // Only the first formation whose ID equals oldFormationID is rewritten; the loop
                // stops after it.
                for (int i = 0; i < MyPlayer.CurFormation.mFormations.Count; i++)
                {
                    if (MyPlayer.CurFormation.mFormations[i].mFormationID == oldFormationID)
                    {
                        MyPlayer.CurFormation.mFormations[i].mFormationID = newFormationID;
                        MyPlayer.CurFormation.mFormations[i].mFormationLevel = info.mFormationLevel;
                        // Nine slots are copied, so each role, lock and order array in both the
                        // stored formation and the reply must have at least nine entries.
                        for (int j = 0; j < 9; j++)
                        {
                            MyPlayer.CurFormation.mFormations[i].mRoles[j] = info.mRoles[j];
                            MyPlayer.CurFormation.mFormations[i].mLocked[j] = info.mLocked[j];
                            MyPlayer.CurFormation.mFormations[i].mOrder[j] = info.mOrder[j];
                        }
                        FormationManager.Instance.m_CurSelFormationID = newFormationID;
                        if (UIManager.Instance.isVisible("FormationUI"))
                        {
                            InitFormationUi formationUi = UIManager.Instance.getwindowui("FormationUI") as InitFormationUi;
                            formationUi.mCurSelFormationId = FormationManager.Instance.m_CurSelFormationID;
                            formationUi.UpdateFormationData();
                            formationUi.UpdateFormation();
                            formationUi.ShowOrders();
                        }
                        break;
                    }
                }
                // The name comes from FormationTable for newFormationID and is shown for any
                // FUR_Ok, also when no stored formation matched.
                MessageBoxManager.Instance.MessageLabel("【" + FormationTable.Instance.mFormations[newFormationID].mName + "】等级提升！");
            }
            else if (result == FormationUpgradeResult.FUR_NotEnoughSophisticate)
            {
                MessageBoxManager.Instance.MessageLabel("阅历不足！");
            }
            else if (result == FormationUpgradeResult.FUR_LevelLimitation)
            {
                MessageBoxManager.Instance.MessageLabel("等级不足！");
            }
		}

		public void onGetFormationInfo(Formation formationInfo)
		{
			// The reply replaces the player's formation entirely, and the roles are sorted again
			// by it before any window redraws.
			this.MyPlayer.CurFormation = formationInfo;
			this.sortRolesByFormation();
            if (UIManager.Instance.isVisible("MobFormationUI"))
            {
                MobFormationUI mobFormationUi = UIManager.Instance.getwindowui("MobFormationUI") as MobFormationUI;
                mobFormationUi.UpdateFormationData();
                mobFormationUi.UpdateFormation();
            }
		}

		public void onSetCurFormation(bool ok, int formationID)
		{
			// The change flag is reset for every result; a failed change shows nothing.
			UIManager.Instance.mCanChangeFormation = true;
			if (ok)
			{
				this.MyPlayer.CurFormation.mCurFormationID = formationID;
                if (UIManager.Instance.isVisible("MobFormationUI"))
                {
                    MobFormationUI mobFormationUi = UIManager.Instance.getwindowui("MobFormationUI") as MobFormationUI;
                    mobFormationUi.UpdateFormation();
                    mobFormationUi.UpdateFormationData();
                }
				MessageBoxManager.Instance.MessageLabel("使用【" + FormationTable.Instance.mFormations[formationID].mName + "】成功！");
			}
		}

		public void onPlaceRoleInFormation(bool ok, int formationID, int srcRoleIndex, int srcRolePlaceIndex, int dstRoleIndex, int dstRolePlaceIndex)
		{
			if (ok)
			{
				if (UIManager.Instance.isVisible("MobFormationUI"))
				{
					MobFormationUI mobFormationUi = UIManager.Instance.getwindowui("MobFormationUI") as MobFormationUI;
					if (mobFormationUi != null)
					{
						mobFormationUi.ChangePlaceOk();
					}
				}
                // Once the window's move succeeds, the formation is requested again so the stored
                // data matches the server.
                getFormation();
			}
		}

		private void onGetPassiveSkillInfo(List<PassiveSkillInfo> skills)
		{
		    if (UIManager.Instance.isVisible("MobKejiUI")) {
		        MobKejiUI mobKejUi = UIManager.Instance.getwindowui ("MobKejiUI") as MobKejiUI;
		        if (mobKejUi) {
		            mobKejUi.DisplaySkillInfo (skills);
		        }
		    }
		}

        private void onGetSkillInfo(RoleSkillInfo info)
        {
            // Only roles whose mRoleID is 0 take the skill ID from the reply.
            foreach (Role role in m_Player.mRoles)
            {
                if (role.mRoleID == 0)
                {
                    role.mSkillID = info.mSkillID;
                }
            }
            UIManager.Instance.mRoleSkillInfo = info;
            // The tech window is looked up without checking visibility, so it gets the info
            // whenever it exists.
            MobKejiUI mobKejUi = UIManager.Instance.getwindowui("MobKejiUI") as MobKejiUI;
            if (mobKejUi)
            {
                mobKejUi.OnRoleSkillInfo(info);
            }
        }

        private void onGetUpgradeSkillColddown(UpgradeSkillColddown info)
        {
            MobKejiUI mobKejUi = UIManager.Instance.getwindowui("MobKejiUI") as MobKejiUI;
            if (mobKejUi)
            {
                mobKejUi.OnSkillCdInfo(info);
            }
        }

		private void onEnterMap(int result, int mapID, List<MapPlayerInfo> otherPlayerList)
		{
			// Results other than 1 are ignored, and so is a map ID that MapTable does not have;
			// both return before anything is queued.
			if (result == 1)
			{
			    if (!MapTable.Instance.mMaps.ContainsKey (mapID)) {
                    return;
                }
                
				// mMapQueue holds entries waiting to load. A new entry is added unless it repeats
				// the map at the tail. Example: with the queue empty, entering map 5 gives [5] and
				// the load starts; entering map 7 during that gives [5, 7] and returns at the
				// check below; entering map 5 again while [5] is queued adds nothing, the count
				// stays 1, and the load starts again.
				if (this.mMapQueue.Count > 0)
				{
					MapQueueInfo mapQueueInfo = this.mMapQueue[this.mMapQueue.Count - 1];
					if (mapQueueInfo.mMapId != mapID)
					{
						this.mMapQueue.Add(new MapQueueInfo(mapID, otherPlayerList));
					}
				}
				else
				{
					this.mMapQueue.Add(new MapQueueInfo(mapID, otherPlayerList));
				}
				// With more than one entry queued, a load is already under way, so this reply only
				// stays in the queue.
				if (this.mMapQueue.Count > 1)
				{
					return;
				}

			    if (m_Account != null) {
			        m_Account.mMapID = mapID;
			    }
			    // The other-players table is rebuilt from the reply, keyed by mIndex; a repeated
			    // index keeps the last entry in the list.
			    mOtherPlayers.Clear ();
				foreach (MapPlayerInfo current in otherPlayerList)
				{
					mOtherPlayers[current.mIndex] = current;
				}

                List<sDownloadInfo> td = null;
			    // Boss fight resources are passed to the map load only while the current boss
			    // fight is at the enter step; otherwise td stays null.
			    if (m_curBossFight != null
			        && m_curBossFight.m_curStep == eBF_Step.enter)
			    {
                    td = m_curBossFight.GetResList();
			    }

                SceneManager.Instance.StartLoadMap(mapID, eInitMapType.City, td, false);
                UIManager.Instance.CloseUi("MobWorldMap");
			}
		}
        /// <summary>
        /// Runs the same loading steps as onEnterMap for a given map and player list, skipping both
        /// the map-table check and the queue.
        /// </summary>
        public void reloadMap(int mapID, List<MapPlayerInfo> otherPlayerList)
        {
           
            if (m_Account != null)
            {
                m_Account.mMapID = mapID;
            }
            mOtherPlayers.Clear();
            foreach (MapPlayerInfo current in otherPlayerList)
            {
                mOtherPlayers[current.mIndex] = current;
            }

            List<sDownloadInfo> td = null;
            if (m_curBossFight != null
                && m_curBossFight.m_curStep == eBF_Step.enter)
            {
                td = m_curBossFight.GetResList();
            }

            SceneManager.Instance.StartLoadMap(mapID, eInitMapType.City, td, false);
            UIManager.Instance.CloseUi("MobWorldMap");
        }
		private void onMoveTo(bool ok)
		{
		}

		private void onPlayerMoveIn(MapPlayerInfo otherPlayer)
		{
			// A player already in the table keeps its stored entry, but outside a dungeon an actor
			// is still added and its model loaded.
			if (!mOtherPlayers.ContainsKey(otherPlayer.mIndex))
			{
				mOtherPlayers[otherPlayer.mIndex] = otherPlayer;
			}
			if (!m_Dungeon.IsDungeon)
			{
				mActorManager.AddActor(otherPlayer.mIndex, otherPlayer.mName, new Vector2(otherPlayer.mMapX, otherPlayer.mMapY), EActorType.E_OtherPlayer);
				// The model path is built from the player's wrap ID, job, gender and the level
				// derived from the hull equipment ID by changeClothIDToLevel.
				NpcDynamicLoader.LoadActorRes(EActorType.E_OtherPlayer, otherPlayer.mIndex, otherPlayer.mName, Global.getModelResPath(otherPlayer.mWrapId, otherPlayer.mJob, otherPlayer.mGender, changeClothIDToLevel(otherPlayer.mEquipHullID)));
			}
		}

		private void onPlayerMoveOut(int playerIdx)
		{
			// The table entry is removed if present; outside a dungeon the actor is removed either
			// way.
			if (mOtherPlayers.ContainsKey(playerIdx))
			{
				mOtherPlayers.Remove(playerIdx);
			}
			if (!m_Dungeon.IsDungeon)
			{
				mActorManager.RemovePlayer(playerIdx);
			}
		}

		private void onPlayerMoveTo(int playerIdx, float mapX, float mapY)
		{
			// The stored entry gets the new position, so a later map rebuild uses it; the visible
			// actor moves only outside a dungeon.
			if (mOtherPlayers.ContainsKey(playerIdx))
			{
				MapPlayerInfo mapPlayerInfo = mOtherPlayers[playerIdx];
				mapPlayerInfo.mMapX = mapX;
				mapPlayerInfo.mMapY = mapY;
			}
			if (!m_Dungeon.IsDungeon)
			{
				mActorManager.PlayerMoveTo(playerIdx, new Vector2(mapX, mapY));
			}
		}
		
		private void onGetArenaInfo(ArenaInfo info)
		{
		    // The manager keeps the whole info and its two cooldowns as separate fields, the
		    // reward time and the fight cooldown.
		    UIArenaManager.Instance.mArenaInfo = info;
		    UIArenaManager.Instance.mCDTime = info.mGetRewardTime;
		    UIArenaManager.Instance.mFightCDTime = info.mColddownLeft;
		    // The desktop and the mobile arena windows are each refreshed if visible, so both
		    // layouts stay current.
		    if (UIManager.Instance.isVisible ("ArenaUI")) {
		        InitArenaUi arenaUi = UIManager.Instance.getwindowui ("ArenaUI") as InitArenaUi;
		        if (arenaUi != null) {
		            arenaUi.CheckUpdate ();
		        }
		    }

		    if (UIManager.Instance.isVisible ("MobArenaUI")) {
		        MobArenaUI mobArenaUi = UIManager.Instance.getwindowui ("MobArenaUI") as MobArenaUI;
		        if (mobArenaUi != null) {
                    mobArenaUi.CheckUpdate ();
		        }
		    }
		}
		
		private void onAttackArenaPlayer(ArenaAttackResult result)
		{
		    // Only the fight result from the reply is handed to the arena manager.
		    UIArenaManager.Instance.StartArena (result.mFightResult);
		}
		
		private void onGetTrainInfo(List<RoleTrainInfo> info)
		{
		}

		private void onGetSingleTrainInfo(RoleTrainInfo info)
		{
		    // A null info is ignored; otherwise the culture window shows it if the window exists.
		    if (info != null) {
		        InitCultureUi cultureUi = UIManager.Instance.getwindowui("CultureUI") as InitCultureUi;
		        if (cultureUi != null) {
		            cultureUi.DisplayTrainInfo(info);
		        }
		    }
		}
		
		private void onTrain(int roleIndex, TrainResultType result)
		{
			// The train flag is reset for every result, so the train button works again.
			UIManager.Instance.mCanTrain = true;
			switch (result)
			{
			    case TrainResultType.TRT_Ok:
			        MessageBoxManager.Instance.MessageLabel("培养成功！");
			        // Only TRT_Ok requests the role's train info again.
			        getSingleTrainInfo(roleIndex);
			        break;
			    case TrainResultType.TRT_NotEnoughGoldMoney:
			        GameClientAssist.Instance().PostEvent(GameClientAssist.BtnFlag.enu_goldmoney, 0);
			        break;
			    case TrainResultType.TRT_NotEnoughSophisticate:
			        MessageBoxManager.Instance.MessageLabel("阅历不足！");
			        break;
			    case TrainResultType.TRT_Critical:
			        MessageBoxManager.Instance.MessageLabel("培养暴击！此次培养不消耗阅历！");
			        break;
			    case TrainResultType.TRT_CriticalGold:
			        MessageBoxManager.Instance.MessageLabel("元宝培养暴击！连升两级！");
			        break;
			    case TrainResultType.TRT_Failed:
			        MessageBoxManager.Instance.MessageLabel("培养失败！");
			        break;
			    case TrainResultType.TRT_IsMax:
			        MessageBoxManager.Instance.MessageLabel("培养失败！培养已达上限！");
			        break;
			    case TrainResultType.TRT_Unknown:
			        MessageBoxManager.Instance.MessageLabel("培养失败！培养已达上限！");
			        break;
			}
		}

        private void onReincarnation(int roleIndex, ReincarnationResultType result)
        {
        }
        
        /// <summary>
        /// Replays what was held back during a dungeon: first the pending level-up, then each saved
        /// message in the order saved, skipping empty strings. The list is cleared after, so every
        /// message shows once.
        /// </summary>
        public void ReloadDungonNM()
		{
		    ReloadDungonLevelUp ();

		    foreach (string current in mDungonNotifyInfo) {
		        if (current != string.Empty) {
		            ShowPlayerModified (current);
		        }
		    }
		    mDungonNotifyInfo.Clear ();
		}

		public void ReloadDungonLevelUp()
		{
		    // The flag is cleared before the level-up UI opens, so a second call does nothing
		    // until the flag is set again.
		    if (this.isLevelUpInDungeon)
		    {
		        this.isLevelUpInDungeon = false;
		        UIManager.Instance.m_bMainUiChange = true;
		        MessageBoxManager.Instance.MessageLabel("角色等级提升！");
		        UIManager.Instance.OpenUi("MobLevelUpUI",true);
		        // The guide is triggered with the main role's level, which is read after the
		        // level-up.
		        GuidProcesser.instance.TriggerEvent(this.MyMainRole.mLevel,-1,-1);
		    }
		}

		private void SaveDungonNM(string text)
		{
		    // Messages are only stored here; ReloadDungonNM shows them and empties the list.
		    mDungonNotifyInfo.Add (text);
		}

		private void onNotifyModified(NotifyModified info)
		{
			// The whole notification is handed to runNotifyModified unchanged.
			runNotifyModified(info);
		}
    }
}
