using System;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_StrengthenItem: the result and the item as it is now.
    /// </summary>
    public class ItemStrengthenInfo
    {
        public ItemStrengthenResult mResult;
        public Item mNewItem;
        /// <summary>
        /// Layout: mResult:u8(ItemStrengthenResult); mNewItem:<Item>.
        /// </summary>
        public ItemStrengthenInfo(byte[] data, ref int offset)
        {
            this.mResult = (ItemStrengthenResult)data[offset];
            offset += Global.SIZE_BYTE;
            this.mNewItem = new Item(data, ref offset);
        }
    }
}
