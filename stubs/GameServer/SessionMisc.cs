// Stand-in for the game's servers (see Program.cs): practice, gold-money uses, billing, gifts.
using System;
using System.Collections.Generic;

namespace GameServer
{
    internal partial class Session
    {
        private const int PRACTICE_SECONDS = 3600, PRACTICE_BUYS = 3, GOLD_PRICE = 10;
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
                    int seconds = a.mInPractice ? (int)(DateTime.Now - a.mPracticeStart).TotalSeconds : 0;
                    Send(new Writer((int)code).Bool(a.mInPractice).I32(Math.Max(0, PRACTICE_SECONDS - seconds)).I32(PracticeExperience())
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
                    }
                    Send(new Writer((int)code).U8(result));
                    return true;
                }
                case Code.CancelPractice:
                {
                    bool ok = a.mInPractice;
                    if (ok)
                    {
                        GainExperience(PracticeExperience());
                        a.mInPractice = false;
                    }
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
                    int target = r.I16();
                    Send(new Writer((int)code).U8(target).I32(target == 1 ? 20 : target == 2 ? 1000 : 1).I32(1).I32(GOLD_PRICE));
                    return true;
                }
                case Code.IAPGetAllProducts:
                {
                    int system = r.U8();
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

        private int PracticeExperience()
        {
            if (!mAccount.mInPractice)
            {
                return 0;
            }
            int seconds = Math.Min(PRACTICE_SECONDS, (int)(DateTime.Now - mAccount.mPracticeStart).TotalSeconds);
            return seconds / 60 * 10;
        }

        private static void WriteProduct(Writer w, int system, string id, int gold, int price)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(id);
            w.U8(system).I32(bytes.Length).I32(gold).I32(price).Bytes(bytes);
        }

        /// <summary>
        /// UseGoldMoneyTarget: 1 vitality +20, 2 money +1000, 3 practice, 5 destiny step to the
        /// top, 6 hero dungeon reset, 7 arena cooldown, 8 one arena point; each costs 10 gold.
        /// UseGoldMoneyResult: 1 ok, 3 not enough gold, 4 no purchases left today (1, 2, 3), 5 invalid
        /// (4 bag slots: the bag is fixed; 7 with no cooldown).
        /// </summary>
        private int UseGoldMoney(int target)
        {
            Account a = mAccount;
            if (target < 1 || target > 8 || target == 4)
            {
                return 5;
            }
            if ((target == 1 && a.mBuyVitalityNum <= 0) || (target == 2 && a.mBuyMoneyNum <= 0) || (target == 3 && a.mBuyPracticeNum <= 0))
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
            switch (target)
            {
                case 1:
                    Change(MAT_VITALITY, ref a.mVitality, 20);
                    Change(MAT_BUY_VITALITY, ref a.mBuyVitalityNum, -1);
                    break;
                case 2:
                    Change(MAT_MONEY, ref a.mMoney, 1000);
                    Change(MAT_BUY_MONEY, ref a.mBuyMoneyNum, -1);
                    break;
                case 3:
                    a.mBuyPracticeNum--;
                    break;
                case 5:
                    a.mDestinyStep = 5;
                    break;
                case 7:
                    a.mArenaColddownEnd = DateTime.MinValue;
                    break;
                case 8:
                    Change(MAT_ARENA_POINT, ref a.mArenaPoint, 1);
                    break;
            }
            return 1;
        }
    }
}
