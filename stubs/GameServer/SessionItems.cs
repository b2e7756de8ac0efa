// Stand-in for the game's servers (see Program.cs): bag, equipment, shop and stone requests.
using System.Collections.Generic;

namespace GameServer
{
    internal partial class Session
    {
        private const int STRENGTHEN_MONEY = 100, STRENGTHEN_CD = 60, STRENGTHEN_CD_MAX = 600, RECAST_MONEY = 1000, RECAST_LOCK_GOLD = 5,
            COMBINE_IRON = 2, COMBINE_GOLD = 10;

        private bool HandleItems(Code code, Reader r)
        {
            Account a = mAccount;
            switch (code)
            {
                case Code.GetBagData:
                {
                    // Bag and store: one entry per open slot, an empty one with item index -1.
                    int bagType = r.U8();
                    Dictionary<int, Item> bag = bagType < a.mBags.Length ? a.mBags[bagType] : a.mDestinyBag;
                    Writer w = new Writer((int)code).U8(bagType).I16(bagType < a.mBags.Length ? Account.BAG_SIZE : bag.Count);
                    if (bagType < a.mBags.Length)
                    {
                        for (int i = 0; i < Account.BAG_SIZE; ++i)
                        {
                            (bag.ContainsKey(i) ? bag[i] : new Item(-1, i, -1, -1, 0)).Write(w);
                        }
                    }
                    else
                    {
                        WriteItems(w, bag);
                    }
                    Send(w);
                    return true;
                }
                case Code.MoveItem:
                {
                    int srcBag = r.U8();
                    int dstBag = r.U8();
                    int srcPos = r.I16();
                    int dstPos = r.I16();
                    bool ok = srcBag < 2 && dstBag < 2 && dstPos >= 0 && dstPos < Account.BAG_SIZE && a.mBags[srcBag].ContainsKey(srcPos);
                    if (ok)
                    {
                        Item item = a.mBags[srcBag][srcPos];
                        Item other;
                        a.mBags[srcBag].Remove(srcPos);
                        if (a.mBags[dstBag].TryGetValue(dstPos, out other))
                        {
                            other.mPosition = srcPos;
                            a.mBags[srcBag][srcPos] = other;
                        }
                        item.mPosition = dstPos;
                        a.mBags[dstBag][dstPos] = item;
                    }
                    Send(new Writer((int)code).Bool(ok));
                    return true;
                }
                case Code.EquipItem:
                {
                    Item item;
                    a.FindBag(r.I32(), out item);
                    Role role = a.FindRole(r.I32());
                    int result = 0;
                    if (item != null && role != null && item.mType <= 5 && a.mBags[0].ContainsValue(item))
                    {
                        Dictionary<string, string> row = mTables.Item(item.mType, item.mID);
                        int jobs = Tables.Int(row, "JobLimitation");
                        if (Tables.Int(row, "LevelLimitation") > role.mLevel)
                        {
                            result = 2;
                        }
                        else if (jobs != 0 && (jobs & (1 << (role.mJob - 1))) == 0)
                        {
                            result = 3;
                        }
                        else
                        {
                            int position = item.mPosition;
                            a.mBags[0].Remove(position);
                            Item old;
                            if (role.mEquipments.TryGetValue(item.mType, out old))
                            {
                                old.mPosition = position;
                                a.mBags[0][position] = old;
                            }
                            item.mPosition = item.mType;
                            role.mEquipments[item.mType] = item;
                            result = 1;
                        }
                    }
                    Send(new Writer((int)code).U8(result).I32(role != null ? role.mRoleIndex : -1));
                    return true;
                }
                case Code.UnequipItem:
                {
                    Role role = a.FindRole(r.I32());
                    int equipPos = r.U8();
                    int target = r.U8();
                    bool ok = false;
                    if (role != null && role.mEquipments.ContainsKey(equipPos))
                    {
                        int position = target < Account.BAG_SIZE && !a.mBags[0].ContainsKey(target) ? target : a.FreePosition(a.mBags[0]);
                        if (position >= 0)
                        {
                            Item item = role.mEquipments[equipPos];
                            role.mEquipments.Remove(equipPos);
                            item.mPosition = position;
                            a.mBags[0][position] = item;
                            ok = true;
                        }
                    }
                    Send(new Writer((int)code).Bool(ok).I32(role != null ? role.mRoleIndex : -1));
                    return true;
                }
                case Code.UseItem:
                    Send(new Writer((int)code).Bool(UseItem(r.I32())));
                    return true;
                case Code.SellItem:
                {
                    Item item = Account.FindIn(a.mBags[0], r.I32());
                    if (item != null)
                    {
                        a.mBags[0].Remove(item.mPosition);
                        a.mRepurchase.Add(item);
                        if (a.mRepurchase.Count > 10)
                        {
                            a.mRepurchase.RemoveAt(0);
                        }
                        Change(MAT_MONEY, ref a.mMoney, Tables.Int(mTables.Item(item.mType, item.mID), "SellPrice") * item.mNum);
                    }
                    Send(new Writer((int)code).Bool(item != null));
                    return true;
                }
                case Code.BuyItem:
                {
                    r.I32();
                    int index = r.I16();
                    List<int[]> goods = ShopGoods();
                    int result = 0;
                    if (index >= 0 && index < goods.Count)
                    {
                        Dictionary<string, string> row = mTables.Item(goods[index][0], goods[index][1]);
                        int price = Tables.Int(row, "BuyPrice");
                        int gold = price > 0 ? 0 : Tables.Int(row, "BuyGoldPrice");
                        if (a.mMoney < price)
                        {
                            result = 2;
                        }
                        else if (a.mGoldMoney < gold)
                        {
                            result = 3;
                        }
                        else if (a.AddItem(a.mBags[0], goods[index][0], goods[index][1], 1) == null)
                        {
                            result = 6;
                        }
                        else
                        {
                            Change(MAT_MONEY, ref a.mMoney, -price);
                            if (gold > 0)
                            {
                                Change(MAT_GOLD, ref a.mGoldMoney, -gold);
                            }
                            result = 1;
                        }
                    }
                    Send(new Writer((int)code).I32(result));
                    return true;
                }
                case Code.OpenShop:
                {
                    int shopID = r.I16();
                    List<int[]> goods = ShopGoods();
                    Writer w = new Writer((int)code).I16(shopID).I16(goods.Count);
                    for (int i = 0; i < goods.Count; ++i)
                    {
                        new Item(i, i, goods[i][0], goods[i][1], 1).Write(w);
                    }
                    Send(w);
                    return true;
                }
                case Code.GetRepurchaseList:
                {
                    Writer w = new Writer((int)code).I32(a.mRepurchase.Count);
                    for (int i = 0; i < a.mRepurchase.Count; ++i)
                    {
                        w.U8(i).I32(a.mRepurchase[i].mType).I32(a.mRepurchase[i].mID).I32(a.mRepurchase[i].mNum);
                    }
                    Send(w);
                    return true;
                }
                case Code.RepurchaseItem:
                {
                    int index = r.U8();
                    int result = 0;
                    if (index < a.mRepurchase.Count)
                    {
                        Item item = a.mRepurchase[index];
                        int price = Tables.Int(mTables.Item(item.mType, item.mID), "SellPrice") * item.mNum;
                        int position = a.FreePosition(a.mBags[0]);
                        if (a.mMoney < price)
                        {
                            result = 3;
                        }
                        else if (position < 0)
                        {
                            result = 2;
                        }
                        else
                        {
                            a.mRepurchase.RemoveAt(index);
                            item.mPosition = position;
                            a.mBags[0][position] = item;
                            Change(MAT_MONEY, ref a.mMoney, -price);
                            result = 1;
                        }
                    }
                    Send(new Writer((int)code).U8(result));
                    return true;
                }
                case Code.StrengthenItem:
                {
                    // ItemStrengthenResult: 1 ok (the item becomes its next strengthen level: one star, or with
                    // strengthenEx star 1 of the next tier), 5 not enough silver, 6 the cooldown is past
                    // STRENGTHEN_CD_MAX, 7 no such item, 9 no next level. Each strengthen adds STRENGTHEN_CD.
                    Item item = FindAnyItem(r.I32());
                    r.U8();
                    bool ex = r.U8() == 1;
                    Dictionary<string, string> next = StrengthenTarget(item, ex);
                    int price = StrengthenPrice(item, next);
                    int result = item == null ? 7 : next == null ? 9 : a.mMoney < price ? 5 : StrengthenColddown() > STRENGTHEN_CD_MAX ? 6 : 1;
                    if (result == 1)
                    {
                        Change(MAT_MONEY, ref a.mMoney, -price);
                        item.mID = Tables.Int(next, "ID");
                        a.mStrengthenColddownEnd = System.DateTime.Now.AddSeconds(StrengthenColddown() + STRENGTHEN_CD);
                        Did(DA_STRENGTHEN);
                    }
                    Writer w = new Writer((int)code).U8(result);
                    (item ?? new Item(0, 0, 0, 0, 0)).Write(w);
                    Send(w);
                    return true;
                }
                case Code.GetStrengthenItemInfo:
                {
                    // The next level's (type, id) and the silver for one star and for the next tier (0: none).
                    Item item = FindAnyItem(r.I32());
                    Dictionary<string, string> next = StrengthenTarget(item, false);
                    int result = item == null ? 0 : next == null ? 9 : 1;
                    Send(new Writer((int)code).U8(result).I32(item != null ? item.mType : 0).I32(next != null ? Tables.Int(next, "ID") : item != null ? item.mID : 0)
                        .I32(StrengthenPrice(item, next)).I32(StrengthenPrice(item, StrengthenTarget(item, true))));
                    return true;
                }
                case Code.GetStrengthenItemColddown:
                    Send(new Writer((int)code).I32(StrengthenColddown()));
                    return true;
                case Code.CombineItem:
                {
                    // No recipe table in res/: equipment (type, id) becomes the next item of its table for COMBINE_IRON iron
                    // (material 1), or for gold, COMBINE_GOLD a missing iron. ItemCombineResult: 1 ok,
                    // 3 main item invalid, 4 not enough gold, 5 not enough material.
                    int main = r.I32();
                    int combine = r.I32();
                    bool useGold = r.U8() == 2;
                    Item item = FindAnyItem(main);
                    Item iron = IronOf(a);
                    int missing = System.Math.Max(0, COMBINE_IRON - (iron != null ? iron.mNum : 0));
                    Dictionary<string, string> next = item != null && item.mType <= 5 ? mTables.NextRow(item.mType, item.mID, true) : null;
                    int result = next == null ? 3
                        : missing == 0 ? 1 : !useGold ? 5 : a.mGoldMoney < missing * COMBINE_GOLD ? 4 : 1;
                    if (result == 1)
                    {
                        if (missing > 0)
                        {
                            Change(MAT_GOLD, ref a.mGoldMoney, -missing * COMBINE_GOLD);
                        }
                        if (iron != null && (iron.mNum -= COMBINE_IRON - missing) <= 0)
                        {
                            a.mBags[0].Remove(iron.mPosition);
                        }
                        item.mID = Tables.Int(next, "ID");
                        Did(DA_COMBINE);
                    }
                    Send(new Writer((int)code).U8(result).I32(main).I32(combine));
                    return true;
                }
                case Code.GetCombineItemInfo:
                {
                    int main = r.I32();
                    int combine = r.I32();
                    Item item = FindAnyItem(main);
                    int type = item != null ? item.mType : 0;
                    int id = item != null ? item.mID : 0;
                    Dictionary<string, string> next = item != null && type <= 5 ? mTables.NextRow(type, id, true) : null;
                    bool can = next != null;
                    Item iron = IronOf(a);
                    int have = iron != null ? iron.mNum : 0;
                    Writer w = new Writer((int)code).Bool(can).I32(main).I32(combine).I32(type).I32(id).I32(type).I32(can ? Tables.Int(next, "ID") : id)
                        .I32(System.Math.Max(0, COMBINE_IRON - have) * COMBINE_GOLD).U8(can ? 1 : 0);
                    if (can)
                    {
                        w.I32(1).I32(COMBINE_IRON).I32(have).I32(1001);
                    }
                    Send(w);
                    return true;
                }
                case Code.SortBag:
                {
                    int bagType = r.U8();
                    if (bagType < a.mBags.Length)
                    {
                        List<Item> items = new List<Item>(a.mBags[bagType].Values);
                        items.Sort((x, y) => x.mType != y.mType ? x.mType - y.mType : x.mID - y.mID);
                        a.mBags[bagType].Clear();
                        for (int i = 0; i < items.Count; ++i)
                        {
                            items[i].mPosition = i;
                            a.mBags[bagType][i] = items[i];
                        }
                    }
                    Send(new Writer((int)code).U8(1).U8(bagType));
                    return true;
                }
            }
            return HandleStones(code, r);
        }

