/*
 * Parses tab-separated role rows into TRole records and stores them in a lazily created shared
 * table keyed by ID. loadRoleTable removes carriage returns and double quotes, skips the header
 * and blank lines, and builds one TRole per remaining line. TRole reads its columns strictly by
 * position, scaling life and the six attack and defense values by a per-row multiplier.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObneTra
{
    public class TRole
    {
        public int mID;

        public string mName;

        public int mLevel;

        public int mSkillID;

        public int[] mPassiveSkillID;

        public int mJob;

        public int mMaxLife;

        public int mInitMorale;

        public int mCommand;

        public int mBlood;

        public int mWise;

        public int mDamageType;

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

        public int mKillExperience;

        public int mKillMoney;

        public int mKillCredit;

        public int mKillSophisticate;

        public string mModelUrl;

        public float mModelScale;

        public string mRoleAtlasName;

        public string mRoleSpriteName;

        public string mRoleDesc;

        /// <summary>
        /// Needs at least 40 tab-separated fields, and a 41st, if present, becomes the description.
        /// Fewer fields make the array index throw, and empty numeric fields count as 0.
        /// </summary>
        public TRole(string[] blocks)
        {
            // There are always three passive skill slots, filled from three consecutive columns.
            mPassiveSkillID = new int[3];

            int i = 0;
            mID = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mName = blocks[i]; i++;
            mLevel = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mJob = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;

            float fMultiply = 0f;
            // The fifth column is a multiplier that is not stored itself; InvariantCulture makes a
            // dot the decimal separator on every device locale.
            fMultiply = float.Parse(blocks[i] == string.Empty ? "0" : blocks[i], System.Globalization.CultureInfo.InvariantCulture); i++;

            mCommand = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mBlood = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mWise = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            // Scaled values are truncated toward zero by the int cast: base 333 with multiplier
            // 1.5 gives 499.5, stored as 499. An empty multiplier column makes every scaled value
            // 0.
            mMaxLife = (int)(int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]) * fMultiply); i++;
            mInitMorale = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mDamageType = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            // For both attack and defense the column order is the Psy value, then Mag, then Ski,
            // which differs from the order the fields are declared in.
            mAttackPsy = (int)(int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]) * fMultiply); i++;
            mAttackMag = (int)(int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]) * fMultiply); i++;
            mAttackSki = (int)(int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]) * fMultiply); i++;
            mDefensePsy = (int)(int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]) * fMultiply); i++;
            mDefenseMag = (int)(int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]) * fMultiply); i++;
            mDefenseSki = (int)(int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]) * fMultiply); i++;
            // From here on the values are stored as written, without the multiplier.
            mCritical = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mCriticalEffect = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mDodge = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mParry = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mDurable = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mDamageUp = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mRobustRate = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mStormRate = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mHitRate = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mAntiDefenseRate = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mKillRate = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mSkillID = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mPassiveSkillID[0] = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mPassiveSkillID[1] = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mPassiveSkillID[2] = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mKillExperience = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mKillMoney = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mKillCredit = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mKillSophisticate = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mModelUrl = blocks[i]; i++;
            mModelScale = float.Parse(blocks[i] == string.Empty ? "0" : blocks[i], System.Globalization.CultureInfo.InvariantCulture); i++;
            mRoleAtlasName = blocks[i]; i++;
            mRoleSpriteName = blocks[i]; i++;

            // mRoleDesc stays null when the row has no 41st field.
            if (i < blocks.Length)
            {
                mRoleDesc = blocks[i];
            }
        }
    }

    public class RoleTable
    {
        public Dictionary<int, TRole> mRoleInfo;

        private static RoleTable m_self = null;

        public static RoleTable Instance
        {
            get
            {
                if (m_self == null)
                {
                    m_self = new RoleTable();
                }
                return m_self;
            }
        }

        public RoleTable()
        {
            mRoleInfo = new Dictionary<int, TRole>();
        }

        /// <summary>
        /// Every non-empty line after the first becomes a TRole. There is no field-count check
        /// here, so a short row throws out of this method and the rows after it are not loaded. A
        /// row with a repeated ID replaces the earlier one.
        /// </summary>
        public void loadRoleTable(string szText)
        {
            string szRetText = szText.Replace("\r", string.Empty).Replace("\"", string.Empty);
            string[] szLineData = szRetText.Split('\n');

            bool bInit = true;
            foreach (string line in szLineData)
            {
                // The first line is the header row.
                if (bInit)
                {
                    bInit = false;
                    continue;
                }

                if (line == string.Empty || line == null)
                {
                    continue;
                }

                string[] blocks = line.Split('\t');
                TRole temp = new TRole(blocks);
                mRoleInfo[temp.mID] = temp;
            }
        }
    }

}
