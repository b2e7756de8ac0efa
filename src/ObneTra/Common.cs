/*
 * Defines the shared vocabulary for the ObneTra namespace: client-to-server command numbers,
 * result codes for bag, item, destiny, family, manor and other operations, bit-flag sets, two
 * plain data structs and three callback signatures. Nearly all members are numbered implicitly in
 * listing order, so inserting, removing or reordering a member shifts every later value. Many
 * result enums put Unknown or Failed at 0 and Ok at 1, so for them a default-initialized value is
 * not a success. Several enums reuse a member name with a different number, so a value is only
 * meaningful with its own enum type.
 */
namespace ObneTra
{
    /// <summary>
    /// Numbered 0 to 8 in listing order. The numbers do not match IAPSystemType: AT_UCAndroid is 4
    /// while IAPST_UCAndroid is 5, so a plain cast between the two pairs different members.
    /// </summary>
    public enum AccountType
    {
        AT_Unknown,
        AT_Internal,
        AT_91,
        AT_D,
        AT_UCAndroid,
        AT_UCIOS,
        AT_LeYou,
        AT_LeYouAppStore,
        AT_Souqu
    };
    public enum AddFriendResult
    {
        APR_Unknown,
        APR_Ok,
        APR_Already,
        APR_CantBeSelf,
        APR_NotExists,
        APR_MaxFriendNum,
    };
    /// <summary>
    /// BT_Player is -1, BT_Bag 0, BT_Store 1 and BT_Destiny 2. BT_CommonBag aliases BT_Bag with the
    /// same value 0, so ToString on 0 may return either name, and a switch cannot have a case for
    /// both.
    /// </summary>
    public enum BagType
    {
        BT_Player = -1,
        BT_Bag,
        BT_Store,
        BT_Destiny,
        BT_CommonBag = BT_Bag,
    };
    /// <summary>
    /// Holds begin and end times as separate hour and minute integers plus a name. Being a struct,
    /// it is copied on assignment; a default instance has all times at zero and a null name.
    /// </summary>
    public struct BossActInfo
    {
        public int nBeginHour;
        public int nBeginMin;
        public int nEndHour;
        public int nEndMin;
        public string szActName;
    };
    /// <summary>
    /// Internal to the assembly, since no access modifier is given. Each command's number is its
    /// position counting from C2S_Ping at 0.
    /// </summary>
    enum C2SProtocol
    {
        C2S_Ping,
        C2S_Login,
        C2S_Logout,
        C2S_Create,
        C2S_GetAccountInfo,
        C2S_GetAccountDetailInfo,
        C2S_GetRoleDetailInfo,
        C2S_GetBagData,
        C2S_MoveItem,

        /// <summary>
        /// Blank lines only group the commands; numbering runs on across them, so C2S_EquipItem is
        /// 9, right after C2S_MoveItem at 8.
        /// </summary>
        C2S_EquipItem,
        C2S_UnequipItem,
        C2S_UseItem,
        C2S_DropItem,
        C2S_SellItem,
        C2S_BuyItem,
        C2S_StrengthenItem,
        C2S_GetStrengthenItemInfo,
        C2S_GetStrengthenItemColddown,
        C2S_CombineItem,
        C2S_GetCombineItemInfo,

        C2S_UpgradeSkill,
        C2S_UpgradePassiveSkill,
        C2S_UpgradeFormation,
        C2S_GetFormationInfo,
        C2S_SetCurFormation,
        C2S_PlaceRoleInFormation,
        C2S_GetPassiveSkillInfo,
        C2S_GetSkillInfo,
        C2S_GetUpgradeSkillColddown,

        C2S_GetSceneList,
        C2S_GetMapList,
        C2S_GetDungeonList,
        C2S_EnterMap,
        C2S_MoveTo,
        C2S_GetMapInfo,
        C2S_EnterDungeon,
        C2S_LeaveDungeon,
        C2S_DoDungeonAction,

        C2S_Chat,
        C2S_GetMenu,
        C2S_ClickMenu,

        C2S_GetTaskList,
        C2S_GetTaskExtraInfo,
        C2S_CancelTask,

        C2S_GetTavernInfo,
        C2S_RecruitRole,
        C2S_DismissRole,
        C2S_GetRepurchaseList,
        C2S_RepurchaseItem,

