// Stand-in for the game's servers (see Program.cs): roles, skills, formations, training, destiny.
using System.Collections.Generic;

namespace GameServer
{
    internal partial class Session
    {
        // The tavern's heroes (server data): role ID, silver, reputation, the liked item's type and ID, and
        // the reputation one such item handed in stands for.
        private static readonly int[][] TAVERN = { new[] { 11, 1000, 0, 12, 1, 10 }, new[] { 12, 1500, 0, 12, 1, 10 },
            new[] { 13, 1500, 30, 12, 1, 10 }, new[] { 14, 3000, 200, 12, 2, 20 }, new[] { 15, 3000, 200, 12, 2, 20 } };
        private const int MAX_ROLES = 8, SKILL_SOPHISTICATE = 100, TRAIN_SOPHISTICATE = 10,
            TRAIN_GOLD = 2, TRAIN_MAX = 100, CTRAIN_MONEY = 100;

        private bool HandleRoles(Code code, Reader r)
        {
            Account a = mAccount;
            switch (code)
            {
                case Code.GetTavernInfo:
                {
                    List<int[]> heroes = new List<int[]>(TAVERN);
                    heroes.RemoveAll(h => FindRoleByID(h[0]) != null);
                    Writer w = new Writer((int)code).I32(a.mCredit).I16(heroes.Count);
                    foreach (int[] h in heroes)
                    {
                        Item liked = FindStack(h[3], h[4]);
                        w.I32(h[0]).U8(Tables.Int(Tables.Find(mTables.mRoles, "ID", h[0]), "Job")).Bool(false).I32(h[1]).I32(h[2])
                            .I32(h[3]).I32(h[4]).I32(h[5]).I32(liked != null ? liked.mNum : 0);
                    }
                    Send(w);
                    return true;
                }
                case Code.RecruitRole:
                {
                    // 0 not a tavern hero or already in the team, 1 ok, 2 team full, 3 not enough money, 4
                    // not enough reputation. A hand-in (items > 0) first hands in, from the bag, as many
                    // liked items (up to items) as the missing reputation needs, for their reputation.
                    int roleID = r.I32();
                    int items = r.I32();
                    Dictionary<string, string> row = Tables.Find(mTables.mRoles, "ID", roleID);
                    int[] hero = System.Array.Find(TAVERN, h => h[0] == roleID);
                    Item liked = hero != null ? FindStack(hero[3], hero[4]) : null;
                    int need = hero != null ? (System.Math.Max(0, hero[2] - a.mCredit) + hero[5] - 1) / hero[5] : 0;
                    int result = 1;
                    if (row == null || hero == null || FindRoleByID(roleID) != null)
                    {
                        result = 0;
                    }
                    else if (a.mRoles.Count >= MAX_ROLES)
                    {
                        result = 2;
                    }
                    else if (a.mMoney < hero[1])
                    {
                        result = 3;
                    }
                    else if (need > 0 && (need > items || liked == null || liked.mNum < need))
                    {
                        result = 4;
                    }
                    else
                    {
                        if (need > 0)
                        {
                            if ((liked.mNum -= need) == 0)
                            {
                                a.mBags[0].Remove(liked.mPosition);
                            }
                            Change(MAT_CREDIT, ref a.mCredit, need * hero[5]);
                        }
                        Change(MAT_MONEY, ref a.mMoney, -hero[1]);
                        a.mRoles.Add(new Role(a.mNextRoleIndex++, roleID, Tables.Int(row, "Job"), row));
                    }
                    Send(new Writer((int)code).I32(result).I32(roleID));
                    return true;
                }
                case Code.DismissRole:
                {
                    int roleID = r.I32();
                    Role role = FindRoleByID(roleID);
                    int result = role == null ? 0 : role.mRoleID == 0 ? 4 : role.mEquipments.Count > 0 ? 2 : role.mDestiny.Count > 0 ? 3 : 1;
                    if (result == 1)
                    {
                        a.mRoles.Remove(role);
                        foreach (int[] places in a.mFormations.Values)
                        {
                            for (int i = 0; i < places.Length; ++i)
                            {
                                if (places[i] == role.mRoleIndex)
                                {
                                    places[i] = -1;
                                }
                            }
                        }
                    }
                    Send(new Writer((int)code).U8(result).I32(roleID));
                    return true;
                }
                case Code.GetSkillInfo:
                {
                    Role main = a.MainRole;
                    int next = NextLevel(mTables.mSkills, main.mSkillID);
                    Send(new Writer((int)code).I32(main.mSkillID).I32(next).Bool(next != 0).I32(main.mLevel).I32(SKILL_SOPHISTICATE));
                    return true;
                }
                case Code.UpgradeSkill:
                {
                    Role main = a.MainRole;
                    int old = main.mSkillID;
                    int next = NextLevel(mTables.mSkills, old);
                    int result = next == 0 ? 5 : a.mSophisticate < SKILL_SOPHISTICATE ? 2 : 1;
                    if (result == 1)
                    {
                        Change(MAT_SOPHISTICATE, ref a.mSophisticate, -SKILL_SOPHISTICATE);
                        main.mSkillID = next;
                        Did(DA_SKILL);
                    }
                    Send(new Writer((int)code).U8(result).I32(old).I32(main.mSkillID));
                    return true;
                }
                case Code.GetUpgradeSkillColddown:
                    Send(new Writer((int)code).Bool(true).I32(0));
                    return true;
                case Code.GetPassiveSkillInfo:
                {
                    Writer w = new Writer((int)code).I32(a.mPassiveSkills.Count);
                    foreach (int id in a.mPassiveSkills)
                    {
                        int next = NextLevel(mTables.mPassiveSkills, id);
                        w.I32(id).I32(next).Bool(next != 0).I32(PassiveSkillCap(id)).I32(SKILL_SOPHISTICATE);
                    }
                    Send(w);
                    return true;
                }
                case Code.UpgradePassiveSkill:
                {
                    int old = r.I32();
                    int index = a.mPassiveSkills.IndexOf(old);
                    int next = NextLevel(mTables.mPassiveSkills, old);
                    // PassiveSkillUpgradeResult: 1 ok, 2 not enough sophistication, 3 not owned, 4 the level's
                    // LevelLimitation (the tip's 升级需求) above the main role's level, 5 at the highest level.
                    int result = index < 0 ? 3 : next == 0 ? 5 : Tables.Int(Tables.Find(mTables.mPassiveSkills, "ID", old), "LevelLimitation") > a.Level ? 4
                        : a.mSophisticate < SKILL_SOPHISTICATE ? 2 : 1;
                    if (result == 1)
                    {
                        Change(MAT_SOPHISTICATE, ref a.mSophisticate, -SKILL_SOPHISTICATE);
                        a.mPassiveSkills[index] = next;
                        Did(DA_SKILL);
                    }
                    Send(new Writer((int)code).U8(result).I32(old).I32(result == 1 ? next : old));
                    return true;
                }
                case Code.GetFormationInfo:
                {
                    int[] current = a.mFormations[a.mCurFormationID];
                    List<int> placed = new List<int>();
                    for (int i = 0; i < current.Length; ++i)
                    {
                        if (current[i] != -1)
                        {
                            placed.Add(i);
                        }
                    }
                    Writer w = new Writer((int)code).I32(a.mCurFormationID).I16(placed.Count).I16(a.mFormations.Count);
                    foreach (int place in placed)
                    {
                        w.I32(current[place]).I32(place);
                    }
                    foreach (int id in a.mFormations.Keys)
                    {
                        WriteFormation(w, id);
                    }
                    Send(w);
                    return true;
                }
                case Code.SetCurFormation:
                {
                    int id = r.I32();
                    bool ok = a.mFormations.ContainsKey(id);
                    if (ok)
                    {
                        a.mCurFormationID = id;
                    }
                    Send(new Writer((int)code).Bool(ok).I32(id));
                    return true;
                }
                case Code.PlaceRoleInFormation:
                {
                    // The role goes to the place; a role already there takes the role's old place.
                    int roleIndex = r.I32();
                    int id = r.I32();
                    int place = r.I32();
                    Dictionary<string, string> row = Tables.Find(mTables.mFormations, "ID", id);
                    bool ok = a.mFormations.ContainsKey(id) && a.FindRole(roleIndex) != null && place >= 0 &&
                        place < Account.FORMATION_SIZE && row["Pos" + place] != string.Empty;
                    int srcPlace = -1;
                    int dstRole = -1;
                    if (ok)
                    {
                        int[] places = a.mFormations[id];
                        srcPlace = System.Array.IndexOf(places, roleIndex);
                        dstRole = places[place];
                        places[place] = roleIndex;
                        if (srcPlace >= 0)
                        {
                            places[srcPlace] = dstRole;
                        }
                    }
                    Send(new Writer((int)code).Bool(ok).I32(id).I32(roleIndex).I32(srcPlace).I32(dstRole).I32(place));
                    return true;
                }
                case Code.UpgradeFormation:
                {
                    int old = r.I32();
                    int next = NextLevel(mTables.mFormations, old);
                    int result = !a.mFormations.ContainsKey(old) ? 3 : next == 0 ? 5
                        : Tables.Int(Tables.Find(mTables.mFormations, "ID", next), "LevelLimitation") > a.Level ? 4
                        : a.mSophisticate < SKILL_SOPHISTICATE ? 2 : 1;
                    if (result == 1)
                    {
                        Change(MAT_SOPHISTICATE, ref a.mSophisticate, -SKILL_SOPHISTICATE);
                        a.mFormations[next] = a.mFormations[old];
                        a.mFormations.Remove(old);
                        if (a.mCurFormationID == old)
                        {
                            a.mCurFormationID = next;
                        }
                    }
                    Writer w = new Writer((int)code).U8(result).I32(old).I32(result == 1 ? next : old);
                    WriteFormation(w, result == 1 ? next : old);
                    Send(w);
                    return true;
                }
                case Code.GetTrainInfo:
                {
                    Writer w = new Writer((int)code).I32(a.mRoles.Count);
                    foreach (Role role in a.mRoles)
                    {
                        WriteTrainInfo(w, role);
                    }
                    Send(w);
                    return true;
                }
                case Code.GetSingleTrainInfo:
                {
                    Role role = a.FindRole(r.I32()) ?? a.MainRole;
                    Writer w = new Writer((int)code);
                    WriteTrainInfo(w, role);
                    Send(w);
                    return true;
                }
                case Code.Train:
                {
                    // TrainResultType: 1 ok, 5 not enough sophisticate, 6 not enough gold, 7 at the maximum.
                    int roleIndex = r.I32();
                    int property = r.U8();
                    bool useGold = r.U8() == 1;
                    Role role = a.FindRole(roleIndex);
                    int result = role == null || property > 2 ? 0 : role.mTrained[property] >= TRAIN_MAX ? 7
                        : useGold ? (a.mGoldMoney < TRAIN_GOLD ? 6 : 1) : (a.mSophisticate < TRAIN_SOPHISTICATE ? 5 : 1);
                    if (result == 1)
                    {
                        if (useGold)
                        {
                            Change(MAT_GOLD, ref a.mGoldMoney, -TRAIN_GOLD);
                        }
                        else
                        {
                            Change(MAT_SOPHISTICATE, ref a.mSophisticate, -TRAIN_SOPHISTICATE);
                        }
                        role.mTrained[property]++;
                    }
                    Send(new Writer((int)code).I32(roleIndex).U8(result));
                    return true;
                }
                case Code.Reincarnation:
                    // No reincarnation level in res/: every role is below it.
                    Send(new Writer((int)code).I32(r.I32()).U8(2));
                    return true;
                case Code.GetCTrainInfo:
                {
                    // Role index -1: every role. Per role: base, trained (applied), maximum, offered (not applied).
                    Role one = a.FindRole(r.I32());
                    List<Role> roles = one != null ? new List<Role> { one } : a.mRoles;
                    Writer w = new Writer((int)code).U8(roles.Count);
                    foreach (Role role in roles)
                    {
                        int[] pending = CTrainPending(role);
                        w.I32(role.mRoleIndex).I32(role.mRoleID).I32(CTRAIN_MONEY)
                            .I32(role.mStats["Command"]).I32(role.mStats["Blood"]).I32(role.mStats["Wise"])
                            .I32(role.mTrained[0]).I32(role.mTrained[1]).I32(role.mTrained[2]).I32(TRAIN_MAX).I32(TRAIN_MAX).I32(TRAIN_MAX)
                            .I32(pending[0]).I32(pending[1]).I32(pending[2]);
                    }
                    w.U8(CTRAIN_OPTIONS.Length);
                    foreach (int[] option in CTRAIN_OPTIONS)
                    {
                        w.I32(option[0]).I32(option[1]);
                    }
                    Send(w);
                    return true;
                }
                case Code.CTrain:
                {
                    // RoleCTrainResult: 1 ok, 2 not enough silver (the client's "没有足够的银币"), 3 not enough gold
                    // or a gold option above the VIP level (the client offers the top-up), 4 at the maximum.
                    Role role = a.FindRole(r.I32()) ?? a.MainRole;
                    bool useGold = r.U8() == 1;
                    int optionIndex = r.U8();
                    int[] option = useGold && optionIndex < CTRAIN_OPTIONS.Length ? CTRAIN_OPTIONS[optionIndex] : null;
                    int[] pending = CTrainPending(role);
                    int result = role.mTrained[0] >= TRAIN_MAX ? 4 : useGold ? (option == null || a.mVipLevel < option[0] || a.mGoldMoney < option[1] ? 3 : 1)
                        : (a.mMoney < CTRAIN_MONEY ? 2 : 1);
                    if (result == 1)
                    {
                        if (useGold)
                        {
                            Change(MAT_GOLD, ref a.mGoldMoney, -option[1]);
                        }
                        else
                        {
                            Change(MAT_MONEY, ref a.mMoney, -CTRAIN_MONEY);
                        }
                        for (int i = 0; i < 3; ++i)
                        {
                            pending[i] = System.Math.Min(TRAIN_MAX, role.mTrained[i] + 1);
                        }
                        a.mCTrainRole = role.mRoleIndex;
                        Did(DA_TRAIN);
                    }
                    Send(new Writer((int)code).U8(result).I32(role.mRoleIndex).I32(pending[0]).I32(pending[1]).I32(pending[2]));
                    return true;
                }
                case Code.ApplyCTrainResult:
                {
                    Role role = a.FindRole(a.mCTrainRole) ?? a.MainRole;
                    int[] pending = CTrainPending(role);
                    System.Array.Copy(pending, role.mTrained, 3);
                    Send(new Writer((int)code).I32(role.mRoleIndex).I32(role.mTrained[0]).I32(role.mTrained[1]).I32(role.mTrained[2]));
                    return true;
                }
            }
            return HandleDestiny(code, r);
        }

