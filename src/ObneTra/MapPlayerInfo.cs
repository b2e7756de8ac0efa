/*
 * Reads one map player record of 155 bytes from a byte buffer. The fields are an index, then
 * 64-byte name and family-name fields, three single-byte fields, a 4-byte wrap ID, two 4-byte
 * float coordinates and a 4-byte hull ID. The offset advances past each field in turn.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ObneTra
{
    public class MapPlayerInfo
    {
        public int mIndex;
        public string mName;
        public string mFamilyName;
        public int mStatus;
        public int mJob;
        public int mGender;
        public int mWrapId;
        public float mMapX;
        public float mMapY;
        public int mEquipHullID;
        public MapPlayerInfo(byte[] data, ref int offset)
        {
            this.mIndex = BitConverter.ToInt32(data, offset);
            offset += 4;
            this.mName = UTF8Encoding.UTF8.GetString(data, offset, 64);
            offset += 64;
            // The 64-byte field is padded with NULs, and Remove keeps only the text before the
            // first one. If a field has no NUL, IndexOf returns -1 and Remove throws
            // ArgumentOutOfRangeException.
            this.mName = this.mName.Remove(this.mName.IndexOf('\0'));
            this.mFamilyName = UTF8Encoding.UTF8.GetString(data, offset, 64);
            offset += 64;
            this.mFamilyName = this.mFamilyName.Remove(this.mFamilyName.IndexOf('\0'));
            // Status, job and gender are each read from one byte, so their values range from 0 to
            // 255.
            this.mStatus = data[offset];
            offset++;
            this.mJob = data[offset];
            offset++;
            this.mGender = data[offset];
            offset++;
            this.mWrapId = BitConverter.ToInt32(data, offset);
            offset += 4;
            this.mMapX = BitConverter.ToSingle(data, offset);
            offset += 4;
            this.mMapY = BitConverter.ToSingle(data, offset);
            offset += 4;
            this.mEquipHullID = BitConverter.ToInt32(data, offset);
            offset += 4;
        }
    }
}
