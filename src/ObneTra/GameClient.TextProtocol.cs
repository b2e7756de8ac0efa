/*
 * Carries the client's text-protocol traffic for stones, daily awards, game goals, family actions,
 * boss and hero events, the magic shop and fight replays, plus reconnect teardown. Each outgoing
 * request builds a TextProtocol with a command name, pushes its arguments in order and frames it
 * through sendTextProtocol. Incoming replies come back as typed objects or as positional
 * TextProtocolData lists. They are pushed into the matching window, often only when it is visible,
 * or into static fields with an "arrived" or "changed" flag. Fight-result replays share
 * mIsShowingFightResult, a saved map id and a waiting queue, so only one replay plays at a time.
 */
#define WRITER
using System; 
using ObneTra;
using ProtocolType = ObneTra.ProtocolType;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

namespace ObneTra
{
    public partial class GameClient
    {
        /// <summary>
        /// On success this refreshes the stone info of the target item and, if the stone window is
        /// open, requests fresh detail for a role. Each listed failure code only shows a message
        /// label. A result value not named in the switch does nothing.
        /// </summary>
        void onUnequipStone(int targetItemIndex, EquipStoneResult result)
        {
            switch (result)
            {
                case EquipStoneResult.ESR_Ok:
                    getEquipStoneInfo(targetItemIndex);
                    if (UIManager.Instance.isVisible("MobStoneUI"))
                    {
                        MobStoneUI stoneUI = UIManager.Instance.getwindowui("MobStoneUI") as MobStoneUI;
                        // The role index comes from whatever role page the stone window currently
                        // shows. It is not derived from targetItemIndex.
                        getRoleDetailInfo(stoneUI.mRoles[stoneUI.mCurRolePage].mRoleIndex, true);
                    }
                    break;
                case EquipStoneResult.ESR_ItemTypeError:
                    MessageBoxManager.Instance.MessageLabel("道具类型错误");
                    break;
                case EquipStoneResult.ESR_MagicAttributeError:
                    MessageBoxManager.Instance.MessageLabel("道具属性错误");
                    break;
                case EquipStoneResult.ESR_NotItemOwner:
                    MessageBoxManager.Instance.MessageLabel("无法装备不属于你的道具");
                    break;
                case EquipStoneResult.ESR_SlotInvalid:
                    MessageBoxManager.Instance.MessageLabel("插槽错误");
                    break;
                case EquipStoneResult.ESR_StoneNotInBag:
                    MessageBoxManager.Instance.MessageLabel("宝石不存在");
                    break;
                case EquipStoneResult.ESR_TargetNotEquiped:
                    MessageBoxManager.Instance.MessageLabel("无法镶嵌没有装备的道具");
                    break;
                case EquipStoneResult.ESR_Unknown:
                    MessageBoxManager.Instance.MessageLabel("系统错误");
                    break;
            }
        }

        /// <summary>
        /// The info is written into the window's field before DisplayCurRecastingInfo is called
        /// with no arguments. When the window is hidden the info is not kept anywhere here.
        /// </summary>
        void onGetStoneRecastingInfo(StoneRecastingInfo info)
        {
            if (UIManager.Instance.isVisible("MobStoneRecastUI"))
            {
                MobStoneRecastUI recastUI = UIManager.Instance.getwindowui("MobStoneRecastUI") as MobStoneRecastUI;
                recastUI.mCurRecastingInfo = info;
                recastUI.DisplayCurRecastingInfo();
            }
        }

        /// <summary>
        /// On success the recast window is updated only if visible. UpdateRecastStone takes type,
        /// id, index, which is a different order from this method's parameters. Each failure result
        /// maps to one message label.
        /// </summary>
        void onRecastingStone(StoneRecastingResult result, int itemIndex, int itemType, int itemID)
        {
            switch (result)
            {
                case StoneRecastingResult.SRR_Ok:
                    if (UIManager.Instance.isVisible("MobStoneRecastUI"))
                    {
                        MobStoneRecastUI recastUI = UIManager.Instance.getwindowui("MobStoneRecastUI") as MobStoneRecastUI;
                        recastUI.UpdateRecastStone(itemType, itemID, itemIndex);
                    }

                    break;
                case StoneRecastingResult.SRR_NotEnoughGoldMoney:
                    MessageBoxManager.Instance.MessageLabel("元宝不足");
                    break;
                case StoneRecastingResult.SRR_NotEnoughMoney:
                    MessageBoxManager.Instance.MessageLabel("银币不足");
                    break;
                case StoneRecastingResult.SRR_NotOwner:
                    MessageBoxManager.Instance.MessageLabel("道具不属于你");
                    break;
                case StoneRecastingResult.SRR_Unknown:
                    MessageBoxManager.Instance.MessageLabel("系统错误");
                    break;
                case StoneRecastingResult.SRR_VipLimitation:
                    MessageBoxManager.Instance.MessageLabel("VIP等级不足");
                    break;
                case StoneRecastingResult.SRR_CanNotEquip:
                    MessageBoxManager.Instance.MessageLabel("无法重铸已镶嵌的宝石");
                    break;
            }
        }

        /// <summary>
        /// Compose info is delivered only to a visible combine window; otherwise it is dropped.
        /// </summary>
        void onGetStoneComposeInfo(StoneComposeInfo info)
        {
            if (UIManager.Instance.isVisible("MobStoneCombineUI"))
            {
                MobStoneCombineUI combineUI = UIManager.Instance.getwindowui("MobStoneCombineUI") as MobStoneCombineUI;
                combineUI.DisplayCombineInfo(info);
            }
        }

