/*
 * Reads one fight's rewards from a received message, starting at offset and moving it past each
 * field in order, so the caller can keep reading right after the rewards.
 */
using System;
using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// Rewards of one raid fight, or of the dungeon clear.
    /// </summary>
    public class RaidsFightResult
    {
        public int mRewardExperience;
        public int mRewardSophisticate;
        public int mRewardMoney;
        public int mRewardGoldMoney;
        public int mRewardItemNum;
        public List<DungeonRewardItem> mItems;
        /// <summary>
        /// Layout: mRewardExperience:i32; mRewardSophisticate:i32; mRewardMoney:i32;
        /// mRewardGoldMoney:i32; mItems:u8 count, then that many <DungeonRewardItem>.
        /// </summary>
        public RaidsFightResult(byte[] data, ref int offset)
        {
            this.mRewardExperience = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mRewardSophisticate = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mRewardMoney = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mRewardGoldMoney = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            // The item count is one unsigned byte, so 0 to 255 items; a zero count still leaves
            // mItems as an empty list, not null.
            this.mRewardItemNum = data[offset];
            offset += Global.SIZE_BYTE;
            this.mItems = new List<DungeonRewardItem>();
            for (int i = 0; i < this.mRewardItemNum; ++i)
            {
                // offset is passed by reference so each item is read from where the previous one
                // ended.
                this.mItems.Add(new DungeonRewardItem(data, ref offset));
            }
        }
    }
}
