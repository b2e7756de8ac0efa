using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_GetDailyLoginAwardInfo.
    /// </summary>
    public class DailyLoginAwardInfo
    {
        public int mDays;
        public List<DailyLoginInfo> mLoginInfo;
        /// <summary>
        /// Reward text of each login day, indexed by DailyLoginInfo.mDay (days 1 to 7): the client's own table,
        /// as DailyAwardInfo.g_rewardvalue holds the activity rewards' (the reply carries no texts).
        /// </summary>
        public static string[] g_rewardvalue = {string.Empty, "5000银币", "10体力", "1000阅历", "10元宝", "20000银币", "20体力", "50元宝"};
        /// <summary>
        /// List layout: mDays:int; mLoginInfo:int count, then that many <DailyLoginInfo>.
        /// </summary>
        public DailyLoginAwardInfo(List<TextProtocolData> dataList, ref int offset)
        {
            mDays = (int)dataList[offset].mValue;
            offset += 1;
            int loginInfoNum = (int)dataList[offset].mValue;
            offset += 1;
            mLoginInfo = new List<DailyLoginInfo>();
            for (int i = 0; i < loginInfoNum; ++i)
            {
                mLoginInfo.Add(new DailyLoginInfo(dataList, ref offset));
            }
        }
    }
}
