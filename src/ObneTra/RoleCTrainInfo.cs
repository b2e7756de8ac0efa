using System;

namespace ObneTra
{
    /// <summary>
    /// Training values of one role, each as command, blood, wise. mLastPlusValue is a trained
    /// result not yet
    /// applied, -1 where there is none.
    /// </summary>
    public class RoleCTrainInfo
    {
        public int mRoleServerIndex;
        public int mRoleID;
        public int mNeedMoney;
        public int[] mBaseValue;
        public int[] mPrePlusValue;
        public int[] mMaxPlusValue;
        public int[] mLastPlusValue;
        /// <summary>
        /// Layout: mRoleServerIndex:i32; mRoleID:i32; mNeedMoney:i32; mBaseValue:3 x i32;
        /// mPrePlusValue:3 x i32; mMaxPlusValue:3 x i32; mLastPlusValue:3 x i32.
        /// </summary>
        public RoleCTrainInfo(byte[] data, ref int offset)
        {
            this.mRoleServerIndex = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mRoleID = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mNeedMoney = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mBaseValue = new int[3];
            for (int i = 0; i < 3; ++i)
            {
                this.mBaseValue[i] = BitConverter.ToInt32(data, offset);
                offset += Global.SIZE_INT;
            }
            this.mPrePlusValue = new int[3];
            for (int i = 0; i < 3; ++i)
            {
                this.mPrePlusValue[i] = BitConverter.ToInt32(data, offset);
                offset += Global.SIZE_INT;
            }
            this.mMaxPlusValue = new int[3];
            for (int i = 0; i < 3; ++i)
            {
                this.mMaxPlusValue[i] = BitConverter.ToInt32(data, offset);
                offset += Global.SIZE_INT;
            }
            this.mLastPlusValue = new int[3];
            for (int i = 0; i < 3; ++i)
            {
                this.mLastPlusValue[i] = BitConverter.ToInt32(data, offset);
                offset += Global.SIZE_INT;
            }
        }
    }
}
