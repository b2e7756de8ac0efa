/*
 * Reads the heroes fight state from a list of text protocol values, walking a shared offset that
 * each constructor moves past exactly the entries it reads. The outer constructor reads sixteen
 * fixed fields in order: fifteen ints and the next fighter's name. It then reads a counted list of
 * soul ints and a counted list of streak entries, passing the same ref offset to KillsRankInfo for
 * each entry. A list shorter than the layout makes the List indexer throw.
 */
using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// The player's heroes fight state (S2C_GetHeroesFightInfo, from index 2). mCurSoul is -1
    /// without a soul.
    /// </summary>
    public class HeroesFightInfo
    {
        /// <summary>
        /// A player on the streak list and his win streak.
        /// </summary>
        public class KillsRankInfo
        {
            public string mName;
            public int mRank;
            /// <summary>
            /// List layout: mName:string; mRank:int.
            /// </summary>
            public KillsRankInfo(List<TextProtocolData> dataList, ref int offset)
            {
                // On return the caller's offset has moved by two and points at the entry after
                // this record.
                mName = (string)dataList[offset].mValue;
                offset += 1;
                mRank = (int)dataList[offset].mValue;
                offset += 1;
            }
        }
        public int mTotalWin;
        public int mTotalLose;
        public int mStreakWinNow;
        public int mStreakWinMost;
        public int mStreakLoseNum;
        public int mCridit;
        public int mMoney;
        public int mColddown;
        public int mBuffNum;
        public int mStrengthNum;
        public int mCurSoul;
        public int mCurSoulNumber;
        public int mRoleNum;
        public int mSurvival;
        public string mNextFighter;
        public int mNextFighterLife;
        public List<int> mSouls;
        public List<KillsRankInfo> mKillsRank;
        /// <summary>
        /// List layout: mTotalWin:int; mTotalLose:int; mStreakWinNow:int; mStreakWinMost:int;
        /// mStreakLoseNum:int; mCridit:int; mMoney:int; mColddown:int; mBuffNum:int;
        /// mStrengthNum:int; mCurSoul:int; mCurSoulNumber:int; mRoleNum:int; mSurvival:int;
        /// mNextFighter:string; mNextFighterLife:int; mSouls:int count, then that many int;
        /// mKillsRank:int count, then that many <KillsRankInfo>.
        /// </summary>
        public HeroesFightInfo(List<TextProtocolData> dataList, ref int offset)
        {
            mTotalWin = (int)dataList[offset].mValue;
            offset += 1;
            mTotalLose = (int)dataList[offset].mValue;
            offset += 1;
            mStreakWinNow = (int)dataList[offset].mValue;
            offset += 1;
            mStreakWinMost = (int)dataList[offset].mValue;
            offset += 1;
            mStreakLoseNum = (int)dataList[offset].mValue;
            offset += 1;
            mCridit = (int)dataList[offset].mValue;
            offset += 1;
            mMoney = (int)dataList[offset].mValue;
            offset += 1;
            mColddown = (int)dataList[offset].mValue;
            offset += 1;
            mBuffNum = (int)dataList[offset].mValue;
            offset += 1;
            mStrengthNum = (int)dataList[offset].mValue;
            offset += 1;
            mCurSoul = (int)dataList[offset].mValue;
            offset += 1;
            mCurSoulNumber = (int)dataList[offset].mValue;
            offset += 1;
            mRoleNum = (int)dataList[offset].mValue;
            offset += 1;
            mSurvival = (int)dataList[offset].mValue;
            offset += 1;
            mNextFighter = (string)dataList[offset].mValue;
            offset += 1;
            mNextFighterLife = (int)dataList[offset].mValue;
            offset += 1;
            // Count of soul entries. A count of zero or less leaves mSouls empty, so the next read
            // is the streak count. Example: from offset o, entries 2, 7, 9 give mSouls [7, 9] and
            // leave offset at o+3.
            int soulsNum = (int)dataList[offset].mValue;
            offset += 1;
            mSouls = new List<int>();
            for (int i = 0; i < soulsNum; ++i)
            {
                mSouls.Add((int)dataList[offset].mValue);
                offset += 1;
            }
            // Each streak entry uses two list positions, so a count of 3 reads six entries after
            // the count itself.
            int killsRankNum = (int)dataList[offset].mValue;
            offset += 1;
            mKillsRank = new List<KillsRankInfo>();
            for (int i = 0; i < killsRankNum; ++i)
            {
                // KillsRankInfo advances offset itself, so this loop does not add to it.
                mKillsRank.Add(new KillsRankInfo(dataList, ref offset));
            }
        }
    }
}
