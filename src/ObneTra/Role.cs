/*
 * Reads one role from a byte buffer at an offset the caller holds: 28 i32 fields and the job byte,
 * then an equipment count byte and that many RoleEquipment records, each parsed by Item's
 * constructor through the same offset. The reads follow the sender's field order exactly, and
 * every read moves the shared offset on. So when the constructor returns, the caller's offset sits
 * just past this role's last equipment.
 */
using System;
using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// A role of the player's team (C2S_GetRoleDetailInfo; also inside Player). mRoleID 0 is the
    /// main role,
    /// mJob a RoleJob value.
    /// </summary>
    public class Role
    {
        /// <summary>
        /// Values are kept as read, with no range check. mJob and mEquipmentNum come from single
        /// unsigned bytes, so they lie in 0..255, while the other fields can take any i32 value.
        /// </summary>
        public int mRoleIndex;
        public int mRoleID;
        public int mJob;
        public int mLevel;
        public int mCurExperience;
        public int mMaxExperience;
        public int mSkillID;
        public int mCommand;
        public int mBlood;
        public int mWise;
        public int mLife;
        public int mMorale;
        public int mAttackPsy;
        public int mAttackSki;
        public int mAttackMag;
        public int mDefensePsy;
        public int mDefenseSki;
        public int mDefenseMag;
        public int mCritical;
        public int mCriticalEffect;
        public int mDodge;
        public int mParry;
        public int mDurable;
        public int mDamageUp;
        public int mRobustRate;
        public int mStormRate;
        public int mHitRate;
        public int mAntiDefenseRate;
        public int mKillRate;
        public int mEquipmentNum;
        public List<RoleEquipment> mEquipments;
        /// <summary>
        /// Layout: mRoleIndex:i32; mRoleID:i32; mJob:u8; mLevel:i32; mCurExperience:i32;
        /// mMaxExperience:i32; mSkillID:i32; mCommand:i32; mBlood:i32; mWise:i32; mLife:i32;
        /// mMorale:i32; mAttackPsy:i32; mAttackSki:i32; mAttackMag:i32; mDefensePsy:i32;
        /// mDefenseSki:i32; mDefenseMag:i32; mCritical:i32; mCriticalEffect:i32; mDodge:i32;
        /// mParry:i32; mDurable:i32; mDamageUp:i32; mRobustRate:i32; mStormRate:i32; mHitRate:i32;
        /// mAntiDefenseRate:i32; mKillRate:i32; mEquipments:u8 count, then that many
        /// <RoleEquipment>.
        /// </summary>
        public Role(byte[] data, ref int offset)
        {
            // Each change to offset goes straight to the caller's variable. If the buffer ends
            // early and a read throws, the caller's offset is left inside this record, past the
            // fields already read.
            this.mRoleIndex = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mRoleID = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            // Only one byte is read for the job, so the next field starts one byte later; reading
            // the job as an int would shift every later field.
            this.mJob = data[offset];
            offset += Global.SIZE_BYTE;
            // BitConverter reads these in the platform's byte order, four bytes each.
            this.mLevel = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mCurExperience = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mMaxExperience = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mSkillID = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mCommand = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mBlood = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mWise = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mLife = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mMorale = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mAttackPsy = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mAttackSki = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mAttackMag = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mDefensePsy = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mDefenseSki = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mDefenseMag = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mCritical = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mCriticalEffect = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mDodge = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mParry = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mDurable = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mDamageUp = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mRobustRate = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mStormRate = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mHitRate = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mAntiDefenseRate = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mKillRate = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            // The count is one unsigned byte, so at most 255 equipments follow; a count of zero
            // leaves mEquipments empty but not null.
            this.mEquipmentNum = data[offset];
            offset += Global.SIZE_BYTE;
            this.mEquipments = new List<RoleEquipment>();
            // Example: with a count of 3, three RoleEquipment records are read back to back, each
            // starting where the previous one left the offset. Their sizes come from Item's
            // layout, so the role's total length depends on what each item holds.
            for (int i = 0; i < this.mEquipmentNum; ++i)
            {
                this.mEquipments.Add(new RoleEquipment(data, ref offset));
            }
        }
    }
}
