/*
 * Turns one complete server message into a typed C# event, or into a call to a handler registered
 * by name. Dispatch chooses one of two switches from the code byte, and the text-message code goes
 * on to dispatchText. A single offset, passed by ref, moves through the buffer: each small reader
 * and each record constructor advances it by the bytes it takes. Because of this, the order of the
 * arguments in each call decides which bytes become which parameter. A case decodes its body only
 * when its event has a subscriber, so a message that no one handles is never read past its code
 * byte.
 */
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
        /// <summary>
        /// Handlers in mTextProtocols receive the decoded name and the value list just as
        /// TextProtocol.decode filled it, and they read the values themselves.
        /// </summary>
        public delegate void TextProtocolHandler(string name, List<TextProtocolData> dataList);
        /// <summary>
        /// This is a custom delegate because Func cannot declare a ref parameter. It lets readList
        /// pass the shared offset into each item's (data, ref offset) constructor, so each item
        /// starts where the one before it ended.
        /// </summary>
        private delegate T Reader<T>(byte[] data, ref int offset);

        // Text messages by name, for names the typed OnTP... events below do not take.
        public Dictionary<string, TextProtocolHandler> mTextProtocols = new Dictionary<string, TextProtocolHandler>();

        /// <summary>
        /// Raised with no arguments. Nothing after the ping's code byte is read.
        /// </summary>
        public event Action OnPing;
        /// <summary>
        /// The two bools come from d[1] and d[2], in that order.
        /// </summary>
        public event Action<bool, bool> OnLogin;
        public event Action<int> OnCreate;
        public event Action<Account> OnGetAccountInfo;
        public event Action<Player> OnGetAccountDetailInfo;
        public event Action<bool, Role> OnGetRoleDetailInfo;
        /// <summary>
        /// The body is five i32 values, a 64-byte name and a length-prefixed string. That is 20 +
        /// 64 + 4 + n bytes, and the string's length prefix sits at body offset 84.
        /// </summary>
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
        /// <summary>
        /// The result is cast through sbyte, so a raw byte of 0xFF reaches handlers as -1 and not
        /// as 255.
        /// </summary>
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
        /// <summary>
        /// Two i32 values come first, so the player list's count is at body offset 8.
        /// </summary>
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
        /// <summary>
        /// The decoded list is copied with ToArray before the event is raised, so handlers get an
        /// array.
        /// </summary>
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
        /// <summary>
        /// The dictionary has one entry for each distinct ManorType key. A key sent twice keeps its
        /// later value.
        /// </summary>
        public event Action<ManorTradingResult, Dictionary<ManorType, int>, int> OnManorTrade;
        public event Action<ManorUpgradeResult, ManorType, ManorUpgradeOption> OnUpgradeManor;
        public event Action<ManorTradingUpgradeResult, ManorTradingUpgradeOption> OnUpgradeManorTrading;
        /// <summary>
        /// Handlers get the raw array with the code byte still at index 0, so they must start
        /// reading their own data at index 1.
        /// </summary>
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
        /// <summary>
        /// Raised with no arguments. Any body after the code byte is not read here.
        /// </summary>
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
        /// <summary>
        /// Built from the text-message value list, with the list index starting at 0. Nothing is
        /// read from the byte buffer.
        /// </summary>
        public event Action<DailyAwardInfo> OnTPGetDailyAwardInfo;
        public event Action<bool, int> OnTPGetDailyLoginAward;
        public event Action<DailyLoginAwardInfo> OnTPGetDailyLoginAwardInfo;
        public event Action<bool, int> OnTPGetGameGoalAward;
        public event Action<GameGoalAwardInfo> OnTPGetGameGoalAwardInfo;
        /// <summary>
        /// Index 0 of the value list is unboxed as an int and then cast to the enum. Index 1 is
        /// unboxed as a string.
        /// </summary>
        public event Action<ServerInfoType, string> OnTPGetServerInfo;
        public event Action<FamilyWaterInfo> OnTPGetFamilyWaterInfo;
        public event Action<FamilyWaterResult> OnTPFamilyWater;
        public event Action<FamilyLearnInfo> OnTPGetFamilyLearnInfo;
        public event Action<FamilyLearnResult> OnTPFamilyLearn;
        /// <summary>
        /// The value is list index 0, unboxed as an int. It must be a boxed int for the cast to
        /// succeed.
        /// </summary>
        public event Action<int> OnTPActivityIdentifyID;

        /// <summary>
        /// Decodes one whole message (code at byte 0) and raises its event. An unknown code is
        /// logged and skipped.
        /// </summary>
        public void Dispatch(byte[] d)
        {
            // Offset 1 skips the code byte, so every reader starts at the first body byte.
            int o = 1;
            // Any code byte above C2S_Count is read as an S2CProtocol code. C2S_Count and
            // everything below it goes to dispatchReply. A code with no case in its switch ends in
            // that switch's default branch.
            if (d[0] > (int)C2SProtocol.C2S_Count)
                dispatchPush((S2CProtocol)d[0], d, ref o);
            else
                dispatchReply((C2SProtocol)d[0], d, ref o);
        }

        private void dispatchReply(C2SProtocol code, byte[] d, ref int o)
        {
            switch (code)
            {
                // C# evaluates arguments left to right, so the first readBool reads d[1] and the
                // second reads d[2]. Swapping the event's parameters would swap which byte feeds
                // each one.
                case C2SProtocol.C2S_Login: if (OnLogin != null) OnLogin(readBool(d, ref o), readBool(d, ref o)); break;
                case C2SProtocol.C2S_Create: if (OnCreate != null) OnCreate(readInt(d, ref o)); break;
                // Player reads its own role count and roles, so this one call consumes the whole
                // nested record.
                case C2SProtocol.C2S_GetAccountDetailInfo: if (OnGetAccountDetailInfo != null) OnGetAccountDetailInfo(new Player(d, ref o)); break;
                case C2SProtocol.C2S_GetRoleDetailInfo:
                {
                    // The flag is read even when no handler is subscribed. The Role is only built
                    // when the flag is 1; otherwise null is passed and nothing after the flag is
                    // read.
                    bool ok = readBool(d, ref o);
                    if (OnGetRoleDetailInfo != null) OnGetRoleDetailInfo(ok, ok ? new Role(d, ref o) : null);
                    break;
                }
                case C2SProtocol.C2S_GetBagData: if (OnGetBagData != null) OnGetBagData(new Bag(d, ref o)); break;
                case C2SProtocol.C2S_MoveItem: if (OnMoveItem != null) OnMoveItem(new ItemMoveInfo(d, ref o)); break;
                case C2SProtocol.C2S_EquipItem: if (OnEquipItem != null) OnEquipItem(new ItemEquipInfo(d, ref o)); break;
                case C2SProtocol.C2S_UnequipItem: if (OnUnequipItem != null) OnUnequipItem(new ItemUnequipInfo(d, ref o)); break;
                case C2SProtocol.C2S_UseItem: if (OnUseItem != null) OnUseItem(new ItemUseInfo(d, ref o)); break;
                case C2SProtocol.C2S_SellItem: if (OnSellItem != null) OnSellItem(readBool(d, ref o)); break;
                case C2SProtocol.C2S_BuyItem: if (OnBuyItem != null) OnBuyItem(readInt(d, ref o)); break;
                case C2SProtocol.C2S_StrengthenItem: if (OnStrengthenItem != null) OnStrengthenItem(new ItemStrengthenInfo(d, ref o)); break;
                case C2SProtocol.C2S_GetStrengthenItemInfo: if (OnGetStrengthenItemInfo != null) OnGetStrengthenItemInfo(new StrengthenItemInfo(d, ref o)); break;
                case C2SProtocol.C2S_GetStrengthenItemColddown: if (OnGetStrengthenItemColddown != null) OnGetStrengthenItemColddown(new StrengthenItemColddown(d, ref o)); break;
                // A result byte and two i32 values, which makes 9 body bytes.
                case C2SProtocol.C2S_CombineItem: if (OnCombineItem != null) OnCombineItem((ItemCombineResult)readByte(d, ref o), readInt(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_GetCombineItemInfo: if (OnGetCombineItemInfo != null) OnGetCombineItemInfo(new CombineItemInfo(d, ref o)); break;
                case C2SProtocol.C2S_UpgradeSkill: if (OnUpgradeSkill != null) OnUpgradeSkill((SkillUpgradeResult)readByte(d, ref o), readInt(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_UpgradePassiveSkill: if (OnUpgradePassiveSkill != null) OnUpgradePassiveSkill((PassiveSkillUpgradeResult)readByte(d, ref o), readInt(d, ref o), readInt(d, ref o)); break;
                // FormationInfo starts at body offset 9, after the result byte and the two i32
                // values.
                case C2SProtocol.C2S_UpgradeFormation: if (OnUpgradeFormation != null) OnUpgradeFormation((FormationUpgradeResult)readByte(d, ref o), readInt(d, ref o), readInt(d, ref o), new FormationInfo(d, ref o)); break;
                case C2SProtocol.C2S_GetFormationInfo: if (OnGetFormationInfo != null) OnGetFormationInfo(new Formation(d, ref o)); break;
                case C2SProtocol.C2S_SetCurFormation: if (OnSetCurFormation != null) OnSetCurFormation(readBool(d, ref o), readInt(d, ref o)); break;
                // One bool and five i32 values, which makes 21 body bytes.
                case C2SProtocol.C2S_PlaceRoleInFormation: if (OnPlaceRoleInFormation != null) OnPlaceRoleInFormation(readBool(d, ref o), readInt(d, ref o), readInt(d, ref o), readInt(d, ref o), readInt(d, ref o), readInt(d, ref o)); break;
                // The lambda adapts the PassiveSkillInfo constructor to Reader. Each item is 17
                // bytes, so a count of 3 ends 4 + 51 = 55 bytes into the body.
                case C2SProtocol.C2S_GetPassiveSkillInfo: if (OnGetPassiveSkillInfo != null) OnGetPassiveSkillInfo(readList(d, ref o, (byte[] b, ref int p) => new PassiveSkillInfo(b, ref p))); break;
                case C2SProtocol.C2S_GetSkillInfo: if (OnGetSkillInfo != null) OnGetSkillInfo(new RoleSkillInfo(d, ref o)); break;
                case C2SProtocol.C2S_GetUpgradeSkillColddown: if (OnGetUpgradeSkillColddown != null) OnGetUpgradeSkillColddown(new UpgradeSkillColddown(d, ref o)); break;
                // The offset is not used. The handler gets the same array that Dispatch received.
                case C2SProtocol.C2S_GetMapList: if (OnGetMapList != null) OnGetMapList(d); break;
                case C2SProtocol.C2S_GetDungeonList: if (OnGetDungeonList != null) OnGetDungeonList(readList(d, ref o, (byte[] b, ref int p) => new DungeonInfo(b, ref p)).ToArray()); break;
                case C2SProtocol.C2S_EnterMap: if (OnEnterMap != null) OnEnterMap(readInt(d, ref o), readInt(d, ref o), readList(d, ref o, (byte[] b, ref int p) => new MapPlayerInfo(b, ref p))); break;
                case C2SProtocol.C2S_MoveTo: if (OnMoveTo != null) OnMoveTo(readBool(d, ref o)); break;
                // Casting through sbyte turns bytes 128 to 255 into negative values before the
                // enum cast.
                case C2SProtocol.C2S_EnterDungeon: if (OnEnterDungeon != null) OnEnterDungeon((EnterDungeonResult)(sbyte)readByte(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_LeaveDungeon: if (OnLeaveDungeon != null) OnLeaveDungeon(readBool(d, ref o)); break;
                case C2SProtocol.C2S_DoDungeonAction: if (OnDoDungeonAction != null) OnDoDungeonAction(new DungeonFightResult(d, ref o)); break;
                case C2SProtocol.C2S_GetMenu: if (OnGetMenu != null) OnGetMenu(new SMenu(d, ref o)); break;
                case C2SProtocol.C2S_ClickMenu: if (OnClickMenu != null) OnClickMenu(readBool(d, ref o)); break;
                case C2SProtocol.C2S_GetTaskList: if (OnGetTaskList != null) OnGetTaskList(new TaskList(d, ref o)); break;
                case C2SProtocol.C2S_GetTaskExtraInfo:
                {
                    bool ok = readBool(d, ref o);
                    // Same pattern as the role detail reply: the record exists only when the
                    // leading flag is 1, and null is passed otherwise.
                    if (OnGetTaskExtraInfo != null) OnGetTaskExtraInfo(ok, ok ? new TaskExtraInfo(d, ref o) : null);
                    break;
                }
                case C2SProtocol.C2S_CancelTask: if (OnCancelTask != null) OnCancelTask(readBool(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_GetTavernInfo: if (OnGetTavernInfo != null) OnGetTavernInfo(new Tavern(d, ref o)); break;
                case C2SProtocol.C2S_RecruitRole: if (OnRecruitRole != null) OnRecruitRole(readInt(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_DismissRole: if (OnDismissRole != null) OnDismissRole((MoveRoleOutResultType)readByte(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_GetRepurchaseList: if (OnGetRepurchaseList != null) OnGetRepurchaseList(readList(d, ref o, (byte[] b, ref int p) => new RepurchaseItem(b, ref p))); break;
                case C2SProtocol.C2S_RepurchaseItem: if (OnRepurchaseItem != null) OnRepurchaseItem((RepurchaseResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_OpenShop: if (OnOpenShop != null) OnOpenShop(new Shop(d, ref o)); break;
                // No event is raised directly. The text body has its own framing, so it goes to
                // dispatchText with o at its i16 length.
                case C2SProtocol.C2S_TextProtocol: dispatchText(d, ref o); break;
                case C2SProtocol.C2S_GetArenaInfo: if (OnGetArenaInfo != null) OnGetArenaInfo(new ArenaInfo(d, ref o)); break;
                case C2SProtocol.C2S_AttackArenaPlayer: if (OnAttackArenaPlayer != null) OnAttackArenaPlayer(new ArenaAttackResult(d, ref o)); break;
                case C2SProtocol.C2S_GetTrainInfo: if (OnGetTrainInfo != null) OnGetTrainInfo(readList(d, ref o, (byte[] b, ref int p) => new RoleTrainInfo(b, ref p))); break;
                case C2SProtocol.C2S_GetSingleTrainInfo: if (OnGetSingleTrainInfo != null) OnGetSingleTrainInfo(new RoleTrainInfo(d, ref o)); break;
                case C2SProtocol.C2S_Train: if (OnTrain != null) OnTrain(readInt(d, ref o), (TrainResultType)readByte(d, ref o)); break;
                case C2SProtocol.C2S_Reincarnation: if (OnReincarnation != null) OnReincarnation(readInt(d, ref o), (ReincarnationResultType)readByte(d, ref o)); break;
                // Two enum bytes, read in order: the target first, then the result.
                case C2SProtocol.C2S_UseGoldMoney: if (OnUseGoldMoney != null) OnUseGoldMoney((UseGoldMoneyTarget)readByte(d, ref o), (UseGoldMoneyResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_GetUseGoldMoneyInfo: if (OnGetUseGoldMoneyInfo != null) OnGetUseGoldMoneyInfo((UseGoldMoneyTarget)readByte(d, ref o), new UseGoldMoneyInfo(d, ref o)); break;
                case C2SProtocol.C2S_RaidsDungeon: if (OnRaidsDungeon != null) OnRaidsDungeon(new RaidsResult(d, ref o)); break;
                // An i32 comes before the item list, so the list's count is at body offset 4.
                case C2SProtocol.C2S_GetDestinyBagData: if (OnGetDestinyBagData != null) OnGetDestinyBagData(readInt(d, ref o), readList(d, ref o, (byte[] b, ref int p) => new Item(b, ref p))); break;
                case C2SProtocol.C2S_EquipDestiny: if (OnEquipDestiny != null) OnEquipDestiny((EquipDestinyResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_UnequipDestiny: if (OnUnequipDestiny != null) OnUnequipDestiny(readBool(d, ref o)); break;
                case C2SProtocol.C2S_GetRoleDestinyDetail: if (OnGetRoleDestinyDetail != null) OnGetRoleDestinyDetail(readList(d, ref o, (byte[] b, ref int p) => new RoleDestinyDetail(b, ref p))); break;
                case C2SProtocol.C2S_GetFriendList: if (OnGetFriendList != null) OnGetFriendList(readInt(d, ref o), readInt(d, ref o), readList(d, ref o, (byte[] b, ref int p) => new PlayerFriendInfo(b, ref p))); break;
                // A result byte followed by a fixed 64-byte name, which makes 65 body bytes.
                case C2SProtocol.C2S_AddFriend: if (OnAddFriend != null) OnAddFriend((AddFriendResult)readByte(d, ref o), readName(d, ref o)); break;
                case C2SProtocol.C2S_RemoveFriend: if (OnRemoveFriend != null) OnRemoveFriend(readBool(d, ref o), readName(d, ref o)); break;
                case C2SProtocol.C2S_ComposeDestiny: if (OnComposeDestiny != null) OnComposeDestiny((DestinyComposeResult)readByte(d, ref o), readInt(d, ref o), readInt(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_GetComposeInfo: if (OnGetComposeInfo != null) OnGetComposeInfo(readInt(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_DestroyDestiny: if (OnDestroyDestiny != null) OnDestroyDestiny((DestroyDestinyResult)readByte(d, ref o), readInt(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_UpgradeDestiny: if (OnUpgradeDestiny != null) OnUpgradeDestiny((DestinyUpgradeResult)readByte(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_GetUpgradeDestinyInfo: if (OnGetUpgradeDestinyInfo != null) OnGetUpgradeDestinyInfo(new UpgradeDestinyInfo(d, ref o)); break;
                case C2SProtocol.C2S_PickupDestiny: if (OnPickupDestiny != null) OnPickupDestiny(readBool(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_GetManorInfo: if (OnGetManorInfo != null) OnGetManorInfo(new ManorSystemInfo(d, ref o)); break;
                case C2SProtocol.C2S_PickupManorProductivity: if (OnPickupManorProductivity != null) OnPickupManorProductivity((ManorType)readByte(d, ref o), (PickupManorProductivityResult)readByte(d, ref o), readInt(d, ref o), readInt(d, ref o)); break;
                // The dictionary sits between the result byte and the final i32, so where that i32
                // falls depends on the count. With 2 entries the dictionary takes 4 + 2 × 5 = 14
                // bytes, and the i32 starts at body offset 15.
                case C2SProtocol.C2S_ManorTrade: if (OnManorTrade != null) OnManorTrade((ManorTradingResult)readByte(d, ref o), readProductivity(d, ref o), readInt(d, ref o)); break;
                // Three enum bytes, read in order: result, manor type, option.
                case C2SProtocol.C2S_UpgradeManor: if (OnUpgradeManor != null) OnUpgradeManor((ManorUpgradeResult)readByte(d, ref o), (ManorType)readByte(d, ref o), (ManorUpgradeOption)readByte(d, ref o)); break;
                case C2SProtocol.C2S_UpgradeManorTrading: if (OnUpgradeManorTrading != null) OnUpgradeManorTrading((ManorTradingUpgradeResult)readByte(d, ref o), (ManorTradingUpgradeOption)readByte(d, ref o)); break;
                case C2SProtocol.C2S_SortBag: if (OnSortBag != null) OnSortBag((SortBagResult)readByte(d, ref o), (BagType)readByte(d, ref o)); break;
                case C2SProtocol.C2S_GetHeroDungeonList: if (OnGetHeroDungeonList != null) OnGetHeroDungeonList(readList(d, ref o, (byte[] b, ref int p) => new HeroDungeonInfo(b, ref p))); break;
                case C2SProtocol.C2S_GetPracticeInfo: if (OnGetPracticeInfo != null) OnGetPracticeInfo(new PracticeInfo(d, ref o)); break;
                case C2SProtocol.C2S_Practice: if (OnPractice != null) OnPractice((PracticeResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_CancelPractice: if (OnCancelPractice != null) OnCancelPractice(readBool(d, ref o)); break;
                case C2SProtocol.C2S_GetCTrainInfo: if (OnGetCTrainInfo != null) OnGetCTrainInfo(new CTrainInfo(d, ref o)); break;
                case C2SProtocol.C2S_CTrain: if (OnCTrain != null) OnCTrain(new CTrainResult(d, ref o)); break;
                case C2SProtocol.C2S_ApplyCTrainResult: if (OnApplyCTrainResult != null) OnApplyCTrainResult(new CTrainApplyResult(d, ref o)); break;
                case C2SProtocol.C2S_IAPGetAllProducts: if (OnIAPGetAllProducts != null) OnIAPGetAllProducts(readList(d, ref o, (byte[] b, ref int p) => new IAPProductInfo(b, ref p))); break;
                case C2SProtocol.C2S_IAPPurchaseProduct: if (OnIAPPurchaseProduct != null) OnIAPPurchaseProduct((IAPPurchaseResultType)readByte(d, ref o)); break;
                // Two length-prefixed strings. The second length prefix is read where the bytes of
                // the first string end.
                case C2SProtocol.C2S_IAPGetOrderSerial: if (OnIAPGetOrderSerial != null) OnIAPGetOrderSerial(readString(d, ref o), readString(d, ref o)); break;
                case C2SProtocol.C2S_HasGift: if (OnHasGift != null) OnHasGift(readBool(d, ref o)); break;
                case C2SProtocol.C2S_GetGift: if (OnGetGift != null) OnGetGift((GetGiftResultType)readByte(d, ref o)); break;
                // Both string forms appear here: a fixed 64-byte name, then a string with an i32
                // length prefix, then an i32.
                case C2SProtocol.C2S_GetGiftInfo: if (OnGetGiftInfo != null) OnGetGiftInfo(readName(d, ref o), readString(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_GetFamilyList: if (OnGetFamilyList != null) OnGetFamilyList(new FamilyList(d, ref o)); break;
                case C2SProtocol.C2S_GetFamilyInfo: if (OnGetFamilyInfo != null) OnGetFamilyInfo(new FamilyInfo(d, ref o)); break;
                case C2SProtocol.C2S_GetFamilyMemberList: if (OnGetFamilyMemberList != null) OnGetFamilyMemberList(readInt(d, ref o), readInt(d, ref o), readList(d, ref o, (byte[] b, ref int p) => new FamilyMemberInfo(b, ref p))); break;
                case C2SProtocol.C2S_GetFamilyConstructInfo: if (OnGetFamilyConstructInfo != null) OnGetFamilyConstructInfo(new FamilyConstructInfo(d, ref o)); break;
                // These two replies raise their events with no arguments, and no body bytes are
                // read.
                case C2SProtocol.C2S_GetFamilyActivityList: if (OnGetFamilyActivityList != null) OnGetFamilyActivityList(); break;
                case C2SProtocol.C2S_GetFamilyWarInfo: if (OnGetFamilyWarInfo != null) OnGetFamilyWarInfo(); break;
                case C2SProtocol.C2S_GetFamilyApplicationList: if (OnGetFamilyApplicationList != null) OnGetFamilyApplicationList(readInt(d, ref o), readInt(d, ref o), readList(d, ref o, (byte[] b, ref int p) => new FamilyApplicationInfo(b, ref p))); break;
                case C2SProtocol.C2S_CreateFamily: if (OnCreateFamily != null) OnCreateFamily((FamilyOperationResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_ApplyJoinFamily: if (OnApplyJoinFamily != null) OnApplyJoinFamily((FamilyOperationResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_ModifyFamilyAnnouncement: if (OnModifyFamilyAnnouncement != null) OnModifyFamilyAnnouncement((FamilyOperationResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_GetFamilyMoney: if (OnGetFamilyMoney != null) OnGetFamilyMoney((FamilyOperationResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_QuitFamily: if (OnQuitFamily != null) OnQuitFamily((FamilyOperationResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_DismissFamilyMember: if (OnDismissFamilyMember != null) OnDismissFamilyMember((FamilyOperationResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_ChangeFamilyMaster: if (OnChangeFamilyMaster != null) OnChangeFamilyMaster((FamilyOperationResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_DonateFamily: if (OnDonateFamily != null) OnDonateFamily((FamilyOperationResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_ApprovalFamilyApplication: if (OnApprovalFamilyApplication != null) OnApprovalFamilyApplication((FamilyOperationResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_InviteJoinFamily: if (OnInviteJoinFamily != null) OnInviteJoinFamily((FamilyOperationResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_ReplyInviteJoinFamily: if (OnReplyInviteJoinFamily != null) OnReplyInviteJoinFamily((FamilyOperationResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_GetStoneBagData: if (OnGetStoneBagData != null) OnGetStoneBagData(readList(d, ref o, (byte[] b, ref int p) => new Item(b, ref p))); break;
                case C2SProtocol.C2S_GetEquipStoneInfo: if (OnGetEquipStoneInfo != null) OnGetEquipStoneInfo(new EquipStoneInfo(d, ref o)); break;
                case C2SProtocol.C2S_EquipStone: if (OnEquipStone != null) OnEquipStone(readInt(d, ref o), (EquipStoneResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_UnequipStone: if (OnUnequipStone != null) OnUnequipStone(readInt(d, ref o), (EquipStoneResult)readByte(d, ref o)); break;
                case C2SProtocol.C2S_GetStoneRecastingInfo: if (OnGetStoneRecastingInfo != null) OnGetStoneRecastingInfo(new StoneRecastingInfo(d, ref o)); break;
                case C2SProtocol.C2S_RecastingStone: if (OnRecastingStone != null) OnRecastingStone((StoneRecastingResult)readByte(d, ref o), readInt(d, ref o), readInt(d, ref o), readInt(d, ref o)); break;
                case C2SProtocol.C2S_GetStoneComposeInfo: if (OnGetStoneComposeInfo != null) OnGetStoneComposeInfo(new StoneComposeInfo(d, ref o)); break;
                case C2SProtocol.C2S_ComposeStone: if (OnComposeStone != null) OnComposeStone((StoneComposeResult)readByte(d, ref o), readInt(d, ref o), readInt(d, ref o), readInt(d, ref o)); break;
                // An unknown reply code is only logged. No event is raised and the rest of the
                // message is ignored.
                default: Debug.Log("ProtocolEvent: unknown code " + (int)code); break;
            }
        }

        private void dispatchPush(S2CProtocol code, byte[] d, ref int o)
        {
            switch (code)
            {
                case S2CProtocol.S2C_Ping: if (OnPing != null) OnPing(); break;
                case S2CProtocol.S2C_AccountInfo: if (OnGetAccountInfo != null) OnGetAccountInfo(new Account(d, ref o)); break;
                // The five i32 values come first, then the 64-byte name at body offset 20, then
                // the length-prefixed string at body offset 84.
                case S2CProtocol.S2C_Chat: if (OnChat != null) OnChat(readInt(d, ref o), readInt(d, ref o), readInt(d, ref o), readInt(d, ref o), readInt(d, ref o), readName(d, ref o), readString(d, ref o)); break;
                case S2CProtocol.S2C_OpenMenu: if (OnOpenMenu != null) OnOpenMenu(new SOpenMenu(d, ref o)); break;
                case S2CProtocol.S2C_TaskNotify: if (OnTaskNotify != null) OnTaskNotify(new TaskNotify(d, ref o)); break;
                // An i32, a 64-byte name and two i32 values, which makes 76 body bytes.
                case S2CProtocol.S2C_NotifyTaskCanAccept: if (OnNotifyTaskCanAccept != null) OnNotifyTaskCanAccept(readInt(d, ref o), readName(d, ref o), readInt(d, ref o), readInt(d, ref o)); break;
                // The same layout as NotifyTaskCanAccept with one more i32 at the end, which makes
                // 80 body bytes.
                case S2CProtocol.S2C_NotifyTaskCanAcceptButLevel: if (OnNotifyTaskCanAcceptButLevel != null) OnNotifyTaskCanAcceptButLevel(readInt(d, ref o), readName(d, ref o), readInt(d, ref o), readInt(d, ref o), readInt(d, ref o)); break;
                case S2CProtocol.S2C_NotifyTaskAccepted: if (OnNotifyTaskAccepted != null) OnNotifyTaskAccepted(readInt(d, ref o), readName(d, ref o), readInt(d, ref o), readInt(d, ref o)); break;
                case S2CProtocol.S2C_NotifyTaskCancel: if (OnNotifyTaskCancel != null) OnNotifyTaskCancel(readInt(d, ref o)); break;
                case S2CProtocol.S2C_NotifyTaskCompleted: if (OnNotifyTaskCompleted != null) OnNotifyTaskCompleted(readInt(d, ref o)); break;
                case S2CProtocol.S2C_NotifyTaskOver: if (OnNotifyTaskOver != null) OnNotifyTaskOver(readInt(d, ref o)); break;
                case S2CProtocol.S2C_PlayerMoveIn: if (OnPlayerMoveIn != null) OnPlayerMoveIn(new MapPlayerInfo(d, ref o)); break;
                case S2CProtocol.S2C_PlayerMoveOut: if (OnPlayerMoveOut != null) OnPlayerMoveOut(readInt(d, ref o)); break;
                // One i32 and two f32 values, read in that order: 12 body bytes.
                case S2CProtocol.S2C_PlayerMoveTo: if (OnPlayerMoveTo != null) OnPlayerMoveTo(readInt(d, ref o), readFloat(d, ref o), readFloat(d, ref o)); break;
                case S2CProtocol.S2C_NotifyModified: if (OnNotifyModified != null) OnNotifyModified(new NotifyModified(d, ref o)); break;
                case S2CProtocol.S2C_DungeonAction: if (OnDungeonAction != null) OnDungeonAction((DungeonActionType)readByte(d, ref o), readInt(d, ref o), readInt(d, ref o), readInt(d, ref o)); break;
                case S2CProtocol.S2C_IAPCanMakePayments: if (OnIAPCanMakePayments != null) OnIAPCanMakePayments(readBool(d, ref o)); break;
                // Boss fights and sky temple fights share the FightResult layout, but each raises
                // its own event.
                case S2CProtocol.S2C_BossFight: if (OnBossFight != null) OnBossFight(new FightResult(d, ref o)); break;
                case S2CProtocol.S2C_NotifyAddItem: if (OnNotifyAddItem != null) OnNotifyAddItem(new ItemAddInfo(d, ref o)); break;
                case S2CProtocol.S2C_FamilyNotice: if (OnFamilyNotice != null) OnFamilyNotice(new FamilyNotice(d, ref o)); break;
                case S2CProtocol.S2C_SkyTempleFight: if (OnSkyTempleFight != null) OnSkyTempleFight(new FightResult(d, ref o)); break;
                case S2CProtocol.S2C_ShowFightResult: if (OnShowFightResult != null) OnShowFightResult(new ShowFightResult(d, ref o)); break;
                // An unknown push code is logged and ignored, just like an unknown reply code.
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
            // After the i16 byte count is read, o points at the first TextProtocol byte, and
            // decode gets that start position and the count.
            int length = readShort(d, ref o);
            List<TextProtocolData> list = new List<TextProtocolData>();
            // decode fills the list with the values and returns the message name, and the switch
            // below uses that name.
            string name = TextProtocol.decode(d, o, length, list);
            // This is the list index that the record constructors advance. It starts at the first
            // value.
            int i = 0;
            switch (name)
            {
                // Index 0 is the flag, where 1 is true and any other int is false. Index 1 is an
                // int. Both are unboxed with (int), so these entries must be boxed ints.
                case "S2C_GetDailyAward": if (OnTPGetDailyAward != null) OnTPGetDailyAward((int)list[0].mValue == 1, (int)list[1].mValue); break;
                // The record reads its fields from the list starting at index 0 and moves i past
                // them.
                case "S2C_GetDailyAwardInfo": if (OnTPGetDailyAwardInfo != null) OnTPGetDailyAwardInfo(new DailyAwardInfo(list, ref i)); break;
                case "S2C_GetDailyLoginAward": if (OnTPGetDailyLoginAward != null) OnTPGetDailyLoginAward((int)list[0].mValue == 1, (int)list[1].mValue); break;
                case "S2C_GetDailyLoginAwardInfo": if (OnTPGetDailyLoginAwardInfo != null) OnTPGetDailyLoginAwardInfo(new DailyLoginAwardInfo(list, ref i)); break;
                case "S2C_GetGameGoalAward": if (OnTPGetGameGoalAward != null) OnTPGetGameGoalAward((int)list[0].mValue == 1, (int)list[1].mValue); break;
                case "S2C_GetGameGoalAwardInfo": if (OnTPGetGameGoalAwardInfo != null) OnTPGetGameGoalAwardInfo(new GameGoalAwardInfo(list, ref i)); break;
                // Unlike the other typed cases, index 1 is a string here and not a number.
                case "S2C_GetServerInfo": if (OnTPGetServerInfo != null) OnTPGetServerInfo((ServerInfoType)(int)list[0].mValue, (string)list[1].mValue); break;
                case "S2C_GetFamilyWaterInfo": if (OnTPGetFamilyWaterInfo != null) OnTPGetFamilyWaterInfo(new FamilyWaterInfo(list, ref i)); break;
                case "S2C_FamilyWater": if (OnTPFamilyWater != null) OnTPFamilyWater(new FamilyWaterResult(list, ref i)); break;
                case "S2C_GetFamilyLearnInfo": if (OnTPGetFamilyLearnInfo != null) OnTPGetFamilyLearnInfo(new FamilyLearnInfo(list, ref i)); break;
                case "S2C_FamilyLearn": if (OnTPFamilyLearn != null) OnTPFamilyLearn(new FamilyLearnResult(list, ref i)); break;
                // The only value is index 0, unboxed as an int.
                case "S2C_ActivityIdentifyID": if (OnTPActivityIdentifyID != null) OnTPActivityIdentifyID((int)list[0].mValue); break;
                default:
                    // Only names that have no typed case fall back to the dictionary. A name
                    // listed in the switch never reaches a handler registered under the same name.
                    if (mTextProtocols.ContainsKey(name))
                        mTextProtocols[name](name, list);
                    else
                        Debug.Log("ProtocolEvent: unknown text protocol " + name);
                    // An unregistered name is only logged, and its values are dropped.
                    break;
            }
        }

        private static bool readBool(byte[] d, ref int o)
        {
            // Only 1 is true. The values 0, 2 and 255 all read as false.
            bool value = d[o] == 1;
            o += 1;
            return value;
        }

        private static byte readByte(byte[] d, ref int o)
        {
            // Used for every enum field. The raw byte is cast to the enum without any range check,
            // so an undefined value reaches the handlers as it is.
            byte value = d[o];
            o += 1;
            return value;
        }

        private static short readShort(byte[] d, ref int o)
        {
            // BitConverter reads in the host's byte order. On a little-endian host this matches
            // the wire format.
            short value = BitConverter.ToInt16(d, o);
            o += 2;
            return value;
        }

        private static int readInt(byte[] d, ref int o)
        {
            // BitConverter throws ArgumentException when fewer than four bytes remain from o.
            // Nothing in this class catches that exception.
            int value = BitConverter.ToInt32(d, o);
            o += 4;
            return value;
        }

        private static float readFloat(byte[] d, ref int o)
        {
            // A 32-bit float is read in the host's byte order, and the offset moves 4.
            float value = BitConverter.ToSingle(d, o);
            o += 4;
            return value;
        }

        // 64-byte UTF-8 field padded with zero bytes.
        private static string readName(byte[] d, ref int o)
        {
            // Replace removes every zero character, not only trailing padding. "Tom" followed by
            // 61 zero bytes becomes "Tom".
            string value = Encoding.UTF8.GetString(d, o, 64).Replace("\0", string.Empty);
            // The offset always moves 64, however short the text is.
            o += 64;
            return value;
        }

        // i32 byte count, then UTF-8.
        private static string readString(byte[] d, ref int o)
        {
            int size = readInt(d, ref o);
            // A size of 0 gives an empty string, and o ends just past the prefix.
            string value = Encoding.UTF8.GetString(d, o, size);
            o += size;
            return value;
        }

        // i32 count, then that many items.
        private static List<T> readList<T>(byte[] d, ref int o, Reader<T> read)
        {
            // A count of 0 or below skips the loop and returns an empty list. Only the 4 count
            // bytes are consumed.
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
                // Each pair is 5 bytes: a key byte and an i32.
                ManorType type = (ManorType)readByte(d, ref o);
                // If a key appears twice, the indexer overwrites it, so the later value is kept.
                productivity[type] = readInt(d, ref o);
            }
            return productivity;
        }
    }
}
