// Stand-in for the game's servers (see Program.cs): the text-protocol requests (code 50).
using System;
using System.Collections.Generic;

namespace GameServer
{
    internal partial class Session
    {
        // The client's daily activities (DailyAwardInfo.g_dailyname): how many times a day each counts, and the
        // activity each time gives (DailyAwardInfo.g_dailyActionNumber).
        private static readonly int[] DAILY_MAX = { 1, 1, 20, 5, 5, 5, 10, 3, 1, 3, 3, 2, 10, 1, 3, 3, 5, 3, 1, 10 };
        private static readonly int[] DAILY_POINTS = { 20, 20, 1, 2, 2, 2, 1, 5, 5, 2, 2, 5, 1, 5, 1, 1, 1, 1, 10, 2 };
        // The rewards as the client's texts say them: the activity's (DailyAwardInfo.g_rewardvalue, award i needs
        // 20 × (i + 1) activity) and each login day's (DailyLoginAwardInfo.g_rewardvalue, day 1 to 7).
        private static readonly string[] DAILY_AWARDS = { "2000阅历", "50000银币", "25体力", "100声望", "20元宝", "5000阅历", "100000银币", "50体力", "300声望", "80元宝" };
        private static readonly string[] LOGIN_AWARDS = { "5000银币", "10体力", "1000阅历", "10元宝", "20000银币", "20体力", "50元宝" };
        private const int DA_LOGIN_GIFT = 1, DA_DUNGEON = 2, DA_STRENGTHEN = 3, DA_TRAIN = 4, DA_SKILL = 5, DA_ARENA = 6, DA_PRACTICE = 7,
            DA_BOSS = 8, DA_BUY_MONEY = 9, DA_HERO_DUNGEON = 10, DA_COMBINE = 11, DA_DESTINY = 12, DA_ORANGE_DESTINY = 13, DA_HARVEST = 14,
            DA_TRADE = 15, DA_NINE = 16, DA_MAGIC_SHOP = 17, DA_HEROES_FIGHT = 18, DA_SKY_TEMPLE = 19;
        private const int LOGIN_AWARD_DAYS = 7, GOAL_LEVEL = 10, GOAL_MONEY = 1000, MAGIC_GOODS = 6;
        // A heroes-fight soul hunt's price in gold (the window's text).
        private const int SOUL_GOLD = 10;
        // The VIP gift board (ServerInfoType 3): VIP and single top-up gifts, items as [type, id, num].
        private const string VIP_BOARD = "{\"Vip\":[{\"Title\":\"VIP1\",\"Description\":\"充值成为VIP1之后，可以获得：额外400元宝\",\"Items\":[]}]," +
            "\"Single\":[{\"Title\":\"1000元宝\",\"Description\":\"单次充值1000元宝以上，还能获得：额外100元宝\",\"Items\":[]}]}";