        C2S_OpenShop,
        C2S_TextProtocol,
        C2S_GetArenaInfo,
        C2S_AttackArenaPlayer,

        C2S_GetTrainInfo,
        C2S_GetSingleTrainInfo,
        C2S_Train,
        C2S_Reincarnation,

        C2S_UseGoldMoney,
        C2S_GetUseGoldMoneyInfo,

        C2S_RaidsDungeon,

        C2S_GetDestinyBagData,
        C2S_EquipDestiny,
        C2S_UnequipDestiny,
        C2S_GetRoleDestinyDetail,
        C2S_GetFriendList,
        C2S_AddFriend,
        C2S_RemoveFriend,
        C2S_ComposeDestiny,
        C2S_GetComposeInfo,
        C2S_DestroyDestiny,
        C2S_UpgradeDestiny,
        C2S_GetUpgradeDestinyInfo,
        C2S_PickupDestiny,
        C2S_GetManorInfo,
        C2S_PickupManorProductivity,
        C2S_ManorTrade,
        C2S_UpgradeManor,
        C2S_UpgradeManorTrading,

        C2S_SortBag,
        C2S_GetHeroDungeonList,
        C2S_GetPracticeInfo,
        C2S_Practice,
        C2S_CancelPractice,
        C2S_GetCTrainInfo,
        C2S_CTrain,
        C2S_ApplyCTrainResult,

        C2S_IAPGetAllProducts,
        C2S_IAPPurchaseProduct,
        C2S_IAPGetOrderSerial,

        C2S_HasGift,
        C2S_GetGift,
        C2S_GetGiftInfo,

        C2S_GetFamilyList,
        C2S_GetFamilyInfo,
        C2S_GetFamilyMemberList,
        C2S_GetFamilyConstructInfo,
        C2S_GetFamilyActivityList,
        C2S_GetFamilyWarInfo,
        C2S_GetFamilyApplicationList,
        C2S_CreateFamily,
        C2S_ApplyJoinFamily,
        C2S_ModifyFamilyAnnouncement,
        C2S_GetFamilyMoney,
        C2S_QuitFamily,
        C2S_DismissFamilyMember,
        C2S_ChangeFamilyMaster,
        C2S_DonateFamily,
        C2S_ApprovalFamilyApplication,
        C2S_InviteJoinFamily,
        C2S_ReplyInviteJoinFamily,

