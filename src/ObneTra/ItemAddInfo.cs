using System;

namespace ObneTra
{
    /// <summary>
    /// Pushed when an item lands in the bag at mItemPosition.
    /// </summary>
    public class ItemAddInfo
    {
        public ItemType mItemType;
        public int mItemID;
        public int mItemIndex;
        public int mItemNum;
        public int mItemPosition;
        /// <summary>
        /// Layout: mItemType:i32(ItemType); mItemID:i32; mItemIndex:i32; mItemNum:i32;
        /// mItemPosition:i32.
        /// </summary>
        public ItemAddInfo(byte[] data, ref int offset)
        {
            this.mItemType = (ItemType)BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mItemID = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mItemIndex = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mItemNum = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mItemPosition = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
        }
    }
}