        void onComposeStone(StoneComposeResult result, int itemIndex, int itemType, int itemID)
        {
            switch (result)
            {
                case StoneComposeResult.SCR_Ok:
                    // The stone bag is re-requested before the window check, so the bag refresh is
                    // sent even when the combine window is closed.
                    getStoneBagData();
                    if (UIManager.Instance.isVisible("MobStoneCombineUI"))
                    {
                        MobStoneCombineUI combineUI = UIManager.Instance.getwindowui("MobStoneCombineUI") as MobStoneCombineUI;
                        // The window receives the new stone as index, type, id, in the same order
                        // as this method's parameters.
                        combineUI.OnCombineSuccess(itemIndex, itemType, itemID);
                    }
                    break;
                case StoneComposeResult.SCR_HasMaxLevelStone:
                    MessageBoxManager.Instance.MessageLabel("合成宝石已到最高级，无法继续合成");
                    break;
                case StoneComposeResult.SCR_NotEnoughMoney:
                    MessageBoxManager.Instance.MessageLabel("银币不足，无法合成");
                    break;
                case StoneComposeResult.SCR_Unknown:
                    MessageBoxManager.Instance.MessageLabel("系统错误");
                    break;
            }
        }

        /// <summary>
        /// 前端显示战斗结果反馈
        /// </summary>
        public void onShowFightResult(ShowFightResult result)
        {
            // Pre-increment stores the incremented counter, so consecutive results get distinct
            // ids that key mShowFightResultHandlers.
            ulong id = ++mShowFightResultID;
            int oldMapID = SceneManager.Instance.CurMapID;

            // While a replay is already playing, the current map is the replay's map, so the map
            // saved by the first result is reused. Example: in city map 5, two results arrive back
            // to back and both handlers get old map 5, not the first replay's map.
            if(mIsShowingFightResult)
            {
                oldMapID = mShowwingFightResultOldMapID;
            }
            else
            {
                mShowwingFightResultOldMapID = oldMapID;
            }

            
            ShowFightResultHandler handler = new ShowFightResultHandler();
            handler.mResult = result;
            handler.mID = id;
            handler.mOldMapID = oldMapID;
            // The handler stays registered under its id until onShowFightResultCallback removes it
            // after its replay ends.
            mShowFightResultHandlers[id] = handler;
            
            // Results that arrive during a replay wait in arrival order in
            // mWaitingShowFightResultHandlers. Otherwise open UI is hidden, the busy flag is set
            // and playback starts at once.
            if (mIsShowingFightResult)
            {
                mWaitingShowFightResultHandlers.Add(handler);
            }
            else
            {
                UIManager.Instance.HideAllOpenedUi();
                mIsShowingFightResult = true;
                // The render is told which ShowFightResult it is showing before StartPlay. The
                // callback path sets it to the next result or to null.
                Instance.MyDungeon.m_FightRender.mShowingFightResult = result;
                // handler.onCallback is the completion delegate given to the render. The replay
                // plays on result.mMapID as a show-type fight.
                Instance.MyDungeon.m_FightRender.StartPlay(result.mFightResult, new ProcessFightCallBack(handler.onCallback), result.mMapID, eFightType.T_Show);
            }

        }

        /// <summary>
        /// Acts only when isFight is false; a true value changes nothing. With results waiting, the
        /// next one starts at once, and hidden UI, the map and mIsShowingFightResult stay as they
        /// are. With none waiting, UI is restored, the render's current result is cleared and the
        /// saved map is loaded as a city.
        /// </summary>
        public void onShowFightResultCallback(bool isFight, ShowFightResultHandler handler)
        {
            

            if (!isFight)
            {
                if (mWaitingShowFightResultHandlers.Count > 0)
                {
                    // The first entry is removed before its playback starts, so the queue is
                    // served first in, first out.
                    ShowFightResultHandler nextHandler = mWaitingShowFightResultHandlers[0];
                    mWaitingShowFightResultHandlers.RemoveAt(0);
                    Instance.MyDungeon.m_FightRender.mShowingFightResult = nextHandler.mResult;
                    Instance.MyDungeon.m_FightRender.StartPlay(nextHandler.mResult.mFightResult, new ProcessFightCallBack(nextHandler.onCallback), nextHandler.mResult.mMapID, eFightType.T_Show);
                    
                }
                else
                {
                    UIManager.Instance.UnHideAllOpenUi();
                    Instance.MyDungeon.m_FightRender.mShowingFightResult = null;
                    // handler.mOldMapID is the map saved when the first result of the run arrived,
                    // because later handlers copied it.
                    SceneManager.Instance.StartLoadMap(handler.mOldMapID, eInitMapType.City, null);
                    mIsShowingFightResult = false;
                }
                
                // The finished handler is unregistered whether the run ends here or another replay
                // has just started.
                mShowFightResultHandlers.Remove(handler.mID);

                // mCallback of the finished result is a key into mShowFightResultCallback. The
                // matching action runs after the next replay or the map load has been started, and
                // a key with no entry is skipped.
                if (mShowFightResultCallback.ContainsKey(handler.mResult.mCallback))
                {
                    mShowFightResultCallback[handler.mResult.mCallback]();
                }
            }
            
        }

        /// <summary>
        /// Builds a frame of one type byte, a two-byte length and the first mOffset bytes of mData.
        /// Example: mOffset 10 gives a 13-byte array whose bytes 1 and 2 hold 10 as a short, in
        /// BitConverter's machine byte order. True only means the bytes were handed to SendData.
        /// Any exception is logged and reported as false.
        /// </summary>
        public bool sendTextProtocol(TextProtocol data)
        {
            try
            {
                byte[] Send = new byte[data.mOffset + 3];
                Send[0] = (byte)ProtocolType.T_TEXTPROTOCOL;
                Array.Copy(BitConverter.GetBytes((short)data.mOffset), 0, Send, 1, 2);
                Array.Copy(data.mData, 0, Send, 3, data.mOffset);
                UnityNetWork.Instance.SendData(Send);

                return true;
            }
            catch (System.Exception lhException)
            {
                Debug.Log(lhException.Message);
                return false;
            }
        }

