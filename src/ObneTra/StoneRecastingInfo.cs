/*
 * Decodes a recast's price reply from a byte buffer. It reads five consecutive four-byte ints with
 * BitConverter in machine byte order and moves the caller's offset 20 bytes forward.
 */
using System;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_GetStoneRecastingInfo: the prices of a recast.
    /// </summary>
    public class StoneRecastingInfo
    {
        public int mFreeNumber;
        public int mMoney;
        public int mGoldMoney;
        public int mLockEGoldMoney;
        public int mLockMAGoldMoney;
        /// <summary>
        /// Layout: mFreeNumber:i32; mMoney:i32; mGoldMoney:i32; mLockEGoldMoney:i32;
        /// mLockMAGoldMoney:i32.
        /// </summary>
        public StoneRecastingInfo(byte[] data, ref int offset)
        {
            // Example: if the reply starts at offset 5, mLockMAGoldMoney is read at 21 and offset
            // ends at 25.
            this.mFreeNumber = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mMoney = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mGoldMoney = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mLockEGoldMoney = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mLockMAGoldMoney = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
        }
    }
}
