using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_FamilyWater.
    /// </summary>
    public class FamilyWaterResult
    {
        public FamilyWaterResultType mResult;
        /// <summary>
        /// List layout: mResult:int(FamilyWaterResultType).
        /// </summary>
        public FamilyWaterResult(List<TextProtocolData> dataList, ref int offset)
        {
            mResult = (FamilyWaterResultType)(int)dataList[offset].mValue;
            offset += 1;
        }
    }
}
