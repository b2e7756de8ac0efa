using System;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_GetSkillInfo: the main role's skill and what its upgrade needs.
    /// </summary>
    public class RoleSkillInfo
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
        public RoleSkillInfo(byte[] data, ref int offset)
        {
            this.mSkillID = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mNextSkillID = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mCanUpgrade = (data[offset] == 1);
            offset += Global.SIZE_BYTE;
            this.mLevelLimitation = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mSophisticateLimitation = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
        }
    }
}
