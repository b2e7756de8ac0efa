/*
 * Decodes the player's sky temple state from the value list of a decoded text message. It reads
 * twelve consecutive entries in the order the fields are declared and leaves offset just past the
 * last one, so the caller can keep reading. Each entry is unboxed by a direct cast of mValue, so
 * an entry whose stored type does not match the cast throws.
 */
using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// The player's sky temple state (S2C_GetSkyTempInfo, from index 2).
    /// </summary>
    public class SkyTempleInfo
    {
        public int mCurLayer;
        public int mCurTemple;
        public int mMaxLayer;
        public int mMaxTemple;
        public bool mCanGetGift;
        public int mGoldMoneyTimes;
        public int mGoldMoney;
        public int mMysterious;
        public int mIsMysterPass;
        public string mTopPlayerName;
        public int mTopPlayerLayer;
        public int mTopPlayerTemple;
        /// <summary>
        /// List layout: mCurLayer:int; mCurTemple:int; mMaxLayer:int; mMaxTemple:int;
        /// mCanGetGift:int(1=true); mGoldMoneyTimes:int; mGoldMoney:int; mMysterious:int;
        /// mIsMysterPass:int; mTopPlayerName:string; mTopPlayerLayer:int; mTopPlayerTemple:int.
        /// </summary>
        public SkyTempleInfo(List<TextProtocolData> dataList, ref int offset)
        {
            // Reading starts at the caller's offset: starting at 2, the top player's name is read
            // at index 11 and offset ends at 14.
            mCurLayer = (int)dataList[offset].mValue;
            offset += 1;
            mCurTemple = (int)dataList[offset].mValue;
            offset += 1;
            mMaxLayer = (int)dataList[offset].mValue;
            offset += 1;
            mMaxTemple = (int)dataList[offset].mValue;
            offset += 1;
            // Only exactly 1 gives true; 0, 2 or any other value gives false.
            mCanGetGift = (int)dataList[offset].mValue == 1;
            offset += 1;
            mGoldMoneyTimes = (int)dataList[offset].mValue;
            offset += 1;
            mGoldMoney = (int)dataList[offset].mValue;
            offset += 1;
            mMysterious = (int)dataList[offset].mValue;
            offset += 1;
            mIsMysterPass = (int)dataList[offset].mValue;
            offset += 1;
            // This is the only string entry; every other entry here must hold an int.
            mTopPlayerName = (string)dataList[offset].mValue;
            offset += 1;
            mTopPlayerLayer = (int)dataList[offset].mValue;
            offset += 1;
            mTopPlayerTemple = (int)dataList[offset].mValue;
            offset += 1;
        }
    }
}
