using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_GetFamilyWaterInfo.
    /// </summary>
    public class FamilyWaterInfo
    {
        /// <summary>
        /// What the tree bears once its growth reaches mWaterNeed.
        /// </summary>
        public class AwardInfo
        {
            public int mWaterNeed;
            public string mName;
            /// <summary>
            /// List layout: mWaterNeed:int; mName:string.
            /// </summary>
            public AwardInfo(List<TextProtocolData> dataList, ref int offset)
            {
                mWaterNeed = (int)dataList[offset].mValue;
                offset += 1;
                mName = (string)dataList[offset].mValue;
                offset += 1;
            }
        }
        /// <summary>
        /// A way of watering; a negative mGoldMoneyNeed is the VIP level it needs.
        /// </summary>
        public class WaterInfo
        {
            public string mName;
            public int mGoldMoneyNeed;
            public int mWaterProduced;
            /// <summary>
            /// List layout: mName:string; mGoldMoneyNeed:int; mWaterProduced:int.
            /// </summary>
            public WaterInfo(List<TextProtocolData> dataList, ref int offset)
            {
                mName = (string)dataList[offset].mValue;
                offset += 1;
                mGoldMoneyNeed = (int)dataList[offset].mValue;
                offset += 1;
                mWaterProduced = (int)dataList[offset].mValue;
                offset += 1;
            }
        }
        public int mWater;
        public bool mHasWatered;
        public List<AwardInfo> mAwardInfo;
        public List<WaterInfo> mWaterInfo;
        /// <summary>
        /// List layout: mWater:int; mHasWatered:int(1=true); mAwardInfo:int count, then that many
        /// <AwardInfo>; mWaterInfo:int count, then that many <WaterInfo>.
        /// </summary>
        public FamilyWaterInfo(List<TextProtocolData> dataList, ref int offset)
        {
            mWater = (int)dataList[offset].mValue;
            offset += 1;
            mHasWatered = (int)dataList[offset].mValue == 1;
            offset += 1;
            int awardInfoNum = (int)dataList[offset].mValue;
            offset += 1;
            mAwardInfo = new List<AwardInfo>();
            for (int i = 0; i < awardInfoNum; ++i)
            {
                mAwardInfo.Add(new AwardInfo(dataList, ref offset));
            }
            int waterInfoNum = (int)dataList[offset].mValue;
            offset += 1;
            mWaterInfo = new List<WaterInfo>();
            for (int i = 0; i < waterInfoNum; ++i)
            {
                mWaterInfo.Add(new WaterInfo(dataList, ref offset));
            }
        }
    }
}
