using System;

namespace ObneTra
{
    /// <summary>
    /// Converts between the attribute keys of the tables ("MA_AddDodge"), MagicAttribute values and
    /// the names shown on screen.
    /// </summary>
    public static class MagicAttributeConverter
    {
        // Display names by MagicAttribute value; the Add and Per attributes show the base name.
        private static string[] ms_names = new string[]
        {
            "生命值", "初始气势", "统帅", "热血", "睿智",
            "普通攻击", "绝技攻击", "法术攻击", "普通防御", "绝技防御", "法术防御",
            "暴击", "暴击效果", "闪避", "格挡", "免伤", "伤害提升", "韧性", "破击", "命中", "破甲", "必杀",
        };

        /// <summary>
        /// A table key such as "MA_AddDodge" gives its MagicAttribute value; an empty or unknown key
        /// gives MA_Unknown.
        /// </summary>
        public static int convert(string szType)
        {
            MagicAttribute attr;
            if (!string.IsNullOrEmpty(szType) && Enum.TryParse<MagicAttribute>(szType.Trim(), out attr))
            {
                return (int)attr;
            }
            return (int)MagicAttribute.MA_Unknown;
        }

        /// <summary>
        /// Screen name of an attribute; an unknown value gives an empty string.
        /// </summary>
        public static string convertex(int attr)
        {
            if (attr < 0 || attr >= (int)MagicAttribute.MA_Count)
            {
                return string.Empty;
            }
            if (attr >= (int)MagicAttribute.MA_AddMaxLifePer)
            {
                // The Per attributes follow the order life, morale, then the six attack and
                // defence kinds.
                int per = attr - (int)MagicAttribute.MA_AddMaxLifePer;
                return per < 2 ? ms_names[per] : ms_names[(int)MagicAttribute.MA_AttackPsy + per - 2];
            }
            if (attr >= (int)MagicAttribute.MA_AddMaxLife)
            {
                attr -= (int)MagicAttribute.MA_AddMaxLife;
            }
            return ms_names[attr];
        }

        /// <summary>
        /// The value as shown after the "+": rates and Per attributes are stored in hundredths of a
        /// percent (1250 shows "12%"), the rest are plain numbers.
        /// </summary>
        public static string getAttrNum(int attr, int value)
        {
            int baseAttr = attr >= (int)MagicAttribute.MA_AddMaxLife && attr < (int)MagicAttribute.MA_AddMaxLifePer
                ? attr - (int)MagicAttribute.MA_AddMaxLife : attr;
            if (attr >= (int)MagicAttribute.MA_AddMaxLifePer || baseAttr >= (int)MagicAttribute.MA_Critical)
            {
                return (value / 100).ToString() + "%";
            }
            return value.ToString();
        }
    }
}
