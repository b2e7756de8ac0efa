/*
 * Decodes the next-strengthen cost from a byte buffer: one result byte followed by four four-byte
 * ints, 17 bytes in all, advancing the shared offset.
 */
using System;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_GetStrengthenItemInfo: the cost of the next strengthen.
    /// </summary>
    public class StrengthenItemInfo
    {
        public ItemStrengthenResult mResult;
        public int mItemType;
        public int mItemID;
        public int mMoney;
        public int mMoneyEx;
        /// <summary>
        /// Layout: mResult:u8(ItemStrengthenResult); mItemType:i32; mItemID:i32; mMoney:i32;
        /// mMoneyEx:i32.
        /// </summary>
        public StrengthenItemInfo(byte[] data, ref int offset)
        {
            // The byte is cast straight to ItemStrengthenResult with no range check, so a value
            // outside the listed members is kept as a plain number.
            this.mResult = (ItemStrengthenResult)data[offset];
            offset += Global.SIZE_BYTE;
            // The ints start one byte after the result, so they sit at unaligned offsets;
            // BitConverter reads them at any index.
            this.mItemType = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mItemID = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mMoney = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mMoneyEx = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
        }
    }
}
