/*
 * Handles server replies and builds outgoing requests for several game systems: destiny equipping,
 * composing, converting and upgrading, friends, bag sorting, the manor, practice, training, in-app
 * purchase, daily gifts, item use and family lists. Most reply handlers show a message label and,
 * on success, send a follow-up request such as getRoleDestinyDetail, getFriendList, getManorInfo
 * or getBagData, so a window is redrawn only when that second reply arrives. Request builders
 * write a leading byte, then fixed-width int fields from BitConverter, and send the array through
 * UnityNetWork; they return false only if an exception is caught. A purchase runs
 * iapGetOrderSerial, onIAPGetOrderSerial, ntModule.buyProduct, onBuyProduct, iapPurchaseProduct
 * and finally onIAPPurchaseProduct. Shared UIManager flags such as mCanGetDestiny,
 * mCanChangeDestiny and mHaveGetGiftBag are written here for other code to read.
 */
using System;
using UnityEngine;
using Json;
using System.Collections.Generic;

namespace ObneTra
{
    public partial class GameClient
    {
        /// <summary>
        /// Maps the equip result to a message label. On success, refreshes the destiny bag window
        /// by re-requesting data for the role on its current page.
        /// </summary>
        void onEquipDestiny(EquipDestinyResult result)
        {

            // The guide event is posted before the switch, so it fires for every result, failures
            // included.
            GuidProcesser.instance.PostEvent(GuidProcesser.GuidEventType.star_equiped, string.Empty);
            switch (result)
            {
                case EquipDestinyResult.EDR_Full:
                    //装备
                    MessageBoxManager.Instance.MessageLabel("命格装备已满！");
                    break;
                case EquipDestinyResult.EDR_Unknown:
                case EquipDestinyResult.EDR_PositionError:
                    MessageBoxManager.Instance.MessageLabel("系统错误！");
                    break;
                case EquipDestinyResult.EDR_SameDestiny:
                    MessageBoxManager.Instance.MessageLabel("你已经装备了此类命格！");
                    break;
                case EquipDestinyResult.EDR_Ok:
                    // A successful equip gives feedback only while the destiny bag window is
                    // visible; otherwise EDR_Ok changes nothing on screen.
                    if (UIManager.Instance.isVisible("MobDestinyBagUI"))
                    {
                        MobDestinyBagUI destinyBagUi = UIManager.Instance.getwindowui("MobDestinyBagUI") as MobDestinyBagUI;
                        // The role is chosen by mCurSelPage as an index into mRolesDetail. The
                        // three requests' replies, such as onGetRoleDestinyDetail for the first,
                        // are what redraw the window.
                        getRoleDestinyDetail(destinyBagUi.mRolesDetail[destinyBagUi.mCurSelPage].mRoleIndex);
                        getRoleDetailInfo(destinyBagUi.mRolesDetail[destinyBagUi.mCurSelPage].mRoleIndex, true);
                        getDestinyBagData(0);
                        MessageBoxManager.Instance.MessageLabel("装备成功！");
                    }
                    break;
            }
        }

        /// <summary>
        /// Follows the same refresh path as a successful equip, but shows no success label. A false
        /// reply shows only the system error label.
        /// </summary>
        void onUnequipDestiny(bool ok)
        {
            if (ok)
            {
                if (UIManager.Instance.isVisible("MobDestinyBagUI"))
                {
                    MobDestinyBagUI destinyBagUi = UIManager.Instance.getwindowui("MobDestinyBagUI") as MobDestinyBagUI;
                    getRoleDestinyDetail(destinyBagUi.mRolesDetail[destinyBagUi.mCurSelPage].mRoleIndex);
                    getRoleDetailInfo(destinyBagUi.mRolesDetail[destinyBagUi.mCurSelPage].mRoleIndex, true);
                    getDestinyBagData(0);
                }
            }
            else
            {
                MessageBoxManager.Instance.MessageLabel("系统错误！");
            }
        }

        //子命格
        void onGetRoleDestinyDetail(List<RoleDestinyDetail> details)
        {
            // Merges the reply into the visible destiny bag window; an empty list changes nothing.
            // More than one entry replaces the whole list. A single entry replaces the matching
            // role when the window holds several, or becomes the whole list otherwise.
            if (UIManager.Instance.isVisible("MobDestinyBagUI"))
            {
                MobDestinyBagUI destinyBagUi = UIManager.Instance.getwindowui("MobDestinyBagUI") as MobDestinyBagUI;
                if (details.Count > 1)
                {
                    destinyBagUi.mRolesDetail = details;
                    destinyBagUi.SortRoles();
                    destinyBagUi.DisplayRoleDetail();
                }
                else if (details.Count == 1)
                {
                    // Example: the window holds roles 3, 5 and 7 and the reply carries role 5. The
                    // loop replaces the slot whose mRoleIndex is 5, then sorts and redraws only
                    // the current selection.
                    if (destinyBagUi.mRolesDetail.Count > 1)
                    {
                        for (int i = 0; i < destinyBagUi.mRolesDetail.Count; i++)
                        {
                            if (details[0].mRoleIndex == destinyBagUi.mRolesDetail[i].mRoleIndex)
                            {
                                destinyBagUi.mRolesDetail[i] = details[0];
                                destinyBagUi.SortRoles();
                                destinyBagUi.DisplayCurSelRoleDetail();
                            }
                        }
                    }
                    else
                    {
                        // When the window held one role or none, the single reply becomes the
                        // list. Unlike the other branches, SortRoles is not called here.
                        destinyBagUi.mRolesDetail = details;
                        destinyBagUi.DisplayRoleDetail();
                    }
                }
            }
        }

