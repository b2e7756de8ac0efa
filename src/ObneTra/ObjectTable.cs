/*
 * Parses object rows from tab-separated text into mObjects, keyed by each row's ID. There is a
 * single shared instance, made the first time Instance is read. Each call to loadObjectTable adds
 * to what earlier calls stored, and the dictionary is never emptied.
 */
using System.Collections.Generic;

namespace ObneTra
{
    public class ObjectTable
    {
        /// <summary>
        /// Holds the rows from every load so far; for a repeated ID the row parsed last wins.
        /// </summary>
        public Dictionary<int, TObject> mObjects;

        public ObjectTable()
        {
            mObjects = new Dictionary<int, TObject>();
        }

        private static ObjectTable m_self = null;
        public static ObjectTable Instance
        {
            get
            {
                if (m_self == null)
                {
                    m_self = new ObjectTable();
                }
                return m_self;
            }
        }

        /// <summary>
        /// Header line skipped, '\r' and '"' dropped, rows of fewer than three cells ignored; a
        /// later row with the same ID replaces the earlier one.
        /// </summary>
        public bool loadObjectTable(string szText)
        {
            // Stripping quotes from the whole text first means every cell reaches TObject without
            // quote marks.
            string[] lines = szText.Replace("\r", string.Empty).Replace("\"", string.Empty).Split('\n');

            bool bIsFirstLine = true;
            foreach (string line in lines)
            {
                if (bIsFirstLine)
                {
                    bIsFirstLine = false;
                    continue;
                }

                // Empty lines are skipped, including the one after a trailing newline.
                if (line == string.Empty)
                {
                    continue;
                }

                string[] blocks = line.Split('\t');
                if (2 < blocks.Length)
                {
                    TObject t = new TObject(blocks);
                    mObjects[t.mID] = t;
                }
            }
            // The method returns true whenever the loop completes.
            return true;
        }
    }
}