        /// <summary>
        /// The bag's stack of (type, id), or null.
        /// </summary>
        private Item FindStack(int type, int id)
        {
            foreach (Item item in mAccount.mBags[0].Values)
            {
                if (item.mType == type && item.mID == id)
                {
                    return item;
                }
            }
            return null;
        }

        private Role FindRoleByID(int roleID)
        {
            foreach (Role role in mAccount.mRoles)
            {
                if (role.mRoleID == roleID)
                {
                    return role;
                }
            }
            return null;
        }

        /// <summary>
        /// The ID of the row with the same Name and the next Level (skills, passive skills,
        /// formations), or 0.
        /// </summary>
        /// <summary>
        /// The highest level of passive skill id that the main role's level reaches (a level is left
        /// from its LevelLimitation on, as the tip's 升级需求 says): the info's limit, at which
        /// MobKejiUI turns the upgrade off.
        /// </summary>
        private int PassiveSkillCap(int id)
        {
            Dictionary<string, string> row = Tables.Find(mTables.mPassiveSkills, "ID", id);
            int next = NextLevel(mTables.mPassiveSkills, id);
            while (next != 0 && Tables.Int(row, "LevelLimitation") <= mAccount.Level)
            {
                row = Tables.Find(mTables.mPassiveSkills, "ID", next);
                next = NextLevel(mTables.mPassiveSkills, next);
            }
            return Tables.Int(row, "Level");
        }