        /// <summary>
        /// The request helpers that follow share one pattern: name the server command, push
        /// arguments in the order the server reads them, and return sendTextProtocol's result.
        /// Their own try also turns exceptions from the constructor or push into a logged false.
        /// </summary>
        public bool getDailyAwardInfo()
        {
            try
            {
                TextProtocol tp = new TextProtocol("C2S_GetDailyAwardInfo");
                return sendTextProtocol(tp);
            }
            catch (System.Exception lhException)
            {
                Debug.Log(lhException.Message);
                return false;
            }
        }

        public bool getDailyAward(int index)
        {
            try
            {
                TextProtocol tp = new TextProtocol("C2S_GetDailyAward");
                tp.push(index);
                return sendTextProtocol(tp);
            }
            catch (System.Exception lhException)
            {
                Debug.Log(lhException.Message);
                return false;
            }
        }

        /// <summary>
        /// When getwindowui finds the daily window, the info goes to it. When it returns null, the
        /// static PostIfHasDailyAward receives the info instead, so the reply is still handled
        /// without the window.
        /// </summary>
        public void onTPGetDailyAwardInfo(DailyAwardInfo info)
        {
            UiBase ui = UIManager.Instance.getwindowui("MobDailyHelpUI");
            if (ui != null)
                (ui as MobDailyHelpUI).OnDailyInfo(info);
            else
                MobDailyHelpUI.PostIfHasDailyAward(info);
        }

        /// <summary>
        /// On success the window, if present, is told which index was claimed, and the success
        /// label shows either way. On failure index is not used.
        /// </summary>
        public void onTPGetDailyAward(bool ok, int index)
        {
            if (ok) {
                UiBase ui = UIManager.Instance.getwindowui("MobDailyHelpUI");
                if (ui != null) {
                    (ui as MobDailyHelpUI).OnGetDailyAwardSuc(index);
                }
                MessageBoxManager.Instance.MessageLabel("领取活跃度奖励成功");
            }
            else
                MessageBoxManager.Instance.MessageLabel("获得活跃度奖励失败");
        }

        public bool getDailyLoginAwardInfo()
        {
            try
            {
                TextProtocol tp = new TextProtocol("C2S_GetDailyLoginAwardInfo");
                return sendTextProtocol(tp);
            }
            catch (System.Exception lhException)
            {
                Debug.Log(lhException.Message);
                return false;
            }
        }

        /// <summary>
        /// days is the only argument and is pushed as an int.
        /// </summary>
        public bool getDailyLoginAward(int days)
        {
            try
            {
                TextProtocol tp = new TextProtocol("C2S_GetDailyLoginAward");
                tp.push(days);
                return sendTextProtocol(tp);
            }
            catch (System.Exception lhException)
            {
                Debug.Log(lhException.Message);
                return false;
            }
        }

        /// <summary>
        /// With the gift window existing, nothing happens unless the account is loaded and at level
        /// 10 or above. Example: at level 9 the reply is ignored here. With no window, the static
        /// OpenIfHasAward decides, without a level check in this method.
        /// </summary>
        public void onTPGetDailyLoginAwardInfo(DailyLoginAwardInfo info)
        {
            UiBase ui = UIManager.Instance.getwindowui("MobGiftUI");
            if (ui != null)
            {
                if (m_Account != null && m_Account.mLevel >= 10)
                {
                    // When the window exists but is hidden, it is opened only if some entry is
                    // claimable and not yet claimed. The info is not passed to it on this path.
                    if (!UIManager.Instance.isVisible("MobGiftUI"))
                    {
                        foreach (DailyLoginInfo item in info.mLoginInfo)
                        {                            
                            if (item.mCanGetAward && !item.mIsGotAward)
                            {
                                UIManager.Instance.OpenUi("MobGiftUI", true);
                                // The first matching entry is enough, so the loop stops instead of
                                // opening the window once per entry.
                                break;
                            }
                        }
                    }
                    else
                    {
                        (ui as MobGiftUI).OnDailyLoginAwardInfo(info);
                    }
                }              
            }
            else
                MobGiftUI.OpenIfHasAward(info);
        }

        /// <summary>
        /// Mirrors onTPGetDailyAward: the window, if present, gets the claimed day count, and a
        /// label reports success or failure.
        /// </summary>
        public void onTPGetDailyLoginAward(bool ok, int days)
        {
            if (ok)
            {
                UiBase ui = UIManager.Instance.getwindowui("MobGiftUI");
                if (ui != null) {
                    (ui as MobGiftUI).OnGetAwardSuc(days);
                }

                MessageBoxManager.Instance.MessageLabel("获取每日登录礼包成功");
            }                
            else
                MessageBoxManager.Instance.MessageLabel("获得每日奖励失败");
        }

        public bool getGameGoalAwardInfo()
        {
            try
            {
                TextProtocol tp = new TextProtocol("C2S_GetGameGoalAwardInfo");
                return sendTextProtocol(tp);
            }
            catch (System.Exception lhException)
            {
                Debug.Log(lhException.Message);
                return false;
            }
        }

        public bool getGameGoalAward(int goalID)
        {
            try
            {
                TextProtocol tp = new TextProtocol("C2S_GetGameGoalAward");
                tp.push(goalID);
                return sendTextProtocol(tp);
            }
            catch (System.Exception lhException)
            {
                Debug.Log(lhException.Message);
                return false;
            }
        }

