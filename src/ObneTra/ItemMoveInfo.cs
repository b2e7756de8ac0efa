using System;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_MoveItem.
    /// </summary>
    public class ItemMoveInfo
    {
        public bool mOk;
        /// <summary>
        /// Layout: mOk:u8 bool.
        /// </summary>
        public ItemMoveInfo(byte[] data, ref int offset)
        {
            this.mOk = (data[offset] == 1);
            offset += Global.SIZE_BYTE;
        }
    }
}
