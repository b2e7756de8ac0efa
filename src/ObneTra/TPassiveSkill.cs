/*
 * Builds a passive skill from one tab-separated row: id, name, level limit and level, then five
 * pairs of type text and value, each stored in mAttributes under the MagicAttribute that
 * MagicAttributeConverter gives for the type text.
 */
using System.Collections.Generic;

namespace ObneTra
{
    class TPassiveSkill
    {
        public int mID;

        public string mName;

        public int mLevelLimitation;

        public int mLevel;

        public Dictionary<MagicAttribute, int> mAttributes;

        public TPassiveSkill(string[] blocks)
        {
            mAttributes = new Dictionary<MagicAttribute, int>();

            int i = 0;
            mID = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mName = blocks[i]; i++;
            mLevelLimitation = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mLevel = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;

            // The row needs 14 fields. If two pairs map to the same attribute, only the later
            // value is kept.
            for (int j = 0; j < 5; ++j)
            {
                string szType = blocks[i]; i++;
                int nValue = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;

                mAttributes[(MagicAttribute)MagicAttributeConverter.convert(szType)] = nValue;
            }
        }
    }
}
