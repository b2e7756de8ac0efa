/*
 * Reads an open-menu message from a byte buffer: a 32-bit NPC id, a 16-bit item count and a 16-bit
 * message length, then the item slots and the message, advancing the caller's offset past each
 * part.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace ObneTra
{
    public class SOpenMenu
    {
        public int mNpcID;

        public int mMenuItemNum;

        public int mMessageLength;

        public List<string> mMenuItems;

        public string mMessage;

        public SOpenMenu(byte[] data, ref int offset)
        {
            mNpcID = BitConverter.ToInt32(data, offset);
            offset += 4;
            mMenuItemNum = BitConverter.ToInt16(data, offset);
            offset += 2;
            mMessageLength = BitConverter.ToInt16(data, offset);
            offset += 2;

            mMenuItems = new List<string>();
            for (int i = 0; i < mMenuItemNum; ++i)
            {
                // Each item occupies a fixed 64-byte slot, and its NUL padding is removed.
                string tmp = Encoding.UTF8.GetString(data, offset, 64).Replace("\0", string.Empty);
                offset += 64;

                mMenuItems.Add(tmp);
            }

            // The message is read with exactly the stated byte length and, unlike the items, keeps
            // any NUL characters.
            mMessage = Encoding.UTF8.GetString(data, offset, mMessageLength);
            offset += mMessageLength;
        }
    }
}
