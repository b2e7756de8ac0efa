/*
 * Decodes the result of applying a training roll: the role's server index followed by its three
 * new bonus values, with offset moved past all four integers.
 */
using System;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_ApplyCTrainResult.
    /// </summary>
    public class CTrainApplyResult
    {
        public int mRoleServerIndex;
        public int[] mNewPlusValue;
        /// <summary>
        /// Layout: mRoleServerIndex:i32; mNewPlusValue:3 x i32.
        /// </summary>
        public CTrainApplyResult(byte[] data, ref int offset)
        {
            this.mRoleServerIndex = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            // The length of three is fixed in code and not read from the data, so the message must
            // carry exactly three values.
            this.mNewPlusValue = new int[3];
            for (int i = 0; i < 3; ++i)
            {
                this.mNewPlusValue[i] = BitConverter.ToInt32(data, offset);
                offset += Global.SIZE_INT;
            }
        }
    }
}