        /// <summary>
        /// Answers by name. Not answered (no reply any job needs): a magic-shop buy or free item
        /// that fails. The daily events are in SessionEvents.cs,
        /// the nine-ring tasks in SessionNine.cs.
        /// </summary>
        private void HandleText(List<object> v)
        {
            Account a = mAccount;
            string name = (string)v[0];
            switch (name)
            {
                case "C2S_GetDailyAwardInfo":
                {
                    Text t = new Text("S2C_GetDailyAwardInfo").Add(DailyActivity());
                    foreach (bool got in a.mDailyAwardGot)
                    {
                        t.Add(got);
                    }
                    for (int i = 0; i < DAILY_MAX.Length; ++i)
                    {
                        t.Add(DailyDone(i)).Add(DAILY_MAX[i]);
                    }
                    Send(t);
                    break;
                }
                case "C2S_GetDailyAward":
                {
                    int index = (int)v[1];
                    bool ok = index >= 0 && index < a.mDailyAwardGot.Length && !a.mDailyAwardGot[index] && DailyActivity() >= 20 * (index + 1);
                    if (ok)
                    {
                        a.mDailyAwardGot[index] = true;
                        Pay(DAILY_AWARDS[index]);
                    }
                    Send(new Text("S2C_GetDailyAward").Add(ok).Add(index));
                    break;
                }
                case "C2S_GetDailyLoginAwardInfo":
                {
                    Text t = new Text("S2C_GetDailyLoginAwardInfo").Add(a.mLoginDays).Add(LOGIN_AWARD_DAYS);
                    for (int day = 1; day <= LOGIN_AWARD_DAYS; ++day)
                    {
                        t.Add(day).Add(day <= a.mLoginDays && !a.mLoginAwardGot[day - 1]).Add(a.mLoginAwardGot[day - 1]);
                    }
                    Send(t);
                    break;
                }
                case "C2S_GetDailyLoginAward":
                {
                    int day = (int)v[1];
                    bool ok = day >= 1 && day <= a.mLoginDays && day <= LOGIN_AWARD_DAYS && !a.mLoginAwardGot[day - 1];
                    if (ok)
                    {
                        a.mLoginAwardGot[day - 1] = true;
                        Pay(LOGIN_AWARDS[day - 1]);
                        Did(DA_LOGIN_GIFT);
                    }
                    Send(new Text("S2C_GetDailyLoginAward").Add(ok).Add(day));
                    break;
                }
                case "C2S_GetGameGoalAwardInfo":
                {
                    // One goal: the main role reaching level 10 gives 1000 money.
                    int status = a.mGoalsGot.Contains(1) ? 3 : a.Level >= GOAL_LEVEL ? 2 : 1;
                    Send(new Text("S2C_GetGameGoalAwardInfo").Add(1).Add(1).Add("等级达到" + GOAL_LEVEL + "级").Add(1)
                        .Add(1).Add(a.Level).Add(GOAL_LEVEL).Add(0).Add(1).Add(1).Add(GOAL_MONEY).Add(0).Add(0).Add(status));
                    break;
                }
                case "C2S_GetGameGoalAward":
                {
                    int goal = (int)v[1];
                    bool ok = goal == 1 && a.Level >= GOAL_LEVEL && a.mGoalsGot.Add(1);
                    if (ok)
                    {
                        Change(MAT_MONEY, ref a.mMoney, GOAL_MONEY);
                    }
                    Send(new Text("S2C_GetGameGoalAward").Add(ok).Add(goal));
                    break;
                }
                case "C2S_GetServerInfo":
                {
                    int type = (int)v[1];
                    Send(new Text("S2C_GetServerInfo").Add(type).Add(type == 1 ? "欢迎来到本地服务器。这是游戏服务器的替身，只保存内存中的数据。" : type == 3 ? VIP_BOARD : string.Empty));
                    break;
                }
                case "C2S_ActiveCode":
                    // No activation codes are issued here: every code is refused.
                    Send(ChatLine(a, CHAT_MSG, 0, string.Empty, "激活码无效"));
                    break;
                case "C2S_GetFamilyWaterInfo":
                {
                    Family f = MyFamily() ?? new Family();
                    Send(new Text("S2C_GetFamilyWaterInfo").Add(f.mWater).Add(f.mWatered.Contains(a.mName)).Add(1).Add(100).Add("银币1000")
                        .Add(2).Add("浇水").Add(0).Add(10).Add("元宝浇水").Add(GOLD_PRICE).Add(50));
                    break;
                }
                case "C2S_FamilyWater":
                {
                    // FamilyWaterResultType: 0 failed (no family), 1 ok, 2 already today, 3 not enough gold.
                    Family f = MyFamily();
                    int gold = (int)v[1];
                    int result = f == null ? 0 : f.mWatered.Contains(a.mName) ? 2 : a.mGoldMoney < gold ? 3 : 1;
                    if (result == 1)
                    {
                        if (gold > 0)
                        {
                            Change(MAT_GOLD, ref a.mGoldMoney, -gold);
                        }
                        f.mWatered.Add(a.mName);
                        f.mWater += gold > 0 ? 50 : 10;
                    }
                    Send(new Text("S2C_FamilyWater").Add(result));
                    break;
                }
                case "C2S_GetFamilyLearnInfo":
                {
                    Family f = MyFamily() ?? new Family();
                    Send(AddLearners(new Text("S2C_GetFamilyLearnInfo").Add(false).Add(Full(f)), f));
                    break;
                }
                case "C2S_FamilyLearn":
                {
                    // FamilyLearnResultType: 0 failed, 1 ok, 3 bad place, 4 place taken, 6 no award, 8 seated already.
                    Family f = MyFamily();
                    int position = (int)v[1];
                    bool award = (int)v[3] == 1;
                    int result = f == null ? 0 : award ? 6 : position < 0 || position >= 6 ? 3
                        : Array.IndexOf(f.mLearners, a.mName) >= 0 ? 8 : f.mLearners[position] != null ? 4 : 1;
                    if (result == 1)
                    {
                        f.mLearners[position] = a.mName;
                    }
                    f = f ?? new Family();
                    Send(AddLearners(new Text("S2C_FamilyLearn").Add(result).Add(Full(f)), f));
                    break;
                }
                case "C2S_FamilyFight":
                {
                    // The family boss: enemy 1, then enemy 2, each beaten by 10 blood offerings of the
                    // members. The first single offering is free, the others cost GOLD_PRICE each.
                    Family f = MyFamily();
                    string cmd = (string)v[1];
                    if (f == null)
                    {
                        break;
                    }
                    int own;
                    f.mJx.TryGetValue(a.mName, out own);
                    int count = cmd.EndsWith("10") ? 10 : 1;
                    int gold = own == 0 && count == 1 ? 0 : GOLD_PRICE * count;
                    if (cmd == "getJx" || cmd == "getJx10")
                    {
                        Send(new Text("S2C_FamilyFight").Add("nedGold").Add(gold));
                        break;
                    }
                    if (cmd == "getTop")
                    {
                        Text top = new Text("S2C_FamilyFight").Add("topinfp").Add(f.mJx.Count);
                        foreach (KeyValuePair<string, int> jx in f.mJx)
                        {
                            top.Add(jx.Key).Add(jx.Value);
                        }
                        Send(top);
                        break;
                    }
                    if ((cmd == "jx" || cmd == "jx10") && a.mGoldMoney >= gold)
                    {
                        Change(MAT_GOLD, ref a.mGoldMoney, -gold);
                        f.mJx[a.mName] = own += count;
                    }
                    int total = 0;
                    foreach (int n in f.mJx.Values)
                    {
                        total += n;
                    }
                    Text t = new Text("S2C_FamilyFight").Add(total >= 20 ? "over" : "info");
                    if (total < 20)
                    {
                        t.Add(total < 10 ? 1 : 2).Add(total < 10 ? 2 : 0).Add(total / 10 + 1).Add(2).Add(total % 10).Add(10).Add(1000).Add(10);
                    }
                    Send(t.Add(own * 100).Add(own));
                    break;
                }
                case "C2S_GetHeroesFightDesc":
                    Send(new Text("S2C_GetHeroesFightDesc").Add("Desc").Add(1).Add("群英战每天20:00开放，报名后自动参战。"));
                    break;
                case "C2S_GetHeroesFightInfo":
                {
                    // No fights or credit yet; seconds left of a running fight; the soul set up (-1 none)
                    // and its rounds; the hunted souls of the slots (-1 empty).
                    Text t = new Text("S2C_GetHeroesFightInfo").Add("Info").Add(1).Add(0).Add(0).Add(0).Add(0).Add(0).Add(0).Add(0)
                        .Add(DailyAction() == 2 ? SecondsUntil(HEROES_END) : 0).Add(0).Add(0).Add(a.mHeroesSoul).Add(a.mHeroesSoulRounds)
                        .Add(a.mRoles.Count).Add(a.mRoles.Count).Add(string.Empty).Add(0).Add(a.mHeroesSouls.Length);
                    foreach (int soul in a.mHeroesSouls)
                    {
                        t.Add(soul);
                    }
                    Send(t.Add(0));
                    break;
                }
                case "C2S_GetNewFightSoul":
                {
                    // A hunt: SOUL_GOLD gold for a soul of the heroes-fight state table (at random) in the
                    // slot asked for, in place of its soul; 2 not enough gold, 0 no such slot.
                    int pos = (int)v[2];
                    List<Dictionary<string, string>> souls = mTables.mFightSouls;
                    int result = pos < 0 || pos >= a.mHeroesSouls.Length || souls.Count == 0 ? 0 : a.mGoldMoney < SOUL_GOLD ? 2 : 1;
                    Text t = new Text("S2C_GetNewFightSoul").Add("GetSoul").Add(result);
                    if (result == 1)
                    {
                        Change(MAT_GOLD, ref a.mGoldMoney, -SOUL_GOLD);
                        a.mHeroesSouls[pos] = Tables.Int(souls[ms_random.Next(souls.Count)], "ID");
                        t.Add(a.mHeroesSouls[pos]).Add(pos);
                    }
                    Send(t);
                    break;
                }
                case "C2S_SetupFightSoul":
                {
                    // Sets up a hunted soul for its EffectLast rounds; it leaves the slots holding it.
                    int soul = (int)v[2];
                    bool ok = soul >= 0 && Array.IndexOf(a.mHeroesSouls, soul) >= 0;
                    if (ok)
                    {
                        for (int i = 0; i < a.mHeroesSouls.Length; ++i)
                        {
                            if (a.mHeroesSouls[i] == soul)
                            {
                                a.mHeroesSouls[i] = -1;
                            }
                        }
                        a.mHeroesSoul = soul;
                        a.mHeroesSoulRounds = Tables.Int(Tables.Find(mTables.mFightSouls, "ID", soul), "EffectLast");
                    }
                    Send(new Text("S2C_SetupFightSoul").Add("Setup").Add(ok ? "True" : "False").Add(soul));
                    break;
                }
                case "C2S_OpenMagicShop":
                    if (a.mMagicGoods == null)
                    {
                        StockMagicShop();
                    }
                    SendMagicShop("S2C_MagicShopInfo", true);
                    break;
                case "C2S_RefreshMagicShop":
                    // A free refresh while any is left, else one for GOLD_PRICE gold while any is left.
                    if (a.mMagicFreeRefresh > 0 || (a.mMagicGoldRefresh > 0 && a.mGoldMoney >= GOLD_PRICE))
                    {
                        if (a.mMagicFreeRefresh > 0)
                        {
                            a.mMagicFreeRefresh--;
                        }
                        else
                        {
                            a.mMagicGoldRefresh--;
                            Change(MAT_GOLD, ref a.mGoldMoney, -GOLD_PRICE);
                        }
                        StockMagicShop();
                    }
                    SendMagicShop("S2C_ShopRefreshInfo", false);
                    SendMagicShop("S2C_MagicShopInfo", true);
                    break;
                case "C2S_MagicShopBuyItem":
                {
                    // Goods: reward index, reward id, kind (20 item), item type, item id, count, money
                    // (1 silver, 2 gold), price. A bought good leaves the list; the reply names it.
                    int[] good = a.mMagicGoods != null ? a.mMagicGoods.Find(g => g[0] == (int)v[1] && g[1] == (int)v[2]) : null;
                    int paid = good == null ? 0 : good[6] == 2 ? a.mGoldMoney : a.mMoney;
                    if (good != null && paid >= good[7] && a.AddItem(a.mBags[0], good[3], good[4], good[5]) != null)
                    {
                        if (good[6] == 2)
                        {
                            Change(MAT_GOLD, ref a.mGoldMoney, -good[7]);
                        }
                        else
                        {
                            Change(MAT_MONEY, ref a.mMoney, -good[7]);
                        }
                        a.mMagicGoods.Remove(good);
                        Did(DA_MAGIC_SHOP);
                        Send(new Text("S2C_BuyedMagicItem").Add(good[0]));
                    }
                    break;
                }
                case "C2S_GetFreeItem":
                    // The day's free good goes to the bag once; the reply's -1 marks it taken.
                    if (a.mMagicFree != null && a.AddItem(a.mBags[0], a.mMagicFree[1], a.mMagicFree[2], a.mMagicFree[3]) != null)
                    {
                        a.mMagicFree = null;
                        Send(new Text("S2C_BuyedMagicItem").Add(-1));
                    }
                    break;
                case "C2S_GetSkyTempleInfo":
                    // Halls count from 0 (10: the layer is passed); the highest reached; the mysterious
                    // hall's enemy (-1 none) and whether it is beaten.
                    Send(new Text("S2C_GetSkyTempInfo").Add("Info").Add(1).Add(a.mSkyTempleLayer).Add(a.mSkyTempleTemple)
                        .Add(a.mSkyTempleMaxLayer).Add(a.mSkyTempleMaxTemple).Add(SkyTempleGift()).Add(1).Add(GOLD_PRICE)
                        .Add(a.mSkyTempleMysterious).Add(a.mSkyTempleMysteryPassed).Add(a.mName)
                        .Add(a.mSkyTempleMaxLayer).Add(a.mSkyTempleMaxTemple));
                    break;
                case "C2S_GetSkyTempleReward":
                    Send(new Text("S2C_GetSkyTempleReward").Add("Reward").Add(1).Add(10 * (int)v[2]).Add(0));
                    break;
                case "C2S_SkyTempleFight":
                {
                    // The current hall: the player wins (sophisticate + 10 × layer), moves on and
                    // the fight is pushed; a passed hall: 3 (the client offers the sweep); a hall
                    // further on: 0 (the client shows nothing) and a note of the hall to beat first;
                    // another layer: -1.
                    int layer = (int)v[2];
                    int temple = (int)v[3];
                    int result = layer != a.mSkyTempleLayer ? -1 : temple == a.mSkyTempleTemple && temple < 10 ? 1
                        : temple < a.mSkyTempleTemple ? 3 : 0;
                    Text t = new Text("S2C_FightSkyTemple").Add("Fight").Add(result);
                    if (result != 1)
                    {
                        Send(t);
                        if (result == 0)
                        {
                            Send(ChatLine(a, CHAT_MSG, 0, string.Empty, "请先挑战第" + (a.mSkyTempleTemple + 1) + "殿"));
                        }
                        break;
                    }
                    Change(MAT_SOPHISTICATE, ref a.mSophisticate, 10 * layer);
                    Did(DA_SKY_TEMPLE);
                    a.mSkyTempleTemple++;
                    SkyTempleReached();
                    Send(t.Add(1).Add(10 * layer).Add(layer).Add(temple).Add(0).Add(0).Add(0));
                    SendSkyTempleFight(Tables.Find(mTables.mEnemies, "ID", SkyTempleEnemy(layer, temple)));
                    break;
                }
                case "C2S_SkyTempleUpstairs":
                {
                    // 1 up to the next layer of skytempleenemy, 6 at the top one, -1 layer not passed.
                    int top = 0;
                    foreach (Dictionary<string, string> row in mTables.mSkyTemples)
                    {
                        top = Math.Max(top, Tables.Int(row, "Layer"));
                    }
                    int result = a.mSkyTempleTemple < 10 ? -1 : a.mSkyTempleLayer >= top ? 6 : 1;
                    if (result == 1)
                    {
                        a.mSkyTempleLayer++;
                        a.mSkyTempleTemple = 0;
                        SkyTempleReached();
                    }
                    Send(new Text("S2C_SkyTempleUpstairs").Add("Upstairs").Add(result).Add(a.mSkyTempleLayer));
                    break;
                }
                case "C2S_RefreshSkyTemple":
                {
                    // Back to the first hall for GOLD_PRICE gold: 9 already there, 8 not enough gold. By
                    // chance (Server.MysteriousPercent) it activates the mysterious hall, the layer's
                    // last enemy: its ID follows, else -1.
                    int result = a.mSkyTempleTemple == 0 ? 9 : a.mGoldMoney < GOLD_PRICE ? 8 : 1;
                    int mysterious = -1;
                    if (result == 1)
                    {
                        Change(MAT_GOLD, ref a.mGoldMoney, -GOLD_PRICE);
                        a.mSkyTempleTemple = 0;
                        if (ms_random.Next(100) < mServer.MysteriousPercent)
                        {
                            mysterious = a.mSkyTempleMysterious = SkyTempleEnemy(a.mSkyTempleLayer, 9);
                            a.mSkyTempleMysteryPassed = false;
                        }
                    }
                    Send(new Text("S2C_RefreshSkyTemple").Add("Refresh").Add(result).Add(mysterious));
                    break;
                }
                case "C2S_GetSkyTempleGift":
                {
                    // A passed layer's gift, once: one stone (the stone table's rows in turn by layer) into the bag; 2 and
                    // the places needed when the bag is full; -1 no gift.
                    if (SkyTempleGift() == 0)
                    {
                        Send(new Text("S2C_GetSkyTempleGift").Add("Gift").Add(-1));
                        break;
                    }
                    List<Dictionary<string, string>> stones = mTables.mItems[14];
                    int stone = Tables.Int(stones[(a.mSkyTempleLayer - 1) % stones.Count], "ID");
                    if (a.AddItem(a.mBags[0], 14, stone, 1) == null)
                    {
                        Send(new Text("S2C_GetSkyTempleGift").Add("Gift").Add(2).Add(1));
                        break;
                    }
                    a.mSkyTempleGiftLayer = a.mSkyTempleLayer;
                    Send(new Text("S2C_GetSkyTempleGift").Add("Gift").Add(1).Add(1).Add(stone));
                    break;
                }
                case "C2S_FarmSkyTemple":
                {
                    // Sweeps the current hall while it is below the highest reached on this layer: the
                    // hall's fight's sophisticate, the hall number after it, then 1 (the client asks for
                    // the next hall) or 5 at the highest; 4 nothing left to sweep; -1 another hall.
                    int layer = (int)v[2];
                    int top = a.mSkyTempleMaxLayer > layer ? 10 : a.mSkyTempleMaxTemple;
                    int result = layer != a.mSkyTempleLayer || (int)v[3] != a.mSkyTempleTemple ? -1 : a.mSkyTempleTemple >= top ? 4 : 1;
                    Text t = new Text("S2C_FarmSkyTemple").Add("Farm");
                    if (result != 1)
                    {
                        Send(t.Add(result));
                        break;
                    }
                    Change(MAT_SOPHISTICATE, ref a.mSophisticate, 10 * layer);
                    a.mSkyTempleTemple++;
                    Send(t.Add(a.mSkyTempleTemple < top ? 1 : 5).Add(a.mSkyTempleTemple).Add(10 * layer).Add(0));
                    break;
                }
                case "C2S_FightSTMysterious":
                {
                    // The activated mysterious hall, once: the player wins 20 × layer sophisticate and
                    // the fight is pushed; -1 none to fight.
                    if (a.mSkyTempleMysterious < 0 || a.mSkyTempleMysteryPassed)
                    {
                        Send(new Text("S2C_FightSTMysterious").Add("FightMysterious").Add(-1));
                        break;
                    }
                    a.mSkyTempleMysteryPassed = true;
                    Change(MAT_SOPHISTICATE, ref a.mSophisticate, 20 * a.mSkyTempleLayer);
                    Send(new Text("S2C_FightSTMysterious").Add("FightMysterious").Add(1).Add(1).Add(20 * a.mSkyTempleLayer).Add(0));
                    SendSkyTempleFight(Tables.Find(mTables.mEnemies, "ID", a.mSkyTempleMysterious));
                    break;
                }
                case "C2S_PK_Friend":
                {
                    // A spar with a friend costs level × 25 + 100 sophisticate (the count the client
                    // shows); the asker wins and the fight is pushed to be shown (S2C_ShowFightResult).
                    string friend = (string)v[1];
                    Account f = a.mFriends.Contains(friend) ? mWorld.FindByName(friend) : null;
                    int cost = a.Level * 25 + 100;
                    if (f == null || a.mSophisticate < cost)
                    {
                        Send(ChatLine(a, CHAT_MSG, 0, string.Empty, f == null ? "未找到你要切磋的好友" : "阅历不足"));
                        break;
                    }
                    Change(MAT_SOPHISTICATE, ref a.mSophisticate, -cost);
                    Writer w = new Writer((int)Code.S2C_ShowFightResult).I32(a.mMapID).Name(string.Empty);
                    WriteFight(w, a.mName, TeamOf(a), f.mName, TeamOf(f), true);
                    Send(w);
                    break;
                }
                case "C2S_GetRefreshUseGoldMoney":
                    Send(new Text("S2C_GetRefreshUseGoldMoney").Add("GoldMoney").Add(1).Add(1).Add(GOLD_PRICE));
                    break;
                default:
                    if (!HandleEventText(name, v) && !HandleNineText(name, v))
                    {
                        Console.WriteLine("game text not answered: " + name);
                    }
                    break;
            }
        }

