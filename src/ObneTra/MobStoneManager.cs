/*
 * Holds fixed lookup tables for stones, jobs and equipment slots, filled once in the constructor
 * and exposed as public mutable fields. Instance creates one shared object on first access and
 * returns it afterwards, so callers reading through it see the same dictionaries and any edits
 * made to them. The job tables and the element table describe the same five elements under
 * different numbering, tied together by their shared color codes. Keys outside the ranges set here
 * are absent, so indexer lookups with them throw KeyNotFoundException.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObneTra
{
    public class MobStoneManager
    {
        public int[] mStoneBuffNum = { 5, 10, 15};

        public int[] mRoleBuffNum = { 15, 30, 45};

        public Dictionary<string, Color32> mColorDict;

        public Dictionary<int, string> mFiveEleDict;

        public Dictionary<int, string> mBuffNameDict;

        public Dictionary<int, string> mJobColorDict;

        public Dictionary<EquipmentSlotType, string> mSlotAttriNameDict;

        public Dictionary<int, ItemElementType> mJobToTypeDict;

        private static MobStoneManager m_self = null;

        /// <summary>
        /// Created on the first get; every later get returns that same object.
        /// </summary>
        public static MobStoneManager Instance
        {
            get
            {
                if (m_self == null)
                {

                    m_self = new MobStoneManager();

                }
                return m_self;
            }
        }

        /// <summary>
        /// The constructor is public, so code can also build separate instances whose tables are
        /// independent of the shared one.
        /// </summary>
        public MobStoneManager()
        {
            InitColorDict();
        }

        ~MobStoneManager()
        {
        }

        void InitColorDict()
        {
            mColorDict = new Dictionary<string, Color32>();

            // Keys are two-digit strings, so "01" finds an entry while "1" finds nothing.
            mColorDict["01"] = new Color32(255, 255, 255, 255);
            mColorDict["02"] = new Color32(255, 102, 0, 255);
            mColorDict["03"] = new Color32(255, 251, 0, 255);
            mColorDict["04"] = new Color32(12, 255, 0, 255);
            mColorDict["05"] = new Color32(187, 55, 240, 255);
            mColorDict["06"] = new Color32(0, 169, 255, 255);
            mColorDict["07"] = new Color32(255, 63, 156, 255);
            mColorDict["08"] = new Color32(154, 92, 58, 255);
            mColorDict["09"] = new Color32(253, 36, 36, 255);
            mColorDict["10"] = new Color32(20, 223, 155, 255);
            mColorDict["11"] = new Color32(63, 94, 255, 255);

            mFiveEleDict = new Dictionary<int, string>();
            // Each value begins with a bracketed six-digit hex color, followed by the element's
            // character.
            mFiveEleDict[1] = "[ffcf00]金";
            mFiveEleDict[2] = "[15f158]木";
            mFiveEleDict[3] = "[16d8e1]水";
            mFiveEleDict[4] = "[cd1926]火";
            mFiveEleDict[5] = "[ff7200]土";


            // Each job's color equals the color of the element that mJobToTypeDict assigns it: job
            // 1 maps to IET_Earth and gets [ff7200], the same prefix as mFiveEleDict[5], and job 5
            // maps to IET_Wood and gets [15f158], as in mFiveEleDict[2].
            mJobColorDict = new Dictionary<int, string>();
            mJobColorDict[1] = "[ff7200]";
            mJobColorDict[2] = "[ffcf00]";
            mJobColorDict[3] = "[16d8e1]";
            mJobColorDict[4] = "[cd1926]";
            mJobColorDict[5] = "[15f158]";

            mJobToTypeDict = new Dictionary<int, ItemElementType>();
            mJobToTypeDict[1] = ItemElementType.IET_Earth;
            mJobToTypeDict[2] = ItemElementType.IET_Gold;
            mJobToTypeDict[3] = ItemElementType.IET_Water;
            mJobToTypeDict[4] = ItemElementType.IET_Fire;
            mJobToTypeDict[5] = ItemElementType.IET_Wood;

            mBuffNameDict = new Dictionary<int, string>();
            mBuffNameDict[1] = "黄帝";
            mBuffNameDict[2] = "白帝";
            mBuffNameDict[3] = "黑帝";
            mBuffNameDict[4] = "赤帝";
            mBuffNameDict[5] = "青帝";

            // Only the eleven slot types listed here have a name.
            mSlotAttriNameDict = new Dictionary<EquipmentSlotType, string>();
            mSlotAttriNameDict[EquipmentSlotType.EST_AttackMag] = "法攻";
            mSlotAttriNameDict[EquipmentSlotType.EST_AttackPsy] = "普攻";
            mSlotAttriNameDict[EquipmentSlotType.EST_AttackSki] = "绝攻";
            mSlotAttriNameDict[EquipmentSlotType.EST_DefenseMag] = "法防";
            mSlotAttriNameDict[EquipmentSlotType.EST_DefensePsy] = "物防";
            mSlotAttriNameDict[EquipmentSlotType.EST_DefenseSki] = "绝防";
            mSlotAttriNameDict[EquipmentSlotType.EST_Dodge] = "闪避";
            mSlotAttriNameDict[EquipmentSlotType.EST_HitRate] = "命中";
            mSlotAttriNameDict[EquipmentSlotType.EST_Life] = "生命";
            mSlotAttriNameDict[EquipmentSlotType.EST_Parry] = "格挡";
            mSlotAttriNameDict[EquipmentSlotType.EST_StormRate] = "破击";


        }

    }

}
