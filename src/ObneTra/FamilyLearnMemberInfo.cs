using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// A slot of the family learn team; an empty mShowName is an open slot.
    /// </summary>
    public class FamilyLearnMemberInfo
    {
        public string mShowName;
        public int mJob;
        public int mGender;
        /// <summary>
        /// List layout: mShowName:string; mJob:int; mGender:int.
        /// </summary>
        public FamilyLearnMemberInfo(List<TextProtocolData> dataList, ref int offset)
        {
            mShowName = (string)dataList[offset].mValue;
            offset += 1;
            mJob = (int)dataList[offset].mValue;
            offset += 1;
            mGender = (int)dataList[offset].mValue;
            offset += 1;
        }
    }
}
