namespace ObneTra
{
    /// <summary>
    /// Game settings from the "config" table: rows "name\tvalue" after a header line. Only
    /// FightSpeed (the fight speed multiplier) is read; it is 1 until the table is loaded.
    /// </summary>
    public class ConfigTable
    {
        public float FightSpeed = 1f;

        private static ConfigTable m_self = null;
        public static ConfigTable Instance
        {
            get
            {
                if (m_self == null)
                {
                    m_self = new ConfigTable();
                }
                return m_self;
            }
        }

        public bool loadConfigTable(string szText)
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

                string[] blocks = line.Split('\t');
                if (blocks[0] == "FightSpeed")
                {
                    FightSpeed = float.Parse(blocks[1], System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            return true;
        }
    }
}
