using System;
using System.Collections.Generic;
using System.Text;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_GetAccountDetailInfo. CurFormation is not on the wire; it is set from the
    /// C2S_GetFormationInfo reply.
    /// </summary>
    public class Player
    {
        public string mName;
        public int mGender;
        public string mFamilyName;
        public int mCredit;
        public int mRanking;
        public int mRoleNum;
        public List<Role> mRoles;
        public Formation CurFormation;
        /// <summary>
        /// Layout: mName:name64; mGender:u8; mFamilyName:name64; mCredit:i32; mRanking:i32;
        /// mRoles:i16 count, then that many <Role>.
        /// </summary>
        public Player(byte[] data, ref int offset)
        {
            this.mName = Encoding.UTF8.GetString(data, offset, 64).Replace("\0", string.Empty);
            offset += 64;
            this.mGender = data[offset];
            offset += Global.SIZE_BYTE;
            this.mFamilyName = Encoding.UTF8.GetString(data, offset, 64).Replace("\0", string.Empty);
            offset += 64;
            this.mCredit = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mRanking = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mRoleNum = BitConverter.ToInt16(data, offset);
            offset += Global.SIZE_SHORT;
            this.mRoles = new List<Role>();
            for (int i = 0; i < this.mRoleNum; ++i)
            {
                this.mRoles.Add(new Role(data, ref offset));
            }
        }
    }
}