        /// <summary>
        /// Raises the highest sky temple hall reached to the current one.
        /// </summary>
        private void SkyTempleReached()
        {
            Account a = mAccount;
            if (a.mSkyTempleLayer > a.mSkyTempleMaxLayer || (a.mSkyTempleLayer == a.mSkyTempleMaxLayer && a.mSkyTempleTemple > a.mSkyTempleMaxTemple))
            {
                a.mSkyTempleMaxLayer = a.mSkyTempleLayer;
                a.mSkyTempleMaxTemple = a.mSkyTempleTemple;
            }
        }

        /// <summary>
        /// The enemy ID of a sky temple hall (skytempleenemy), or -1.
        /// </summary>
        private int SkyTempleEnemy(int layer, int temple)
        {
            foreach (Dictionary<string, string> row in mTables.mSkyTemples)
            {
                if (Tables.Int(row, "Layer") == layer && Tables.Int(row, "Temple") == temple)
                {
                    return Tables.Int(row, "EnemyID");
                }
            }
            return -1;
        }

        /// <summary>
        /// Pushes the won sky temple fight against the enemy (S2C_SkyTempleFight).
        /// </summary>
        private void SendSkyTempleFight(Dictionary<string, string> enemy)
        {
            Writer w = new Writer((int)Code.S2C_SkyTempleFight);
            WriteFight(w, mAccount.mName, TeamOf(mAccount), enemy != null ? enemy["Name"] : string.Empty, EnemyTeam(enemy), true);
            Send(w);
        }