        /// <summary>
        /// Goal info reaches the target window only when it is visible. The field is set before
        /// DisplayInfo so the redraw uses the new data.
        /// </summary>
        public void onTPGetGameGoalAwardInfo(GameGoalAwardInfo info)
        {
            if (UIManager.Instance.isVisible("MobTargetSystemUI"))
            {
                MobTargetSystemUI ui = UIManager.Instance.getwindowui("MobTargetSystemUI") as MobTargetSystemUI;
                if (ui != null)
                {
                    ui.mGoalInfo = info;
                    ui.DisplayInfo();
                }
            }
        }

        /// <summary>
        /// On success the whole goal info is requested again, so the visible target window redraws
        /// through onTPGetGameGoalAwardInfo. goalID itself is not used.
        /// </summary>
        public void onTPGetGameGoalAward(bool ok, int goalID)
        {
            if (ok)
            {
                MessageBoxManager.Instance.MessageLabel("领取成功");


                getGameGoalAwardInfo();
            }
            else
                MessageBoxManager.Instance.MessageLabel("获得目标奖励失败");
        }

        public bool getServerInfo(ServerInfoType infoType)
        {
            try
            {
                TextProtocol tp = new TextProtocol("C2S_GetServerInfo");
                // The enum is sent as its int value. onTPGetServerInfo receives the same
                // ServerInfoType with a string payload.
                tp.push((int)infoType);
                return sendTextProtocol(tp);
            }
            catch (System.Exception lhException)
            {
                Debug.Log(lhException.Message);
                return false;
            }
        }

        /// <summary>
        /// Announcement and activity texts both go to the announcement window, through different
        /// methods. The cast yields null for a missing window, which the truth test skips. Type
        /// values with no case are ignored.
        /// </summary>
        public void onTPGetServerInfo(ServerInfoType infoType, string param)
        {
            switch (infoType)
            {
                case ServerInfoType.SIT_Announcement:
                    MobAnnounUI annouUi = UIManager.Instance.getwindowui("MobAnnounUI") as MobAnnounUI;
                    if (annouUi)
                    {
                        annouUi.OnContentArrived(param);
                    }
                    break;
                case ServerInfoType.SIT_Activity:
                    MobAnnounUI ui = UIManager.Instance.getwindowui("MobAnnounUI") as MobAnnounUI;
                    if (ui)
                    {
                        ui.OnVitalityArrived(param);
                    }
                    break;
                case ServerInfoType.SIT_Vip:
                    // VIP data is parsed from param and stored on UIManager whether or not any
                    // window is open. Only a visible action window is redrawn.
                    UIManager.Instance.mVipBoardInfo = new VipBoardInfo(param);
                    if (UIManager.Instance.isVisible("MobActionUI"))
                    {
                        MobActionUI actin = UIManager.Instance.getwindowui("MobActionUI") as MobActionUI;
                        if (actin != null)
                        {
                            actin.DisplayWindow(true, 0);
                        }
                    }
                    break;
            }
        }

        public bool getFamilyWaterInfo()
        {
            try
            {
                TextProtocol tp = new TextProtocol("C2S_GetFamilyWaterInfo");
                return sendTextProtocol(tp);
            }
            catch (System.Exception lhException)
            {
                Debug.Log(lhException.Message);
                return false;
            }
        }

        public bool familyWater(int goldMoney)
        {
            try
            {
                TextProtocol tp = new TextProtocol("C2S_FamilyWater");
                // goldMoney is the sole argument of the watering request.
                tp.push(goldMoney);
                return sendTextProtocol(tp);
            }
            catch (System.Exception lhException)
            {
                Debug.Log(lhException.Message);
                return false;
            }
        }

        /// <summary>
        /// The watering reply does not touch UI. It stores the info in pageFamilyAction's static
        /// field and raises the arrived flag for that page.
        /// </summary>
        public void onTPGetFamilyWaterInfo(FamilyWaterInfo info)
        {
            pageFamilyAction.ms_warterInfoArrived = true;
            pageFamilyAction.ms_warterInfo = info;
        }

        /// <summary>
        /// Only FWRT_Ok marks the water info as changed. Other results just show a label. Bracketed
        /// hex codes are label colour markup closed by [-].
        /// </summary>
        public void onTPFamilyWater(FamilyWaterResult result)
        {
            switch (result.mResult)
            {
                case FamilyWaterResultType.FWRT_Failed:
                    MessageBoxManager.Instance.MessageLabel("[ff0000]浇灌失败了[-]");
                    break;
                case FamilyWaterResultType.FWRT_Already:
                    MessageBoxManager.Instance.MessageLabel("[ffff00]您已经浇灌过了[-]");
                    break;
                case FamilyWaterResultType.FWRT_NotEnoughGoldMoney:
                    MessageBoxManager.Instance.MessageLabel("[ff0000]元宝不足[-]");
                    break;
                case FamilyWaterResultType.FWRT_Ok:
                    MessageBoxManager.Instance.MessageLabel("浇灌成功");
                    pageFamilyAction.ms_warterInfoChanged = true;
                    break;
            }
        }

        public bool getFamilyLearnInfo()
        {
            try
            {
                TextProtocol tp = new TextProtocol("C2S_GetFamilyLearnInfo");
                return sendTextProtocol(tp);
            }
            catch (System.Exception lhException)
            {
                Debug.Log(lhException.Message);
                return false;
            }
        }

        public bool familyLearn(int position, bool summon, bool award)
        {
            try
            {
                TextProtocol tp = new TextProtocol("C2S_FamilyLearn");
                tp.push(position);
                // The two flags travel as ints, 1 for true and 0 for false, after position.
                tp.push(summon ? 1 : 0);
                tp.push(award ? 1 : 0);
                return sendTextProtocol(tp);
            }
            catch (System.Exception lhException)
            {
                Debug.Log(lhException.Message);
                return false;
            }
        }

