using System;

namespace ObneTra
{
    /// <summary>
    /// One item reward of a dungeon fight.
    /// </summary>
    public class DungeonRewardItem
    {
        public int mType;
        public int mID;
        public int mNum;
        /// <summary>
        /// Layout: mType:i32; mID:i32; mNum:i32.
        /// </summary>
        public DungeonRewardItem(byte[] data, ref int offset)
        {
            this.mType = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mID = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mNum = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
        }
    }
}
