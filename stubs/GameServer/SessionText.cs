// Stand-in for the game's servers (see Program.cs): the text-protocol requests (code 50).
using System;
using System.Collections.Generic;

namespace GameServer
{
    internal partial class Session
    {
        // The client's daily activities: how many times each counts (DailyAwardInfo.g_dailyActionNumber).
        private static readonly int[] DAILY_MAX = { 20, 20, 1, 2, 2, 2, 1, 5, 5, 2, 2, 5, 1, 5, 1, 1, 1, 1, 10, 2 };
        private const int LOGIN_AWARD_DAYS = 7, GOAL_LEVEL = 10, GOAL_MONEY = 1000, SKY_TEMPLE_LAYERS = 9;

        /// <summary>
        /// Answers by name. Not answered (no reply any job needs or no data in res/): the nine
        /// tasks (C2S_Nine*), the magic-shop refresh and buy, boss fight "Join", heroes-fight
        /// sign-up and souls, family and boss fights, friend PK.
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
                        t.Add(i == 0 ? 1 : 0).Add(DAILY_MAX[i]);
                    }
                    Send(t);
                    break;
                }
                case "C2S_GetDailyAward":
                {
                    // Award i needs 20 × (i + 1) activity; logging in today gives 20.
                    int index = (int)v[1];
                    bool ok = index >= 0 && index < a.mDailyAwardGot.Length && !a.mDailyAwardGot[index] && DailyActivity() >= 20 * (index + 1);
                    if (ok)
                    {
                        a.mDailyAwardGot[index] = true;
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
                    Send(new Text("S2C_GetServerInfo").Add(type).Add(type == 1 ? "欢迎来到本地服务器。这是游戏服务器的替身，只保存内存中的数据。" : string.Empty));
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
                case "C2S_BossFightTime":
                    if ((string)v[1] == "GetTime")
                    {
                        Send(new Text("S2C_BossFightTime").Add("Time").Add(1).Add(12).Add(0).Add(13).Add(0).Add("三藏伏魔"));
                    }
                    break;
                case "C2S_CheckHeroesFight":
                    Send(new Text("S2C_CheckHeroesFight").Add("Check").Add(0).Add(0).Add(0).Add(0));
                    break;
                case "C2S_GetHeroesFightDesc":
                    Send(new Text("S2C_GetHeroesFightDesc").Add("Desc").Add(1).Add("群英战每天20:00开放，报名后自动参战。"));
                    break;
                case "C2S_GetHeroesFightInfo":
                    Send(new Text("S2C_GetHeroesFightInfo").Add("Info").Add(1).Add(0).Add(0).Add(0).Add(0).Add(0).Add(0).Add(0).Add(0)
                        .Add(0).Add(0).Add(0).Add(0).Add(a.mRoles.Count).Add(a.mRoles.Count).Add(string.Empty).Add(0).Add(0).Add(0));
                    break;
                case "C2S_OpenMagicShop":
                    // No magic-shop goods in res/: the shop opens empty, with no free item (-1).
                    Send(new Text("S2C_MagicShopInfo").Add(GOLD_PRICE).Add(1).Add(10).Add(0).Add(3600).Add(0).Add(-1));
                    break;
                case "C2S_GetSkyTempleInfo":
                    Send(new Text("S2C_GetSkyTempInfo").Add("Info").Add(1).Add(a.mSkyTempleLayer).Add(a.mSkyTempleTemple)
                        .Add(SKY_TEMPLE_LAYERS).Add(10).Add(0).Add(1).Add(GOLD_PRICE).Add(0).Add(0).Add(a.mName).Add(a.mSkyTempleLayer)
                        .Add(a.mSkyTempleTemple));
                    break;
                case "C2S_GetSkyTempleReward":
                    Send(new Text("S2C_GetSkyTempleReward").Add("Reward").Add(1).Add(10 * (int)v[2]).Add(0));
                    break;
                case "C2S_SkyTempleFight":
                {
                    // The player wins the temple and moves to the next; sophisticate + 10 × layer.
                    int layer = (int)v[2];
                    Change(MAT_SOPHISTICATE, ref a.mSophisticate, 10 * layer);
                    if (layer == a.mSkyTempleLayer && (int)v[3] == a.mSkyTempleTemple && a.mSkyTempleTemple < 10)
                    {
                        a.mSkyTempleTemple++;
                    }
                    Send(new Text("S2C_FightSkyTemple").Add("Fight").Add(1).Add(1).Add(a.mSophisticate).Add(layer).Add((int)v[3]).Add(0).Add(0).Add(0));
                    break;
                }
                case "C2S_SkyTempleUpstairs":
                {
                    int result = a.mSkyTempleLayer < SKY_TEMPLE_LAYERS ? 1 : 2;
                    if (result == 1)
                    {
                        a.mSkyTempleLayer++;
                        a.mSkyTempleTemple = 1;
                    }
                    Send(new Text("S2C_SkyTempleUpstairs").Add("Upstairs").Add(result).Add(a.mSkyTempleLayer));
                    break;
                }
                case "C2S_RefreshSkyTemple":
                    a.mSkyTempleTemple = 1;
                    Send(new Text("S2C_RefreshSkyTemple").Add("Refresh").Add(1).Add(a.mSkyTempleLayer));
                    break;
                case "C2S_GetSkyTempleGift":
                    Send(new Text("S2C_GetSkyTempleGift").Add("Gift").Add(-1));
                    break;
                case "C2S_FarmSkyTemple":
                    Send(new Text("S2C_FarmSkyTemple").Add("Farm").Add(-1));
                    break;
                case "C2S_FightSTMysterious":
                    Send(new Text("S2C_FightSTMysterious").Add("FightMysterious").Add(-1));
                    break;
                case "C2S_GetRefreshUseGoldMoney":
                    Send(new Text("S2C_GetRefreshUseGoldMoney").Add("GoldMoney").Add(1).Add(1).Add(GOLD_PRICE));
                    break;
                default:
                    Console.WriteLine("game text not answered: " + name);
                    break;
            }
        }

        private int DailyActivity()
        {
            return 20;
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
    }
}
