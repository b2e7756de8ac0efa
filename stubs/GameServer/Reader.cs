// Stand-in for the game's servers (see Program.cs): reads a request's body as GameClient wrote it.
using System;
using System.Text;

namespace GameServer
{
    internal class Reader
    {
        private byte[] mData;
        private int mOffset;

        public Reader(byte[] data, int offset)
        {
            mData = data;
            mOffset = offset;
        }

        public int U8()
        {
            return mOffset < mData.Length ? mData[mOffset++] : 0;
        }

        public int I16()
        {
            short value = BitConverter.ToInt16(mData, mOffset);
            mOffset += 2;
            return value;
        }

        public int I32()
        {
            int value = BitConverter.ToInt32(mData, mOffset);
            mOffset += 4;
            return value;
        }

        public float F32()
        {
            float value = BitConverter.ToSingle(mData, mOffset);
            mOffset += 4;
            return value;
        }

        /// <summary>
        /// A zero-padded UTF-8 field of size bytes (64 for names, 128 for the identify code).
        /// </summary>
        public string Fixed(int size)
        {
            string value = Encoding.UTF8.GetString(mData, mOffset, Math.Min(size, mData.Length - mOffset));
            mOffset += size;
            int end = value.IndexOf('\0');
            return end < 0 ? value : value.Substring(0, end);
        }

        public string Chars(int size)
        {
            string value = Encoding.UTF8.GetString(mData, mOffset, size);
            mOffset += size;
            return value;
        }
    }
}
