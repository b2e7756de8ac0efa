/*
 * Decodes the training info as two lists read one after the other, each starting with a one-byte
 * count. RoleCTrainInfo and RoleCTrainOption each advance the shared offset past their own entry.
 */
using System;
using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_GetCTrainInfo.
    /// </summary>
    public class CTrainInfo
    {
        public List<RoleCTrainInfo> mCTrainInfo;
        public List<RoleCTrainOption> mGoldMoneyOption;
        /// <summary>
        /// Layout: mCTrainInfo:u8 count, then that many <RoleCTrainInfo>; mGoldMoneyOption:u8
        /// count, then that many <RoleCTrainOption>.
        /// </summary>
        public CTrainInfo(byte[] data, ref int offset)
        {
            int cTrainInfoNum = data[offset];
            offset += Global.SIZE_BYTE;
            this.mCTrainInfo = new List<RoleCTrainInfo>();
            for (int i = 0; i < cTrainInfoNum; ++i)
            {
                this.mCTrainInfo.Add(new RoleCTrainInfo(data, ref offset));
            }
            // The second count is read wherever the first loop left offset, so a wrongly sized
            // RoleCTrainInfo would misread this byte and every option after it. A count of zero
            // gives an empty list.
            int goldMoneyOptionNum = data[offset];
            offset += Global.SIZE_BYTE;
            this.mGoldMoneyOption = new List<RoleCTrainOption>();
            for (int i = 0; i < goldMoneyOptionNum; ++i)
            {
                this.mGoldMoneyOption.Add(new RoleCTrainOption(data, ref offset));
            }
        }
    }
}