        //好友系统
        void onGetFriendList(int maxFriendNum, int onlineFriendNum, List<PlayerFriendInfo> friends)
        {
            // Splits the friends into online and offline lists, keeping server order within each.
            // Example: [A off, B on, C off, D on] gives mOnlineList [B, D] and mFriendList [B, D,
            // A, C].
            List<PlayerFriendInfo> friendList = new List<PlayerFriendInfo>();
            List<PlayerFriendInfo> online = new List<PlayerFriendInfo>();
            List<PlayerFriendInfo> unOnline = new List<PlayerFriendInfo>();

            foreach (var info in friends)
            {
                if (info.mIsOnline)
                {
                    online.Add(info);
                }
                else
                {
                    unOnline.Add(info);
                }
            }


            // The friend window is checked first. If it and the chat window are both visible, only
            // the friend window is updated, and with neither visible nothing is stored.
            if (UIManager.Instance.isVisible("MobFriendUI"))
            {
                MobFriendUI friendUi = UIManager.Instance.getwindowui("MobFriendUI") as MobFriendUI;
                if (friendUi != null)
                {
                    friendUi.mOnlineList = online;
                    foreach (var player in online)
                    {
                        friendList.Add(player);
                    }
                    foreach (var player in unOnline)
                    {
                        friendList.Add(player);
                    }
                    friendUi.mMaxFriendNum = maxFriendNum;
                    friendUi.mFriendList = friendList;
                    friendUi.DisplayUI();
                }
            }
            else if (UIManager.Instance.isVisible("MobChatUI"))
            {
                MobChatUI friendUi = UIManager.Instance.getwindowui("MobChatUI") as MobChatUI;
                if (friendUi != null)
                {
                    friendUi.mOnlineList = online;
                    foreach (var player in online)
                    {
                        friendList.Add(player);
                    }
                    foreach (var player in unOnline)
                    {
                        friendList.Add(player);
                    }
                    friendUi.mMaxFriendNum = maxFriendNum;
                    friendUi.mFriendList = friendList;
                    // The chat window gets the same lists but is refreshed through ActiveFriendUI
                    // rather than DisplayUI.
                    friendUi.ActiveFriendUI();
                }
            }
        }

        /// <summary>
        /// Shows a label per add-friend result. The name appears only in the success text, and only
        /// APR_Ok re-requests the friend list.
        /// </summary>
        void onAddFriend(AddFriendResult result, string name)
        {
            switch (result)
            {
                case AddFriendResult.APR_Unknown:
                    MessageBoxManager.Instance.MessageLabel("系统错误，添加关注失败！");
                    break;
                case AddFriendResult.APR_Ok:
                    MessageBoxManager.Instance.MessageLabel("你已成功关注了" + name + "！");
                    getFriendList();
                    break;
                case AddFriendResult.APR_CantBeSelf:
                    MessageBoxManager.Instance.MessageLabel("你无法关注你自己！");
                    break;
                case AddFriendResult.APR_Already:
                    MessageBoxManager.Instance.MessageLabel("无法重复关注好友！");
                    break;
                case AddFriendResult.APR_NotExists:
                    MessageBoxManager.Instance.MessageLabel("未找到你要关注的玩家！");
                    break;
                case AddFriendResult.APR_MaxFriendNum:
                    MessageBoxManager.Instance.MessageLabel("你的好友列表已满，不能继续添加，可以通过提升VIP等级添加更多好友！");
                    break;
            }
        }
        /// <summary>
        /// A failed removal is silent. On success the refreshed list arrives through
        /// onGetFriendList.
        /// </summary>
        void onRemoveFriend(bool ok, string name)
        {
            if (ok)
            {
                getFriendList();
            }
        }



        //upgaddestiny
        void onComposeDestiny(DestinyComposeResult result, int itemID, int nextStep, int needMoney)
        {
            // mCanGetDestiny is set back to true on every compose reply, before the result is
            // checked.
            UIManager.Instance.mCanGetDestiny = true;
            if (result == DestinyComposeResult.DCR_Ok)
            {
                if (UIManager.Instance.isVisible("MobGetDestinyUI"))
                {
                    MobGetDestinyUI getDestinyUi = UIManager.Instance.getwindowui("MobGetDestinyUI") as MobGetDestinyUI;
                    if (getDestinyUi != null)
                    {
                        getDestinyUi.mSteps = nextStep;
                        getDestinyUi.mCostMoney = needMoney;
                        // The item's name is prefixed with the colour string stored in mColorDict
                        // under the item's quality, so the label shows in that colour.
                        TItem item = ItemTable.Instance.getItemInfo(7, itemID);
                        MessageBoxManager.Instance.MessageLabel("你获得了" + UIManager.Instance.mColorDict[item.mQuality] + item.mName);

                        // Example: nextStep 4 sets mIsFifthStar and calls Resum on the one-key
                        // buyer, with an extra label if a one-key run was active. nextStep 3
                        // clears mIsFifthStar.
                        if (getDestinyUi.mSteps >= 4)
                        {
                            MobGetDestinyUI.OneKeyBuyStar.Instance().mIsFifthStar = true;
                            if (MobGetDestinyUI.OneKeyBuyStar.Instance().mStartBuy)
                            {
                                MessageBoxManager.Instance.MessageLabel("已成功为你提升至[ff7200]武曲[-]，现在试试运气吧");
                            }

                            MobGetDestinyUI.OneKeyBuyStar.Instance().Resum();
                        }
                        else
                        {
                            MobGetDestinyUI.OneKeyBuyStar.Instance().mIsFifthStar = false;
                        }

                        // The destiny window is redrawn only when UpdateItems reports a change,
                        // but the NPC info is redrawn after every successful compose.
                        if (getDestinyUi.UpdateItems(itemID))
                            getDestinyUi.DisplayDestinyWindow();

                        getDestinyUi.DisplayNpcInfo();
                    }
                }
            }
            else if (result == DestinyComposeResult.DCR_NotEnougthMoney)
            {

                // When money runs short, the one-key buyer is resumed and a money event carrying
                // mGoldMoneyUsed is posted instead of a label.
                MobGetDestinyUI.OneKeyBuyStar.Instance().Resum();
                GameClientAssist.Instance().PostEvent(GameClientAssist.BtnFlag.enu_money, GameClient.Instance.mGoldMoneyUsed);

            }
            else
                MessageBoxManager.Instance.MessageLabel("系统错误！");
        }

