using System;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_GetStrengthenItemColddown; the cooldown left, in seconds.
    /// </summary>
    public class StrengthenItemColddown
    {
        public int mColddown;
        /// <summary>
        /// Layout: mColddown:i32.
        /// </summary>
        public StrengthenItemColddown(byte[] data, ref int offset)
        {
            this.mColddown = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
        }
    }
}
