using System;

namespace ObneTra
{
    /// <summary>
    /// The reward of an arena rank.
    /// </summary>
    public class ArenaRewardInfo
    {
        public int mRank;
        public int mRewardCredit;
        public int mRewardMoney;
        /// <summary>
        /// Layout: mRank:i32; mRewardCredit:i32; mRewardMoney:i32.
        /// </summary>
        public ArenaRewardInfo(byte[] data, ref int offset)
        {
            this.mRank = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mRewardCredit = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mRewardMoney = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
        }
    }
}
