using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// Items by type and ID. Each item type has its own settings file; NoDestory hands each to
    /// loadItemTable with the file's ItemType.
    /// </summary>
    public class ItemTable
    {
        public Dictionary<int, Dictionary<int, TItem>> mItems;

        public ItemTable()
        {
            mItems = new Dictionary<int, Dictionary<int, TItem>>();
        }

        private static ItemTable m_self = null;
        public static ItemTable Instance
        {
            get
            {
                if (m_self == null)
                {
                    m_self = new ItemTable();
                }
                return m_self;
            }
        }

        /// <summary>
        /// Null when the type or the ID is absent.
        /// </summary>
        public TItem getItemInfo(int nType, int nID)
        {
            if (mItems.ContainsKey(nType) && mItems[nType].ContainsKey(nID))
            {
                return mItems[nType][nID];
            }
            return null;
        }

        /// <summary>
        /// Header line skipped, '\r' and '"' dropped, rows of fewer than three cells ignored; a
        /// later row with the same ID replaces the earlier one.
        /// </summary>
        public bool loadItemTable(int nType, string szText)
        {
            string[] lines = szText.Replace("\r", string.Empty).Replace("\"", string.Empty).Split('\n');
            if (!mItems.ContainsKey(nType))
            {
                mItems[nType] = new Dictionary<int, TItem>();
            }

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
                    TItem t = new TItem(nType, blocks);
                    mItems[nType][t.mID] = t;
                }
            }
            return true;
        }
    }
}
