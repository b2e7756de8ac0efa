/*
 * Reads a menu from a byte buffer at offset: a 16-bit count in the platform's byte order, then
 * that many 64-byte UTF-8 name slots with NUL characters removed, moving the caller's offset past
 * all of it.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace ObneTra
{
    public class SMenu
    {
        public int mMenuItemNum;

        public List<string> mMenuItems;

        public SMenu(byte[] data, ref int offset)
        {
            mMenuItemNum = BitConverter.ToInt16(data, offset);
            offset += 2;

            mMenuItems = new List<string>();
            for (int i = 0; i < mMenuItemNum; ++i)
            {
                string tmp = Encoding.UTF8.GetString(data, offset, 64).Replace("\0", string.Empty);
                offset += 64;

                mMenuItems.Add(tmp);
            }
        }
    }
}
