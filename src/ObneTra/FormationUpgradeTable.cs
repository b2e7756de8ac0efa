/*
 * Parses tab-separated formation upgrade rows into TFormationUpgrade records and keeps them in one
 * lazily created shared table keyed by ID. loadFormationUpgradeTable removes carriage returns and
 * double quotes, skips the header line and blank lines, and ignores rows with fewer than four
 * fields.
 */
using System.Collections.Generic;

namespace ObneTra
{
    class TFormationUpgrade
    {
        public int mID;

        public int mLevelUpID;

        public int mSophisticate;

        public int mLevelLimitation;

        /// <summary>
        /// Reads the first four fields in fixed column order; an empty field counts as 0, while any
        /// other non-integer text makes int.Parse throw.
        /// </summary>
        public TFormationUpgrade(string[] blocks)
        {
            int i = 0;
            mID = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mLevelUpID = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mSophisticate = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mLevelLimitation = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
        }
    }

    class FormationUpgradeTable
    {
        public Dictionary<int, TFormationUpgrade> mFormationUpgrade;

        public FormationUpgradeTable()
        {
            mFormationUpgrade = new Dictionary<int, TFormationUpgrade>();
        }

        private static FormationUpgradeTable m_self = null;
        public static FormationUpgradeTable Instance
        {
            get
            {
                if (m_self == null)
                {
                    m_self = new FormationUpgradeTable();
                }
                return m_self;
            }
        }

        public bool loadFormationUpgradeTable(string szText)
        {
            string szRetText = szText.Replace("\r", string.Empty).Replace("\"", string.Empty);
            string[] szLineData = szRetText.Split('\n');

            bool bInit = true;
            foreach (string line in szLineData)
            {
                // The first line is a header row and is always skipped, even if it is empty.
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

                if (blocks.Length > 3)
                {
                    TFormationUpgrade temp = new TFormationUpgrade(blocks);
                    // A later row with the same ID replaces the earlier one instead of throwing.
                    mFormationUpgrade[temp.mID] = temp;
                }
            }

            return true;
        }
    }
}
