using System;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_UnequipItem.
    /// </summary>
    public class ItemUnequipInfo
    {
        public bool mOk;
        public int mRoleIndex;
        /// <summary>
        /// Layout: mOk:u8 bool; mRoleIndex:i32.
        /// </summary>
        public ItemUnequipInfo(byte[] data, ref int offset)
        {
            this.mOk = (data[offset] == 1);
            offset += Global.SIZE_BYTE;
            this.mRoleIndex = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
        }
    }
}
