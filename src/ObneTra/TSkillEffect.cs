namespace ObneTra
{
    /// <summary>
    /// One role skill row of skills_c. Columns: ID, name, level, description.
    /// </summary>
    public class TSkillEffect
    {
        public int mID;
        public string mName;
        public int mLevel;
        public string mDescription;

        public TSkillEffect(string[] blocks)
        {
            int idx = 0;
            mID = int.Parse(blocks[idx] == string.Empty ? "0" : blocks[idx]); idx++;
            mName = blocks[idx]; idx++;
            mLevel = int.Parse(blocks[idx] == string.Empty ? "0" : blocks[idx]); idx++;
            mDescription = blocks[idx]; idx++;
        }
    }
}
