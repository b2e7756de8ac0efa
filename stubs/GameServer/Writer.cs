// Stand-in for the game's servers (see Program.cs): builds one message in the client's layout.
using System;
using System.IO;
using System.Text;

namespace GameServer
{
    /// <summary>
    /// One message: byte 0 = code, then the values in the order the client reads them
    /// (little-endian numbers, bool = u8, names = 64 bytes UTF-8 zero padded, str = i32 count + UTF-8).
    /// </summary>
    internal class Writer
    {
        private MemoryStream mStream = new MemoryStream();

        public Writer(int code)
        {
            U8(code);
        }

        public Writer U8(int value)
        {
            mStream.WriteByte((byte)value);
            return this;
        }

        public Writer Bool(bool value)
        {
            return U8(value ? 1 : 0);
        }

        public Writer I16(int value)
        {
            return Bytes(BitConverter.GetBytes((short)value));
        }

        public Writer I32(int value)
        {
            return Bytes(BitConverter.GetBytes(value));
        }

        public Writer F32(float value)
        {
            return Bytes(BitConverter.GetBytes(value));
        }

        public Writer Name(string value)
        {
            return Fixed(value, 64);
        }

        public Writer Fixed(string value, int size)
        {
            byte[] field = new byte[size];
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            Array.Copy(bytes, field, Math.Min(bytes.Length, size));
            return Bytes(field);
        }

        public Writer Str(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            I32(bytes.Length);
            return Bytes(bytes);
        }

        public Writer Bytes(byte[] bytes)
        {
            mStream.Write(bytes, 0, bytes.Length);
            return this;
        }

        public byte[] ToArray()
        {
            return mStream.ToArray();
        }
    }
}
