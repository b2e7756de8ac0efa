using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace ObneTra
{
    // The server's messages as events. Dispatch decodes one whole message by its code (byte 0):
    // a reply carries its request's C2SProtocol code, a message the server sends unasked an
    // S2CProtocol code. The body follows the code byte; each case reads the handler's
    // parameters in order:
    //   int = i32, float = f32 (little-endian); bool = u8, 1 is true; enum = u8;
    //   a string called name = 64-byte UTF-8 field, zero padded; other strings = i32 byte count + UTF-8;
    //   List/array = i32 count + that many items; a record = its own (byte[] data, ref int offset) layout;
    //   (bool ok, record) = the record follows only when ok; Dictionary = i32 count + (u8 key, i32 value).
    // Exceptions: GetMapList (30) hands the whole message to its handler ([i16 count][count x i32]);
    // EnterDungeon's result is i8 (EDR_Unknown is -1); TextProtocol (50) = [i16 byte count][TextProtocol
    // values], see dispatchText.
    public class ProtocolEvent
    {
        public delegate void TextProtocolHandler(string name, List<TextProtocolData> dataList);
        private delegate T Reader<T>(byte[] data, ref int offset);

        // Text messages by name, for names the typed OnTP... events below do not take.
        public Dictionary<string, TextProtocolHandler> mTextProtocols = new Dictionary<string, TextProtocolHandler>();

        public event Action OnPing;
        public event Action<bool, bool> OnLogin;
        public event Action<int> OnCreate;
        public event Action<Account> OnGetAccountInfo;
        public event Action<Player> OnGetAccountDetailInfo;
        public event Action<bool, Role> OnGetRoleDetailInfo;
        public event Action<int, int, int, int, int, string, string> OnChat;
        public event Action<ItemMoveInfo> OnMoveItem;
        public event Action<Bag> OnGetBagData;
        public event Action<ItemEquipInfo> OnEquipItem;
        public event Action<ItemUnequipInfo> OnUnequipItem;
        public event Action<ItemUseInfo> OnUseItem;
        public event Action<ItemStrengthenInfo> OnStrengthenItem;
        public event Action<StrengthenItemInfo> OnGetStrengthenItemInfo;
        public event Action<StrengthenItemColddown> OnGetStrengthenItemColddown;
        public event Action<int> OnBuyItem;
        public event Action<bool> OnSellItem;
        public event Action<SMenu> OnGetMenu;
        public event Action<SOpenMenu> OnOpenMenu;
        public event Action<bool> OnClickMenu;
        public event Action<TaskList> OnGetTaskList;
        public event Action<bool, TaskExtraInfo> OnGetTaskExtraInfo;
        public event Action<bool, int> OnCancelTask;
        public event Action<TaskNotify> OnTaskNotify;
        public event Action<int, string, int, int> OnNotifyTaskCanAccept;
        public event Action<int, string, int, int, int> OnNotifyTaskCanAcceptButLevel;
        public event Action<int, string, int, int> OnNotifyTaskAccepted;
        public event Action<int> OnNotifyTaskCancel;
        public event Action<int> OnNotifyTaskCompleted;
        public event Action<int> OnNotifyTaskOver;
        public event Action<Tavern> OnGetTavernInfo;
        public event Action<int, int> OnRecruitRole;
        public event Action<MoveRoleOutResultType, int> OnDismissRole;
        public event Action<Shop> OnOpenShop;
        public event Action<List<RepurchaseItem>> OnGetRepurchaseList;
        public event Action<RepurchaseResult> OnRepurchaseItem;
        public event Action<EnterDungeonResult, int> OnEnterDungeon;
        public event Action<bool> OnLeaveDungeon;
        public event Action<DungeonActionType, int, int, int> OnDungeonAction;
        public event Action<DungeonFightResult> OnDoDungeonAction;
        public event Action<ItemCombineResult, int, int> OnCombineItem;
        public event Action<CombineItemInfo> OnGetCombineItemInfo;
        public event Action<SkillUpgradeResult, int, int> OnUpgradeSkill;
        public event Action<PassiveSkillUpgradeResult, int, int> OnUpgradePassiveSkill;
        public event Action<FormationUpgradeResult, int, int, FormationInfo> OnUpgradeFormation;
        public event Action<Formation> OnGetFormationInfo;
        public event Action<bool, int> OnSetCurFormation;
        public event Action<bool, int, int, int, int, int> OnPlaceRoleInFormation;
        public event Action<List<PassiveSkillInfo>> OnGetPassiveSkillInfo;
        public event Action<RoleSkillInfo> OnGetSkillInfo;
        public event Action<UpgradeSkillColddown> OnGetUpgradeSkillColddown;
        public event Action<int, int, List<MapPlayerInfo>> OnEnterMap;
        public event Action<bool> OnMoveTo;
        public event Action<MapPlayerInfo> OnPlayerMoveIn;
        public event Action<int> OnPlayerMoveOut;
        public event Action<int, float, float> OnPlayerMoveTo;
        public event Action<ArenaInfo> OnGetArenaInfo;
        public event Action<ArenaAttackResult> OnAttackArenaPlayer;
        public event Action<List<RoleTrainInfo>> OnGetTrainInfo;
        public event Action<RoleTrainInfo> OnGetSingleTrainInfo;
        public event Action<int, TrainResultType> OnTrain;
        public event Action<int, ReincarnationResultType> OnReincarnation;
        public event Action<NotifyModified> OnNotifyModified;
        public event Action<DungeonInfo[]> OnGetDungeonList;
        public event Action<UseGoldMoneyTarget, UseGoldMoneyResult> OnUseGoldMoney;
        public event Action<UseGoldMoneyTarget, UseGoldMoneyInfo> OnGetUseGoldMoneyInfo;
        public event Action<RaidsResult> OnRaidsDungeon;
        public event Action<int, List<Item>> OnGetDestinyBagData;
        public event Action<EquipDestinyResult> OnEquipDestiny;
        public event Action<bool> OnUnequipDestiny;
        public event Action<List<RoleDestinyDetail>> OnGetRoleDestinyDetail;
        public event Action<int, int, List<PlayerFriendInfo>> OnGetFriendList;
        public event Action<AddFriendResult, string> OnAddFriend;
        public event Action<bool, string> OnRemoveFriend;
        public event Action<DestinyComposeResult, int, int, int> OnComposeDestiny;
        public event Action<int, int> OnGetComposeInfo;
        public event Action<DestroyDestinyResult, int, int> OnDestroyDestiny;
        public event Action<DestinyUpgradeResult, int> OnUpgradeDestiny;
        public event Action<UpgradeDestinyInfo> OnGetUpgradeDestinyInfo;
        public event Action<bool, int> OnPickupDestiny;
        public event Action<SortBagResult, BagType> OnSortBag;
        public event Action<ManorSystemInfo> OnGetManorInfo;
        public event Action<ManorType, PickupManorProductivityResult, int, int> OnPickupManorProductivity;
        public event Action<ManorTradingResult, Dictionary<ManorType, int>, int> OnManorTrade;
        public event Action<ManorUpgradeResult, ManorType, ManorUpgradeOption> OnUpgradeManor;
        public event Action<ManorTradingUpgradeResult, ManorTradingUpgradeOption> OnUpgradeManorTrading;
        public event Action<byte[]> OnGetMapList;
        public event Action<List<HeroDungeonInfo>> OnGetHeroDungeonList;
        public event Action<PracticeInfo> OnGetPracticeInfo;
        public event Action<PracticeResult> OnPractice;
        public event Action<bool> OnCancelPractice;
        public event Action<CTrainInfo> OnGetCTrainInfo;
        public event Action<CTrainResult> OnCTrain;
        public event Action<CTrainApplyResult> OnApplyCTrainResult;
        public event Action<List<IAPProductInfo>> OnIAPGetAllProducts;
        public event Action<IAPPurchaseResultType> OnIAPPurchaseProduct;
        public event Action<string, string> OnIAPGetOrderSerial;
        public event Action<bool> OnIAPCanMakePayments;
        public event Action<bool> OnHasGift;
        public event Action<GetGiftResultType> OnGetGift;
        public event Action<string, string, int> OnGetGiftInfo;
        public event Action<FightResult> OnBossFight;
        public event Action<ItemAddInfo> OnNotifyAddItem;
        public event Action<FamilyList> OnGetFamilyList;
        public event Action<FamilyInfo> OnGetFamilyInfo;
        public event Action<int, int, List<FamilyMemberInfo>> OnGetFamilyMemberList;
        public event Action<FamilyConstructInfo> OnGetFamilyConstructInfo;
        public event Action OnGetFamilyActivityList;
        public event Action OnGetFamilyWarInfo;
        public event Action<int, int, List<FamilyApplicationInfo>> OnGetFamilyApplicationList;
        public event Action<FamilyOperationResult> OnCreateFamily;
        public event Action<FamilyOperationResult> OnApplyJoinFamily;
        public event Action<FamilyOperationResult> OnModifyFamilyAnnouncement;
        public event Action<FamilyOperationResult> OnGetFamilyMoney;
        public event Action<FamilyOperationResult> OnQuitFamily;
        public event Action<FamilyOperationResult> OnDismissFamilyMember;
        public event Action<FamilyOperationResult> OnChangeFamilyMaster;
        public event Action<FamilyOperationResult> OnDonateFamily;
        public event Action<FamilyOperationResult> OnApprovalFamilyApplication;
        public event Action<FamilyOperationResult> OnInviteJoinFamily;
        public event Action<FamilyOperationResult> OnReplyInviteJoinFamily;
        public event Action<FamilyNotice> OnFamilyNotice;
        public event Action<List<Item>> OnGetStoneBagData;
        public event Action<EquipStoneInfo> OnGetEquipStoneInfo;
        public event Action<int, EquipStoneResult> OnEquipStone;
        public event Action<int, EquipStoneResult> OnUnequipStone;
        public event Action<StoneRecastingInfo> OnGetStoneRecastingInfo;
        public event Action<StoneRecastingResult, int, int, int> OnRecastingStone;
        public event Action<StoneComposeInfo> OnGetStoneComposeInfo;
        public event Action<StoneComposeResult, int, int, int> OnComposeStone;
        public event Action<FightResult> OnSkyTempleFight;
        public event Action<ShowFightResult> OnShowFightResult;
        // Typed text messages (code 50), by name.
        public event Action<bool, int> OnTPGetDailyAward;
        public event Action<DailyAwardInfo> OnTPGetDailyAwardInfo;
        public event Action<bool, int> OnTPGetDailyLoginAward;
        public event Action<DailyLoginAwardInfo> OnTPGetDailyLoginAwardInfo;
        public event Action<bool, int> OnTPGetGameGoalAward;
        public event Action<GameGoalAwardInfo> OnTPGetGameGoalAwardInfo;
        public event Action<ServerInfoType, string> OnTPGetServerInfo;
        public event Action<FamilyWaterInfo> OnTPGetFamilyWaterInfo;
        public event Action<FamilyWaterResult> OnTPFamilyWater;
        public event Action<FamilyLearnInfo> OnTPGetFamilyLearnInfo;
        public event Action<FamilyLearnResult> OnTPFamilyLearn;
        public event Action<int> OnTPActivityIdentifyID;

        /// <summary>
        /// Decodes one whole message (code at byte 0) and raises its event. An unknown code is
        /// logged and skipped.
        /// </summary>
        public void Dispatch(byte[] d)
        {
            int o = 1;
            if (d[0] > (int)C2SProtocol.C2S_Count)
                dispatchPush((S2CProtocol)d[0], d, ref o);
            else
                dispatchReply((C2SProtocol)d[0], d, ref o);
        }

        private void dispatchReply(C2SProtocol code, byte[] d, ref int o)
        {
            switch (code)
            {
                case C2SProtocol.C2S_Login: OnLogin?.Invoke(readBool(d, ref o), readBool(d, ref o)); break;
                case C2SProtocol.C2S_Create: OnCreate?.Invoke(readInt(d, ref o)); break;
                case C2SProtocol.C2S_GetAccountDetailInfo: OnGetAccountDetailInfo?.Invoke(new Player(d, ref o)); break;
                case C2SProtocol.C2S_GetRoleDetailInfo:
                {
                    bool ok = readBool(d, ref o);
                    OnGetRoleDetailInfo?.Invoke(ok, ok ? new Role(d, ref o) : null);
                    break;
                }
                case C2SProtocol.C2S_GetBagData: OnGetBagData?.Invoke(new Bag(d, ref o)); break;
                case C2SProtocol.C2S_MoveItem: OnMoveItem?.Invoke(new ItemMoveInfo(d, ref o)); break;
                case C2SProtocol.C2S_EquipItem: OnEquipItem?.Invoke(new ItemEquipInfo(d, ref o)); break;
                case C2SProtocol.C2S_UnequipItem: OnUnequipItem?.Invoke(new ItemUnequipInfo(d, ref o)); break;
                case C2SProtocol.C2S_UseItem: OnUseItem?.Invoke(new ItemUseInfo(d, ref o)); break;
                case C2SProtocol.C2S_SellItem: OnSellItem?.Invoke(readBool(d, ref o)); break;
                case C2SProtocol.C2S_BuyItem: OnBuyItem?.Invoke(readInt(d, ref o)); break;
                case C2SProtocol.C2S_StrengthenItem: OnStrengthenItem?.Invoke(new ItemStrengthenInfo(d, ref o)); break;
                case C2SProtocol.C2S_GetStrengthenItemInfo: OnGetStrengthenItemInfo?.Invoke(new StrengthenItemInfo(d, ref o)); break;
                case C2SProtocol.C2S_GetStrengthenItemColddown: OnGetStrengthenItemColddown?.Invoke(new StrengthenItemColddown(d, ref o)); break;
                case C2SProtocol.C2S_CombineItem: OnCombineItem?.Invoke((ItemCombineResult)readByte(d, ref o), readInt(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_GetCombineItemInfo: OnGetCombineItemInfo?.Invoke(new CombineItemInfo(d, ref o)); break;
                case C2SProtocol.C2S_UpgradeSkill: OnUpgradeSkill?.Invoke((SkillUpgradeResult)readByte(d, ref o), readInt(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_UpgradePassiveSkill: OnUpgradePassiveSkill?.Invoke((PassiveSkillUpgradeResult)readByte(d, ref o), readInt(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_UpgradeFormation: OnUpgradeFormation?.Invoke((FormationUpgradeResult)readByte(d, ref o), readInt(d, ref o), readInt(d, ref o), new FormationInfo(d, ref o)); break;
                case C2SProtocol.C2S_GetFormationInfo: OnGetFormationInfo?.Invoke(new Formation(d, ref o)); break;
                case C2SProtocol.C2S_SetCurFormation: OnSetCurFormation?.Invoke(readBool(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_PlaceRoleInFormation: OnPlaceRoleInFormation?.Invoke(readBool(d, ref o), readInt(d, ref o), readInt(d, ref o), readInt(d, ref o), readInt(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_GetPassiveSkillInfo: OnGetPassiveSkillInfo?.Invoke(readList(d, ref o, (byte[] b, ref int p) => new PassiveSkillInfo(b, ref p))); break;
                case C2SProtocol.C2S_GetSkillInfo: OnGetSkillInfo?.Invoke(new RoleSkillInfo(d, ref o)); break;
                case C2SProtocol.C2S_GetUpgradeSkillColddown: OnGetUpgradeSkillColddown?.Invoke(new UpgradeSkillColddown(d, ref o)); break;
                case C2SProtocol.C2S_GetMapList: OnGetMapList?.Invoke(d); break;
                case C2SProtocol.C2S_GetDungeonList: OnGetDungeonList?.Invoke(readList(d, ref o, (byte[] b, ref int p) => new DungeonInfo(b, ref p)).ToArray()); break;
                case C2SProtocol.C2S_EnterMap: OnEnterMap?.Invoke(readInt(d, ref o), readInt(d, ref o), readList(d, ref o, (byte[] b, ref int p) => new MapPlayerInfo(b, ref p))); break;
                case C2SProtocol.C2S_MoveTo: OnMoveTo?.Invoke(readBool(d, ref o)); break;
                case C2SProtocol.C2S_EnterDungeon: OnEnterDungeon?.Invoke((EnterDungeonResult)(sbyte)readByte(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_LeaveDungeon: OnLeaveDungeon?.Invoke(readBool(d, ref o)); break;
                case C2SProtocol.C2S_DoDungeonAction: OnDoDungeonAction?.Invoke(new DungeonFightResult(d, ref o)); break;
                case C2SProtocol.C2S_GetMenu: OnGetMenu?.Invoke(new SMenu(d, ref o)); break;
                case C2SProtocol.C2S_ClickMenu: OnClickMenu?.Invoke(readBool(d, ref o)); break;
                case C2SProtocol.C2S_GetTaskList: OnGetTaskList?.Invoke(new TaskList(d, ref o)); break;
                case C2SProtocol.C2S_GetTaskExtraInfo:
                {
                    bool ok = readBool(d, ref o);
                    OnGetTaskExtraInfo?.Invoke(ok, ok ? new TaskExtraInfo(d, ref o) : null);
                    break;
                }
                case C2SProtocol.C2S_CancelTask: OnCancelTask?.Invoke(readBool(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_GetTavernInfo: OnGetTavernInfo?.Invoke(new Tavern(d, ref o)); break;
                case C2SProtocol.C2S_RecruitRole: OnRecruitRole?.Invoke(readInt(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_DismissRole: OnDismissRole?.Invoke((MoveRoleOutResultType)readByte(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_GetRepurchaseList: OnGetRepurchaseList?.Invoke(readList(d, ref o, (byte[] b, ref int p) => new RepurchaseItem(b, ref p))); break;
                case C2SProtocol.C2S_RepurchaseItem: OnRepurchaseItem?.Invoke((RepurchaseResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_OpenShop: OnOpenShop?.Invoke(new Shop(d, ref o)); break;
                case C2SProtocol.C2S_TextProtocol: dispatchText(d, ref o); break;
                case C2SProtocol.C2S_GetArenaInfo: OnGetArenaInfo?.Invoke(new ArenaInfo(d, ref o)); break;
                case C2SProtocol.C2S_AttackArenaPlayer: OnAttackArenaPlayer?.Invoke(new ArenaAttackResult(d, ref o)); break;
                case C2SProtocol.C2S_GetTrainInfo: OnGetTrainInfo?.Invoke(readList(d, ref o, (byte[] b, ref int p) => new RoleTrainInfo(b, ref p))); break;
                case C2SProtocol.C2S_GetSingleTrainInfo: OnGetSingleTrainInfo?.Invoke(new RoleTrainInfo(d, ref o)); break;
                case C2SProtocol.C2S_Train: OnTrain?.Invoke(readInt(d, ref o), (TrainResultType)readByte(d, ref o)); break;
                case C2SProtocol.C2S_Reincarnation: OnReincarnation?.Invoke(readInt(d, ref o), (ReincarnationResultType)readByte(d, ref o)); break;
                case C2SProtocol.C2S_UseGoldMoney: OnUseGoldMoney?.Invoke((UseGoldMoneyTarget)readByte(d, ref o), (UseGoldMoneyResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_GetUseGoldMoneyInfo: OnGetUseGoldMoneyInfo?.Invoke((UseGoldMoneyTarget)readByte(d, ref o), new UseGoldMoneyInfo(d, ref o)); break;
                case C2SProtocol.C2S_RaidsDungeon: OnRaidsDungeon?.Invoke(new RaidsResult(d, ref o)); break;
                case C2SProtocol.C2S_GetDestinyBagData: OnGetDestinyBagData?.Invoke(readInt(d, ref o), readList(d, ref o, (byte[] b, ref int p) => new Item(b, ref p))); break;
                case C2SProtocol.C2S_EquipDestiny: OnEquipDestiny?.Invoke((EquipDestinyResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_UnequipDestiny: OnUnequipDestiny?.Invoke(readBool(d, ref o)); break;
                case C2SProtocol.C2S_GetRoleDestinyDetail: OnGetRoleDestinyDetail?.Invoke(readList(d, ref o, (byte[] b, ref int p) => new RoleDestinyDetail(b, ref p))); break;
                case C2SProtocol.C2S_GetFriendList: OnGetFriendList?.Invoke(readInt(d, ref o), readInt(d, ref o), readList(d, ref o, (byte[] b, ref int p) => new PlayerFriendInfo(b, ref p))); break;
                case C2SProtocol.C2S_AddFriend: OnAddFriend?.Invoke((AddFriendResult)readByte(d, ref o), readName(d, ref o)); break;
                case C2SProtocol.C2S_RemoveFriend: OnRemoveFriend?.Invoke(readBool(d, ref o), readName(d, ref o)); break;
                case C2SProtocol.C2S_ComposeDestiny: OnComposeDestiny?.Invoke((DestinyComposeResult)readByte(d, ref o), readInt(d, ref o), readInt(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_GetComposeInfo: OnGetComposeInfo?.Invoke(readInt(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_DestroyDestiny: OnDestroyDestiny?.Invoke((DestroyDestinyResult)readByte(d, ref o), readInt(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_UpgradeDestiny: OnUpgradeDestiny?.Invoke((DestinyUpgradeResult)readByte(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_GetUpgradeDestinyInfo: OnGetUpgradeDestinyInfo?.Invoke(new UpgradeDestinyInfo(d, ref o)); break;
                case C2SProtocol.C2S_PickupDestiny: OnPickupDestiny?.Invoke(readBool(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_GetManorInfo: OnGetManorInfo?.Invoke(new ManorSystemInfo(d, ref o)); break;
                case C2SProtocol.C2S_PickupManorProductivity: OnPickupManorProductivity?.Invoke((ManorType)readByte(d, ref o), (PickupManorProductivityResult)readByte(d, ref o), readInt(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_ManorTrade: OnManorTrade?.Invoke((ManorTradingResult)readByte(d, ref o), readProductivity(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_UpgradeManor: OnUpgradeManor?.Invoke((ManorUpgradeResult)readByte(d, ref o), (ManorType)readByte(d, ref o), (ManorUpgradeOption)readByte(d, ref o)); break;
                case C2SProtocol.C2S_UpgradeManorTrading: OnUpgradeManorTrading?.Invoke((ManorTradingUpgradeResult)readByte(d, ref o), (ManorTradingUpgradeOption)readByte(d, ref o)); break;
                case C2SProtocol.C2S_SortBag: OnSortBag?.Invoke((SortBagResult)readByte(d, ref o), (BagType)readByte(d, ref o)); break;
                case C2SProtocol.C2S_GetHeroDungeonList: OnGetHeroDungeonList?.Invoke(readList(d, ref o, (byte[] b, ref int p) => new HeroDungeonInfo(b, ref p))); break;
                case C2SProtocol.C2S_GetPracticeInfo: OnGetPracticeInfo?.Invoke(new PracticeInfo(d, ref o)); break;
                case C2SProtocol.C2S_Practice: OnPractice?.Invoke((PracticeResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_CancelPractice: OnCancelPractice?.Invoke(readBool(d, ref o)); break;
                case C2SProtocol.C2S_GetCTrainInfo: OnGetCTrainInfo?.Invoke(new CTrainInfo(d, ref o)); break;
                case C2SProtocol.C2S_CTrain: OnCTrain?.Invoke(new CTrainResult(d, ref o)); break;
                case C2SProtocol.C2S_ApplyCTrainResult: OnApplyCTrainResult?.Invoke(new CTrainApplyResult(d, ref o)); break;
                case C2SProtocol.C2S_IAPGetAllProducts: OnIAPGetAllProducts?.Invoke(readList(d, ref o, (byte[] b, ref int p) => new IAPProductInfo(b, ref p))); break;
                case C2SProtocol.C2S_IAPPurchaseProduct: OnIAPPurchaseProduct?.Invoke((IAPPurchaseResultType)readByte(d, ref o)); break;
                case C2SProtocol.C2S_IAPGetOrderSerial: OnIAPGetOrderSerial?.Invoke(readString(d, ref o), readString(d, ref o)); break;
                case C2SProtocol.C2S_HasGift: OnHasGift?.Invoke(readBool(d, ref o)); break;
                case C2SProtocol.C2S_GetGift: OnGetGift?.Invoke((GetGiftResultType)readByte(d, ref o)); break;
                case C2SProtocol.C2S_GetGiftInfo: OnGetGiftInfo?.Invoke(readName(d, ref o), readString(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_GetFamilyList: OnGetFamilyList?.Invoke(new FamilyList(d, ref o)); break;
                case C2SProtocol.C2S_GetFamilyInfo: OnGetFamilyInfo?.Invoke(new FamilyInfo(d, ref o)); break;
                case C2SProtocol.C2S_GetFamilyMemberList: OnGetFamilyMemberList?.Invoke(readInt(d, ref o), readInt(d, ref o), readList(d, ref o, (byte[] b, ref int p) => new FamilyMemberInfo(b, ref p))); break;
                case C2SProtocol.C2S_GetFamilyConstructInfo: OnGetFamilyConstructInfo?.Invoke(new FamilyConstructInfo(d, ref o)); break;
                case C2SProtocol.C2S_GetFamilyActivityList: OnGetFamilyActivityList?.Invoke(); break;
                case C2SProtocol.C2S_GetFamilyWarInfo: OnGetFamilyWarInfo?.Invoke(); break;
                case C2SProtocol.C2S_GetFamilyApplicationList: OnGetFamilyApplicationList?.Invoke(readInt(d, ref o), readInt(d, ref o), readList(d, ref o, (byte[] b, ref int p) => new FamilyApplicationInfo(b, ref p))); break;
                case C2SProtocol.C2S_CreateFamily: OnCreateFamily?.Invoke((FamilyOperationResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_ApplyJoinFamily: OnApplyJoinFamily?.Invoke((FamilyOperationResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_ModifyFamilyAnnouncement: OnModifyFamilyAnnouncement?.Invoke((FamilyOperationResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_GetFamilyMoney: OnGetFamilyMoney?.Invoke((FamilyOperationResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_QuitFamily: OnQuitFamily?.Invoke((FamilyOperationResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_DismissFamilyMember: OnDismissFamilyMember?.Invoke((FamilyOperationResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_ChangeFamilyMaster: OnChangeFamilyMaster?.Invoke((FamilyOperationResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_DonateFamily: OnDonateFamily?.Invoke((FamilyOperationResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_ApprovalFamilyApplication: OnApprovalFamilyApplication?.Invoke((FamilyOperationResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_InviteJoinFamily: OnInviteJoinFamily?.Invoke((FamilyOperationResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_ReplyInviteJoinFamily: OnReplyInviteJoinFamily?.Invoke((FamilyOperationResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_GetStoneBagData: OnGetStoneBagData?.Invoke(readList(d, ref o, (byte[] b, ref int p) => new Item(b, ref p))); break;
                case C2SProtocol.C2S_GetEquipStoneInfo: OnGetEquipStoneInfo?.Invoke(new EquipStoneInfo(d, ref o)); break;
                case C2SProtocol.C2S_EquipStone: OnEquipStone?.Invoke(readInt(d, ref o), (EquipStoneResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_UnequipStone: OnUnequipStone?.Invoke(readInt(d, ref o), (EquipStoneResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_GetStoneRecastingInfo: OnGetStoneRecastingInfo?.Invoke(new StoneRecastingInfo(d, ref o)); break;
                case C2SProtocol.C2S_RecastingStone: OnRecastingStone?.Invoke((StoneRecastingResult)readByte(d, ref o), readInt(d, ref o), readInt(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_GetStoneComposeInfo: OnGetStoneComposeInfo?.Invoke(new StoneComposeInfo(d, ref o)); break;
                case C2SProtocol.C2S_ComposeStone: OnComposeStone?.Invoke((StoneComposeResult)readByte(d, ref o), readInt(d, ref o), readInt(d, ref o), readInt(d, ref o)); break;
                default: Debug.Log("ProtocolEvent: unknown code " + (int)code); break;
            }
        }

        private void dispatchPush(S2CProtocol code, byte[] d, ref int o)
        {
            switch (code)
            {
                case S2CProtocol.S2C_Ping: OnPing?.Invoke(); break;
                case S2CProtocol.S2C_AccountInfo: OnGetAccountInfo?.Invoke(new Account(d, ref o)); break;
                case S2CProtocol.S2C_Chat: OnChat?.Invoke(readInt(d, ref o), readInt(d, ref o), readInt(d, ref o), readInt(d, ref o), readInt(d, ref o), readName(d, ref o), readString(d, ref o)); break;
                case S2CProtocol.S2C_OpenMenu: OnOpenMenu?.Invoke(new SOpenMenu(d, ref o)); break;
                case S2CProtocol.S2C_TaskNotify: OnTaskNotify?.Invoke(new TaskNotify(d, ref o)); break;
                case S2CProtocol.S2C_NotifyTaskCanAccept: OnNotifyTaskCanAccept?.Invoke(readInt(d, ref o), readName(d, ref o), readInt(d, ref o), readInt(d, ref o)); break;
                case S2CProtocol.S2C_NotifyTaskCanAcceptButLevel: OnNotifyTaskCanAcceptButLevel?.Invoke(readInt(d, ref o), readName(d, ref o), readInt(d, ref o), readInt(d, ref o), readInt(d, ref o)); break;
                case S2CProtocol.S2C_NotifyTaskAccepted: OnNotifyTaskAccepted?.Invoke(readInt(d, ref o), readName(d, ref o), readInt(d, ref o), readInt(d, ref o)); break;
                case S2CProtocol.S2C_NotifyTaskCancel: OnNotifyTaskCancel?.Invoke(readInt(d, ref o)); break;
                case S2CProtocol.S2C_NotifyTaskCompleted: OnNotifyTaskCompleted?.Invoke(readInt(d, ref o)); break;
                case S2CProtocol.S2C_NotifyTaskOver: OnNotifyTaskOver?.Invoke(readInt(d, ref o)); break;
                case S2CProtocol.S2C_PlayerMoveIn: OnPlayerMoveIn?.Invoke(new MapPlayerInfo(d, ref o)); break;
                case S2CProtocol.S2C_PlayerMoveOut: OnPlayerMoveOut?.Invoke(readInt(d, ref o)); break;
                case S2CProtocol.S2C_PlayerMoveTo: OnPlayerMoveTo?.Invoke(readInt(d, ref o), readFloat(d, ref o), readFloat(d, ref o)); break;
                case S2CProtocol.S2C_NotifyModified: OnNotifyModified?.Invoke(new NotifyModified(d, ref o)); break;
                case S2CProtocol.S2C_DungeonAction: OnDungeonAction?.Invoke((DungeonActionType)readByte(d, ref o), readInt(d, ref o), readInt(d, ref o), readInt(d, ref o)); break;
                case S2CProtocol.S2C_IAPCanMakePayments: OnIAPCanMakePayments?.Invoke(readBool(d, ref o)); break;
                case S2CProtocol.S2C_BossFight: OnBossFight?.Invoke(new FightResult(d, ref o)); break;
                case S2CProtocol.S2C_NotifyAddItem: OnNotifyAddItem?.Invoke(new ItemAddInfo(d, ref o)); break;
                case S2CProtocol.S2C_FamilyNotice: OnFamilyNotice?.Invoke(new FamilyNotice(d, ref o)); break;
                case S2CProtocol.S2C_SkyTempleFight: OnSkyTempleFight?.Invoke(new FightResult(d, ref o)); break;
                case S2CProtocol.S2C_ShowFightResult: OnShowFightResult?.Invoke(new ShowFightResult(d, ref o)); break;
                default: Debug.Log("ProtocolEvent: unknown code " + (int)code); break;
            }
        }

        /// <summary>
        /// A text message: i16 byte count, then the TextProtocol values. The names below go to
        /// their typed events (values from index 0 of the list); any other name to the handler
        /// registered under it in mTextProtocols.
        /// </summary>
        private void dispatchText(byte[] d, ref int o)
        {
            int length = readShort(d, ref o);
            List<TextProtocolData> list = new List<TextProtocolData>();
            string name = TextProtocol.decode(d, o, length, list);
            int i = 0;
            switch (name)
            {
                case "S2C_GetDailyAward": OnTPGetDailyAward?.Invoke((int)list[0].mValue == 1, (int)list[1].mValue); break;
                case "S2C_GetDailyAwardInfo": OnTPGetDailyAwardInfo?.Invoke(new DailyAwardInfo(list, ref i)); break;
                case "S2C_GetDailyLoginAward": OnTPGetDailyLoginAward?.Invoke((int)list[0].mValue == 1, (int)list[1].mValue); break;
                case "S2C_GetDailyLoginAwardInfo": OnTPGetDailyLoginAwardInfo?.Invoke(new DailyLoginAwardInfo(list, ref i)); break;
                case "S2C_GetGameGoalAward": OnTPGetGameGoalAward?.Invoke((int)list[0].mValue == 1, (int)list[1].mValue); break;
                case "S2C_GetGameGoalAwardInfo": OnTPGetGameGoalAwardInfo?.Invoke(new GameGoalAwardInfo(list, ref i)); break;
                case "S2C_GetServerInfo": OnTPGetServerInfo?.Invoke((ServerInfoType)(int)list[0].mValue, (string)list[1].mValue); break;
                case "S2C_GetFamilyWaterInfo": OnTPGetFamilyWaterInfo?.Invoke(new FamilyWaterInfo(list, ref i)); break;
                case "S2C_FamilyWater": OnTPFamilyWater?.Invoke(new FamilyWaterResult(list, ref i)); break;
                case "S2C_GetFamilyLearnInfo": OnTPGetFamilyLearnInfo?.Invoke(new FamilyLearnInfo(list, ref i)); break;
                case "S2C_FamilyLearn": OnTPFamilyLearn?.Invoke(new FamilyLearnResult(list, ref i)); break;
                case "S2C_ActivityIdentifyID": OnTPActivityIdentifyID?.Invoke((int)list[0].mValue); break;
                default:
                    if (mTextProtocols.ContainsKey(name))
                        mTextProtocols[name](name, list);
                    else
                        Debug.Log("ProtocolEvent: unknown text protocol " + name);
                    break;
            }
        }

        private static bool readBool(byte[] d, ref int o)
        {
            bool value = d[o] == 1;
            o += 1;
            return value;
        }

        private static byte readByte(byte[] d, ref int o)
        {
            byte value = d[o];
            o += 1;
            return value;
        }

        private static short readShort(byte[] d, ref int o)
        {
            short value = BitConverter.ToInt16(d, o);
            o += 2;
            return value;
        }

        private static int readInt(byte[] d, ref int o)
        {
            int value = BitConverter.ToInt32(d, o);
            o += 4;
            return value;
        }

        private static float readFloat(byte[] d, ref int o)
        {
            float value = BitConverter.ToSingle(d, o);
            o += 4;
            return value;
        }

        // 64-byte UTF-8 field padded with zero bytes.
        private static string readName(byte[] d, ref int o)
        {
            string value = Encoding.UTF8.GetString(d, o, 64).Replace("\0", string.Empty);
            o += 64;
            return value;
        }

        // i32 byte count, then UTF-8.
        private static string readString(byte[] d, ref int o)
        {
            int size = readInt(d, ref o);
            string value = Encoding.UTF8.GetString(d, o, size);
            o += size;
            return value;
        }

        // i32 count, then that many items.
        private static List<T> readList<T>(byte[] d, ref int o, Reader<T> read)
        {
            int count = readInt(d, ref o);
            List<T> list = new List<T>();
            for (int i = 0; i < count; ++i)
                list.Add(read(d, ref o));
            return list;
        }

        // i32 count, then that many (u8 ManorType, i32 value).
        private static Dictionary<ManorType, int> readProductivity(byte[] d, ref int o)
        {
            int count = readInt(d, ref o);
            Dictionary<ManorType, int> productivity = new Dictionary<ManorType, int>();
            for (int i = 0; i < count; ++i)
            {
                ManorType type = (ManorType)readByte(d, ref o);
                productivity[type] = readInt(d, ref o);
            }
            return productivity;
        }
    }
}