        C2S_GetStoneBagData,
        C2S_GetEquipStoneInfo,
        C2S_EquipStone,
        C2S_UnequipStone,
        C2S_GetStoneRecastingInfo,
        C2S_RecastingStone,
        C2S_GetStoneComposeInfo,
        C2S_ComposeStone,
        /// <summary>
        /// Kept last, so its value is one past the last command and equals the number of commands,
        /// which suits sizing per-command tables.
        /// </summary>
        C2S_Count
    };
    /// <summary>
    /// CB_Unknown is -1, so the real buttons run 0 to 2 and MB_Count is 3. MessageBoxType also has
    /// an MB_Count, but each enum scopes its own members, so the names do not clash.
    /// </summary>
    public enum CarteButtonType
    {
        CB_Unknown = -1,
        CB_Info,
        CB_Friend,
        CB_Chat,
        MB_Count,
    };
    /// <summary>
    /// CC_Unknown is -1, and the channels run from CC_World at 0 to CC_GirlNotice at 7.
    /// </summary>
    public enum ChatChannel
    {
        CC_Unknown = -1,
        CC_World,
        CC_Activity,
        CC_Family,
        CC_Private,
        CC_Horse,
        CC_Feedback,
        CC_HorseAdvanced,
        CC_GirlNotice        
    };
    /// <summary>
    /// Numbered separately from ChatChannel: CCGC_Private is 1 while CC_Private is 3, so a value of
    /// one cannot be cast to the other.
    /// </summary>
    public enum ChatChannelGC
    {
        CCGC_Unknown = -1,
        CCGC_World,
        CCGC_Private,
        CCGC_Tong,
        CCGC_System,
        CCGC_Activity,
    };
    /// <summary>
    /// CDT_Unknown is 0 and the devices run 1 to 10, ending at CDT_XBOX360; there is no count
    /// member.
    /// </summary>
    public enum ClientDeviceType
    {
        CDT_Unknown,
        CDT_IOS,
        CDT_Android,
        CDT_WebPlayer,
        CDT_Windows,
        CDT_MacOS,
        CDT_Linux,
        CDT_Chrome,
        CDT_Flash,
        CDT_PS3,
        CDT_XBOX360
    };
    /// <summary>
    /// CPT_Count is 5 and also counts CPT_Unknown at 0, so an array of that length has one slot per
    /// price type, including the unknown one.
    /// </summary>
    public enum CommodityPriceType
    {
        CPT_Unknown,
        CPT_Money,
        CPT_GoldMoney,
        CPT_Sophisticate,
        CPT_Item,
        CPT_Count,
    }
    /// <summary>
    /// DAT_Unknown is -1 here, while DungeonActionType has its own DAT_Unknown at 0; the enum type
    /// decides which value is meant.
    /// </summary>
    public enum DailyActionType
    {
        DAT_Unknown = -1,
        DAT_Normal,
        DAT_DefendBoss,
        DAT_HeroesFight,
    };
    public enum DestinyComposeResult
    {
        DCR_Unknown,
        DCR_Ok,
        DCR_NotEnougthMoney,
    };
    public enum DestinyUpgradeResult
    {
        DUR_Unknown,
        DUR_Ok,
        DUR_NotEnougthDestinyFragment,
        DUR_LevelLimitation,
        DUR_NotEquiped,
        DUR_MaxLevel,
    };
    /// <summary>
    /// DDO_All to DDO_Purple are 0 to 3, the same numbers as PDO_All to PDO_Purple in
    /// PickupDestinyOption; DDO_NoUsage at 4 has no pickup counterpart.
    /// </summary>
    public enum DestoryDestinyOption
    {
        DDO_All,
        DDO_Green,
        DDO_Blue,
        DDO_Purple,
        DDO_NoUsage,
    };
    public enum DestroyDestinyResult
    {
        DDR_Unknown,
        DDR_Ok,
        DDR_VipLevelLimitation,
    };
    /// <summary>
    /// DAT_Unknown is 0 here, so a default value is this unknown action.
    /// </summary>
    public enum DungeonActionType
    {
        DAT_Unknown,
        DAT_Animation,
        DAT_Enemy,
        DAT_Reward,
        DAT_GetReward,
        DAT_Object,
        DAT_TalkNpc,
    }
    public enum DungeonGetRewardResultType
    {
        DGRRT_Unknown,
        DGRRT_Ok,
        DGRRT_NotEnoughBagSpace,
        DGRRT_MoneyLimited,
        DGRRT_SophisticateLimited,
        DGRRT_CreditLimited,
    }
    /// <summary>
    /// EDR_Unknown is -1, so a default-initialized value is EDR_Failed at 0, and EDR_OK is 1.
    /// EquipDestinyResult reuses the EDR_ prefix with EDR_Unknown at 0, so the two cannot be mixed
    /// by number.
    /// </summary>
    public enum EnterDungeonResult
    {
        EDR_Unknown = -1,
        EDR_Failed,
        EDR_OK,
        EDR_NoEnoughVitaliy,
        EDR_NoPreDungeon,
        EDR_Passed,
        EDR_NoPreTask
    };
    public enum EquipDestinyResult
    {
        EDR_Unknown,
        EDR_Ok,
        EDR_SameDestiny,
        EDR_PositionError,
        EDR_Full
    };
    public enum EquipItemResult
    {
        EIR_Unknown,
        EIR_Ok,
        EIR_LevelLimitation,
        EIR_JobLimitation
    };
    public enum EquipStoneResult
    {
        ESR_Unknown,
        ESR_Ok,
        ESR_MagicAttributeError,
        ESR_ItemTypeError,
        ESR_NotItemOwner,
        ESR_TargetNotEquiped,
        ESR_StoneNotInBag,
        ESR_SlotInvalid
    };
    /// <summary>
    /// Internal, since no access modifier is given. EP_Weapon to EP_Statue run 0 to 5 and EP_Count
    /// is 6. These are the same numbers and order as the first six ItemType members, so EP_Hull and
    /// IT_Hull are both 1.
    /// </summary>
    enum EquipmentPosition
    {
        EP_Unknown = -1,
        EP_Weapon,
        EP_Hull,
        EP_Keel,
        EP_SailPaddle,
        EP_Armor,
        EP_Statue,
        EP_Count
    };
    /// <summary>
    /// EST_Life to EST_StormRate run 0 to 10 and EST_Count is 11. The order differs from
    /// MagicAttribute (EST_AttackMag is 2 but MA_AttackMag is 7), so slot numbers do not cast to
    /// attributes.
    /// </summary>
    public enum EquipmentSlotType
    {
        EST_Unknown = -1,
        EST_Life,
        EST_AttackPsy,
        EST_AttackMag,
        EST_AttackSki,
        EST_DefensePsy,
        EST_DefenseMag,
        EST_DefenseSki,
        EST_Dodge,
        EST_HitRate,
        EST_Parry,
        EST_StormRate,
        EST_Count,
    };
    /// <summary>
    /// FET_Unknown is fixed at 0, and the events follow from 1 up to FET_MemberTalk at 13.
    /// </summary>
    public enum FamilyEventType
    {
        FET_Unknown = 0,
        FET_GotDestinyQuality3,
        FET_ArenaRankUpgrade,
        FET_BossFightLucky,
        FET_BossFightRank,
        FET_PostUpgrade,
        FET_Donate,
        FET_FamilyLevelUpgrade,
        FET_JoinFamily,
        FET_QuitFamily,
        FET_DismissFromFamily,
        FET_ModifyAnnouncement,
        FET_ChangeMaster,
        FET_MemberTalk,
    }
    /// <summary>
    /// FLRT_Failed is 0 and FLRT_Ok 1; the remaining reasons run 2 to 8.
    /// </summary>
    public enum FamilyLearnResultType
    {
        FLRT_Failed = 0,
        FLRT_Ok,
        FLRT_Full,
        FLRT_UnknownPosition,
        FLRT_HasMember,
        FLRT_NoEnoughGoldMoney,
        FLRT_NoAward,
        FLRT_GotAward,
        FLRT_Already,
    };
    /// <summary>
    /// Values fall from FMP_Master at 4 to FMP_Normal at 1, so comparing the numbers orders the
    /// posts in that sequence. No member is 0, so a default value names no post.
    /// </summary>
    public enum FamilyMemberPost
    {
        FMP_Master = 0x04,
        FMP_Elder = 0x03,
        FMP_SubElder = 0x02,
        FMP_Normal = 0x01,
    }
    public enum FamilyNoticeType
    {
        FNT_Unknown,
        FNT_JoinFamily,
        FNT_QuitFamily,
        FNT_DismissFamilyMember,
        FNT_ChangeFamilyMaster,
        FNT_ApprovalFamilyApplication,
        FNT_InviteJoinFamily,
    };
    public enum FamilyOperationResult
    {
        FOR_Unknown,
        FOR_Ok,
        FOR_HasFamily,
        FOR_LevelLimitation,
        FOR_NoMember,
        FOR_ApplicationAlreadyExists,
        FOR_MaxFamilyMemberNum,
        FOR_MaxApplicationNum,
        FOR_MaxFamilyNameLength,
        FOR_NoEnoughMoney,
        FOR_NoEnoughGoldMoney,
        FOR_NoFamily,
        FOR_PermissionLimitation,
        FOR_FamilyNotExists,
        FOR_FamilyNameInvalid,
        FOR_AnnouncementInvalid,
        FOR_CannotDismissSelf,
        FOR_CannotDismissMaster,
        FOR_MasterCannotQuit,
        FOR_HasGotFamilyMoney,
        FOR_TargetNotExists,
        FOR_InviteAlreadyExists,
        FOR_FamilyNameExists,
    };
    /// <summary>
    /// Each member is a single bit from 0x01 to 0x80, so any set of permissions fits in one byte
    /// and is combined with |. For example, FP_SetAnnouncement | FP_Invite is 0x14, and (set &amp;
    /// FP_Invite) != 0 tests for one. No [Flags] attribute is applied, so ToString on a combined
    /// value gives the number, not member names.
    /// </summary>
    public enum FamilyPermissions
    {
        FP_DismissFamily = 0x01,
        FP_DismissFamilyMember = 0x02,
        FP_SetAnnouncement = 0x04,
        FP_ApprovalRequest = 0x08,
        FP_Invite = 0x10,
        FP_TransferMaster = 0x20,
        FP_Donate = 0x40,
        FP_Quit = 0x80,
    };
    public enum FamilyWaterResultType
    {
        FWRT_Failed = 0,
        FWRT_Ok,
        FWRT_Already,
        FWRT_NotEnoughGoldMoney,
    };
    public enum FormationUpgradeResult
    {
        FUR_Failed,
        FUR_Ok,
        FUR_NotEnoughSophisticate,
        FUR_NotOwner,
        FUR_LevelLimitation,
        FUR_Cannot,
    };
    public enum GameGoalAwardStatus
    {
        GGAS_Unknown,
        GGAS_NotFinished,
        GGAS_Finished,
        GGAS_Got,
    };
    /// <summary>
    /// GGAT_Money, GGAT_GoldMoney and GGAT_Sophisticate share the numbers 1 to 3 with the matching
    /// ModifiedAttributeType members. From GGAT_Credit onward the two diverge: GGAT_Credit is 4
    /// while MAT_Credit is 5.
    /// </summary>
    public enum GameGoalAwardType
    {
        GGAT_Unknown,
        GGAT_Money,
        GGAT_GoldMoney,
        GGAT_Sophisticate,
        GGAT_Credit,
        GGAT_Experience,
        GGAT_Vitality,
        GGAT_Item,
    };
    /// <summary>
    /// GGT_Unknown is 0, and the goals run 1 to 14, ending at GGT_Arena.
    /// </summary>
    public enum GameGoalType
    {
        GGT_Unknown,
        GGT_LevelUp,
        GGT_RecruitRole,
        GGT_BuyItem,
        GGT_StrengthenItem,
        GGT_UpgradeSkill,
        GGT_KillEnemy,
        GGT_UpgradeMainSkill,
        GGT_CTrain,
        GGT_Dungeon,
        GGT_HeroDungeon,
        GGT_CombineItem,
        GGT_ComposeDestiny,
        GGT_UpgradeMainSkillStep,
        GGT_Arena,
    };
    public enum GetGiftResultType
    {
        GGRT_Unknown,
        GGRT_Ok,
        GGRT_NotEnoughSpace,
        GGRT_NoGift,
        GGRT_InvalidID,
    };
    /// <summary>
    /// Same layout as ManorType: unknown -1, Iron 0, Wood 1, Material 2, count 3. HT_Count
    /// therefore sizes an array with one slot per real type.
    /// </summary>
    public enum HotType
    {
        HT_Unknown = -1,
        HT_Iron,
        HT_Wood,
        HT_Material,
        HT_Count,
    };
    public enum IAPPurchaseResultType
    {
        IAPPRT_Unknown,
        IAPPRT_Ok,
        IAPPRT_DatabaseFailed,
        IAPPRT_NotPurchased,
        IAPPRT_AlreadyPurchased,
        IAPPRT_Processing,
    };
    public enum IAPSystemType
    {
        IAPST_Unknown,
        IAPST_91,
        IAPST_AppStore,
        IAPST_DAndroid,
        IAPST_DIOS,
        IAPST_UCAndroid,
        IAPST_UCIOS,
        IAPST_LeYou,
        IAPST_Souqu,
    }
    public enum ItemCombineOption
    {
        ICO_Unknown,
        ICO_Normal,
        ICO_UseGold,
        ICO_AllUseGold,
    }
    public enum ItemCombineResult
    {
        ICR_Failed,
        ICR_Ok,
        ICR_Invalid,
        ICR_MainItemInvalid,
        ICR_NotEnougthGoldMoney,
        ICR_NotEnougthMaterial,
        ICR_VipLevelLimitation
    }
    /// <summary>
    /// Starts at IET_Gold = 1, leaving no member at 0. IET_Count is 6, one past IET_Earth at 5, so
    /// it is not the number of elements (5), and an array of length IET_Count indexed by value
    /// leaves slot 0 unused.
    /// </summary>
    public enum ItemElementType
    {
        IET_Unknown = -1,
        IET_Gold = 1,
        IET_Wood,
        IET_Water,
        IET_Fire,
        IET_Earth,
        IET_Count,
    };
    public enum ItemStrengthenResult
    {
        /// <summary>
        /// Two source lines but one sequence: ISR_Failed is 0 and ISR_Ok 1, and numbering continues
        /// across the line break, so ISR_Cannot is 9 and ISR_VipLevelLimitation 10.
        /// </summary>
        ISR_Failed, ISR_Ok, ISR_DoubleLevel, ISR_NoFee, ISR_NoColddown, ISR_NotEnoughMoney, ISR_NotEnoughTime, ISR_NotOwner, ISR_LevelLimitation,
        ISR_Cannot, ISR_VipLevelLimitation
    };
    /// <summary>
    /// IT_Count is 15, one past IT_Stone at 14.
    /// </summary>
    public enum ItemType
    {
        IT_Weapon,
        IT_Hull,
        IT_Keel,
        IT_SailPaddle,
        IT_Armor,
        IT_Statue,
        IT_Consumable,
        IT_Destiny,
        IT_CommandImmortality,
        IT_BloodImmortality,
        IT_WiseImmortality,
        IT_Combine,
        IT_Material,
        IT_Gift,
        IT_Stone,
        IT_Count,
    }
    /// <summary>
    /// Three runs in one sequence: base attributes from MA_MaxLife 0 to MA_KillRate 21, flat
    /// bonuses from 22 to 43, percentage bonuses from 44 to 51, and MA_Count at 52.
    /// </summary>
    public enum MagicAttribute
    {
        MA_Unknown = -1,
        MA_MaxLife = 0,
        MA_InitMorale,
        MA_Command,
        MA_Blood,
        MA_Wise,
        MA_AttackPsy,
        MA_AttackSki,
        MA_AttackMag,
        MA_DefensePsy,
        MA_DefenseSki,
        MA_DefenseMag,
        MA_Critical,
        MA_CriticalEffect,
        MA_Dodge,
        MA_Parry,
        MA_Durable,
        MA_DamageUp,
        MA_RobustRate,
        MA_StormRate,
        MA_HitRate,
        MA_AntiDefenseRate,
        MA_KillRate,
        /// <summary>
        /// MA_AddMaxLife is 22, and every flat bonus sits 22 after its base: MA_AttackPsy is 5 and
        /// MA_AddAttackPsy is 27. Inserting a base attribute breaks that offset.
        /// </summary>
        MA_AddMaxLife,
        MA_AddInitMorale,
        MA_AddCommand,
        MA_AddBlood,
        MA_AddWise,
        MA_AddAttackPsy,
        MA_AddAttackSki,
        MA_AddAttackMag,
        MA_AddDefensePsy,
        MA_AddDefenseSki,
        MA_AddDefenseMag,
        MA_AddCritical,
        MA_AddCriticalEffect,
        MA_AddDodge,
        MA_AddParry,
        MA_AddDurable,
        MA_AddDamageUp,
        MA_AddRobustRate,
        MA_AddStormRate,
        MA_AddHitRate,
        MA_AddAntiDefenseRate,
        MA_AddKillRate,
        /// <summary>
        /// The percentage run covers only max life, initial morale and the six attack and defense
        /// attributes, so it has no fixed offset from the base values.
        /// </summary>
        MA_AddMaxLifePer,
        MA_AddInitMoralePer,
        MA_AddAttackPsyPer,
        MA_AddAttackSkiPer,
        MA_AddAttackMagPer,
        MA_AddDefensePsyPer,
        MA_AddDefenseSkiPer,
        MA_AddDefenseMagPer,
        MA_Count,
    }
    /// <summary>
    /// MTNT_Player is 0, so a default value selects MTNT_Player.
    /// </summary>
    public enum ManorTradingNpcType
    {
        MTNT_Player,
        MTNT_Normal,
        MTNT_Vip,
    }
    public enum ManorTradingResult
    {
        MTR_Unknown = 0,
        MTR_Ok,
        MTR_StillColddown,
        MTR_ProductivityLimitation,
        MTR_ProductivityNotEnough,
        MTR_NotFriend,
        MTR_NotOnline,
        MTR_NotEnoughTradePoint,
        MTR_NotEnoughGoldMoney,
        MTR_ServerIsNotHot,
    };
    /// <summary>
    /// Same numbers as ManorUpgradeOption: 0 unknown, 1 normal, 2 gold money.
    /// </summary>
    public enum ManorTradingUpgradeOption
    {
        MTUO_Unknown = 0,
        MTUO_Normal,
        MTUO_UseGoldMoney,
    };
    public enum ManorTradingUpgradeResult
    {
        MTUR_Unknown = 0,
        MTUR_Ok,
        MTUR_NotEnoughMoney,
        MTUR_NotEnoughGoldMoney,
        MTUR_StillColddown,
        MTUR_MaxLevel,
    };
    public enum ManorType
    {
        MT_Unknown = -1,
        MT_Iron,
        MT_Wood,
        MT_Material,
        MT_Count,
    };
    public enum ManorUpgradeOption
    {
        MUO_Unknown = 0,
        MUO_Normal,
        MUO_UseGoldMoney,
    };
    /// <summary>
    /// Matches ManorTradingUpgradeResult value for value up to MUR_MaxLevel at 5, then adds
    /// MUR_VipLevelLimitation at 6.
    /// </summary>
    public enum ManorUpgradeResult
    {
        MUR_Unknown = 0,
        MUR_Ok,
        MUR_NotEnoughMoney,
        MUR_NotEnoughGoldMoney,
        MUR_StillColddown,
        MUR_MaxLevel,
        MUR_VipLevelLimitation,
    };
    /// <summary>
    /// MB_Unknown is -1; the four box styles run 0 to 3 and MB_Count is 4.
    /// </summary>
    public enum MessageBoxType
    {
        MB_Unknown = -1,
        MB_OkWithSel = 0,
        MB_OkWithoutSel,
        MB_BothWithSel,
        MB_BothWithoutSel,
        MB_Count,
    };
    /// <summary>
    /// MAT_Unknown is fixed at 0, and the members follow up to MAT_GoldMoneyNeedPurchased at 26,
    /// with no count member.
    /// </summary>
    public enum ModifiedAttributeType
    {
        MAT_Unknown = 0,
        MAT_Money,
        MAT_GoldMoney,
        MAT_Sophisticate,
        MAT_Vitality,
        MAT_Credit,
        MAT_DestinyFragments,
        MAT_SoulNum,
        MAT_MainRoleExperience,
        MAT_MainRoleLevel,
        MAT_ArenaRank,
        MAT_ArenaWinNum,
        MAT_ArenaPoint,
        MAT_ArenaMaxRank,
        MAT_GuideStep,
        MAT_BattlePoint,
        MAT_BuyVitalityNum,
        MAT_BuyMoneyNum,
        MAT_BuyPracticeNum,
        MAT_BagIsMax,
        MAT_BuyUpgradeDestinyStepNum,
        MAT_BuyResetHeroDungeonNum,
        MAT_VipLevel,
        MAT_GoldMoneyPurchased,
        MAT_BuyArenaPointNum,
        MAT_BuySkyTempleNum,
        MAT_GoldMoneyNeedPurchased,
    };
    public enum MoveRoleOutResultType
    {
        MRORT_Unknown,
        MRORT_Ok,
        MRORT_HasEquipment,
        MRORT_HasDestiny,
        MRORT_IsMainRole,
    }
    /// <summary>
    /// Explicit values 0 to 2 pin the numbers, so reordering the members does not change them.
    /// </summary>
    public enum MusicType
    {
        MusicType_City = 0,
        MusicType_Dungeon = 1,
        MusicType_Battle = 2,
    }
    public enum NGUILinkType
    {
        NGUI_Unknow,
        NGUI_Default,
        NGUI_Npc,
        NGUI_Dungeon,
        NGUI_Item,
    }
    public enum NpcMarkPriority
    {
        NMP_Unknown,
        NMP_GrayMark0,
        NMP_GrayMark1,
        NMP_YellowMark0,
        NMP_YellowMark1,
    };
    /// <summary>
    /// Pairs a name and resource path with position, rotation and scale. In a default instance the
    /// rotation is the all-zero Quaternion rather than Quaternion.identity, and the scale is
    /// Vector3.zero, so both need setting before use on a Transform.
    /// </summary>
    public struct ObjectInfo
    {
        public string objName;
        public string resourcePath;
        public UnityEngine.Vector3 position;
        public UnityEngine.Quaternion rotation;
        public UnityEngine.Vector3 scale;
    };
    /// <summary>
    /// These three delegates only fix signatures. Any void method with matching parameters can be
    /// assigned, and += chains several handlers that all run on one invocation.
    /// </summary>
    public delegate void ProcessBarCallBack(string name, UnityEngine.Object obj, eDownloadResType type, byte byDownloadState);
    public delegate void ProcessBoxCallBack(bool IsClickOk, bool isSelect);
    public delegate void ProcessFightCallBack(string msg, bool bIsFight);
    /// <summary>
    /// Shares values 0 to 5 with FormationUpgradeResult, from Failed through Cannot, and adds
    /// PSUR_StillColddown at 6.
    /// </summary>
    public enum PassiveSkillUpgradeResult
    {
        PSUR_Failed,
        PSUR_Ok,
        PSUR_NotEnoughSophisticate,
        PSUR_NotOwner,
        PSUR_LevelLimitation,
        PSUR_Cannot,
        PSUR_StillColddown,
    };
    public enum PickupDestinyOption
    {
        PDO_All,
        PDO_Green,
        PDO_Blue,
        PDO_Purple
    };
    public enum PickupManorProductivityResult
    {
        PMPR_Unknown = 0,
        PMPR_Ok,
        PMPR_ProductivityNotFull,
        PMPR_DepotFull,
        PMPR_NotFriend,
        PMPR_NotOnline,
        PMPR_LowProductivity,
        PMPR_NoHelpNum
    }
    public enum PracticeResult
    {
        PR_Unknown,
        PR_Ok,
        PR_InDungeon,
    };
    /// <summary>
    /// PCT_Unknown is -1, so a default value is PCT_OtherToSelf at 0, not unknown.
    /// </summary>
    public enum PrivateChatType
    {
        PCT_Unknown = -1,
        PCT_OtherToSelf,
        PCT_SelfToOther,
        PCT_OtherOffline,
    };
    public enum RaidsDungeonResult
    {
        RDR_Unknown,
        RDR_Ok,
        RDR_Finished,
        RDR_NotPass,
        RDR_NoMoreSpace,
        RDR_NoMoreVitality,
    };
    public enum ReincarnationResultType
    {
        RRT_Unknown,
        RRT_Ok,
        RRT_LevelLimited,
        RRT_CommandLimited,
        RRT_BloodLimited,
        RRT_WiseLimited,
        RRT_NotEnoughSophisticate,
        RRT_IsMax,
    };
    public enum RepurchaseResult
    {
        RR_Failed,
        RR_Ok,
        RR_NoEnoughBag,
        RR_NoMoreMoney,
    };
    public enum RoleCTrainResult
    {
        RCTR_Unknown,
        RCTR_Ok,
        RCTR_NotEnoughSophisticate,
        RCTR_NotEnoughGoldMoney,
        RCTR_Max,
    };
    /// <summary>
    /// RJ_Unknown is 0 and the five jobs run 1 to 5, so RJ_COUNT is 6 and includes the unknown
    /// slot.
    /// </summary>
    public enum RoleJob
    {
        RJ_Unknown,
        RJ_Frigate,
        RJ_Assault,
        RJ_Sniper,
        RJ_Ghost,
        RJ_Oracle,
        RJ_COUNT//数目，注意
    };
    /// <summary>
    /// Single-bit job masks combined with |, so RJL_Frigate | RJL_Sniper is 5. Each bit equals 1
    /// &lt;&lt; (RoleJob value - 1): RJ_Ghost is 4, giving 1 &lt;&lt; 3 = 8, which matches
    /// RJL_Ghost. RJL_Unknown is 0 and sets no bit.
    /// </summary>
    public enum RoleJobLimitation
    {
        RJL_Unknown,
        RJL_Frigate = 1,
        RJL_Assault = 2,
        RJL_Sniper = 4,
        RJL_Ghost = 8,
        RJL_Oracle = 16
    };
}