        /// <summary>
        /// Copies the current step and cost into the compose window when it is visible. Unlike
        /// onComposeDestiny, this can only set mIsFifthStar and never clears it.
        /// </summary>
        void onGetComposeInfo(int curStep, int money)
        {
            if (UIManager.Instance.isVisible("MobGetDestinyUI"))
            {
                MobGetDestinyUI getDestinyUi = UIManager.Instance.getwindowui("MobGetDestinyUI") as MobGetDestinyUI;
                getDestinyUi.mSteps = curStep;
                getDestinyUi.mCostMoney = money;

                if (getDestinyUi.mSteps >= 4)
                {
                    MobGetDestinyUI.OneKeyBuyStar.Instance().mIsFifthStar = true;
                }

                getDestinyUi.DisplayNpcInfo();
            }
        }
        //转换命格
        void onDestroyDestiny(DestroyDestinyResult result, int itemIdx, int ownDestinyFragment)
        {
            // The convert flag and guide event are set on every reply. A success shows the
            // fragment total and reloads bag page 0. Results other than success and the VIP limit
            // are silent.
            UIManager.Instance.mCanChangeDestiny = true;
            GuidProcesser.instance.PostEvent(GuidProcesser.GuidEventType.star_converted, string.Empty);
            if (result == DestroyDestinyResult.DDR_Ok)
            {
                MessageBoxManager.Instance.MessageLabel("转化成功，获得" + ownDestinyFragment.ToString() + "点星力");
                Instance.getDestinyBagData(0);
            }
            else if (result == DestroyDestinyResult.DDR_VipLevelLimitation)
            {
                MessageBoxManager.Instance.MessageLabel("转化失败，VIP等级不足！");
            }
        }

        //升级命格
        void onUpgradeDestiny(DestinyUpgradeResult result, int itemIdx)
        {
            // The guide event fires for every upgrade result before the label is chosen.
            GuidProcesser.instance.PostEvent(GuidProcesser.GuidEventType.star_lvluped, string.Empty);
            switch (result)
            {
                case DestinyUpgradeResult.DUR_MaxLevel:
                    MessageBoxManager.Instance.MessageLabel("当前星命已满级");
                    break;
                case DestinyUpgradeResult.DUR_LevelLimitation:
                    MessageBoxManager.Instance.MessageLabel("等级不足，无法升级");
                    break;
                case DestinyUpgradeResult.DUR_NotEnougthDestinyFragment:
                    MessageBoxManager.Instance.MessageLabel("星力不足");
                    break;
                case DestinyUpgradeResult.DUR_Unknown:
                    MessageBoxManager.Instance.MessageLabel("系统错误");
                    break;
                case DestinyUpgradeResult.DUR_Ok:
                    // On success, only the role on the bag window's current page is re-requested.
                    // The success label is shown even when the window is closed.
                    if (UIManager.Instance.isVisible("MobDestinyBagUI"))
                    {
                        MobDestinyBagUI destinyBag = UIManager.Instance.getwindowui("MobDestinyBagUI") as MobDestinyBagUI;
                        if (destinyBag)
                        {
                            RoleDestinyDetail roleDetail = destinyBag.GetRoleByCurPage();
                            getRoleDestinyDetail(roleDetail.mRoleIndex);
                        }
                    }
                    MessageBoxManager.Instance.MessageLabel("升级成功");
                    break;
            }
        }

        //GetDestinyUpgradeInfo
        void onGetUpgradeDestinyInfo(UpgradeDestinyInfo info)
        {

        }

        //OnPickupDestiny
        void onPickupDestiny(bool ok, int itemIdx)
        {
        }

        //OnSortBag
        void onSortBag(SortBagResult result, BagType bagType)
        {
            // Only a successful sort of the common bag triggers a reload. Other bag types and
            // unlisted results do nothing.
            if (result == SortBagResult.SBR_Ok)
            {
                if (bagType == BagType.BT_CommonBag)
                    getBagData(0);
            }
            else if (result == SortBagResult.SBR_StillColddown)
            {
                MessageBoxManager.Instance.MessageLabel("冷却中，请稍后再试！");
            }
        }

