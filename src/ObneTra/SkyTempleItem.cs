using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// An item won in the sky temple.
    /// </summary>
    public class SkyTempleItem
    {
        public int mItemType;
        public int mItemId;
        public int mItemNum;
        /// <summary>
        /// List layout: mItemType:int; mItemId:int; mItemNum:int.
        /// </summary>
        public SkyTempleItem(List<TextProtocolData> dataList, ref int offset)
        {
            mItemType = (int)dataList[offset].mValue;
            offset += 1;
            mItemId = (int)dataList[offset].mValue;
            offset += 1;
            mItemNum = (int)dataList[offset].mValue;
            offset += 1;
        }
    }
}
