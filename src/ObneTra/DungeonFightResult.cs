using System;
using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_DoDungeonAction: the fight against the dungeon enemy the player reached, and
    /// its rewards (shown by the result window MobDungeonOver).
    /// </summary>
    public class DungeonFightResult
    {
        public bool mWin;
        public bool mIsLastFight;
        public FightResult mFightResult;
        public int mRewardExperience;
        public int mRewardSophisticate;
        public int mRewardMoney;
        public List<DungeonRewardItem> mItems;
        /// <summary>
        /// Layout: mWin:u8; mIsLastFight:u8; mFightResult:<FightResult>; mRewardExperience:i32;
        /// mRewardSophisticate:i32; mRewardMoney:i32; mItems:u8 count, then that many
        /// <DungeonRewardItem>.
        /// </summary>
        public DungeonFightResult(byte[] data, ref int offset)
        {
            this.mWin = (data[offset] == 1);
            offset += Global.SIZE_BYTE;
            this.mIsLastFight = (data[offset] == 1);
            offset += Global.SIZE_BYTE;
            this.mFightResult = new FightResult(data, ref offset);
            this.mRewardExperience = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mRewardSophisticate = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mRewardMoney = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            int itemNum = data[offset];
            offset += Global.SIZE_BYTE;
            this.mItems = new List<DungeonRewardItem>();
            for (int i = 0; i < itemNum; ++i)
            {
                this.mItems.Add(new DungeonRewardItem(data, ref offset));
            }
        }
    }
}