        private void WriteItems(Writer w, Dictionary<int, Item> bag)
        {
            List<int> positions = new List<int>(bag.Keys);
            positions.Sort();
            foreach (int position in positions)
            {
                bag[position].Write(w);
            }
        }

        /// <summary>
        /// An item of the account's bag, store or equipment, by item index.
        /// </summary>
        private Item FindAnyItem(int itemIndex)
        {
            Item item;
            mAccount.FindBag(itemIndex, out item);
            return item ?? mAccount.FindEquipped(itemIndex);
        }

        /// <summary>
        /// The row an equipment is strengthened to: its next level, or with ex star 1 of its next
        /// tier (levels 1-10 are tier one); null where the table has none.
        /// </summary>
        private Dictionary<string, string> StrengthenTarget(Item item, bool ex)
        {
            if (item == null || item.mType > 5)
            {
                return null;
            }
            int time = Tables.Int(mTables.Item(item.mType, item.mID), "StrengthenTime");
            return mTables.AtStrengthen(item.mType, item.mID, ex ? ((time - 1) / 10 + 1) * 10 + 1 : time + 1);
        }

        /// <summary>
        /// Silver for a strengthen of item to row next: STRENGTHEN_MONEY per level gained; 0 for none.
        /// </summary>
        private int StrengthenPrice(Item item, Dictionary<string, string> next)
        {
            return next == null ? 0 : STRENGTHEN_MONEY * (Tables.Int(next, "StrengthenTime") - Tables.Int(mTables.Item(item.mType, item.mID), "StrengthenTime"));
        }

