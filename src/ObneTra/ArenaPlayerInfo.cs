/*
 * Decodes one ladder entry and leaves offset just past it, so ArenaInfo's loops can read the next
 * entry straight away.
 */
using System;
using System.Text;

namespace ObneTra
{
    /// <summary>
    /// A player on the arena ladder.
    /// </summary>
    public class ArenaPlayerInfo
    {
        public int mIndex;
        public int mRank;
        public string mName;
        public int mLevel;
        public int mJob;
        public int mGender;
        /// <summary>
        /// Layout: mIndex:i32; mRank:i32; mName:name64; mLevel:i32; mJob:u8; mGender:u8.
        /// </summary>
        public ArenaPlayerInfo(byte[] data, ref int offset)
        {
            this.mIndex = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mRank = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            // The name always takes 64 bytes, however long it is. Every NUL is removed, so "Ann"
            // followed by 61 zero bytes becomes "Ann".
            this.mName = Encoding.UTF8.GetString(data, offset, 64).Replace("\0", string.Empty);
            offset += 64;
            this.mLevel = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            // Job and gender each come from one unsigned byte, so each holds a value from 0 to
            // 255.
            this.mJob = data[offset];
            offset += Global.SIZE_BYTE;
            this.mGender = data[offset];
            offset += Global.SIZE_BYTE;
        }
    }
}
