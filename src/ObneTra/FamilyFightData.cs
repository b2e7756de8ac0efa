/*
 * Reads the family fight state from a parsed text message: eight int values taken in order from
 * the shared list, each one moving the caller's offset on by one, so the offset ends eight past
 * where it started and the next reader picks up there.
 */
using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// Family fight state (S2C_FamilyFight "info", from index 1).
    /// </summary>
    public class FamilyFightData
    {
        public int bossid;
        public int nextbossid;
        public int curlvl;
        public int maxlvl;
        public int curJx;
        public int maxJx;
        public int money;
        public int credit;
        /// <summary>
        /// List layout: bossid:int; nextbossid:int; curlvl:int; maxlvl:int; curJx:int; maxJx:int;
        /// money:int; credit:int.
        /// </summary>
        public FamilyFightData(List<TextProtocolData> dataList, ref int offset)
        {
            // Each value is unboxed straight to int, so a row holding another type, or a list
            // ending early, throws here.
            bossid = (int)dataList[offset].mValue;
            offset += 1;
            nextbossid = (int)dataList[offset].mValue;
            offset += 1;
            curlvl = (int)dataList[offset].mValue;
            offset += 1;
            maxlvl = (int)dataList[offset].mValue;
            offset += 1;
            curJx = (int)dataList[offset].mValue;
            offset += 1;
            maxJx = (int)dataList[offset].mValue;
            offset += 1;
            money = (int)dataList[offset].mValue;
            offset += 1;
            credit = (int)dataList[offset].mValue;
            offset += 1;
        }
    }
}
