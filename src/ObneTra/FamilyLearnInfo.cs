/*
 * Parses the family learn state from a text message list: two int flags, true only when exactly 1,
 * then a member count and that many members, each of which moves the shared offset on by three.
 */
using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_GetFamilyLearnInfo.
    /// </summary>
    public class FamilyLearnInfo
    {
        public bool mCanGetAward;
        public bool mHasFinished;
        public List<FamilyLearnMemberInfo> mMembers;
        /// <summary>
        /// List layout: mCanGetAward:int(1=true); mHasFinished:int(1=true); mMembers:int count,
        /// then that many <FamilyLearnMemberInfo>.
        /// </summary>
        public FamilyLearnInfo(List<TextProtocolData> dataList, ref int offset)
        {
            mCanGetAward = (int)dataList[offset].mValue == 1;
            offset += 1;
            mHasFinished = (int)dataList[offset].mValue == 1;
            offset += 1;
            int membersNum = (int)dataList[offset].mValue;
            offset += 1;
            mMembers = new List<FamilyLearnMemberInfo>();
            // A count of zero or less leaves mMembers empty, not null.
            for (int i = 0; i < membersNum; ++i)
            {
                mMembers.Add(new FamilyLearnMemberInfo(dataList, ref offset));
            }
        }
    }
}