        //GetManorInfo
        void onGetManorInfo(ManorSystemInfo info)
        {
            // A failed fetch returns before the garden window is touched, so its stored info stays
            // as it was.
            if (!info.mOk)
            {
                MessageBoxManager.Instance.MessageLabel("获取庄园信息失败！");
                return;
            }
            if (UIManager.Instance.isVisible("MobGardenUI"))
            {
                MobGardenUI gardenUi = UIManager.Instance.getwindowui("MobGardenUI") as MobGardenUI;
                if (gardenUi != null)
                {
                    // mCurGardenInfo always tracks the garden just fetched. mSelfGardenInfo or
                    // mOtherGardenInfo is filled depending on whose garden it is.
                    gardenUi.mCurGardenInfo = info;
                    if (info.mIsSelf == true)//自己
                    {
                        gardenUi.mSelfGardenInfo = info;

                        // In the own-garden child view, the building screen for mCurSelType is
                        // re-entered instead of redrawing the whole garden.
                        if (gardenUi.mUIType == MobGardenUI.UiChildType.UCT_ChildSelf)
                        {
                            gardenUi.EnterBuildInfo(gardenUi.mCurSelType);
                        }
                        else
                        {
                            gardenUi.DisplaySelfGarden();
                            gardenUi.DisplayFriendList();
                        }
                    }
                    else//其他
                    {
                        gardenUi.mOtherGardenInfo = info;
                        gardenUi.DisplayOtherGarden();
                        gardenUi.DisplayFriendList();
                    }
                }
            }
        }

        //PickupManorProductivity
        void onPickupManorProductivity(ManorType type, PickupManorProductivityResult result, int playerIdx, int productivityGet)
        {
            // The garden window is looked up without a visibility check; a null result only skips
            // the assist message.
            MobGardenUI gardenUi = UIManager.Instance.getwindowui("MobGardenUI") as MobGardenUI;
            if (result == PickupManorProductivityResult.PMPR_Ok)
            {
                if (type == ManorType.MT_Iron)
                {
                    MessageBoxManager.Instance.MessageLabel("收获黑铁成功！");
                    // The extra assist label is shown when the garden being viewed is not the
                    // player's own, that is when mCurGardenInfo and mSelfGardenInfo differ.
                    if (gardenUi != null && gardenUi.mCurGardenInfo != null && gardenUi.mSelfGardenInfo != null
                         && gardenUi.mCurGardenInfo != gardenUi.mSelfGardenInfo)
                    {
                        MessageBoxManager.Instance.MessageLabel("您协助好友并额外获得了" + productivityGet + "个黑铁！");
                    }
                }
                else if (type == ManorType.MT_Material)
                {
                    MessageBoxManager.Instance.MessageLabel("收获炽羽成功！");
                    if (gardenUi != null && gardenUi.mCurGardenInfo != null && gardenUi.mSelfGardenInfo != null
                          && gardenUi.mCurGardenInfo != gardenUi.mSelfGardenInfo)
                    {
                        MessageBoxManager.Instance.MessageLabel("您协助好友并额外获得了" + productivityGet + "个炽羽！");
                    }
                }
                else if (type == ManorType.MT_Wood)
                {
                    MessageBoxManager.Instance.MessageLabel("收获冰晶成功！");
                    if (gardenUi != null && gardenUi.mCurGardenInfo != null && gardenUi.mSelfGardenInfo != null
                          && gardenUi.mCurGardenInfo != gardenUi.mSelfGardenInfo)
                    {
                        MessageBoxManager.Instance.MessageLabel("您协助好友并额外获得了" + productivityGet + "个冰晶！");
                    }
                }
                // After any successful pickup, the garden of playerIdx is re-requested, so the
                // viewed garden refreshes through onGetManorInfo.
                getManorInfo(playerIdx);
            }
            else if (result == PickupManorProductivityResult.PMPR_DepotFull)
            {
                MessageBoxManager.Instance.MessageLabel("目标仓库已满，无法收获。");
            }
            else if (result == PickupManorProductivityResult.PMPR_ProductivityNotFull)
            {
                MessageBoxManager.Instance.MessageLabel("还未完成生产，请稍后再来吧。");
            }
            else if (result == PickupManorProductivityResult.PMPR_NotFriend)
            {
                MessageBoxManager.Instance.MessageLabel("目标不是您的好友，关注TA之后再来收获吧。");
            }
            else if (result == PickupManorProductivityResult.PMPR_LowProductivity)
            {
                MessageBoxManager.Instance.MessageLabel("对不起，该资建筑被别人协助过了");
            }
            else if (result == PickupManorProductivityResult.PMPR_NoHelpNum)
            {
                MessageBoxManager.Instance.MessageLabel("今天你已经协助过很多次了，休息下，明天再来吧~");
            }
        }

