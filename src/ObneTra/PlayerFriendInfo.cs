/*
 * Reads one friend entry from a binary reply, starting at a given offset, and leaves the offset
 * just past it. The reads cover 75 bytes, so a list of n friends takes 75 × n bytes after its
 * count.
 */
using System;
using System.Text;

namespace ObneTra
{
    /// <summary>
    /// One friend of the C2S_GetFriendList reply.
    /// </summary>
    public class PlayerFriendInfo
    {
        public int mIndex;
        public string mName;
        public int mLevel;
        public int mJob;
        public int mGender;
        public bool mIsOnline;
        /// <summary>
        /// Layout: mIndex:i32; mName:name64; mLevel:i32; mJob:u8; mGender:u8; mIsOnline:u8 bool.
        /// </summary>
        public PlayerFriendInfo(byte[] data, ref int offset)
        {
            this.mIndex = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            // Zero padding is removed, so "Ann" followed by 61 zero bytes becomes "Ann". The
            // offset still moves the full 64 bytes.
            this.mName = Encoding.UTF8.GetString(data, offset, 64).Replace("\0", string.Empty);
            offset += 64;
            this.mLevel = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mJob = data[offset];
            offset += Global.SIZE_BYTE;
            this.mGender = data[offset];
            offset += Global.SIZE_BYTE;
            // Only the byte value 1 means online. Any other byte value reads as offline.
            this.mIsOnline = (data[offset] == 1);
            offset += Global.SIZE_BYTE;
        }
    }
}
