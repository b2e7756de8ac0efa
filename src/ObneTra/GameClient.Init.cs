/*
 * Connects this client to the network layer and provides helpers for the player's role list and
 * for table lookups. Init subscribes handlers to the typed events on
 * UnityNetWork.Instance.MyProtocol.MyEvent, most of them on GameClient and four on MyDungeon, and
 * registers further handlers by message-name string through registerTextProtocol. Instance lazily
 * creates one shared GameClient in m_self, but it does not call Init itself. The remaining methods
 * reorder m_Player.mRoles, derive a two-digit level string from an equipment ID, and look up names
 * and model URLs in RoleTable and EnemyTable.
 */
#region

using System.Collections.Generic;

#endregion

namespace ObneTra
{
    public partial class GameClient
    {
        /// <summary>
        /// Every handler is attached with +=, so these subscriptions are added to any that already
        /// exist and nothing here removes them. Calling Init a second time would make each handler
        /// run twice for a single event, so Init is meant to run once per GameClient.
        /// </summary>
        public void Init()
        {
            // Each subscription walks UnityNetWork.Instance.MyProtocol.MyEvent, so that whole
            // chain must be non-null before Init runs. If any link is null, the first line throws
            // a NullReferenceException and no handler gets attached.
            UnityNetWork.Instance.MyProtocol.MyEvent.OnPing += onPing;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnLogin += onLogin;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnCreate += onCreate;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetAccountInfo += onGetAccountInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetAccountDetailInfo += onGetAccountDetailInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetRoleDetailInfo += onGetRoleDetailInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnChat += onChat;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnMoveItem += onMoveItem;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetBagData += onGetBagData;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnEquipItem += onEquipItem;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnUnequipItem += onUnequipItem;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnUseItem += onUseItem;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnStrengthenItem += onStrengthenItem;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetStrengthenItemInfo += onGetStrengthenItemInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetStrengthenItemColddown += onGetStrengthenItemColddown;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnBuyItem += onBuyItem;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnSellItem += onSellItem;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetMenu += onGetMenu;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnOpenMenu += onOpenMenu;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnClickMenu += onClickMenu;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetTaskList += onGetTaskList;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetTaskExtraInfo += onGetTaskExtraInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnCancelTask += onCancelTask;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnTaskNotify += onTaskNotify;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnNotifyTaskCanAccept += onNotifyTaskCanAccept;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnNotifyTaskCanAcceptButLevel += onNotifyTaskCanAcceptButLevel;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnNotifyTaskAccepted += onNotifyTaskAccepted;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnNotifyTaskCancel += onNotifyTaskCancel;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnNotifyTaskCompleted += onNotifyTaskCompleted;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnNotifyTaskOver += onNotifyTaskOver;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetTavernInfo += onGetTavernInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnRecruitRole += onRecruitRole;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnDismissRole += onDismissRole;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnOpenShop += onOpenShop;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetRepurchaseList += onGetRepurchaseList;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnRepurchaseItem += onRepurchaseItem;
            // These four dungeon events are routed to handlers on MyDungeon instead of to
            // GameClient's own methods. Whoever changes how dungeon enter, leave or action
            // messages are handled has to look there, and MyDungeon must be set up before Init
            // binds to it.
            UnityNetWork.Instance.MyProtocol.MyEvent.OnEnterDungeon += MyDungeon.onEnterDungeon;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnLeaveDungeon += MyDungeon.onLeaveDungeon;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnDungeonAction += MyDungeon.onDungeonAction;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnDoDungeonAction += MyDungeon.onDoDungeonAction;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnCombineItem += onCombineItem;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetCombineItemInfo += onGetCombineItemInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnUpgradeSkill += onUpgradeSkill;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnUpgradePassiveSkill += onUpgradePassiveSkill;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnUpgradeFormation += onUpgradeFormation;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetFormationInfo += onGetFormationInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnSetCurFormation += onSetCurFormation;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnPlaceRoleInFormation += onPlaceRoleInFormation;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetPassiveSkillInfo += onGetPassiveSkillInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetSkillInfo += onGetSkillInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetUpgradeSkillColddown += onGetUpgradeSkillColddown;

            // Map entry and movement arrive as separate events: this client's own entry and moves,
            // plus other players moving in, moving out and moving within the map. Each event has
            // its own handler, so keeping the visible player set consistent depends on all five
            // handlers together.
            UnityNetWork.Instance.MyProtocol.MyEvent.OnEnterMap += onEnterMap;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnMoveTo += onMoveTo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnPlayerMoveIn += onPlayerMoveIn;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnPlayerMoveOut += onPlayerMoveOut;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnPlayerMoveTo += onPlayerMoveTo;


            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetArenaInfo += onGetArenaInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnAttackArenaPlayer += onAttackArenaPlayer;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetTrainInfo += onGetTrainInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetSingleTrainInfo += onGetSingleTrainInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnTrain += onTrain;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnReincarnation += onReincarnation;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnNotifyModified += onNotifyModified;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetDungeonList += onGetDungeonList;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnUseGoldMoney += onUseGoldMoney;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetUseGoldMoneyInfo += onGetUseGoldMoneyInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnRaidsDungeon += onRaidsDungeon;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetDestinyBagData += onGetDestinyBagData;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnEquipDestiny += onEquipDestiny;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnUnequipDestiny += onUnequipDestiny;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetRoleDestinyDetail += onGetRoleDestinyDetail;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetFriendList += onGetFriendList;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnAddFriend += onAddFriend;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnRemoveFriend += onRemoveFriend;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnComposeDestiny += onComposeDestiny;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetComposeInfo += onGetComposeInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnDestroyDestiny += onDestroyDestiny;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnUpgradeDestiny += onUpgradeDestiny;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetUpgradeDestinyInfo += onGetUpgradeDestinyInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnPickupDestiny += onPickupDestiny;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnSortBag += onSortBag;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetManorInfo += onGetManorInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnPickupManorProductivity += onPickupManorProductivity;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnManorTrade += onManorTrade;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnUpgradeManor += onUpgradeManor;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnUpgradeManorTrading += onUpgradeManorTrading;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetMapList += onGetMapList;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetHeroDungeonList += onGetHeroDungeonList;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetPracticeInfo += onGetPracticeInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnPractice += onPractice;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnCancelPractice += onCancelPractice;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetCTrainInfo += OnGetCTrainInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnCTrain += OnCTrain;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnApplyCTrainResult += OnApplyCTrainResult;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnIAPGetAllProducts += onIAPGetAllProducts;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnIAPPurchaseProduct += onIAPPurchaseProduct;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnIAPGetOrderSerial += onIAPGetOrderSerial;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnIAPCanMakePayments += onIAPCanMakePayments;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnHasGift += onHasGift;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetGift += onGetGift;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetGiftInfo += onGetGiftInfo;

            // Boss fights are handled on two channels. This typed event goes to
            // onBossFightProtocol, while the text message S2C_BossFight registered further down
            // goes to onBossFightTextProtocol, so a change to boss fight handling may need to
            // touch both.
            UnityNetWork.Instance.MyProtocol.MyEvent.OnBossFight += onBossFightProtocol;

            UnityNetWork.Instance.MyProtocol.MyEvent.OnNotifyAddItem += onNotifyAddItem;

            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetFamilyList += onGetFamilyList;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetFamilyInfo += onGetFamilyInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetFamilyMemberList += onGetFamilyMemberList;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetFamilyConstructInfo += onGetFamilyConstructInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetFamilyActivityList += onGetFamilyActivityList;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetFamilyWarInfo += onGetFamilyWarInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetFamilyApplicationList += onGetFamilyApplicationList;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnCreateFamily += onCreateFamily;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnApplyJoinFamily += onApplyJoinFamily;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnModifyFamilyAnnouncement += onModifyFamilyAnnouncement;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetFamilyMoney += onGetFamilyMoney;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnQuitFamily += onQuitFamily;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnDismissFamilyMember += onDismissFamilyMember;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnChangeFamilyMaster += onChangeFamilyMaster;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnDonateFamily += onDonateFamily;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnApprovalFamilyApplication += onApprovalFamilyApplication;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnInviteJoinFamily += onInviteJoinFamily;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnReplyInviteJoinFamily += onReplyInviteJoinFamily;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnFamilyNotice += onFamilyNotice;

            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetStoneBagData += onGetStoneBagData;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetEquipStoneInfo += onGetEquipStoneInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnEquipStone += onEquipStone;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnUnequipStone += onUnequipStone;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetStoneRecastingInfo += onGetStoneRecastingInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnRecastingStone += onRecastingStone;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetStoneComposeInfo += onGetStoneComposeInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnComposeStone += onComposeStone;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnSkyTempleFight += onSkyTempleFight;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnShowFightResult += onShowFightResult;

            UnityNetWork.Instance.MyProtocol.MyEvent.OnTPGetDailyAward += onTPGetDailyAward;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnTPGetDailyAwardInfo += onTPGetDailyAwardInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnTPGetDailyLoginAward += onTPGetDailyLoginAward;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnTPGetDailyLoginAwardInfo += onTPGetDailyLoginAwardInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnTPGetGameGoalAward += onTPGetGameGoalAward;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnTPGetGameGoalAwardInfo += onTPGetGameGoalAwardInfo;

            UnityNetWork.Instance.MyProtocol.MyEvent.OnTPGetGameGoalAwardInfo += onTPGetGameGoalAwardInfo;

            UnityNetWork.Instance.MyProtocol.MyEvent.OnTPGetServerInfo += onTPGetServerInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnTPGetFamilyWaterInfo += onTPGetFamilyWaterInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnTPFamilyWater += onTPFamilyWater;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnTPGetFamilyLearnInfo += onTPGetFamilyLearnInfo;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnTPFamilyLearn += onTPFamilyLearn;
            UnityNetWork.Instance.MyProtocol.MyEvent.OnTPActivityIdentifyID += onTPActivityIdentifyID;

            //UI network callback
            registerTextProtocol("S2C_BossFight", onBossFightTextProtocol);
            // Like the registration just above, these bind handlers to string message names rather
            // than to typed events. A misspelled name still compiles, but its handler never runs,
            // so each key must match the name the text protocol dispatches on character for
            // character.
            registerTextProtocol("S2C_BossFightTime", onBossFightTimeTextProtocol);
            registerTextProtocol("S2C_MagicShopInfo", onMagicShopInfoTextProctocol);
            registerTextProtocol("S2C_ShopRefreshInfo", onMagicShopRefreshInfoProctocol);
            registerTextProtocol("S2C_BuyedMagicItem", onMagicShopBuyedProctocol);
            registerTextProtocol("S2C_CheckHeroesFight", onCheckHeroesFightTextProtocol);
            registerTextProtocol("S2C_JoinHeroesFight", onJoinHeroesFightTextProtocol);

            registerTextProtocol("S2C_GetHeroesFightInfo", onGetHeroesFightInfoTextProtocol);
            registerTextProtocol("S2C_SetupFightSoul", onSetupFightSoulTextProtocol);
            registerTextProtocol("S2C_GetNewFightSoul", onGetNewFightSoulTextProtocol);
            registerTextProtocol("S2C_GetHeroesFightDesc", onGetHeroesFightDesc);
            registerTextProtocol("S2C_GetHeroesSFightDesc", onGetHeroesSFightDesc);
            registerTextProtocol("S2C_HeroesFightOver", onHeroesFightOver);

            registerTextProtocol("S2C_ActiveCode", onOpenActiveCodeUI);

            registerTextProtocol("S2C_FamilyFight", onFamilyFight);

            // The typed OnSkyTempleFight event above goes to onSkyTempleFight, whereas the text
            // message S2C_FightSkyTemple here goes to the different handler onGetSkyTempleFight.
            // The two similar names are not interchangeable.
            registerTextProtocol("S2C_GetSkyTempInfo", onGetSkyTempleInfo);
            registerTextProtocol("S2C_GetSkyTempleReward", onGetSkyTempleReward);
            registerTextProtocol("S2C_FightSkyTemple", onGetSkyTempleFight);
            registerTextProtocol("S2C_FightSTMysterious", onGetSTMysterFight);
            registerTextProtocol("S2C_RefreshSkyTemple", onGetRefreshSkyTemple);
            registerTextProtocol("S2C_SkyTempleUpstairs", onSkyTempleUpstairs);
            registerTextProtocol("S2C_FarmSkyTemple", onFarmSkyTemple);
            registerTextProtocol("S2C_GetSkyTempleGift", onGetSkyTempleGift);
            registerTextProtocol("S2C_GetRefreshUseGoldMoney", GetRefreshUseGoldMoney);

            registerTextProtocol("S2C_NineTaskRefreshInfo", onNineTaskRefreshInfo);
            registerTextProtocol("S2C_NineTaskAcceptTask", onNineTaskAcceptTask);
            registerTextProtocol("S2C_NineTaskCancelTask", onNineTaskCancelTask);
            registerTextProtocol("S2C_NineTaskUpgradeTask", onNineTaskUpgradeTask);
            registerTextProtocol("S2C_NineTaskProgress", onNineTaskProgress);

            // These open-state checks for boss and heroes fights are separate messages from the
            // fight data registered earlier. They have their own handlers, so their responses are
            // processed independently of the fight messages.
            registerTextProtocol("S2C_CheckBossFightIsOpen", onCheckBossFightIsOpen);
            registerTextProtocol("S2C_CheckHeroesFightIsOpen", onCheckHeroesFightIsOpen);
        }