        void onManorTrade(ManorTradingResult result, Dictionary<ManorType, int> productivity, int earnMoney)
        {
            if (result == ManorTradingResult.MTR_Ok)
            {
                // The label is chosen by the first resource with a positive amount, checked in the
                // order Iron, Material, Wood. Example: {Iron 0, Material 5, Wood 2} shows the
                // Material text. The dictionary indexer throws if a key it reaches is absent.
                if (productivity[ManorType.MT_Iron] > 0)
                {
                    MessageBoxManager.Instance.MessageLabel("出售黑铁成功，获得" + earnMoney + "银币");
                }
                else if (productivity[ManorType.MT_Material] > 0)
                {
                    MessageBoxManager.Instance.MessageLabel("出售炽羽成功，获得" + earnMoney + "银币");
                }
                else if (productivity[ManorType.MT_Wood] > 0)
                {
                    MessageBoxManager.Instance.MessageLabel("出售冰晶成功，获得" + earnMoney + "银币");
                }
                // A successful trade always refreshes the player's own manor, whichever garden is
                // on screen.
                getManorInfo(MyAccount.mPlayerIndex);
            }
            else if (result == ManorTradingResult.MTR_NotEnoughTradePoint)
            {
                MessageBoxManager.Instance.MessageLabel("交易次数不足，交易失败");
            }
            else if (result == ManorTradingResult.MTR_NotEnoughGoldMoney)
            {
                MessageBoxManager.Instance.MessageLabel("元宝不足，元宝交易失败");
            }
            else if (result == ManorTradingResult.MTR_ProductivityNotEnough || result == ManorTradingResult.MTR_ProductivityLimitation)
            {
                MessageBoxManager.Instance.MessageLabel("交易数量不足，交易失败");
            }
            else if (result == ManorTradingResult.MTR_StillColddown)
            {
                MessageBoxManager.Instance.MessageLabel("交易冷却中，交易失败");
            }
            else if (result == ManorTradingResult.MTR_ServerIsNotHot)
            {
                //弹出不是热卖的对话框
                MobGardenUI garden = UIManager.Instance.getwindowui("MobGardenUI") as MobGardenUI;
                // If the garden window exists, a two-button box asks for confirmation and hands
                // the choice to garden.ProcessBoxCallBackByHot. Without the window, the trade is
                // simply reported as failed.
                if (garden != null)
                {
                    sMessageBoxInfo info = new sMessageBoxInfo();
                    info.btnText = "";
                    info.anotherBtnText = "取消";
                    info.text = "您卖出的材料并不是热卖，是否继续？";
                    info.type = MessageBoxType.MB_BothWithoutSel;
                    info.callback = garden.ProcessBoxCallBackByHot;
                    MessageBoxManager.Instance.MessageBox(info);
                }
                else
                {
                    MessageBoxManager.Instance.MessageLabel("您卖出的材料并不是热卖，交易失败");
                }
            }
        }


        //UpgradeManor
        void onUpgradeManor(ManorUpgradeResult result, ManorType type, ManorUpgradeOption option)
        {
            // Shows a label for each upgrade result. The option argument is not read here.
            switch (result)
            {
                case ManorUpgradeResult.MUR_Ok:
                    if (type == ManorType.MT_Iron)
                    {
                        MessageBoxManager.Instance.MessageLabel("万金工坊升级成功");
                    }
                    else if (type == ManorType.MT_Material)
                    {
                        MessageBoxManager.Instance.MessageLabel("聚焱天阁升级成功");
                    }
                    else if (type == ManorType.MT_Wood)
                    {
                        MessageBoxManager.Instance.MessageLabel("广寒玉楼升级成功");
                    }
                    // The manor refresh after an upgrade is requested only while the garden window
                    // exists.
                    MobGardenUI garden = UIManager.Instance.getwindowui("MobGardenUI") as MobGardenUI;
                    if (garden)
                    {
                        getManorInfo(MyAccount.mPlayerIndex);
                    }
                    break;
                case ManorUpgradeResult.MUR_MaxLevel:
                    MessageBoxManager.Instance.MessageLabel("已达到最高等级");
                    break;
                case ManorUpgradeResult.MUR_VipLevelLimitation:
                    MessageBoxManager.Instance.MessageLabel("VIP等级不足，无法升级，请提升VIP等级后再升级");
                    break;
                case ManorUpgradeResult.MUR_NotEnoughGoldMoney:
                    MessageBoxManager.Instance.MessageLabel("元宝不足");
                    break;
                case ManorUpgradeResult.MUR_NotEnoughMoney:
                    MessageBoxManager.Instance.MessageLabel("银币不足");
                    break;
                case ManorUpgradeResult.MUR_StillColddown:
                    MessageBoxManager.Instance.MessageLabel("冷却中");
                    break;

            }
        }
        void onUpgradeManorTrading(ManorTradingUpgradeResult result, ManorTradingUpgradeOption option)
        {
        }

        /// <summary>
        /// Counts calls and adds one to m_PingTimes on every 60th, resetting the counter. Example:
        /// after 120 calls m_PingTimes has grown by 2 and m_PingCounter is 0. It then ticks the
        /// dungeon, the current boss fight when one exists, and LinkTextParser.
        /// </summary>
        public void Update()
        {
            m_PingCounter++;
            if (m_PingCounter % 60 == 0)
            {
                m_PingTimes++;
                m_PingCounter = 0;
            }
            m_Dungeon.Update();
            if (m_curBossFight != null)
            {
                m_curBossFight.Update();
            }
            LinkTextParser.Update();
        }
        /// <summary>
        /// Forwards the dungeon list only while the hero dungeon window is visible; otherwise the
        /// reply is dropped.
        /// </summary>
        public void onGetHeroDungeonList(List<HeroDungeonInfo> dungeonList)
        {
            if (UIManager.Instance.isVisible("MobYXFBUI"))
            {
                MobYXFBUI yXFBUI = UIManager.Instance.getwindowui("MobYXFBUI") as MobYXFBUI;
                yXFBUI.UpdateHeroDungeonInfo(dungeonList);
            }
        }
        public void GetHeroDungeonList()
        {
            // Single-byte request with no arguments.
            byte[] data = new byte[1];
            data[0] = 79;
            UnityNetWork.Instance.SendData(data);
        }

        /**
		 * 请求培养信息
		 * @param roleIndex 需要培养的门客
		 */
        public bool getCTrainInfo(int roleIndex)
        {
            // Packet of 5 bytes: the leading byte, then roleIndex in BitConverter's byte order,
            // little-endian on common platforms. Returning true means only that sending raised no
            // exception.
            try
            {
                byte[] data = new byte[5];
                data[0] = 83;
                Array.Copy(BitConverter.GetBytes(roleIndex), 0, data, 1, 4);
                UnityNetWork.Instance.SendData(data);
                return true;
            }
            catch (Exception ex)
            {
                Global.DebugLogError(ex.Message);
            }
            return false;
        }

