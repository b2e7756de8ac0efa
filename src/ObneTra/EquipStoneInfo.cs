using System;
using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_GetEquipStoneInfo: the stones set in an equipped item.
    /// </summary>
    public class EquipStoneInfo
    {
        public int mItemIndex;
        public List<SubItem> mSubItems;
        /// <summary>
        /// Layout: mItemIndex:i32; mSubItems:u8 count, then that many <SubItem>.
        /// </summary>
        public EquipStoneInfo(byte[] data, ref int offset)
        {
            this.mItemIndex = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            int subItemsNum = data[offset];
            offset += Global.SIZE_BYTE;
            this.mSubItems = new List<SubItem>();
            for (int i = 0; i < subItemsNum; ++i)
            {
                this.mSubItems.Add(new SubItem(data, ref offset));
            }
        }
    }
}
