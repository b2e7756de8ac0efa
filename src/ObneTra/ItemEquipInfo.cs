/*
 * Decodes the equip reply from a byte buffer, moving offset forward five bytes: one result byte,
 * then a four-byte role index that BitConverter reads in the machine's byte order.
 */
using System;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_EquipItem.
    /// </summary>
    public class ItemEquipInfo
    {
        public EquipItemResult mResult;
        public int mRoleIndex;
        /// <summary>
        /// Layout: mResult:u8(EquipItemResult); mRoleIndex:i32.
        /// </summary>
        public ItemEquipInfo(byte[] data, ref int offset)
        {
            this.mResult = (EquipItemResult)data[offset];
            offset += Global.SIZE_BYTE;
            this.mRoleIndex = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
        }
    }
}
