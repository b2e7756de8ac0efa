/*
 * Reads the practice state from a binary reply: one flag byte followed by four i32 values, 17
 * bytes in all. The offset passed in is left just after the last value.
 */
using System;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_GetPracticeInfo.
    /// </summary>
    public class PracticeInfo
    {
        public bool mIsInPractice;
        public int mTimeLeft;
        public int mExp;
        public int mBuyNumLeft;
        public int mBuyNumTotal;
        /// <summary>
        /// Layout: mIsInPractice:u8 bool; mTimeLeft:i32; mExp:i32; mBuyNumLeft:i32;
        /// mBuyNumTotal:i32.
        /// </summary>
        public PracticeInfo(byte[] data, ref int offset)
        {
            // Only the byte value 1 means true. Any other value, such as 2, reads as false.
            this.mIsInPractice = (data[offset] == 1);
            offset += Global.SIZE_BYTE;
            this.mTimeLeft = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mExp = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mBuyNumLeft = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mBuyNumTotal = BitConverter.ToInt32(data, offset);
            // The offset now points at the first byte after this record.
            offset += Global.SIZE_INT;
        }
    }
}