        /// <summary>
        /// Seconds of strengthen cooldown left.
        /// </summary>
        private int StrengthenColddown()
        {
            return System.Math.Max(0, (int)System.Math.Ceiling((mAccount.mStrengthenColddownEnd - System.DateTime.Now).TotalSeconds));
        }

        /// <summary>
        /// The stone table's row of a bag stone, or null.
        /// </summary>
        private Dictionary<string, string> StoneRow(Item stone)
        {
            return stone != null && stone.mType == 14 ? mTables.Item(14, stone.mID) : null;
        }

        /// <summary>
        /// The stone table's next row after a bag stone's when it is one level (StrengthenTime) up, or null.
        /// </summary>
        private Dictionary<string, string> ComposedStone(Item stone)
        {
            Dictionary<string, string> row = StoneRow(stone);
            Dictionary<string, string> next = row != null ? mTables.NextRow(14, stone.mID, false) : null;
            return next != null && Tables.Int(next, "StrengthenTime") == Tables.Int(row, "StrengthenTime") + 1 ? next : null;
        }

        /// <summary>
        /// The iron (material 1) in the bag, or null.
        /// </summary>
        private static Item IronOf(Account a)
        {
            foreach (Item item in a.mBags[0].Values)
            {
                if (item.mType == 12 && item.mID == 1)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// What a shop sells: every item of the item tables with a price, (type, id) each.
        /// </summary>
        private List<int[]> ShopGoods()
        {
            List<int[]> goods = new List<int[]>();
            for (int type = 0; type < mTables.mItems.Length; ++type)
            {
                foreach (Dictionary<string, string> row in mTables.mItems[type])
                {
                    if (Tables.Int(row, "BuyPrice") > 0 || Tables.Int(row, "BuyGoldPrice") > 0)
                    {
                        goods.Add(new int[] { type, Tables.Int(row, "ID") });
                    }
                }
            }
            return goods;
        }

        /// <summary>
        /// Uses one of a bag item: the vitality pill (consumable 2) gives 20 vitality, a pill of
        /// command/blood/wise adds 2 to the main role's trained value, a gift gives one level-one
        /// item of each equipment kind but the weapon. Anything else cannot be used.
        /// </summary>
        private bool UseItem(int itemIndex)
        {
            Account a = mAccount;
            Item item = Account.FindIn(a.mBags[0], itemIndex);
            if (item == null)
            {
                return false;
            }
            if (item.mType == 6 && item.mID == 2)
            {
                Change(MAT_VITALITY, ref a.mVitality, 20);
            }
            else if (item.mType >= 8 && item.mType <= 10)
            {
                a.MainRole.mTrained[item.mType - 8] += 2;
            }
            else if (item.mType == 13)
            {
                if (a.FreePosition(a.mBags[0]) < 0)
                {
                    return false;
                }
                for (int type = 1; type <= 5; ++type)
                {
                    a.AddItem(a.mBags[0], type, mTables.FirstID(type), 1);
                }
            }
            else
            {
                return false;
            }
            item.mNum--;
            if (item.mNum <= 0)
            {
                a.mBags[0].Remove(item.mPosition);
            }
            return true;
        }

        private bool HandleStones(Code code, Reader r)
        {
            Account a = mAccount;
            switch (code)
            {
                case Code.GetStoneBagData:
                {
                    List<Item> stones = new List<Item>();
                    foreach (Item item in a.mBags[0].Values)
                    {
                        if (item.mType == 14)
                        {
                            stones.Add(item);
                        }
                    }
                    Writer w = new Writer((int)code).I32(stones.Count);
                    foreach (Item stone in stones)
                    {
                        stone.Write(w);
                    }
                    Send(w);
                    return true;
                }
                case Code.GetEquipStoneInfo:
                {
                    int itemIndex = r.I32();
                    Item item = FindAnyItem(itemIndex);
                    Writer w = new Writer((int)code).I32(itemIndex).U8(item != null ? item.mStones.Count : 0);
                    if (item != null)
                    {
                        foreach (int[] stone in item.mStones.Values)
                        {
                            w.I32(stone[0]).I32(stone[1]).U8(0);
                        }
                    }
                    Send(w);
                    return true;
                }
                case Code.EquipStone:
                {
                    int target = r.I32();
                    Item stone = Account.FindIn(a.mBags[0], r.I32());
                    int slot = r.I16();
                    Item item = FindAnyItem(target);
                    int result = 1;
                    if (item == null)
                    {
                        result = 5;
                    }
                    else if (stone == null || stone.mType != 14)
                    {
                        result = 6;
                    }
                    else if (slot < 0 || slot >= 3 || item.mStones.ContainsKey(slot))
                    {
                        result = 7;
                    }
                    else
                    {
                        item.mStones[slot] = new int[] { stone.mType, stone.mID };
                        if (--stone.mNum <= 0)
                        {
                            a.mBags[0].Remove(stone.mPosition);
                        }
                    }
                    Send(new Writer((int)code).I32(target).U8(result));
                    return true;
                }
                case Code.UnequipStone:
                {
                    int target = r.I32();
                    int slot = r.I16();
                    Item item = FindAnyItem(target);
                    int result = 7;
                    if (item != null && item.mStones.ContainsKey(slot) && a.AddItem(a.mBags[0], 14, item.mStones[slot][1], 1) != null)
                    {
                        item.mStones.Remove(slot);
                        result = 1;
                    }
                    Send(new Writer((int)code).I32(target).U8(result));
                    return true;
                }
                case Code.GetStoneRecastingInfo:
                {
                    // StoneRecastingInfo of the stone: free recasts, silver, gold, gold to lock the element or
                    // the attribute, each by the stone's level (StrengthenTime).
                    int level = Tables.Int(StoneRow(Account.FindIn(a.mBags[0], r.I32())), "StrengthenTime");
                    Send(new Writer((int)code).I32(0).I32(RECAST_MONEY * level).I32(0).I32(RECAST_LOCK_GOLD * level).I32(RECAST_LOCK_GOLD * level));
                    return true;
                }
                case Code.RecastingStone:
                {
                    // The stone (one of a stack) becomes the next stone of the table with its level
                    // (StrengthenTime; res/ holds two of each), keeping the element (Quality) or the
                    // attributes if locked. StoneRecastingResult: 1 ok, 2 no such stone, 3 silver, 4 gold.
                    Item stone = Account.FindIn(a.mBags[0], r.I32());
                    int option = r.U8();
                    Dictionary<string, string> row = StoneRow(stone);
                    int level = Tables.Int(row, "StrengthenTime");
                    int gold = option != 0 ? RECAST_LOCK_GOLD * level : 0;
                    int result = row == null ? 2 : a.mMoney < RECAST_MONEY * level ? 3 : a.mGoldMoney < gold ? 4 : 1;
                    if (result == 1)
                    {
                        Change(MAT_MONEY, ref a.mMoney, -RECAST_MONEY * level);
                        if (gold > 0)
                        {
                            Change(MAT_GOLD, ref a.mGoldMoney, -gold);
                        }
                        List<Dictionary<string, string>> stones = mTables.mItems[14];
                        string keep = option == 1 ? "Quality" : option == 2 ? "Attributes" : "StrengthenTime";
                        Dictionary<string, string> next = row;
                        for (int i = 1; i < stones.Count; ++i)
                        {
                            Dictionary<string, string> each = stones[(stones.IndexOf(row) + i) % stones.Count];
                            if (each["StrengthenTime"] == row["StrengthenTime"] && each[keep] == row[keep])
                            {
                                next = each;
                                break;
                            }
                        }
                        if (stone.mNum > 1)
                        {
                            stone.mNum--;
                            stone = a.AddItem(a.mBags[0], 14, Tables.Int(next, "ID"), 1) ?? stone;
                        }
                        else
                        {
                            stone.mID = Tables.Int(next, "ID");
                        }
                    }
                    Send(new Writer((int)code).U8(result).I32(stone != null ? stone.mItemIndex : 0).I32(14).I32(stone != null ? stone.mID : 0));
                    return true;
                }
                case Code.GetStoneComposeInfo:
                {
                    // The stone ComposeStone makes from the first one picked: its level (sure) and the one
                    // above (never), its element (Quality); the stand-in keeps no attribute codes, so the
                    // attribute shows as random.
                    int count = r.I32();
                    Item first = count > 0 ? Account.FindIn(a.mBags[0], r.I32()) : null;
                    Dictionary<string, string> next = ComposedStone(first);
                    int level = Tables.Int(StoneRow(first), "StrengthenTime") + 1;
                    Send(new Writer((int)code).I32(count).I32(500 * count).I32(level).I32(next != null ? 100 : 0).I32(level + 1).I32(0)
                        .I32(Tables.Int(next, "Quality")).I32(0).Bool(next == null).Bool(true));
                    return true;
                }
                case Code.ComposeStone:
                {
                    // Stones make one stone of the next row of the stone table, one level up.
                    int count = r.I32();
                    List<Item> stones = new List<Item>();
                    for (int i = 0; i < count; ++i)
                    {
                        Item stone = Account.FindIn(a.mBags[0], r.I32());
                        if (stone != null && stone.mType == 14 && !stones.Contains(stone))
                        {
                            stones.Add(stone);
                        }
                    }
                    Dictionary<string, string> next = stones.Count > 0 ? ComposedStone(stones[0]) : null;
                    int id = Tables.Int(next, "ID");
                    int result = 1;
                    Item made = null;
                    if (next == null)
                    {
                        result = 3;
                    }
                    else if (a.mMoney < 500 * count)
                    {
                        result = 2;
                    }
                    else
                    {
                        foreach (Item stone in stones)
                        {
                            if (--stone.mNum <= 0)
                            {
                                a.mBags[0].Remove(stone.mPosition);
                            }
                        }
                        Change(MAT_MONEY, ref a.mMoney, -500 * count);
                        made = a.AddItem(a.mBags[0], 14, id, 1);
                    }
                    Send(new Writer((int)code).U8(result).I32(made != null ? made.mItemIndex : 0).I32(14).I32(made != null ? id : 0));
                    return true;
                }
            }
            return false;
        }
    }
}
