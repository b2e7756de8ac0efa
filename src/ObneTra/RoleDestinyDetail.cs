using System;
using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// Destinies a role wears (C2S_GetRoleDestinyDetail). Slots below
    /// mDestinyOpened are open; each Item's mPosition is its slot.
    /// </summary>
    public class RoleDestinyDetail
    {
        public int mRoleIndex;
        public int mDestinyOpened;
        public List<Item> mDestiny;
        /// <summary>
        /// Layout: mRoleIndex:i32; mDestinyOpened:u8; mDestiny:u8 count, then that many <Item>.
        /// </summary>
        public RoleDestinyDetail(byte[] data, ref int offset)
        {
            this.mRoleIndex = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mDestinyOpened = data[offset];
            offset += Global.SIZE_BYTE;
            int destinyNum = data[offset];
            offset += Global.SIZE_BYTE;
            this.mDestiny = new List<Item>();
            for (int i = 0; i < destinyNum; ++i)
            {
                this.mDestiny.Add(new Item(data, ref offset));
            }
        }
    }
}
