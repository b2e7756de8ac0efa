/*
 * Reads one passive skill entry from a binary reply, starting at a given offset, and moves that
 * offset past it so the caller can read the next entry. The reads cover 17 bytes: four i32 values
 * and one flag byte.
 */
using System;

namespace ObneTra
{
    /// <summary>
    /// One passive skill of the C2S_GetPassiveSkillInfo reply.
    /// </summary>
    public class PassiveSkillInfo
    {
        public int mSkillID;
        public int mNextSkillID;
        public bool mCanUpgrade;
        public int mLevelLimitation;
        public int mSophisticateLimitation;
        /// <summary>
        /// Layout: mSkillID:i32; mNextSkillID:i32; mCanUpgrade:u8 bool; mLevelLimitation:i32;
        /// mSophisticateLimitation:i32.
        /// </summary>
        public PassiveSkillInfo(byte[] data, ref int offset)
        {
            this.mSkillID = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mNextSkillID = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            // Only the byte value 1 counts as true. A byte of 2 reads as false.
            this.mCanUpgrade = (data[offset] == 1);
            offset += Global.SIZE_BYTE;
            this.mLevelLimitation = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mSophisticateLimitation = BitConverter.ToInt32(data, offset);
            // After this the offset points at the next entry, or at whatever follows the list.
            offset += Global.SIZE_INT;
        }
    }
}