        /// <summary>
        /// Like the water info, learn info is stored statically and flagged as arrived for
        /// pageFamilyAction.
        /// </summary>
        public void onTPGetFamilyLearnInfo(FamilyLearnInfo info)
        {
            pageFamilyAction.ms_learnInfo = info;
            pageFamilyAction.ms_learnInfoArrived = true;
        }

        /// <summary>
        /// Most results only show a label, and FLRT_GotAward flags the learn info as changed.
        /// FLRT_Ok has no case in the switch and is handled after it.
        /// </summary>
        public void onTPFamilyLearn(FamilyLearnResult result)
        {
            switch (result.mResult)
            {
                case FamilyLearnResultType.FLRT_HasMember:
                    MessageBoxManager.Instance.MessageLabel("此处已经有人了");
                    break;
                case FamilyLearnResultType.FLRT_NoAward:
                    MessageBoxManager.Instance.MessageLabel("[ff0000]没有奖励可以领取了[-]");
                    break;
                case FamilyLearnResultType.FLRT_NoEnoughGoldMoney:
                    MessageBoxManager.Instance.MessageLabel("[ff0000]元宝不足[-]");
                    break;
                case FamilyLearnResultType.FLRT_GotAward:
                    pageFamilyAction.ms_learnInfoChanged = true;
                    break;
                case FamilyLearnResultType.FLRT_Already:
                    MessageBoxManager.Instance.MessageLabel("[ff0000]您已经加入队伍了，不能重复加入[-]");
                    break;
            }

            // Members and the full flag are written into the existing ms_learnInfo object. An
            // earlier onTPGetFamilyLearnInfo must therefore have stored an object there.
            if (result.mResult == FamilyLearnResultType.FLRT_Ok)
            {
                pageFamilyAction.ms_learnInfoArrived = true;
                pageFamilyAction.ms_learnInfo.mMembers = result.mMembers;
                pageFamilyAction.ms_learnInfo.mHasFinished = result.mFull;
            }
        }

        /// <summary>
        /// The id is cast straight to DailyActionType. Below level 20 it is replaced by
        /// DAT_Unknown. Example: id 3 at level 19 stores DAT_Unknown. The main-UI change flag is
        /// raised either way. m_Account must be set.
        /// </summary>
        public void onTPActivityIdentifyID(int identifyID)
        {
            DailyActionType eDailyActionType = (DailyActionType)identifyID;

            if (m_Account.mLevel >= 20)
            {
                UIManager.Instance.mDailyActType = eDailyActionType;
            }
            else
            {
                UIManager.Instance.mDailyActType = DailyActionType.DAT_Unknown;
            }
            UIManager.Instance.m_bMainUiChange = true;
        }

        /// <summary>
        /// Tears the session down before the reconnect prefab appears. Root objects without a
        /// Camera are destroyed, with their children. Root cameras survive, and all but the one
        /// named "uicamera" get a black background. Managers are cleared, the network stops and
        /// client state is reset.
        /// </summary>
        public void ReConnect()
        {
            if (UnityNetWork.Instance.MyProtocol != null)
            {
                UnityNetWork.Instance.MyProtocol.EndTime ();
            }
            DownloadManager.Instance.IsStop = true;
            // FindObjectsOfType returns only active objects, so inactive root objects are not
            // destroyed by this loop.
            Transform[] all = UnityEngine.Object.FindObjectsOfType(typeof(Transform)) as Transform[];
            foreach (Transform t in all)
            {
                if (t != null && t.parent == null)
                {
                    Camera cam = t.GetComponent<Camera>();
                    if (cam == null)
                    {
                        UnityEngine.Object.Destroy(t.gameObject);
                    }
                    else if (cam.name != "uicamera")
                    {
                        cam.backgroundColor = Color.black;
                    }
                }
            }
            GuidProcesser.instance.Clear();
            TasktraceMsg.Instance.Clear();
            UnityNetWork.Instance.StopNetWork();
            UIArenaManager.Instance.UDispose();
            SkyTempleManager.Instance.UDispose();
            LoadData.Instance.UDispose();
            // mActorManager must be disposed before UDispose, because UDispose sets that field to
            // null.
            mActorManager.UDispose();
            UDispose();
            // The reconnect prefab is created only after the teardown. Global.isReconnected then
            // records that a reconnect happened.
            UnityEngine.Object.Instantiate(Resources.Load("UI/Reconnect"));
            Global.isReconnected = true;
        }

        /// <summary>
        /// Drops the client's references to account, player, role, dungeon and actor objects, and
        /// empties two collections. The boss fight object is nulled too, so the next boss message
        /// creates a fresh one.
        /// </summary>
        public void UDispose()
        {
            m_Account = null;
            m_Player = null;
            m_MainRole = null;
            m_Dungeon = null;
            mOtherPlayers.Clear();
            mActorManager = null;
            mPlayerObject = null;
            mDungonNotifyInfo.Clear();
            mFindWayObject = null;
            m_curBossFight = null; 
            m_self = null;
        }




        ////////////////////////////////////////////////////////////////////////// 积分活动 Boss讨伐
        /// <summary>
        /// 显示Boss讨伐的积分活动的时间
        /// </summary>
        public void ShowBossFightTime()
        {
            // Shares the command name with EnterBossFight. The pushed string, "GetTime" here and
            // "Join" there, tells the two requests apart.
            TextProtocol cmd = new TextProtocol("C2S_BossFightTime");
            cmd.push("GetTime");
            Instance.sendTextProtocol(cmd);
        }

        /// <summary>
        /// 给服务器发送协议 请求进行Boss讨伐的积分活动
        /// </summary>
        public void EnterBossFight()
        {
            TextProtocol cmd = new TextProtocol("C2S_BossFightTime");
            cmd.push("Join");
            Instance.sendTextProtocol(cmd);
        }

