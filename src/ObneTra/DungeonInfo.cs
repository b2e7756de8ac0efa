/*
 * Reads one dungeon record from a byte buffer: a 4-byte ID, then a flag byte that counts as true
 * only when it equals 1. The shared offset advances by 5 in total.
 */
using System;

namespace ObneTra
{
    public class DungeonInfo
    {
        public int mDungeonID;
        public bool mOk;
        public DungeonInfo(byte[] data, ref int offset)
        {
            this.mDungeonID = BitConverter.ToInt32(data, offset);
            offset += 4;
            this.mOk = (data[offset] == 1);
            offset++;
        }
    }
}
