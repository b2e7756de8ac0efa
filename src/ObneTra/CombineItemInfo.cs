/*
 * Decodes whether and how an item can be combined: a flag and seven integers, followed by a
 * counted list of materials. Each material is decoded by CombineMaterialInfo, which advances the
 * shared offset past its own bytes. The offset ends just past the last material.
 */
using System;
using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_GetCombineItemInfo.
    /// </summary>
    public class CombineItemInfo
    {
        public bool mCanCombine;
        public int mMainItemIndex;
        public int mCombineItemIndex;
        public int mOriginItemType;
        public int mOriginItemID;
        public int mTargetItemType;
        public int mTargetItemID;
        public int mGoldMoneyNeed;
        public int mMaterialNum;
        public List<CombineMaterialInfo> mMaterials;
        /// <summary>
        /// Layout: mCanCombine:u8 bool; mMainItemIndex:i32; mCombineItemIndex:i32;
        /// mOriginItemType:i32; mOriginItemID:i32; mTargetItemType:i32; mTargetItemID:i32;
        /// mGoldMoneyNeed:i32; mMaterials:u8 count, then that many <CombineMaterialInfo>.
        /// </summary>
        public CombineItemInfo(byte[] data, ref int offset)
        {
            // Only a byte of exactly 1 reads as true; 0, 2 or any other value reads as false.
            this.mCanCombine = (data[offset] == 1);
            offset += Global.SIZE_BYTE;
            this.mMainItemIndex = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mCombineItemIndex = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mOriginItemType = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mOriginItemID = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mTargetItemType = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mTargetItemID = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mGoldMoneyNeed = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            // The raw count byte (0 to 255) is stored as well as used. After the loop it equals
            // mMaterials.Count; for example, a byte of 2 gives two materials.
            this.mMaterialNum = data[offset];
            offset += Global.SIZE_BYTE;
            this.mMaterials = new List<CombineMaterialInfo>();
            // With a count of zero the list stays empty but not null, and offset stops right after
            // the count byte.
            for (int i = 0; i < this.mMaterialNum; ++i)
            {
                this.mMaterials.Add(new CombineMaterialInfo(data, ref offset));
            }
        }
    }
}
