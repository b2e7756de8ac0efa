using System;

namespace ObneTra
{
    /// <summary>
    /// A role offered in the tavern: its money and credit price, and the item that stands in for
    /// missing credit (mItemCredit credit each, mItemOwned owned).
    /// </summary>
    public class TavernRole
    {
        public int mRoleID;
        public int mJob;
        public bool mIsRecommended;
        public int mMoney;
        public int mCredit;
        public int mItemType;
        public int mItemID;
        public int mItemCredit;
        public int mItemOwned;
        /// <summary>
        /// Layout: mRoleID:i32; mJob:u8; mIsRecommended:u8 bool; mMoney:i32; mCredit:i32;
        /// mItemType:i32; mItemID:i32; mItemCredit:i32; mItemOwned:i32.
        /// </summary>
        public TavernRole(byte[] data, ref int offset)
        {
            this.mRoleID = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mJob = data[offset];
            offset += Global.SIZE_BYTE;
            this.mIsRecommended = (data[offset] == 1);
            offset += Global.SIZE_BYTE;
            this.mMoney = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mCredit = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mItemType = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mItemID = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mItemCredit = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mItemOwned = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
        }
    }
}
