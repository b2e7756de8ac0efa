using System;
using System.Collections.Generic;
using System.Text;

namespace ObneTra
{
    /// <summary>
    /// A text message: a name and the ints and strings pushed after it. mData[0..mOffset) holds
    /// the name, then each pushed value, every one as a type byte and its value:
    ///   int:    [u8 0][i32]
    ///   string: [u8 1][i16 UTF-8 byte count][UTF-8 bytes]   (the name is a string)
    /// GameClient.sendTextProtocol sends it as [u8 50][i16 mOffset][mData]; the server's text
    /// messages come back in the same form and decode turns them into a name and values.
    /// </summary>
    public class TextProtocol
    {
        private const byte TYPE_INT = 0;
        private const byte TYPE_STRING = 1;

        public byte[] mData = new byte[256];
        public int mOffset;

        public TextProtocol(string name)
        {
            push(name);
        }

        public void push(int value)
        {
            reserve(1 + 4);
            mData[mOffset] = TYPE_INT;
            Array.Copy(BitConverter.GetBytes(value), 0, mData, mOffset + 1, 4);
            mOffset += 1 + 4;
        }

        public void push(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            reserve(1 + 2 + bytes.Length);
            mData[mOffset] = TYPE_STRING;
            Array.Copy(BitConverter.GetBytes((short)bytes.Length), 0, mData, mOffset + 1, 2);
            Array.Copy(bytes, 0, mData, mOffset + 3, bytes.Length);
            mOffset += 1 + 2 + bytes.Length;
        }

        private void reserve(int size)
        {
            if (mOffset + size > mData.Length)
                Array.Resize(ref mData, Math.Max(mData.Length * 2, mOffset + size));
        }

        /// <summary>
        /// Reads the values in data[offset..offset+length) into dataList and returns the name
        /// (the first value).
        /// </summary>
        public static string decode(byte[] data, int offset, int length, List<TextProtocolData> dataList)
        {
            int end = offset + length;
            string name = null;
            while (offset < end)
            {
                object value;
                if (data[offset] == TYPE_INT)
                {
                    value = BitConverter.ToInt32(data, offset + 1);
                    offset += 1 + 4;
                }
                else
                {
                    int size = BitConverter.ToInt16(data, offset + 1);
                    value = Encoding.UTF8.GetString(data, offset + 3, size);
                    offset += 1 + 2 + size;
                }
                if (name == null)
                    name = (string)value;
                else
                    dataList.Add(new TextProtocolData(value));
            }
            return name;
        }
    }
}
