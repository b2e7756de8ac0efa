using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// Rewards of one farmed sky temple hall (S2C_FarmSkyTemple, from index 3).
    /// </summary>
    public class SkyTempleGetReward
    {
        public int mSophisticate;
        public int mItemNum;
        public List<SkyTempleItem> mItems;
        /// <summary>
        /// List layout: mSophisticate:int; mItems:int count, then that many <SkyTempleItem>.
        /// </summary>
        public SkyTempleGetReward(List<TextProtocolData> dataList, ref int offset)
        {
            mSophisticate = (int)dataList[offset].mValue;
            offset += 1;
            mItemNum = (int)dataList[offset].mValue;
            offset += 1;
            mItems = new List<SkyTempleItem>();
            for (int i = 0; i < mItemNum; ++i)
            {
                mItems.Add(new SkyTempleItem(dataList, ref offset));
            }
        }
    }
}
