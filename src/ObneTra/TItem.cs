using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// One item row. Columns: ID, name, quality, description, atlas, sprite, level limitation, job
    /// limitation (RoleJobLimitation bits), strengthen time (stars), sell price, buy price, buy
    /// gold price, attributes, sub attributes. The type is not a column: it is the ItemType of the
    /// file the row comes from. Empty numeric cells read as 0. The two attribute cells are lists
    /// "type,value;type,value" whose type names go through MagicAttributeConverter.convert; an
    /// empty cell gives an empty dictionary.
    /// </summary>
    public class TItem
    {
        public int mID;
        public int mType;
        public string mName;
        public int mQuality;
        public string mDescription;
        public string mPicAtlas;
        public string mPicName;
        public int mLevelLimitation;
        public int mJobLimitation;
        public int mStrengthenTime;
        public int mSellPrice;
        public int mBuyPrice;
        public int mBuyGoldPrice;
        public Dictionary<int, int> mAttributes;
        public Dictionary<int, int> mSubAttributes;

        public TItem(int nType, string[] blocks)
        {
            int i = 0;
            mType = nType;
            mID = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mName = blocks[i]; i++;
            mQuality = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mDescription = blocks[i]; i++;
            mPicAtlas = blocks[i]; i++;
            mPicName = blocks[i]; i++;
            mLevelLimitation = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mJobLimitation = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mStrengthenTime = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mSellPrice = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mBuyPrice = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mBuyGoldPrice = int.Parse(blocks[i] == string.Empty ? "0" : blocks[i]); i++;
            mAttributes = ParseAttributes(blocks[i]); i++;
            mSubAttributes = ParseAttributes(blocks[i]); i++;
        }

        private static Dictionary<int, int> ParseAttributes(string szCell)
        {
            Dictionary<int, int> attributes = new Dictionary<int, int>();
            foreach (string pair in szCell.Split(';'))
            {
                if (pair == string.Empty)
                {
                    continue;
                }
                string[] subblocks = pair.Split(',');
                attributes[MagicAttributeConverter.convert(subblocks[0])] = int.Parse(subblocks[1]);
            }
            return attributes;
        }
    }
}
