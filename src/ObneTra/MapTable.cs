/*
 * Loads the map table from tab-separated text into mMaps, keyed by each row's ID. The table is one
 * shared instance, created on first use, that other code reads by map ID, for example to find the
 * talk NPCs of a map. Calling the loader again adds rows to the entries already there and does not
 * clear them first.
 */
using System.Collections.Generic;

namespace ObneTra
{
    public class MapTable
    {
        /// <summary>
        /// Filled only by loadMapTable; rows from several loads collect here, and a repeated ID
        /// keeps the row loaded last.
        /// </summary>
        public Dictionary<int, TMap> mMaps;

        public MapTable()
        {
            mMaps = new Dictionary<int, TMap>();
        }

        private static MapTable m_self = null;
        public static MapTable Instance
        {
            get
            {
                if (m_self == null)
                {
                    m_self = new MapTable();
                }
                return m_self;
            }
        }

        /// <summary>
        /// Header line skipped, '\r' and '"' dropped, rows of fewer than three cells ignored; a
        /// later row with the same ID replaces the earlier one.
        /// </summary>
        public bool loadMapTable(string szText)
        {
            // Quotes are removed from the whole text before it is split, so no cell that reaches
            // TMap still has its quotes.
            string[] lines = szText.Replace("\r", string.Empty).Replace("\"", string.Empty).Split('\n');

            bool bIsFirstLine = true;
            foreach (string line in lines)
            {
                if (bIsFirstLine)
                {
                    bIsFirstLine = false;
                    continue;
                }

                // A blank line, such as the one after a final newline, is skipped.
                if (line == string.Empty)
                {
                    continue;
                }

                string[] blocks = line.Split('\t');
                if (2 < blocks.Length)
                {
                    TMap t = new TMap(blocks);
                    mMaps[t.mID] = t;
                }
            }
            // The result is true whenever the loop finishes.
            return true;
        }
    }
}
