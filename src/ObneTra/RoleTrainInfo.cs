/*
 * Reads one role's training state from a byte buffer at an offset the caller holds: 8 i32 values,
 * three bool bytes, then 9 i32 values, moving that offset past each field. Apart from mRoleID and
 * mPropertyMax, the fields come in triples ordered command, blood, wise, and the three values of a
 * triple sit next to each other in the buffer.
 */
using System;

namespace ObneTra
{
    /// <summary>
    /// Training state of one role (C2S_GetSingleTrainInfo, C2S_GetTrainInfo). mPercentFor* is in
    /// hundredths of a percent.
    /// </summary>
    public class RoleTrainInfo
    {
        public int mRoleID;
        public int mCommand;
        public int mBlood;
        public int mWise;
        public int mCulturedCommand;
        public int mCulturedBlood;
        public int mCulturedWise;
        public int mPropertyMax;
        /// <summary>
        /// Each flag is true only when its byte is exactly 1; a byte of 0, 2 or any other value
        /// gives false.
        /// </summary>
        public bool mIsCulturedCommandMax;
        public bool mIsCulturedBloodMax;
        public bool mIsCulturedWiseMax;
        public int mSophisticateNeedForCommand;
        public int mSophisticateNeedForBlood;
        public int mSophisticateNeedForWise;
        /// <summary>
        /// Example: a value of 2500 is 25.00 percent and 10000 is 100 percent; divide by 100 to get
        /// the percent.
        /// </summary>
        public int mPercentForCommand;
        public int mPercentForBlood;
        public int mPercentForWise;
        public int mGoldMoneyNeedForCommand;
        public int mGoldMoneyNeedForBlood;
        public int mGoldMoneyNeedForWise;
        /// <summary>
        /// Layout: mRoleID:i32; mCommand:i32; mBlood:i32; mWise:i32; mCulturedCommand:i32;
        /// mCulturedBlood:i32; mCulturedWise:i32; mPropertyMax:i32; mIsCulturedCommandMax:u8 bool;
        /// mIsCulturedBloodMax:u8 bool; mIsCulturedWiseMax:u8 bool;
        /// mSophisticateNeedForCommand:i32; mSophisticateNeedForBlood:i32;
        /// mSophisticateNeedForWise:i32; mPercentForCommand:i32; mPercentForBlood:i32;
        /// mPercentForWise:i32; mGoldMoneyNeedForCommand:i32; mGoldMoneyNeedForBlood:i32;
        /// mGoldMoneyNeedForWise:i32.
        /// </summary>
        public RoleTrainInfo(byte[] data, ref int offset)
        {
            // A short buffer makes a read throw partway through. Because offset is a ref
            // parameter, the caller keeps the offset already moved past the fields read so far.
            this.mRoleID = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mCommand = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mBlood = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mWise = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mCulturedCommand = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mCulturedBlood = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mCulturedWise = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mPropertyMax = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            // The three flags take one byte each, so mSophisticateNeedForCommand starts three
            // bytes after mPropertyMax ends.
            this.mIsCulturedCommandMax = (data[offset] == 1);
            offset += Global.SIZE_BYTE;
            this.mIsCulturedBloodMax = (data[offset] == 1);
            offset += Global.SIZE_BYTE;
            this.mIsCulturedWiseMax = (data[offset] == 1);
            offset += Global.SIZE_BYTE;
            this.mSophisticateNeedForCommand = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mSophisticateNeedForBlood = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mSophisticateNeedForWise = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mPercentForCommand = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mPercentForBlood = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mPercentForWise = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            // These last three reads leave offset just past mGoldMoneyNeedForWise, so a caller
            // reading several roles can call this constructor again with the same offset.
            this.mGoldMoneyNeedForCommand = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mGoldMoneyNeedForBlood = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mGoldMoneyNeedForWise = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
        }
    }
}
