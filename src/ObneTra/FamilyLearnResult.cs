/*
 * Parses the answer to a family learn request: the result code is cast from an int, so a number
 * outside FamilyLearnResultType still passes as that enum; the full flag is true only for 1; then
 * come a member count and the members.
 */
using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_FamilyLearn.
    /// </summary>
    public class FamilyLearnResult
    {
        public FamilyLearnResultType mResult;
        public bool mFull;
        public List<FamilyLearnMemberInfo> mMembers;
        /// <summary>
        /// List layout: mResult:int(FamilyLearnResultType); mFull:int(1=true); mMembers:int count,
        /// then that many <FamilyLearnMemberInfo>.
        /// </summary>
        public FamilyLearnResult(List<TextProtocolData> dataList, ref int offset)
        {
            mResult = (FamilyLearnResultType)(int)dataList[offset].mValue;
            offset += 1;
            mFull = (int)dataList[offset].mValue == 1;
            offset += 1;
            // For example, a count of 2 reads six more rows after this one, three per member.
            int membersNum = (int)dataList[offset].mValue;
            offset += 1;
            mMembers = new List<FamilyLearnMemberInfo>();
            for (int i = 0; i < membersNum; ++i)
            {
                mMembers.Add(new FamilyLearnMemberInfo(dataList, ref offset));
            }
        }
    }
}