        /**
		 * 发包进行培养
		 * @param roleIndex 需要培养的门客
		 * @param useGoldMoney 使用元宝培养
		 * @param optionIndex 使用的选项，没有选项设为－1
		 */
        public bool cTrain(int roleIndex, bool useGoldMoney, int optionIndex)
        {
            try
            {
                // Packet of 7 bytes: leading byte, roleIndex at offsets 1 to 4, the gold flag as 1
                // or 0 at offset 5, then the option at offset 6.
                byte[] data = new byte[7];
                data[0] = 84;
                Array.Copy(BitConverter.GetBytes(roleIndex), 0, data, 1, 4);
                data[5] = (byte)((useGoldMoney == true) ? 1 : 0);
                // The cast keeps only the low 8 bits in the default unchecked context, so the
                // documented -1 for no option is sent as 255.
                data[6] = (byte)optionIndex;
                UnityNetWork.Instance.SendData(data);
                return true;
            }
            catch (Exception ex)
            {
                Global.DebugLogError(ex.Message);
            }
            return false;
        }

        public bool applyCTrainResult()
        {
            try
            {
                // Confirms the last training result with a single-byte request; the reply arrives
                // in OnApplyCTrainResult.
                byte[] data = new byte[1];
                data[0] = 85;
                UnityNetWork.Instance.SendData(data);
                return true;
            }
            catch (Exception ex)
            {
                Global.DebugLogError(ex.Message);
            }
            return false;
        }

        ///打坐
        private void onGetPracticeInfo(PracticeInfo info)
        {
            // The info is stored on every reply, but the practice window is touched only while the
            // player is in practice.
            mPracticeInfo = info;
            if (info.mIsInPractice == true)
            {
                UiBase practice = UIManager.Instance.getwindowui("MobXiuXingUI");
                if (practice != null)
                {
                    // An existing window receives the info only if it is already visible, and is
                    // then opened if hidden. When no window object exists, it is created with
                    // OpenUi.
                    if (UIManager.Instance.isVisible("MobXiuXingUI"))
                    {
                        MobXiuXingUI xiuxingMsg = practice as MobXiuXingUI;
                        xiuxingMsg.OnPraticeInfo(info);
                    }
                    UIManager.Instance.OpenUiIfNotVisible("MobXiuXingUI");
                }
                else
                {
                    UIManager.Instance.OpenUi("MobXiuXingUI", true);
                }
            }
        }

        private void onPractice(PracticeResult result)
        {
            switch (result)
            {
                // A successful start re-requests practice info, and that reply opens the practice
                // window through onGetPracticeInfo.
                case PracticeResult.PR_Ok:
                    MessageBoxManager.Instance.MessageLabel("开始打坐！");
                    getPracticeInfo();
                    break;
                case PracticeResult.PR_InDungeon:
                    MessageBoxManager.Instance.MessageLabel("副本中不能打坐");
                    break;
            }
        }

        private void onCancelPractice(bool ok)
        {

        }


        ///CTrain
        private void OnGetCTrainInfo(CTrainInfo info)
        {
            // The training handlers forward to the training window whenever it exists, without
            // checking that it is visible.
            UiBase peiyang = UIManager.Instance.getwindowui("MobPeiYangUI");
            if (peiyang != null)
            {
                MobPeiYangUI peiyangMsg = peiyang as MobPeiYangUI;
                peiyangMsg.DisplayTrainInfo(info);
            }
        }

        private void OnCTrain(CTrainResult info)
        {
            UiBase peiyang = UIManager.Instance.getwindowui("MobPeiYangUI");
            if (peiyang != null)
            {
                MobPeiYangUI peiyangMsg = peiyang as MobPeiYangUI;
                peiyangMsg.DisplayTrainResult(info);
            }
        }

        private void OnApplyCTrainResult(CTrainApplyResult info)
        {
            // Role details are re-requested before the window shows the applied result, so stats
            // refresh through a separate reply.
            getRoleDetailInfo(info.mRoleServerIndex,true);

            UiBase peiyang = UIManager.Instance.getwindowui("MobPeiYangUI");
            if (peiyang != null)
            {
                MobPeiYangUI peiyangMsg = peiyang as MobPeiYangUI;
                peiyangMsg.DisplayTrainApplyResult(info);
            }
        }

