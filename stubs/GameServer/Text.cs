// Stand-in for the game's servers (see Program.cs): the text protocol (code 50), both ways.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GameServer
{
    /// <summary>
    /// A text message: [u8 50][i16 n][n bytes of values]; the first value is the name. A value is
    /// an int [u8 0][i32] or a string [u8 1][i16 UTF-8 byte count][UTF-8].
    /// </summary>
    internal class Text
    {
        public const int CODE = 50;

        private MemoryStream mValues = new MemoryStream();

        public Text(string name)
        {
            Add(name);
        }

        public Text Add(int value)
        {
            mValues.WriteByte(0);
            mValues.Write(BitConverter.GetBytes(value), 0, 4);
            return this;
        }

        public Text Add(bool value)
        {
            return Add(value ? 1 : 0);
        }

        public Text Add(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            mValues.WriteByte(1);
            mValues.Write(BitConverter.GetBytes((short)bytes.Length), 0, 2);
            mValues.Write(bytes, 0, bytes.Length);
            return this;
        }

        public byte[] ToArray()
        {
            byte[] values = mValues.ToArray();
            return new Writer(CODE).I16(values.Length).Bytes(values).ToArray();
        }

        /// <summary>
        /// Reads a request's values (after its i16 count at offset 1): the name first, then the
        /// ints (boxed) and strings.
        /// </summary>
        public static List<object> Decode(byte[] data)
        {
            List<object> values = new List<object>();
            int offset = 3;
            int end = 3 + BitConverter.ToInt16(data, 1);
            while (offset < end)
            {
                if (data[offset] == 0)
                {
                    values.Add(BitConverter.ToInt32(data, offset + 1));
                    offset += 5;
                }
                else
                {
                    int size = BitConverter.ToInt16(data, offset + 1);
                    values.Add(Encoding.UTF8.GetString(data, offset + 3, size));
                    offset += 3 + size;
                }
            }
            return values;
        }
    }
}