        /// <summary>
        /// The first access creates the GameClient and stores it in m_self through ??, and every
        /// later access returns that same stored object. Init is not called here, so the network
        /// handlers stay unattached until a caller calls Init on the instance.
        /// </summary>
        public static GameClient Instance
        {
            get { return m_self ?? (m_self = new GameClient()); }
        }

        public float SpeedConvert(float val)
        {
            // Scales a speed value by the configured fight speed factor; for example, val 2.0 with
            // FightSpeed 1.5 returns 3.0. A FightSpeed of 0 turns every converted speed into 0.
            return val*ConfigTable.Instance.FightSpeed;
        }

        /**
         * 排序角色列表
         * roleID为0的角色需要作为第一个元素
         */

        public void sortPlayerRoles()
        {
            // There is nothing to reorder when there is no player or at most one role, so the
            // method leaves the list untouched.
            if (m_Player == null || m_Player.mRoleNum <= 1)
                return;

            // The method exits early when the first slot already holds role ID 0, which also
            // guarantees that the loop below never finds a match at index 0.
            if (m_Player.mRoles[0].mRoleID == 0)
                return;

            // temp keeps the role that currently sits in slot 0, so it can be moved into the
            // position the ID-0 role is leaving.
            Role temp = null;

            // The loop is bounded by mRoleNum rather than by the length of the list, so mRoleNum
            // must not be larger than the number of entries in mRoles.
            for (var id = 0; id < m_Player.mRoleNum; id++)
            {
                // temp is captured on the first pass, which is always index 0, before any swap has
                // happened.
                if (id == 0)
                {
                    temp = m_Player.mRoles[id];
                }

                // Only the first role with ID 0 is moved, as a swap rather than a shift. For
                // example, IDs [5, 0, 7] become [0, 5, 7], and [5, 7, 0] become [0, 7, 5]. If no
                // role has ID 0, the list stays as it was.
                if (m_Player.mRoles[id].mRoleID == 0)
                {
                    m_Player.mRoles[0] = m_Player.mRoles[id];
                    m_Player.mRoles[id] = temp;
                    break;
                }
            }
        }

