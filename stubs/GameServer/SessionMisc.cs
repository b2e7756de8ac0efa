// Stand-in for the game's servers (see Program.cs): practice, gold-money uses, billing, gifts.
using System;
using System.Collections.Generic;

namespace GameServer
{
    internal partial class Session
    {
        private const int PRACTICE_SECONDS = 3600, PRACTICE_BUYS = 3, PRACTICE_TICK = 6, PRACTICE_BUY_EXP = 100, GOLD_PRICE = 10,
            VITALITY_GAIN = 40, VITALITY_MAX = 200, MONEY_GAIN = 1000, MONEY_CRITICAL_TIMES = 3, MONEY_CRITICAL_PERCENT = 20;
        private static readonly Random ms_random = new Random();
        private static int ms_orderSerial = 1;

        private bool HandleMisc(Code code, Reader r, byte[] data)
        {
            Account a = mAccount;
            switch (code)
            {
                case Code.TextProtocol:
                    HandleText(Text.Decode(data));
                    return true;
                case Code.GetPracticeInfo:
                {
                    // Experience goes to the role as it accrues (GrantPractice, with its notice); the
                    // window adds those notices, so the reply adds nothing more (0).
                    GrantPractice();
                    int seconds = a.mInPractice ? (int)(DateTime.Now - a.mPracticeStart).TotalSeconds : 0;
                    Send(new Writer((int)code).Bool(a.mInPractice).I32(Math.Max(0, PRACTICE_SECONDS - seconds)).I32(0)
                        .I32(a.mBuyPracticeNum).I32(PRACTICE_BUYS));
                    return true;
                }
                case Code.Practice:
                {
                    // PracticeResult: 1 ok, 2 in a dungeon.
                    int result = a.mDungeonID != 0 ? 2 : 1;
                    if (result == 1 && !a.mInPractice)
                    {
                        a.mInPractice = true;
                        a.mPracticeStart = DateTime.Now;
                        a.mPracticeExp = 0;
                    }
                    Send(new Writer((int)code).U8(result));
                    return true;
                }
                case Code.CancelPractice:
                {
                    bool ok = a.mInPractice;
                    GrantPractice();
                    a.mInPractice = false;
                    Send(new Writer((int)code).Bool(ok));
                    return true;
                }
                case Code.UseGoldMoney:
                {
                    int target = r.I16();
                    Send(new Writer((int)code).U8(target).U8(UseGoldMoney(target)));
                    return true;
                }
                case Code.GetUseGoldMoneyInfo:
                {
                    // UseGoldMoneyInfo as each target's window reads it (normal, critical, gold):
                    // 1 vitality gain, purchases left, price; 2 silver gain, critical times, price;
                    // 3 experience gain, speed-ups left, price; 4 price of param1 bag slots, param1;
                    // 5 price, summons left; 6 resets left, price; 7 and 8 left, price.
                    int target = r.I16();
                    r.I32();
                    int count = r.I32();
                    int[] info = target == 1 ? new int[] { VITALITY_GAIN, a.mBuyVitalityNum, GOLD_PRICE }
                        : target == 2 ? new int[] { MONEY_GAIN, MONEY_CRITICAL_TIMES, GOLD_PRICE }
                        : target == 3 ? new int[] { PRACTICE_BUY_EXP, a.mBuyPracticeNum, GOLD_PRICE }
                        : target == 4 ? new int[] { 0, count, GOLD_PRICE * count }
                        : target == 5 ? new int[] { GOLD_PRICE, a.mBuyDestinyStepNum, GOLD_PRICE }
                        : target == 6 ? new int[] { a.mResetHeroNum, 0, GOLD_PRICE }
                        : target == 8 ? new int[] { a.mBuyArenaPointNum, 0, GOLD_PRICE }
                        : new int[] { 1, 0, GOLD_PRICE };
                    Send(new Writer((int)code).U8(target).I32(info[0]).I32(info[1]).I32(info[2]));
                    return true;
                }
                case Code.IAPGetAllProducts:
                {
                    int system = r.U8();
                    // Top-up is open (purchases are still answered unpaid below).
                    Send(new Writer((int)Code.S2C_IAPCanMakePayments).Bool(true));
                    Writer w = new Writer((int)code).I32(2);
                    WriteProduct(w, system, "gold60", 60, 6);
                    WriteProduct(w, system, "gold300", 300, 30);
                    Send(w);
                    return true;
                }
                case Code.IAPPurchaseProduct:
                    // Billing answers unpaid (IAPPRT_NotPurchased).
                    Send(new Writer((int)code).U8(3));
                    return true;
                case Code.IAPGetOrderSerial:
                {
                    r.U8();
                    string product = r.Chars(r.I32());
                    Send(new Writer((int)code).Str(product).Str("SN" + (ms_orderSerial++)));
                    return true;
                }
                case Code.HasGift:
                    Send(new Writer((int)code).Bool(a.mHasGift));
                    return true;
                case Code.GetGift:
                {
                    // GetGiftResultType: 1 ok (the gift item goes to the bag), 2 bag full, 3 no gift.
                    int result = !a.mHasGift ? 3 : a.AddItem(a.mBags[0], 13, 1, 1) == null ? 2 : 1;
                    if (result == 1)
                    {
                        a.mHasGift = false;
                    }
                    Send(new Writer((int)code).U8(result));
                    return true;
                }
                case Code.GetGiftInfo:
                {
                    Dictionary<string, string> row = mTables.Item(13, r.I32());
                    Send(new Writer((int)code).Name(row != null ? row["Name"] : string.Empty).Str(row != null ? row["Description"] : string.Empty)
                        .I32(Tables.Int(row, "LevelLimitation")));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Grants the experience sitting has earned since the last grant (10 a minute, one every
        /// PRACTICE_TICK seconds) and ends the sitting at PRACTICE_SECONDS. Runs on each practice
        /// request and every PRACTICE_TICK seconds.
        /// </summary>
        private void GrantPractice()
        {
            Account a = mAccount;
            if (a == null || !a.mInPractice)
            {
                return;
            }
            int seconds = Math.Min(PRACTICE_SECONDS, (int)(DateTime.Now - a.mPracticeStart).TotalSeconds);
            int earned = seconds / PRACTICE_TICK - a.mPracticeExp;
            if (earned > 0)
            {
                a.mPracticeExp += earned;
                GainExperience(earned);
            }
            if (seconds >= PRACTICE_SECONDS)
            {
                a.mInPractice = false;
            }
        }

        private static void WriteProduct(Writer w, int system, string id, int gold, int price)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(id);
            w.U8(system).I32(bytes.Length).I32(gold).I32(price).Bytes(bytes);
        }

        /// <summary>
        /// UseGoldMoneyTarget: 1 vitality +VITALITY_GAIN, 2 silver +MONEY_GAIN (a critical, 2, in
        /// MONEY_CRITICAL_PERCENT of purchases, gives MONEY_CRITICAL_TIMES that), 3 practice speed-up
        /// +PRACTICE_BUY_EXP experience, 5 destiny step to the top (武曲, step 4), 6 hero dungeon reset,
        /// 7 arena cooldown, 8 one arena point; each costs GOLD_PRICE. UseGoldMoneyResult: 1 ok,
        /// 2 critical, 3 not enough gold, 4 no purchases left today, 5 invalid (4 bag slots: the bag is
        /// fixed; 1 at VITALITY_MAX; 5 at the top step; 3 not sitting; 7 with no cooldown).
        /// </summary>
        private int UseGoldMoney(int target)
        {
            Account a = mAccount;
            if (target < 1 || target > 8 || target == 4 || (target == 1 && a.mVitality >= VITALITY_MAX) || (target == 5 && a.mDestinyStep >= 4) || (target == 3 && !a.mInPractice))
            {
                return 5;
            }
            if ((target == 1 && a.mBuyVitalityNum <= 0) || (target == 2 && a.mBuyMoneyNum <= 0) || (target == 3 && a.mBuyPracticeNum <= 0)
                || (target == 5 && a.mBuyDestinyStepNum <= 0) || (target == 6 && a.mResetHeroNum <= 0) || (target == 8 && a.mBuyArenaPointNum <= 0))
            {
                return 4;
            }
            if (target == 7 && ArenaColddownLeft(a) == 0)
            {
                return 5;
            }
            if (a.mGoldMoney < GOLD_PRICE)
            {
                return 3;
            }
            Change(MAT_GOLD, ref a.mGoldMoney, -GOLD_PRICE);
            int result = 1;
            switch (target)
            {
                case 1:
                    Change(MAT_VITALITY, ref a.mVitality, VITALITY_GAIN);
                    Change(MAT_BUY_VITALITY, ref a.mBuyVitalityNum, -1);
                    break;
                case 2:
                    result = ms_random.Next(100) < MONEY_CRITICAL_PERCENT ? 2 : 1;
                    Change(MAT_MONEY, ref a.mMoney, result == 2 ? MONEY_GAIN * MONEY_CRITICAL_TIMES : MONEY_GAIN);
                    Change(MAT_BUY_MONEY, ref a.mBuyMoneyNum, -1);
                    Did(DA_BUY_MONEY);
                    break;
                case 3:
                    a.mBuyPracticeNum--;
                    Did(DA_PRACTICE);
                    GainExperience(PRACTICE_BUY_EXP);
                    break;
                case 5:
                    a.mDestinyStep = 4;
                    a.mBuyDestinyStepNum--;
                    break;
                case 6:
                    a.mResetHeroNum--;
                    a.mHeroDungeonsToday.Clear();
                    break;
                case 7:
                    a.mArenaColddownEnd = DateTime.MinValue;
                    break;
                case 8:
                    Change(MAT_ARENA_POINT, ref a.mArenaPoint, 1);
                    a.mBuyArenaPointNum--;
                    break;
            }
            return result;
        }
    }
}