        ///充值
        public bool iapGetAllProducts()
        {
            try
            {
                // Packet of 2 bytes: the leading byte and the purchase platform type derived from
                // mAccountType.
                byte[] data = new byte[2];
                data[0] = 86;
                data[1] = (byte)IAPSystemTypeConvertor.convertFromAccountType(mAccountType);
                UnityNetWork.Instance.SendData(data);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Sends the order serial and store receipt for server checking. Layout: leading byte,
        /// platform type, receipt length (4 bytes), serial length (4 bytes), serial bytes, receipt
        /// bytes. The lengths are written receipt first, but the bodies come serial first.
        /// </summary>
        public bool iapPurchaseProduct(string orderSerial, byte[] receiptData)
        {
            try
            {
                // Encoding.ASCII replaces any non-ASCII character with a question mark, so the
                // serial must be plain ASCII to arrive unchanged.
                byte[] serialData = System.Text.Encoding.ASCII.GetBytes(orderSerial);
                byte[] originalData = receiptData;
                int serialLen = serialData.Length;
                int dataLen = originalData.Length;
                // Example: a 4-character serial and a 100-byte receipt make 10 + 4 + 100 = 114
                // bytes, with the serial at offsets 10 to 13 and the receipt at 14 to 113.
                byte[] data = new byte[10 + serialLen + dataLen];
                int index = 0;

                data[index++] = 87;
                data[index++] = (byte)IAPSystemTypeConvertor.convertFromAccountType(mAccountType);
                Array.Copy(BitConverter.GetBytes(dataLen), 0, data, index, 4);
                index += 4;
                Array.Copy(BitConverter.GetBytes(serialLen), 0, data, index, 4);
                index += 4;
                Array.Copy(serialData, 0, data, index, serialLen);
                index += serialLen;
                Array.Copy(originalData, 0, data, index, dataLen);
                index += dataLen;

                UnityNetWork.Instance.SendData(data);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }
            return false;
        }

        public bool iapGetOrderSerial(string productID)
        {
            try
            {
                // Requests an order serial for a product. The packet is the leading byte, the
                // platform type, the ID length in 4 bytes, then the ASCII ID; a 2-character ID
                // gives 8 bytes.
                byte[] idBytes = System.Text.Encoding.ASCII.GetBytes(productID);
                int idLen = idBytes.Length;
                byte[] data = new byte[2 + 4 + idLen];
                int index = 0;

                data[index++] = 88;
                data[index++] = (byte)IAPSystemTypeConvertor.convertFromAccountType(mAccountType);
                Array.Copy(BitConverter.GetBytes(idLen), 0, data, index, 4);
                index += 4;
                Array.Copy(idBytes, 0, data, index, idLen);
                index += 4;

                UnityNetWork.Instance.SendData(data);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }
            return false;
        }

        void onIAPGetAllProducts(List<IAPProductInfo> products)
        {
            // Builds a JSON object whose data entry collects one object with ProductID and Price
            // per product. Its string form goes to ntModule only when that module is set.
            JsonObject infoLst = new JsonObject();
            infoLst["data"] = new JsonProperty();
            foreach (var info in products)
            {
                JsonObject product = new JsonObject();
                product["ProductID"] = new JsonProperty(info.mProductID);
                product["Price"] = new JsonProperty(info.mPrice);

                infoLst["data"].Add(product);
            }
            if (ntModule != null)
                ntModule.getProductInfo(infoLst.ToString());
        }

        void onIAPPurchaseProduct(IAPPurchaseResultType result)
        {
            // Shows a label per purchase result; IAPPRT_Processing deliberately shows nothing
            // while the server is still working.
            switch (result)
            {
                case IAPPurchaseResultType.IAPPRT_Ok:
                    MessageBoxManager.Instance.MessageLabel("充值成功！");
                    break;
                case IAPPurchaseResultType.IAPPRT_AlreadyPurchased:
                    MessageBoxManager.Instance.MessageLabel("已经使用过了！");
                    break;
                case IAPPurchaseResultType.IAPPRT_DatabaseFailed:
                    MessageBoxManager.Instance.MessageLabel("数据库错误！");
                    break;
                case IAPPurchaseResultType.IAPPRT_NotPurchased:
                    MessageBoxManager.Instance.MessageLabel("发送的充值信息验证失败！");
                    break;
                case IAPPurchaseResultType.IAPPRT_Processing:
                    break;
                case IAPPurchaseResultType.IAPPRT_Unknown:
                    MessageBoxManager.Instance.MessageLabel("系统错误！");
                    break;
            }
        }

        void onIAPGetOrderSerial(string productID, string orderSerial)
        {
            // An empty product ID ends the purchase. Otherwise the serial is handed to
            // ntModule.buyProduct, whose answer comes back through onBuyProduct.
            if (productID != string.Empty)
            {
                ntModule.buyProduct(productID, orderSerial);
            }
        }
        private void onIAPCanMakePayments(bool ok)
        {
            mCanMakePayments = ok;
        }

        /// <summary>
        /// Reads Error, Receipt and OrderSerial from the store answer. An empty Error continues the
        /// purchase by sending the ASCII receipt with its serial; any other text is shown as the
        /// label.
        /// </summary>
        public void onBuyProduct(JsonObject buyResult)
        {
            string error = buyResult["Error"].Value;
            string receipt = buyResult["Receipt"].Value;
            string orderSerial = buyResult["OrderSerial"].Value;
            if (error == string.Empty)
            {
                iapPurchaseProduct(orderSerial, System.Text.Encoding.ASCII.GetBytes(receipt));
            }
            else
                MessageBoxManager.Instance.MessageLabel(error);
        }


        /// <summary>
        /// Any non-empty Error from the native login triggers ReConnect; an empty one does nothing.
        /// </summary>
        public void onNtLogin(JsonObject loginResult)
        {
            string error = loginResult["Error"].Value;
            if (error != string.Empty)
            {
                //send client re-connect.
                this.ReConnect();
            }
        }

        ///每日礼包
        public bool hasGift()
        {
            try
            {
                // Asks whether a daily gift is waiting; the reply sets the gift flag in onHasGift.
                byte[] data = new byte[1];
                data[0] = 89;
                UnityNetWork.Instance.SendData(data);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }
            return false;
        }

        public bool getGift()
        {
            try
            {
                // Claims the gift; the reply arrives in onGetGift.
                byte[] data = new byte[1];
                data[0] = 90;
                UnityNetWork.Instance.SendData(data);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }
            return false;
        }

        public bool getGiftInfo(int giftID)
        {
            try
            {
                // Packet of 5 bytes: the leading byte then giftID. The reply is shown in the tips
                // window by onGetGiftInfo.
                byte[] data = new byte[5];
                data[0] = 91;
                Array.Copy(BitConverter.GetBytes(giftID), 0, data, 1, 4);
                UnityNetWork.Instance.SendData(data);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }
            return false;
        }

        void onHasGift(bool ok)
        {
            // A positive reply sets mHaveGetGiftBag only when an account is loaded, while a
            // negative reply always clears it. The main UI change flag is raised on every reply.
            if (ok)
            {

                if (m_Account != null)
                {                   
                    UIManager.Instance.mHaveGetGiftBag = true;
                }
            }
            else
            {                
                UIManager.Instance.mHaveGetGiftBag = false;
            }
            UIManager.Instance.m_bMainUiChange = true;
        }

        void onGetGift(GetGiftResultType result)
        {
            switch (result)
            {
                case GetGiftResultType.GGRT_InvalidID:
                    MessageBoxManager.Instance.MessageLabel("无效的礼包");
                    break;
                case GetGiftResultType.GGRT_NoGift:
                    MessageBoxManager.Instance.MessageLabel("没有礼包");
                    break;
                case GetGiftResultType.GGRT_NotEnoughSpace:
                    MessageBoxManager.Instance.MessageLabel("背包空间不足");
                    break;
                case GetGiftResultType.GGRT_Ok:
                    MessageBoxManager.Instance.MessageLabel("获得礼包成功");
                    // After a successful claim, hasGift is sent again so the gift flag reflects
                    // whether more remain.
                    hasGift();
                    break;
                case GetGiftResultType.GGRT_Unknown:
                    MessageBoxManager.Instance.MessageLabel("系统错误");
                    break;
            }

        }

        void onGetGiftInfo(string name, string description, int levelLimitation)
        {
            Global.DebugLog("------------------------" + name + "---" + description);
            // Info with an empty name or description is only logged, and the tips window is
            // updated only while visible.
            if (name != string.Empty && description != string.Empty)
            {
                if (UIManager.Instance.isVisible("MobTipsUI"))
                {
                    MobTipsUI tips = UIManager.Instance.getwindowui("MobTipsUI") as MobTipsUI;
                    if (tips != null)
                    {
                        tips.UpdateGiftTips(name, description, levelLimitation);
                    }
                }
            }
        }

        //use item
        public bool useItem(int itemIndex)
        {
            try
            {
                // Packet of 5 bytes: the leading byte then the item index. The outcome arrives in
                // onUseItem.
                byte[] data = new byte[5];
                data[0] = 11;
                Array.Copy(BitConverter.GetBytes(itemIndex), 0, data, 1, 4);
                UnityNetWork.Instance.SendData(data);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }
            return false;
        }

        void onUseItem(ItemUseInfo info)
        {
            // A successful use reloads bag page 0; a failed one changes nothing.
            if (info.mOk)
            {
                getBagData(0);
            }
            else
            {

            }
        }

        void onNotifyAddItem(ItemAddInfo info)
        {
            Item item = null;
            // The bag is created on first use, so a notification can arrive before any bag data
            // has loaded.
            if (ItemManager.Instance.MyBag == null)
                ItemManager.Instance.MyBag = new Bag();
            // The item already at the target position is reused if present. Otherwise a new Item
            // is stored there, and every field is then overwritten from the notification.
            if (ItemManager.Instance.MyBag.mItems.ContainsKey(info.mItemPosition))
                item = ItemManager.Instance.MyBag.mItems[info.mItemPosition];
            if (item == null)
            {
                item = new Item((int)info.mItemType, info.mItemNum, info.mItemID);
                ItemManager.Instance.MyBag.mItems[info.mItemPosition] = item;
            }

            item.mID = info.mItemID;
            item.mItemIndex = info.mItemIndex;
            // The count is replaced, not added to. Example: a slot holding 3 with a notified count
            // of 5 ends at 5.
            item.mItemNum = info.mItemNum;
            item.mPosition = info.mItemPosition;
            item.mType = (int)info.mItemType;
            // Only gift items raise a notice, keyed by the type and ID joined with an underscore,
            // for example type 5 and ID 300 give 5_300.
            if (info.mItemType == ItemType.IT_Gift)
            {
                //通知物品获得系统
                MobNoticeUI.PostEvent(TUINotice.enNoticeReason.enr_any_item, 0, 0, "" + item.mType + "_" + item.mID);
            }
        }

        //Family
        public bool getFamilyList(int beginIndex)
        {
            try
            {
                // Packet of 5 bytes: the leading byte then beginIndex, the list position to start
                // from.
                byte[] data = new byte[5];
                data[0] = 92;
                Array.Copy(BitConverter.GetBytes(beginIndex), 0, data, 1, 4);
                UnityNetWork.Instance.SendData(data);
                return true;
            }
            catch (Exception ex)
            {
                Global.DebugLog(ex.Message);
            }
            return false;
        }

        public bool getFamilyInfo()
        {
            try
            {
                // Single-byte request for the player's family info; like getFamilyList it logs
                // failures through Global.DebugLog.
                byte[] data = new byte[1];
                data[0] = 93;
                UnityNetWork.Instance.SendData(data);
                return true;
            }
            catch (Exception ex)
            {
                Global.DebugLog(ex.Message);
            }
            return false;
        }
    }
}