        /// <summary>
        /// Stably partitions the roles: those whose mRoleIndex is a key in the current formation's
        /// mRoleInFormation come first, followed by the rest, each group keeping its original
        /// order. For example, indices [1, 2, 3] with 3 and 1 placed become [1, 3, 2]. m_Player is
        /// dereferenced without a check, so it must be set before this method is called.
        /// </summary>
        private void sortRolesByFormation()
        {
            var roles = new List<Role>();

            var roleList1 = new List<Role>();
            var roleList2 = new List<Role>();

            FormationInfo curFormationInfo = null;

            // With no formation data the method returns early, leaving mRoles exactly as it was.
            if (m_Player.CurFormation == null || m_Player.CurFormation.mFormations == null)
                return;

            // The loop does not break, so if several entries share mCurFormationID, the last one
            // wins.
            foreach (var formationInfo in m_Player.CurFormation.mFormations)
            {
                if (formationInfo.mFormationID == m_Player.CurFormation.mCurFormationID)
                    curFormationInfo = formationInfo;
            }

            // When no entry matches the current formation ID, the method leaves the role order
            // unchanged instead of treating every role as outside the formation.
            if (curFormationInfo == null)
                return;

            foreach (var role in m_Player.mRoles)
            {
                if (curFormationInfo.mRoleInFormation.ContainsKey(role.mRoleIndex))
                    roleList1.Add(role);
                else
                    roleList2.Add(role);
            }

            foreach (var role in roleList1)
            {
                roles.Add(role);
            }

            foreach (var role in roleList2)
            {
                roles.Add(role);
            }

            // mRoles is replaced by a new list rather than being reordered in place, so any code
            // still holding the previous list keeps seeing the old order.
            m_Player.mRoles = roles;
        }

