/*
 * Decodes the arena summary from a byte buffer, reading each field in a fixed order and moving the
 * shared offset past it so the caller can go on reading after the summary. The ArenaRewardInfo,
 * ArenaPlayerInfo and ArenaFightRecord constructors take the same buffer and offset, and each
 * advances it past its own bytes. The calls must therefore follow the wire order exactly. Each of
 * the three lists starts with a one-byte count, which caps it at 255 entries.
 */
using System;
using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_GetArenaInfo. Ranks are zero-based.
    /// </summary>
    public class ArenaInfo
    {
        public int mRank;
        public int mMaxRank;
        public int mArenaWinNum;
        public int mArenaPoint;
        public int mColddownLeft;
        public int mGetRewardTime;
        public ArenaRewardInfo mSelfReward;
        public ArenaRewardInfo mOtherReward;
        public List<ArenaPlayerInfo> mTopArenaPlayer;
        public List<ArenaPlayerInfo> mArenaPlayer;
        public List<ArenaFightRecord> mLastArenaFightRecord;
        /// <summary>
        /// Layout: mRank:i32; mMaxRank:i32; mArenaWinNum:i32; mArenaPoint:i32; mColddownLeft:i32;
        /// mGetRewardTime:i32; mSelfReward:<ArenaRewardInfo>; mOtherReward:<ArenaRewardInfo>;
        /// mTopArenaPlayer:u8 count, then that many <ArenaPlayerInfo>; mArenaPlayer:u8 count, then
        /// that many <ArenaPlayerInfo>; mLastArenaFightRecord:u8 count, then that many
        /// <ArenaFightRecord>.
        /// </summary>
        public ArenaInfo(byte[] data, ref int offset)
        {
            // BitConverter.ToInt32 reads in the machine's byte order and throws if fewer than four
            // bytes remain from offset, so a truncated buffer fails here rather than giving a
            // partial summary.
            this.mRank = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mMaxRank = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mArenaWinNum = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mArenaPoint = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mColddownLeft = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mGetRewardTime = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            // The two rewards are read back to back with no count or marker between them; swapping
            // these two lines would silently swap the self and other rewards.
            this.mSelfReward = new ArenaRewardInfo(data, ref offset);
            this.mOtherReward = new ArenaRewardInfo(data, ref offset);
            // The count byte is read as a value from 0 to 255. For example, a byte of 3 adds three
            // players and moves offset by one count byte plus three player records.
            int topArenaPlayerNum = data[offset];
            offset += Global.SIZE_BYTE;
            this.mTopArenaPlayer = new List<ArenaPlayerInfo>();
            // A count of zero skips the loop and leaves an empty list, never null.
            for (int i = 0; i < topArenaPlayerNum; ++i)
            {
                this.mTopArenaPlayer.Add(new ArenaPlayerInfo(data, ref offset));
            }
            int arenaPlayerNum = data[offset];
            offset += Global.SIZE_BYTE;
            this.mArenaPlayer = new List<ArenaPlayerInfo>();
            for (int i = 0; i < arenaPlayerNum; ++i)
            {
                this.mArenaPlayer.Add(new ArenaPlayerInfo(data, ref offset));
            }
            // This count is found only where the player loops stopped, so any misread in
            // ArenaPlayerInfo shifts this byte and every fight record after it.
            int lastArenaFightRecordNum = data[offset];
            offset += Global.SIZE_BYTE;
            this.mLastArenaFightRecord = new List<ArenaFightRecord>();
            for (int i = 0; i < lastArenaFightRecordNum; ++i)
            {
                this.mLastArenaFightRecord.Add(new ArenaFightRecord(data, ref offset));
            }
        }
    }
}