        /// <summary>
        /// 1 while the current sky temple layer is passed and its gift not taken, else 0.
        /// </summary>
        private int SkyTempleGift()
        {
            return mAccount.mSkyTempleTemple >= 10 && mAccount.mSkyTempleGiftLayer < mAccount.mSkyTempleLayer ? 1 : 0;
        }

        /// <summary>
        /// Today's activity: each daily activity's times (up to its count) by its activity.
        /// </summary>
        private int DailyActivity()
        {
            int activity = 0;
            for (int i = 0; i < DAILY_MAX.Length; ++i)
            {
                activity += DailyDone(i) * DAILY_POINTS[i];
            }
            return activity;
        }

        /// <summary>
        /// The times daily activity i was done today, up to its count; being logged in is the first (每日登陆).
        /// </summary>
        private int DailyDone(int i)
        {
            return Math.Min(i == 0 ? 1 : mAccount.mDailyDone[i], DAILY_MAX[i]);
        }

        /// <summary>
        /// Counts one more time of daily activity i today.
        /// </summary>
        private void Did(int i)
        {
            mAccount.mDailyDone[i]++;
        }

        /// <summary>
        /// Pays a reward text: an amount, then 阅历, 银币, 体力, 声望 or 元宝.
        /// </summary>
        private void Pay(string reward)
        {
            Account a = mAccount;
            int digits = 0;
            while (char.IsDigit(reward[digits]))
            {
                ++digits;
            }
            int amount = int.Parse(reward.Substring(0, digits));
            switch (reward.Substring(digits))
            {
                case "阅历":
                    Change(MAT_SOPHISTICATE, ref a.mSophisticate, amount);
                    break;
                case "银币":
                    Change(MAT_MONEY, ref a.mMoney, amount);
                    break;
                case "体力":
                    Change(MAT_VITALITY, ref a.mVitality, amount);
                    break;
                case "声望":
                    Change(MAT_CREDIT, ref a.mCredit, amount);
                    break;
                case "元宝":
                    Change(MAT_GOLD, ref a.mGoldMoney, amount);
                    break;
            }
        }

