using System;
using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_GetBagData. mItems holds one entry per open slot, keyed by slot position; an
    /// empty slot's Item has mItemIndex -1. mBagType is 0 for the bag, 1 for the store.
    /// </summary>
    public class Bag
    {
        public int mBagType;
        public int mItemNum;
        public Dictionary<int, Item> mItems;
        public Bag()
        {
            this.mItems = new Dictionary<int, Item>();
        }
        /// <summary>
        /// Layout: mBagType:u8; mItemNum:i16 (open slots); then mItemNum <Item>.
        /// </summary>
        public Bag(byte[] data, ref int offset)
        {
            this.mBagType = data[offset];
            offset += Global.SIZE_BYTE;
            this.mItemNum = BitConverter.ToInt16(data, offset);
            offset += Global.SIZE_SHORT;
            this.mItems = new Dictionary<int, Item>();
            for (int i = 0; i < this.mItemNum; ++i)
            {
                Item item = new Item(data, ref offset);
                this.mItems[item.mPosition] = item;
            }
        }
    }
}
