using System;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_GetUpgradeDestinyInfo.
    /// </summary>
    public class UpgradeDestinyInfo
    {
        public int mItemIndex;
        /// <summary>
        /// Layout: mItemIndex:i32.
        /// </summary>
        public UpgradeDestinyInfo(byte[] data, ref int offset)
        {
            this.mItemIndex = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
        }
    }
}
