/*
 * Decodes the reply to a training roll: a one-byte outcome, then the role's server index and three
 * new bonus values.
 */
using System;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_CTrain.
    /// </summary>
    public class CTrainResult
    {
        public RoleCTrainResult mResult;
        public int mRoleServerIndex;
        public int[] mNewPlusValue;
        /// <summary>
        /// Layout: mResult:u8(RoleCTrainResult); mRoleServerIndex:i32; mNewPlusValue:3 x i32.
        /// </summary>
        public CTrainResult(byte[] data, ref int offset)
        {
            // The byte is cast to RoleCTrainResult without a check, so a value with no named
            // member still gives an enum holding that number. The index and values are read
            // whatever the outcome.
            this.mResult = (RoleCTrainResult)data[offset];
            offset += Global.SIZE_BYTE;
            this.mRoleServerIndex = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mNewPlusValue = new int[3];
            for (int i = 0; i < 3; ++i)
            {
                this.mNewPlusValue[i] = BitConverter.ToInt32(data, offset);
                offset += Global.SIZE_INT;
            }
        }
    }
}
