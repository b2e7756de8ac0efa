/*
 * Reads one training option as two i32 values in a row, VIP level first and gold money second,
 * moving the caller's offset past both so the next option can be read straight after.
 */
using System;

namespace ObneTra
{
    /// <summary>
    /// A gold-money training option.
    /// </summary>
    public class RoleCTrainOption
    {
        public int mNeedVipLevel;
        public int mNeedGoldMoney;
        /// <summary>
        /// Layout: mNeedVipLevel:i32; mNeedGoldMoney:i32.
        /// </summary>
        public RoleCTrainOption(byte[] data, ref int offset)
        {
            this.mNeedVipLevel = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mNeedGoldMoney = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
        }
    }
}
