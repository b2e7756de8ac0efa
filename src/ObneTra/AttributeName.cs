using ObneTra;
namespace ObneTra
{
    public class AttributeName
    {
        public AttributeName() { }
        /// <summary>
        /// Magic shop goods kinds: MONEY and GOLD are the codes of g_AttributeName, ITEM and EQUIP
        /// come after its last entry.
        /// </summary>
        public enum AttrType_Ex
        {
            GMSHOP_AT_MONEY = 1,
            GMSHOP_AT_GOLD = 2,
            GMSHOP_AT_ITEM = 20,
            GMSHOP_AT_EQUIP = 21,
        }
        /// <summary>
        /// Five grade names in order. Index by grade, starting at 0.
        /// </summary>
        public static string[] g_MoneyGradeName = new string[]
        {
			"强身",
			"易筋",
			"淬骨",
			"洗髓",
			"铸体"
        };
        /// <summary>
        /// Indexed by attribute code. Slot 0 is empty, so codes start at 1. "经验" appears at both 8
        /// and 12.
        /// </summary>
        public static string[] g_AttributeName = new string[]
        {
			string.Empty,
			"银币",
			"元宝",
			"阅历",
			"体力",
			"声望",
			"命格碎片",
			"武魂",
			"经验",
			"等级",
			"排名",
			"连胜场次",
			"经验",
            "竞技场次数",
            "最高排行",
            "新手指引步数",
            "战力",
            "体力的次数",
            "买钱的次数",
            "背包是否满"
        };
    }
}