        /// <summary>
        /// Takes the second and third characters of the ID's decimal form. For example, 3150201
        /// becomes "3150201", which yields "15". An ID of 0 yields "00". Any nonzero ID whose
        /// string is shorter than three characters, such as 5 or 42, makes Substring throw
        /// ArgumentOutOfRangeException, and a negative ID includes its minus sign in the string, so
        /// -123 gives "12".
        /// </summary>
        public string changeClothIDToLevel(int nID)
        {
            if (nID != 0)
            {
                var level = nID.ToString().Substring(1, 2);

                return level;
            }

            return "00";
        }

        public string getRoleClothLevel()
        {
            // The method returns on the first equipment entry of type 1 that has an ID other than
            // -1, applying the same two-character extraction as changeClothIDToLevel. It returns
            // "00" when no entry qualifies, including when mEquipments is empty.
            foreach (var mEquipment in MyMainRole.mEquipments)
            {
                // The same length rule applies here: an mID shorter than three characters makes
                // Substring throw rather than fall through to "00".
                if (mEquipment.mType == 1 && mEquipment.mID != -1)
                {
                    var level = mEquipment.mID.ToString().Substring(1, 2);

                    return level;
                }
            }

            return "00";
        }

        /**
         * 通过角色roleID得到角色名称
         */

