using System;
using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// An item in a bag or worn by a role. mItemIndex is the server's index of the item (-1 for an
    /// open but empty bag slot), mPosition its slot, mType an ItemType value.
    /// </summary>
    public class Item
    {
        public int mItemIndex;
        public int mPosition;
        public int mType;
        public int mID;
        public int mItemNum;
        public List<SubItem> mSubItems;
        public Dictionary<ItemElementType, int> mElements;
        public Item(int type, int num, int id)
        {
            this.mItemIndex = -1;
            this.mType = type;
            this.mItemNum = num;
            this.mID = id;
            this.mSubItems = new List<SubItem>();
            this.mElements = new Dictionary<ItemElementType, int>();
        }
        /// <summary>
        /// Layout: mItemIndex:i32; mPosition:i16; mType:i32; mID:i32; mItemNum:i32; u8 count, then
        /// that many <SubItem>; u8 count, then that many (element:u8 ItemElementType, number:u8).
        /// </summary>
        public Item(byte[] data, ref int offset)
        {
            this.mItemIndex = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mPosition = BitConverter.ToInt16(data, offset);
            offset += Global.SIZE_SHORT;
            this.mType = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mID = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mItemNum = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            int subItemNum = data[offset];
            offset += Global.SIZE_BYTE;
            this.mSubItems = new List<SubItem>();
            for (int i = 0; i < subItemNum; ++i)
            {
                this.mSubItems.Add(new SubItem(data, ref offset));
            }
            int elementNum = data[offset];
            offset += Global.SIZE_BYTE;
            this.mElements = new Dictionary<ItemElementType, int>();
            for (int i = 0; i < elementNum; ++i)
            {
                this.mElements[(ItemElementType)data[offset]] = data[offset + 1];
                offset += Global.SIZE_BYTE * 2;
            }
        }
    }
}