        private static int NextLevel(List<Dictionary<string, string>> rows, int id)
        {
            Dictionary<string, string> row = Tables.Find(rows, "ID", id);
            if (row != null)
            {
                foreach (Dictionary<string, string> next in rows)
                {
                    if (next["Name"] == row["Name"] && Tables.Int(next, "Level") == Tables.Int(row, "Level") + 1)
                    {
                        return Tables.Int(next, "ID");
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// FormationInfo: id, level, attack priority, 9 × i32 role index, 9 × u8 locked (no order
        /// number in the table), 9 × u8 order, 9 × u8 eye.
        /// </summary>
        private void WriteFormation(Writer w, int id)
        {
            Dictionary<string, string> row = Tables.Find(mTables.mFormations, "ID", id);
            w.I32(id).I32(Tables.Int(row, "Level")).I32(Tables.Int(row, "AttackPriority"));
            foreach (int role in mAccount.mFormations[id])
            {
                w.I32(role);
            }
            for (int i = 0; i < Account.FORMATION_SIZE; ++i)
            {
                w.Bool(row["Pos" + i] == string.Empty);
            }
            for (int i = 0; i < Account.FORMATION_SIZE; ++i)
            {
                w.U8(Tables.Int(row, "Pos" + i));
            }
            for (int i = 0; i < Account.FORMATION_SIZE; ++i)
            {
                w.U8(0);
            }
        }

        private void WriteTrainInfo(Writer w, Role role)
        {
            w.I32(role.mRoleID).I32(role.mStats["Command"]).I32(role.mStats["Blood"]).I32(role.mStats["Wise"])
                .I32(role.mTrained[0]).I32(role.mTrained[1]).I32(role.mTrained[2]).I32(TRAIN_MAX);
            for (int i = 0; i < 3; ++i)
            {
                w.Bool(role.mTrained[i] >= TRAIN_MAX);
            }
            w.I32(TRAIN_SOPHISTICATE).I32(TRAIN_SOPHISTICATE).I32(TRAIN_SOPHISTICATE).I32(100).I32(100).I32(100)
                .I32(TRAIN_GOLD).I32(TRAIN_GOLD).I32(TRAIN_GOLD);
        }

        // The gold training options (易筋, 淬骨; RoleCTrainOption): the VIP level each needs and its gold.
        private static readonly int[][] CTRAIN_OPTIONS = { new int[] { 0, TRAIN_GOLD }, new int[] { 1, TRAIN_GOLD * 5 } };

        private int[] CTrainPending(Role role)
        {
            int[] pending;
            if (!mAccount.mCTrainPending.TryGetValue(role.mRoleIndex, out pending))
            {
                pending = (int[])role.mTrained.Clone();
                mAccount.mCTrainPending[role.mRoleIndex] = pending;
            }
            return pending;
        }

        private bool HandleDestiny(Code code, Reader r)
        {
            Account a = mAccount;
            switch (code)
            {
                case Code.GetDestinyBagData:
                {
                    int bagIdx = r.U8();
                    Dictionary<int, Item> bag = bagIdx == 1 ? a.mDestinyDraw : a.mDestinyBag;
                    Writer w = new Writer((int)code).I32(bagIdx).I32(bag.Count);
                    WriteItems(w, bag);
                    Send(w);
                    return true;
                }
                case Code.GetComposeInfo:
                    Send(new Writer((int)code).I32(a.mDestinyStep).I32(DestinyMoney()));
                    return true;
                case Code.ComposeDestiny:
                {
                    // Draws the destiny of the step (0-4, 4 is 武曲) from the destiny table's level-one
                    // rows into the draw list (bag 1), one item each (destinies never stack).
                    int money = DestinyMoney();
                    int result = a.mMoney < money ? 2 : a.FreePosition(a.mDestinyDraw) < 0 ? 0 : 1;
                    int itemID = 0;
                    if (result == 1)
                    {
                        List<Dictionary<string, string>> rows = mTables.mItems[7].FindAll(row => row["Name"] != string.Empty && mTables.Item(7, Tables.Int(row, "ID") - 10) == null);
                        itemID = Tables.Int(rows[a.mDestinyStep % rows.Count], "ID");
                        Change(MAT_MONEY, ref a.mMoney, -money);
                        int position = a.FreePosition(a.mDestinyDraw);
                        a.mDestinyDraw[position] = new Item(a.mNextItemIndex++, position, 7, itemID, 1);
                        a.mDestinyStep = (a.mDestinyStep + 1) % 5;
                        Did(DA_DESTINY);
                        if (Tables.Int(mTables.Item(7, itemID), "Quality") == 5)
                        {
                            // An orange destiny (the client's quality colour 5).
                            Did(DA_ORANGE_DESTINY);
                        }
                    }
                    Send(new Writer((int)code).U8(result).I32(itemID).I32(a.mDestinyStep).I32(DestinyMoney()));
                    return true;
                }
                case Code.PickupDestiny:
                {
                    // Index -1 picks up every drawn destiny of the option's quality (PickupDestinyOption:
                    // 0 all, 1-3 green, blue, purple: quality option + 1); another index that one only.
                    int itemIdx = r.I32();
                    int option = r.U8();
                    bool ok = false;
                    foreach (Item item in new List<Item>(a.mDestinyDraw.Values))
                    {
                        int position = a.FreePosition(a.mDestinyBag);
                        bool picked = itemIdx == -1 ? option == 0 || Tables.Int(mTables.Item(7, item.mID), "Quality") == option + 1 : item.mItemIndex == itemIdx;
                        if (picked && position >= 0)
                        {
                            a.mDestinyDraw.Remove(item.mPosition);
                            item.mPosition = position;
                            a.mDestinyBag[position] = item;
                            ok = true;
                        }
                    }
                    Send(new Writer((int)code).Bool(ok).I32(itemIdx));
                    return true;
                }
                case Code.DestroyDestiny:
                {
                    // Index -1 converts every destiny of the bag the option names: 1-3 green, blue, purple
                    // (quality option + 1), 0 and 4 (the ones not worn) all.
                    int itemIdx = r.I32();
                    int option = r.U8();
                    List<Item> items = new List<Item>();
                    if (itemIdx == -1)
                    {
                        foreach (Item each in a.mDestinyBag.Values)
                        {
                            if (option == 0 || option == 4 || Tables.Int(mTables.Item(7, each.mID), "Quality") == option + 1)
                            {
                                items.Add(each);
                            }
                        }
                    }
                    else
                    {
                        Item one = Account.FindIn(a.mDestinyDraw, itemIdx) ?? Account.FindIn(a.mDestinyBag, itemIdx);
                        if (one != null)
                        {
                            items.Add(one);
                        }
                    }
                    foreach (Item item in items)
                    {
                        (a.mDestinyDraw.ContainsValue(item) ? a.mDestinyDraw : a.mDestinyBag).Remove(item.mPosition);
                    }
                    if (items.Count > 0)
                    {
                        Change(MAT_FRAGMENTS, ref a.mDestinyFragment, 10 * items.Count);
                    }
                    Send(new Writer((int)code).U8(items.Count > 0 ? 1 : 0).I32(itemIdx).I32(a.mDestinyFragment));
                    return true;
                }
                case Code.UpgradeDestiny:
                {
                    // The destiny (bag or worn) becomes its next level (the row of its name 10 IDs on) for
                    // its BuyPrice in star power (the tip's 升级消耗). DestinyUpgradeResult: 1 ok, 2 star
                    // power, 5 max level; 0 no such destiny.
                    int itemIdx = r.I32();
                    Item item = Account.FindIn(a.mDestinyBag, itemIdx);
                    foreach (Role role in a.mRoles)
                    {
                        item = item ?? Account.FindIn(role.mDestiny, itemIdx);
                    }
                    Dictionary<string, string> row = item != null ? mTables.Item(7, item.mID) : null;
                    Dictionary<string, string> next = row != null ? mTables.Item(7, item.mID + 10) : null;
                    int cost = Tables.Int(row, "BuyPrice");
                    int result = row == null ? 0 : next == null || next["Name"] != row["Name"] ? 5 : a.mDestinyFragment < cost ? 2 : 1;
                    if (result == 1)
                    {
                        Change(MAT_FRAGMENTS, ref a.mDestinyFragment, -cost);
                        item.mID = Tables.Int(next, "ID");
                    }
                    Send(new Writer((int)code).U8(result).I32(itemIdx));
                    return true;
                }
                case Code.GetUpgradeDestinyInfo:
                    Send(new Writer((int)code).I32(r.I32()));
                    return true;
                case Code.EquipDestiny:
                {
                    // EquipDestinyResult: 1 ok, 2 the role has this destiny, 3 bad position.
                    Item item = Account.FindIn(a.mDestinyBag, r.I32());
                    Role role = a.FindRole(r.I32());
                    int position = r.U8();
                    if (position == 255 && role != null)
                    {
                        // The bag's equip button sends -1: the first free place.
                        position = 0;
                        while (role.mDestiny.ContainsKey(position))
                        {
                            position++;
                        }
                    }
                    int result = item == null || role == null ? 0 : position >= 8 ? 3 : 1;
                    if (result == 1)
                    {
                        foreach (KeyValuePair<int, Item> on in role.mDestiny)
                        {
                            if (on.Key != position && on.Value.mID == item.mID)
                            {
                                result = 2;
                            }
                        }
                    }
                    if (result == 1)
                    {
                        int bagPosition = item.mPosition;
                        a.mDestinyBag.Remove(bagPosition);
                        Item old;
                        if (role.mDestiny.TryGetValue(position, out old))
                        {
                            old.mPosition = bagPosition;
                            a.mDestinyBag[bagPosition] = old;
                        }
                        item.mPosition = position;
                        role.mDestiny[position] = item;
                    }
                    Send(new Writer((int)code).U8(result));
                    return true;
                }
                case Code.UnequipDestiny:
                {
                    Role role = a.FindRole(r.I32());
                    int position = r.U8();
                    int bagPosition = a.FreePosition(a.mDestinyBag);
                    bool ok = role != null && role.mDestiny.ContainsKey(position) && bagPosition >= 0;
                    if (ok)
                    {
                        Item item = role.mDestiny[position];
                        role.mDestiny.Remove(position);
                        item.mPosition = bagPosition;
                        a.mDestinyBag[bagPosition] = item;
                    }
                    Send(new Writer((int)code).Bool(ok));
                    return true;
                }
                case Code.GetRoleDestinyDetail:
                {
                    Role one = a.FindRole(r.I32());
                    List<Role> roles = one != null ? new List<Role> { one } : a.mRoles;
                    Writer w = new Writer((int)code).I32(roles.Count);
                    foreach (Role role in roles)
                    {
                        w.I32(role.mRoleIndex).U8(8).U8(role.mDestiny.Count);
                        foreach (Item item in role.mDestiny.Values)
                        {
                            item.Write(w);
                        }
                    }
                    Send(w);
                    return true;
                }
            }
            return false;
        }

        private int DestinyMoney()
        {
            return 1000 * (mAccount.mDestinyStep + 1);
        }
    }
}
