using System;

namespace ObneTra
{
    /// <summary>
    /// One material of a combine recipe: needed count mItemNum, owned count mItemRealNum, and the
    /// dungeon that drops it.
    /// </summary>
    public class CombineMaterialInfo
    {
        public int mItemID;
        public int mItemNum;
        public int mItemRealNum;
        public int mDungeonID;
        /// <summary>
        /// Layout: mItemID:i32; mItemNum:i32; mItemRealNum:i32; mDungeonID:i32.
        /// </summary>
        public CombineMaterialInfo(byte[] data, ref int offset)
        {
            this.mItemID = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mItemNum = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mItemRealNum = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mDungeonID = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
        }
    }
}
