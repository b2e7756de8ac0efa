using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// Reward preview of a sky temple hall (S2C_GetSkyTempleReward, from index 2); mItems are stone
    /// item IDs.
    /// </summary>
    public class SkyTempleRewardInfo
    {
        public int mSophisticate;
        public int mItemNum;
        public List<int> mItems;
        /// <summary>
        /// List layout: mSophisticate:int; mItems:int count, then that many int.
        /// </summary>
        public SkyTempleRewardInfo(List<TextProtocolData> dataList, ref int offset)
        {
            mSophisticate = (int)dataList[offset].mValue;
            offset += 1;
            mItemNum = (int)dataList[offset].mValue;
            offset += 1;
            mItems = new List<int>();
            for (int i = 0; i < mItemNum; ++i)
            {
                mItems.Add((int)dataList[offset].mValue);
                offset += 1;
            }
        }
    }
}
