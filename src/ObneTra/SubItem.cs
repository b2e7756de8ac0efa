using System;
using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// A stone set in an item, with the magic attributes it adds beyond its table values.
    /// </summary>
    public class SubItem
    {
        public int mItemType;
        public int mItemID;
        public Dictionary<int, int> mExtraMagicAttributes;
        /// <summary>
        /// Layout: mItemType:i32; mItemID:i32; u8 count, then that many (MagicAttribute:i32,
        /// value:i32).
        /// </summary>
        public SubItem(byte[] data, ref int offset)
        {
            this.mItemType = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mItemID = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            int extraNum = data[offset];
            offset += Global.SIZE_BYTE;
            this.mExtraMagicAttributes = new Dictionary<int, int>();
            for (int i = 0; i < extraNum; ++i)
            {
                int attribute = BitConverter.ToInt32(data, offset);
                offset += Global.SIZE_INT;
                this.mExtraMagicAttributes[attribute] = BitConverter.ToInt32(data, offset);
                offset += Global.SIZE_INT;
            }
        }
        /// <summary>
        /// The extra value of one magic attribute, 0 when the stone has none.
        /// </summary>
        public int getExtraMagicAttribute(int attribute)
        {
            int value;
            if (this.mExtraMagicAttributes.TryGetValue(attribute, out value))
            {
                return value;
            }
            return 0;
        }
    }
}
