/*
 * Decodes the stone-compose reply from a raw byte buffer: eight four-byte ints, then two one-byte
 * flags, 34 bytes in all. Each read moves the shared offset forward, so the caller can go on
 * reading after it. The ints are read with BitConverter, which uses the machine's byte order.
 */
using System;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_GetStoneComposeInfo.
    /// </summary>
    public class StoneComposeInfo
    {
        public int mStoneNum;
        public int mNeedMoney;
        public int mLowLevel;
        public int mLowPercent;
        public int mHighLevel;
        public int mHighPercent;
        public int mBaseElement;
        public int mBaseMagicAttribute;
        public bool mRandomElement;
        public bool mRandomMagicAttribute;
        /// <summary>
        /// Layout: mStoneNum:i32; mNeedMoney:i32; mLowLevel:i32; mLowPercent:i32; mHighLevel:i32;
        /// mHighPercent:i32; mBaseElement:i32; mBaseMagicAttribute:i32; mRandomElement:u8 bool;
        /// mRandomMagicAttribute:u8 bool.
        /// </summary>
        public StoneComposeInfo(byte[] data, ref int offset)
        {
            // BitConverter throws if fewer than four bytes remain from offset. Example: starting
            // at offset 10, mRandomElement is read at 42 and offset ends at 44.
            this.mStoneNum = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mNeedMoney = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mLowLevel = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mLowPercent = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mHighLevel = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mHighPercent = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mBaseElement = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mBaseMagicAttribute = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            // Only a byte of exactly 1 is true; any other value reads as false.
            this.mRandomElement = (data[offset] == 1);
            offset += Global.SIZE_BYTE;
            this.mRandomMagicAttribute = (data[offset] == 1);
            offset += Global.SIZE_BYTE;
        }
    }
}