        private static bool Full(Family f)
        {
            return Array.IndexOf(f.mLearners, null) < 0;
        }

        private Text AddLearners(Text t, Family f)
        {
            t.Add(f.mLearners.Length);
            foreach (string learner in f.mLearners)
            {
                Account m = learner != null ? mWorld.FindByName(learner) : null;
                t.Add(learner ?? string.Empty).Add(m != null ? m.mJob : 0).Add(m != null ? m.mGender : 0);
            }
            return t;
        }

        /// <summary>
        /// Stocks the magic shop with MAGIC_GOODS level-one goods of the item tables with a price
        /// (gold where they have a gold price), taken in table order from where the last stock
        /// ended, and the first of them once more as the free good.
        /// </summary>
        private void StockMagicShop()
        {
            Account a = mAccount;
            List<int[]> all = new List<int[]>();
            for (int type = 0; type < mTables.mItems.Length; ++type)
            {
                foreach (Dictionary<string, string> row in mTables.mItems[type])
                {
                    int gold = Tables.Int(row, "BuyGoldPrice");
                    int price = gold > 0 ? gold : Tables.Int(row, "BuyPrice");
                    if (price > 0)
                    {
                        all.Add(new int[] { 0, 0, 20, type, Tables.Int(row, "ID"), 1, gold > 0 ? 2 : 1, price });
                    }
                }
            }
            a.mMagicGoods = new List<int[]>();
            for (int i = 0; i < MAGIC_GOODS && all.Count > 0; ++i)
            {
                int[] good = all[a.mMagicStock++ % all.Count];
                a.mMagicGoods.Add(new int[] { i, good[3] * 100000 + good[4], good[2], good[3], good[4], good[5], good[6], good[7] });
            }
            a.mMagicFree = a.mMagicGoods.Count > 0 ? new int[] { 20, a.mMagicGoods[0][3], a.mMagicGoods[0][4], 1 } : null;
        }

        /// <summary>
        /// S2C_MagicShopInfo / S2C_ShopRefreshInfo: refresh price, free and gold refreshes left, goods
        /// count, seconds to the next refresh and to closing; with goods, each good and the free one
        /// (-1: none).
        /// </summary>
        private void SendMagicShop(string name, bool goods)
        {
            Account a = mAccount;
            Text t = new Text(name).Add(GOLD_PRICE).Add(a.mMagicFreeRefresh).Add(a.mMagicGoldRefresh).Add(a.mMagicGoods.Count).Add(3600).Add(0);
            if (goods)
            {
                foreach (int[] good in a.mMagicGoods)
                {
                    foreach (int value in good)
                    {
                        t.Add(value);
                    }
                }
                t.Add(a.mMagicFree != null ? 1 : -1);
                if (a.mMagicFree != null)
                {
                    foreach (int value in a.mMagicFree)
                    {
                        t.Add(value);
                    }
                }
            }
            Send(t);
        }
    }
}
