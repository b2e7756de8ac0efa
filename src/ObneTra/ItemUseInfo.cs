using System;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_UseItem.
    /// </summary>
    public class ItemUseInfo
    {
        public bool mOk;
        /// <summary>
        /// Layout: mOk:u8 bool.
        /// </summary>
        public ItemUseInfo(byte[] data, ref int offset)
        {
            this.mOk = (data[offset] == 1);
            offset += Global.SIZE_BYTE;
        }
    }
}
