using System;
using System.Text;

namespace ObneTra
{
    /// <summary>
    /// One recent arena fight; mTime is seconds ago, mRank the new rank or -1.
    /// </summary>
    public class ArenaFightRecord
    {
        public int mTime;
        public bool mIsAttack;
        public bool mIsWin;
        public string mOtherName;
        public int mRank;
        /// <summary>
        /// Layout: mTime:i32; mIsAttack:u8 bool; mIsWin:u8 bool; mOtherName:name64; mRank:i32.
        /// </summary>
        public ArenaFightRecord(byte[] data, ref int offset)
        {
            this.mTime = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mIsAttack = (data[offset] == 1);
            offset += Global.SIZE_BYTE;
            this.mIsWin = (data[offset] == 1);
            offset += Global.SIZE_BYTE;
            this.mOtherName = Encoding.UTF8.GetString(data, offset, 64).Replace("\0", string.Empty);
            offset += 64;
            this.mRank = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
        }
    }
}
