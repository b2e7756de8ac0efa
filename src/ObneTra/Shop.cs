using System;
using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_OpenShop: the shop and the goods it sells, in the order C2S_BuyItem indexes
    /// them.
    /// </summary>
    public class Shop
    {
        public int mShopID;
        public List<Item> mCommodities;
        /// <summary>
        /// Layout: mShopID:i16; mCommodities:i16 count, then that many <Item>.
        /// </summary>
        public Shop(byte[] data, ref int offset)
        {
            this.mShopID = BitConverter.ToInt16(data, offset);
            offset += Global.SIZE_SHORT;
            int commoditiesNum = BitConverter.ToInt16(data, offset);
            offset += Global.SIZE_SHORT;
            this.mCommodities = new List<Item>();
            for (int i = 0; i < commoditiesNum; ++i)
            {
                this.mCommodities.Add(new Item(data, ref offset));
            }
        }
    }
}
