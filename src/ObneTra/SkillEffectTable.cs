using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// Role skill names, levels and descriptions. An unknown skill gives an empty text and level 0.
    /// </summary>
    public class SkillEffectTable
    {
        public Dictionary<int, TSkillEffect> mSkills;

        public SkillEffectTable()
        {
            mSkills = new Dictionary<int, TSkillEffect>();
        }

        private static SkillEffectTable m_self = null;
        public static SkillEffectTable Instance
        {
            get
            {
                if (m_self == null)
                {
                    m_self = new SkillEffectTable();
                }
                return m_self;
            }
        }

        public string GetSkillName(int nSkillID)
        {
            return mSkills.ContainsKey(nSkillID) ? mSkills[nSkillID].mName : string.Empty;
        }

        public string GetSkillDes(int nSkillID)
        {
            return mSkills.ContainsKey(nSkillID) ? mSkills[nSkillID].mDescription : string.Empty;
        }

        public int GetSkillLvl(int nSkillID)
        {
            return mSkills.ContainsKey(nSkillID) ? mSkills[nSkillID].mLevel : 0;
        }

        /// <summary>
        /// Header line skipped, '\r' and '"' dropped, rows of fewer than three cells ignored; a
        /// later row with the same ID replaces the earlier one.
        /// </summary>
        public bool loadSkillEffectTable(string szText)
        {
            string[] lines = szText.Replace("\r", string.Empty).Replace("\"", string.Empty).Split('\n');

            bool bIsFirstLine = true;
            foreach (string line in lines)
            {
                if (bIsFirstLine)
                {
                    bIsFirstLine = false;
                    continue;
                }

                if (line == string.Empty)
                {
                    continue;
                }

                string[] blocks = line.Split('\t');
                if (2 < blocks.Length)
                {
                    TSkillEffect t = new TSkillEffect(blocks);
                    mSkills[t.mID] = t;
                }
            }
            return true;
        }
    }
}