        /// <summary>
        /// The reply starts with a type string, and only "Time" is handled. Entry 1 is a count,
        /// then each record has five entries: begin hour, begin minute, end hour, end minute, name.
        /// Record i starts at 2 + 5i, so a count of 2 uses entries 2..6 and 7..11. Only records
        /// whose name equals one fixed activity name are kept.
        /// </summary>
        void onBossFightTimeTextProtocol(string name, List<TextProtocolData> dataList)
        {
            if (dataList.Count <= 0)
            {
                return;
            }
            string msgType = (string)dataList[0].mValue;
            switch (msgType)
            {
                case "Time":            //获得boss讨伐活动的持续时间
                    int nCount = (int)dataList[1].mValue;
                    List<BossActInfo> actBossInfo = new List<BossActInfo>();
                    for (int i = 0; i < nCount; i++)
                    {
                        if ((string)dataList[6 + i * 5].mValue == "三藏伏魔")
                        {
                            BossActInfo actInfo = new BossActInfo();

                            actInfo.nBeginHour = (int)dataList[2 + i * 5].mValue;
                            actInfo.nBeginMin = (int)dataList[3 + i * 5].mValue;
                            actInfo.nEndHour = (int)dataList[4 + i * 5].mValue;
                            actInfo.nEndMin = (int)dataList[5 + i * 5].mValue;
                            actInfo.szActName = (string)dataList[6 + i * 5].mValue;
                            actBossInfo.Add(actInfo);
                        }
                    }

                    if (UIManager.Instance.isVisible("MobDailyActionUI"))
                    {
                        MobDailyActionUI ui = UIManager.Instance.getwindowui("MobDailyActionUI") as MobDailyActionUI;
                        if (ui != null)
                        {
                            // Insertion sort by begin time, earliest first. An entry goes before
                            // the first one that starts strictly later, or at the end. Example:
                            // with [10:30], 10:15 is inserted at 0 and another 10:30 is appended
                            // after the existing one.
                            List<BossActInfo> actInfoList = new List<BossActInfo>();
                            foreach (BossActInfo info in actBossInfo)
                            {
                                if (actInfoList.Count == 0)
                                {
                                    actInfoList.Add(info);
                                }
                                else
                                {
                                    for (int i = 0; i < actInfoList.Count; i++)
                                    {
                                        if (info.nBeginHour < actInfoList[i].nBeginHour)
                                        {
                                            actInfoList.Insert(i, info);
                                            break;
                                        }
                                        else if (actInfoList[i].nBeginHour == info.nBeginHour && info.nBeginMin < actInfoList[i].nBeginMin)
                                        {
                                            actInfoList.Insert(i, info);
                                            break;
                                        }
                                        else if (i == actInfoList.Count - 1)
                                        {
                                            actInfoList.Add(info);
                                            break;
                                        }
                                    }
                                }
                            }

                            ui.UpdateDefendBossLabel(actInfoList);
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Every boss text message is forwarded to m_curBossFight, which is created on the first
        /// message if absent.
        /// </summary>
        void onBossFightTextProtocol(string name, List<TextProtocolData> dataList)
        {
            if (m_curBossFight == null )
            {
                m_curBossFight = new BossFight();
            }
            m_curBossFight.TextProtocol(dataList);

        }

        /// <summary>
        /// Fight data is dropped unless a text message has already created m_curBossFight, or when
        /// result is null.
        /// </summary>
        void onBossFightProtocol(FightResult result)
        {
            if( m_curBossFight == null || result == null )
            {
                return;
            }
            m_curBossFight.FightData(result);
        }

        /// <summary>
        /// 魔石商店购买物品 协议返回
        /// </summary>
        private void onMagicShopBuyedProctocol(string name, List<TextProtocolData> data)
        {
            int itemIndex = (int)data[0].mValue;
            if (itemIndex >= 0)
            {
                for (int i = 0; i != MobMagicShopUI.mGoods.Count; ++i)
                {
                    if (MobMagicShopUI.mGoods[i].sRewardIndex == itemIndex)
                    {
                        MobMagicShopUI.mGoods.RemoveAt(i);
                        break;
                    }
                }
            }
            else
            {
                MobMagicShopUI.mFreeItem.sType = -1;
            }
            MobMagicShopUI.ms_infoArrived = true;
        }

        /// <summary>
        /// 魔石商店刷新商品信息 协议返回
        /// </summary>
        private void onMagicShopRefreshInfoProctocol(string name, List<TextProtocolData> data)
        {
            // Same header layout as the full info reply, but the fourth entry, the goods count
            // there, is skipped. The goods list is left untouched. mQueryTm stamps when these
            // seconds-left values were received.
            int i = 0;
            MobMagicShopUI.RefreshPrice = (int)data[i++].mValue;
            MobMagicShopUI.LeftFreeCount = (int)data[i++].mValue;
            MobMagicShopUI.LeftGoldCount = (int)data[i++].mValue;
            i++;
            MobMagicShopUI.mRefreshSecondsLeft = (int)data[i++].mValue;
            MobMagicShopUI.mCloseSecondsLeft = (int)data[i].mValue;
            MobMagicShopUI.mQueryTm = MobMagicShopUI.GetSystemSeconds;
            MobMagicShopUI.ms_timeinfoArrived = true;
        }
        /// <summary>
        /// 魔石商店信息 协议返回
        /// </summary>
        private void onMagicShopInfoTextProctocol(string name, List<TextProtocolData> data)
        {
            // Layout: six header ints, then mGoodsNum records of eight ints, then a free-item
            // marker followed by four more ints when it is 0 or more. Example: 2 goods occupy
            // entries 6..21, the marker is 22 and the free item is 23..26.
            int i = 0;
            MobMagicShopUI.RefreshPrice = (int)data[i++].mValue;
            MobMagicShopUI.LeftFreeCount = (int)data[i++].mValue;
            MobMagicShopUI.LeftGoldCount = (int)data[i++].mValue;
            MobMagicShopUI.mGoodsNum = (int)data[i++].mValue;
            MobMagicShopUI.mRefreshSecondsLeft = (int)data[i++].mValue;
            MobMagicShopUI.mCloseSecondsLeft = (int)data[i++].mValue;
            MobMagicShopUI.mQueryTm = MobMagicShopUI.GetSystemSeconds;

            // The list is rebuilt from scratch, so goods removed locally by earlier purchases do
            // not linger.
            MobMagicShopUI.mGoods.Clear();
            for (int j = 0; j != MobMagicShopUI.mGoodsNum; ++j)
            {
                MobMagicShopUI.MagicShopGoods info = new MobMagicShopUI.MagicShopGoods();
                info.sRewardIndex = (int)data[i++].mValue;
                info.sRewardId = (int)data[i++].mValue;
                info.sType = (int)data[i++].mValue;
                info.sMainID = (int)data[i++].mValue;
                info.sSubID = (int)data[i++].mValue;
                info.sCount = (int)data[i++].mValue;
                info.sMoneyType = (int)data[i++].mValue;
                info.sPrice = (int)data[i++].mValue;

                MobMagicShopUI.mGoods.Add(info);
            }

            int freeItemType = (int)data[i++].mValue;//-1：没有免费道具
            // The marker only says whether a free item follows; sType is read from the next entry,
            // not from the marker.
            if (freeItemType >= 0)
            {
                MobMagicShopUI.mFreeItem.sType = (int)data[i++].mValue;
                MobMagicShopUI.mFreeItem.sMainID = (int)data[i++].mValue;
                MobMagicShopUI.mFreeItem.sSubID = (int)data[i++].mValue;
                MobMagicShopUI.mFreeItem.sCount = (int)data[i++].mValue;
            }
            else
            {
                MobMagicShopUI.mFreeItem.sType = -1;
            }

            MobMagicShopUI.ms_infoArrived = true;

            // msOpenOnProtocol is a one-shot request. It is cleared before opening, so later info
            // replies do not reopen the shop.
            if (MobMagicShopUI.msOpenOnProtocol)
            {
                MobMagicShopUI.msOpenOnProtocol = false;
                UIManager.Instance.OpenUiIfNotVisible("MobMagicShopUI");
            }
        }

        /// <summary>
        /// 打开魔石商店 协议发出
        /// </summary>
        public void OpenMagicShop()
        {
            TextProtocol cmd = new TextProtocol("C2S_OpenMagicShop");
            Instance.sendTextProtocol(cmd);
        }

        /// <summary>
        /// 魔石商店刷新 协议发出
        /// </summary>
        public void RefreshMagicShop()
        {
            TextProtocol cmd = new TextProtocol("C2S_RefreshMagicShop");
            Instance.sendTextProtocol(cmd);
        }

        /// <summary>
        /// 魔石商店购买物品 协议发出
        /// </summary>
        public void BuyMagicShopItem(int rewardItemIndex, int rewardItemId)
        {
            // Index is pushed before id. The purchase reply is matched back to a good by index
            // alone.
            TextProtocol cmd = new TextProtocol("C2S_MagicShopBuyItem");
            cmd.push(rewardItemIndex);
            cmd.push(rewardItemId);
            Instance.sendTextProtocol(cmd);
        }

        /// <summary>
        /// 神秘商店 每日免费物品的 协议发出
        /// </summary>
        public void GetFreeMagicShopItem()
        {
            TextProtocol cmd = new TextProtocol("C2S_GetFreeItem");
            Instance.sendTextProtocol(cmd);
        }

        /// <summary>
        /// 小副本战斗协议回包
        /// </summary>
        void onSkyTempleFight(FightResult result)
        {
            SkyTempleManager.Instance.StartSkyTempleFight(result);
        }



        ///////////////////////////////////////////////////////////////////// 英雄榜系统

        /// <summary>
        /// 报名参加 英雄榜活动
        /// </summary>
        public void joinHeroesFight()
        {
            TextProtocol cmd = new TextProtocol("C2S_JoinHeroesFight");
            cmd.push("SignUp");
            Instance.sendTextProtocol(cmd);
        }

        /// <summary>
        /// 检测 英雄榜活动的持续时间
        /// </summary>
        public void checkHeroesFight()
        {
            TextProtocol cmd = new TextProtocol("C2S_CheckHeroesFight");
            cmd.push("Check");
            Instance.sendTextProtocol(cmd);
        }

        /// <summary>
        /// 获得英雄榜信息
        /// </summary>
        public void getHeroesFightInfo()
        {
            TextProtocol cmd = new TextProtocol("C2S_GetHeroesFightInfo");
            cmd.push("Info");
            Instance.sendTextProtocol(cmd);
        }

        /// <summary>
        /// 注入战魂 状态发送
        /// </summary>
        public void setupFightSoul(int stateID)
        {
            TextProtocol cmd = new TextProtocol("C2S_SetupFightSoul");
            cmd.push("Setup");
            cmd.push(stateID);

            Instance.sendTextProtocol(cmd);
        }

        /// <summary>
        /// 猎魂发送
        /// </summary>
        public void getNewFightSoul(int pos)
        {
            TextProtocol cmd = new TextProtocol("C2S_GetNewFightSoul");
            cmd.push("GetSoul");
            cmd.push(pos);
            
            Instance.sendTextProtocol(cmd);
        }

        public void getHeroesFightDesc()
        {
            TextProtocol cmd = new TextProtocol("C2S_GetHeroesFightDesc");
            cmd.push("Desc");
            
            Instance.sendTextProtocol(cmd);
        }

        /// <summary>
        /// 刷新需要的 元宝
        /// </summary>
        public void getRefreshUseGoldMoney(int ntimes)
        {
            TextProtocol cmd = new TextProtocol("C2S_GetRefreshUseGoldMoney");
            cmd.push("GoldMoney");
            cmd.push(ntimes);

            Instance.sendTextProtocol(cmd);
        }

        /// <summary>
        /// 注入战魂
        /// </summary>
        void onSetupFightSoulTextProtocol(string name, List<TextProtocolData> dataList)
        {
            string request = (string)dataList[0].mValue;
            if (request != "Setup")
            {
                MessageBoxManager.Instance.MessageLabel("系统错误，注入失败");
            }
            else
            {
                bool bResult = (string)dataList[1].mValue == "True" ? true : false;
                int nState = (int)dataList[2].mValue;
                if (bResult)
                {
                    if (UIManager.Instance.isVisible("MobHeroesFightUI"))
                    {
                        MessageBoxManager.Instance.MessageLabel("注入成功");

                        MobHeroesFightUI ui = UIManager.Instance.getwindowui("MobHeroesFightUI") as MobHeroesFightUI;
                        ui.UpdataSetupState(nState);
                    }
                }
                else
                {
                    MessageBoxManager.Instance.MessageLabel("系统错误，注入失败");
                }
            }
        }

        /// <summary>
        /// 获得新战魂
        /// </summary>
        void onGetNewFightSoulTextProtocol(string name, List<TextProtocolData> dataList)
        {
            // Entry 1 is a code: 1 success, 2 not enough gold, anything else failure. Only on
            // success with the window visible are the soul id and position read. The soul id is
            // then looked up in the state table for the message.
            string request = (string)dataList[0].mValue;
            if (request != "GetSoul")
            {
                MessageBoxManager.Instance.MessageLabel("系统错误，请稍后再试");
            }
            else
            {
                int bResult = (int)dataList[1].mValue;
                if (bResult == 1)
                {
                    if (UIManager.Instance.isVisible("MobHeroesFightUI"))
                    {
                        int nSoulID = (int)dataList[2].mValue;
                        int nPos = (int)dataList[3].mValue;
                        THeroesFightState state = HeroesFightStateTable.Instance.mHeroesFightStateDict[nSoulID];

                        MessageBoxManager.Instance.MessageLabel("猎魂成功，" + state.mName + " 替换了之前的战魂");
                        MobHeroesFightUI ui = UIManager.Instance.getwindowui("MobHeroesFightUI") as MobHeroesFightUI;
                        ui.GetNewFightSoul(nSoulID, nPos);
                    }
                }
                else if (bResult == 2)
                {
                    MessageBoxManager.Instance.MessageLabel("元宝不足，猎魂失败");
                }
                else
                {
                    MessageBoxManager.Instance.MessageLabel("系统错误，猎魂失败");
                }
            }
        }

        /// <summary>
        /// The tag and success code are read before the tag is checked. i ends at 2 and is passed
        /// by reference, so HeroesFightInfo parses from entry 2 onward.
        /// </summary>
        void onGetHeroesFightInfoTextProtocol(string name, List<TextProtocolData> dataList)
        {
            int i = 0;
            string msg = (string)dataList[i].mValue;
            i++;
            int bHeroesSucc = (int)dataList[i].mValue;
            i++;
            if (msg != "Info")
            {
                MessageBoxManager.Instance.MessageLabel("系统错误");
            }
            else if (bHeroesSucc == 1)
            {
                HeroesFightInfo info = new HeroesFightInfo(dataList, ref i);

                if (UIManager.Instance.isVisible("MobHeroesFightUI"))
                {
                    MobHeroesFightUI ui = UIManager.Instance.getwindowui("MobHeroesFightUI") as MobHeroesFightUI;

                    ui.mInfo = info;
                    ui.DisplayUI();
                }
            }
            else
            {
                MessageBoxManager.Instance.MessageLabel("系统错误");
            }
           
        }

        /// <summary>
        /// Entries 1 to 4 are read as ints and handed to a visible daily action window unchanged.
        /// Entry 0 is not read.
        /// </summary>
        void onCheckHeroesFightTextProtocol(string name, List<TextProtocolData> dataList)
        {
            int bIsInTime = (int)dataList[1].mValue;
            int nKiller = (int)dataList[2].mValue;
            int bIsSetup = (int)dataList[3].mValue;
            int bIsSign = (int)dataList[4].mValue;

            if (UIManager.Instance.isVisible("MobDailyActionUI"))
            {
                MobDailyActionUI ui = UIManager.Instance.getwindowui("MobDailyActionUI") as MobDailyActionUI;
                ui.OpenHeroesFight(bIsInTime, nKiller, bIsSetup, bIsSign);
            }

        }

        /// <summary>
        /// A reply with one entry or fewer is ignored. Otherwise every entry from index 2 onward is
        /// read as a string and concatenated into the description. The window is fetched without
        /// checking visibility.
        /// </summary>
        void onGetHeroesFightDesc(string name, List<TextProtocolData> dataList)
        {
            string head = (string)dataList[0].mValue;

            if (dataList.Count <= 1)
            {
                return;
            }
            int num = (int)dataList[1].mValue;
            string str = string.Empty;
            for (int i = 2; i < dataList.Count; i++)
            {
                str += (string)dataList[i].mValue;
            }

            MobHeroesFightUI ui = UIManager.Instance.getwindowui("MobHeroesFightUI") as MobHeroesFightUI;
            ui.DisplayDesc(str);
        }
    }


}