        public string getRoleNameByRoleID(int roleID)
        {
            // An unknown role ID gives an empty string rather than an exception, so callers must
            // check for empty instead of catching a missing key.
            if (RoleTable.Instance.mRoleInfo.ContainsKey(roleID))
                return RoleTable.Instance.mRoleInfo[roleID].mName;

            return string.Empty;
        }

        /**
         * 通过角色roleID得到角色对象
         */

        public Role getRoleByRoleID(int roleID)
        {
            // This is a linear scan of the player's roles that returns the first role with a
            // matching ID, or null when none matches. m_Player must be set before calling it.
            foreach (var role in m_Player.mRoles)
            {
                if (role.mRoleID == roleID)
                    return role;
            }

            return null;
        }

        /**
         * 通过角色roleID得到modelURL
         */

        public string getModelUrlByRoleID(int roleID)
        {
            // An unknown role ID returns an empty string, so a caller that loads the model from
            // this URL needs to handle an empty result.
            if (RoleTable.Instance.mRoleInfo.ContainsKey(roleID))
                return RoleTable.Instance.mRoleInfo[roleID].mModelUrl;

            return string.Empty;
        }

        /**
         * 通过敌人enemyID得到modelURL
         */

        public string getModelUrlByEnemyID(int enemyID)
        {
            // Enemies are looked up in EnemyTable rather than RoleTable, so role IDs and enemy IDs
            // are not interchangeable. A missing enemy ID returns an empty string, the same way
            // the role lookups do.
            if (EnemyTable.Instance.mEnemies.ContainsKey(enemyID))
                return EnemyTable.Instance.mEnemies[enemyID].mModelUrl;

            return string.Empty;
        }
    }
}
