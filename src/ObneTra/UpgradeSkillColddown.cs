/*
 * Reads a one-byte flag and then an int from data at offset, moving offset past both so the caller
 * can go on reading from there.
 */
using System;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_GetUpgradeSkillColddown.
    /// </summary>
    public class UpgradeSkillColddown
    {
        public bool mCanStrengthen;
        public int mColddown;
        /// <summary>
        /// Layout: mCanStrengthen:u8 bool; mColddown:i32.
        /// </summary>
        public UpgradeSkillColddown(byte[] data, ref int offset)
        {
            // Only a byte of exactly 1 gives true; 2 or any other nonzero value gives false.
            this.mCanStrengthen = (data[offset] == 1);
            offset += Global.SIZE_BYTE;
            this.mColddown = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
        }
    }
}
