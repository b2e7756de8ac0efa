using System;

namespace ObneTra
{
    /// <summary>
    /// One entry of the C2S_GetRepurchaseList reply; mIndex is what C2S_RepurchaseItem sends back.
    /// </summary>
    public class RepurchaseItem
    {
        public int mIndex;
        public int mType;
        public int mID;
        public int mItemNum;
        /// <summary>
        /// Layout: mIndex:u8; mType:i32; mID:i32; mItemNum:i32.
        /// </summary>
        public RepurchaseItem(byte[] data, ref int offset)
        {
            this.mIndex = data[offset];
            offset += Global.SIZE_BYTE;
            this.mType = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mID = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mItemNum = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
        }
    }
}
