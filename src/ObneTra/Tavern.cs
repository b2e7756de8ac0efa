/*
 * Decodes the tavern reply: a four-byte credit, a two-byte signed role count, then that many
 * roles, each advancing the same shared offset by its own size.
 */
using System;
using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_GetTavernInfo.
    /// </summary>
    public class Tavern
    {
        public int mCredit;
        public int mTavernRoleNum;
        public List<TavernRole> mTavernRoles;
        /// <summary>
        /// Layout: mCredit:i32; mTavernRoles:i16 count, then that many <TavernRole>.
        /// </summary>
        public Tavern(byte[] data, ref int offset)
        {
            this.mCredit = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            // The count is signed 16-bit; a negative count leaves the role list empty because the
            // loop never runs.
            this.mTavernRoleNum = BitConverter.ToInt16(data, offset);
            offset += Global.SIZE_SHORT;
            this.mTavernRoles = new List<TavernRole>();
            for (int i = 0; i < this.mTavernRoleNum; ++i)
            {
                this.mTavernRoles.Add(new TavernRole(data, ref offset));
            }
        }
    }
}
