using System;
using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_RaidsDungeon, one per raid round.
    /// </summary>
    public class RaidsResult
    {
        public RaidsDungeonResult mResult;
        public List<RaidsFightResult> mRewardInfo;
        public RaidsFightResult mDungeonResult;
        /// <summary>
        /// Layout: mResult:u8(RaidsDungeonResult); only when RDR_Ok: u8 count, then that many
        /// <RaidsFightResult> (one per fight); mDungeonResult:<RaidsFightResult> (the clear reward).
        /// </summary>
        public RaidsResult(byte[] data, ref int offset)
        {
            this.mResult = (RaidsDungeonResult)data[offset];
            offset += Global.SIZE_BYTE;
            this.mRewardInfo = new List<RaidsFightResult>();
            if (this.mResult == RaidsDungeonResult.RDR_Ok)
            {
                int fightNum = data[offset];
                offset += Global.SIZE_BYTE;
                for (int i = 0; i < fightNum; ++i)
                {
                    this.mRewardInfo.Add(new RaidsFightResult(data, ref offset));
                }
                this.mDungeonResult = new RaidsFightResult(data, ref offset);
            }
        }
    }
}
