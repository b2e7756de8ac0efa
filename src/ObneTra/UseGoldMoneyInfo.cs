using System;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_GetUseGoldMoneyInfo; -1 in a field means no data.
    /// </summary>
    public class UseGoldMoneyInfo
    {
        public int mNormal;
        public int mCritical;
        public int mGoldMoneyUsed;
        /// <summary>
        /// Layout: mNormal:i32; mCritical:i32; mGoldMoneyUsed:i32.
        /// </summary>
        public UseGoldMoneyInfo(byte[] data, ref int offset)
        {
            this.mNormal = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mCritical = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mGoldMoneyUsed = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
        }
    }
}
