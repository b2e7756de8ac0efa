// Stand-in for the game's servers (see Program.cs): the res/settings tables the replies draw on.
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
    /// <summary>
    /// The tables read as the client reads them (header line, '\r' and '"' dropped, rows on '\n',
    /// cells on '\t'); each row is kept as column name → cell. A missing file gives no rows.
    /// </summary>
    internal class Tables
    {
        public static readonly string[] ITEM_FILES = { "itemweapon", "itemhull", "itemkeel", "itemsailpaddle", "itemarmor",
            "itemstatue", "itemconsumable", "itemdestiny", "itemcommandimmortality", "itembloodimmortality",
            "itemwiseimmortality", "itemcombine", "itemmaterial", "itemgift", "itemstone" };

        public List<Dictionary<string, string>> mMaps;
        public List<Dictionary<string, string>> mDungeons;
        public List<Dictionary<string, string>> mEnemies;
        public List<Dictionary<string, string>> mRoles;
        public List<Dictionary<string, string>> mFormations;
        public List<Dictionary<string, string>> mSkills;
        public List<Dictionary<string, string>> mPassiveSkills;
        public List<Dictionary<string, string>> mTalkNpcs;
        public List<Dictionary<string, string>> mSkyTemples;
        // Item type (the file's index in ITEM_FILES) → rows.
        public List<Dictionary<string, string>>[] mItems = new List<Dictionary<string, string>>[ITEM_FILES.Length];

        public Tables(string resDir)
        {
            string dir = Path.Combine(resDir, "settings");
            mMaps = Load(Path.Combine(dir, "maps.unity3D"));
            mDungeons = Load(Path.Combine(dir, "dungeons.unity3D"));
            mEnemies = Load(Path.Combine(dir, "enemies.unity3D"));
            mRoles = Load(Path.Combine(dir, "roles", "rolenormal.unity3D"));
            mFormations = Load(Path.Combine(dir, "formations.unity3D"));
            mSkills = Load(Path.Combine(dir, "skills_c.unity3D"));
            mPassiveSkills = Load(Path.Combine(dir, "passiveskills.unity3D"));
            mTalkNpcs = Load(Path.Combine(dir, "talknpc.unity3D"));
            mSkyTemples = Load(Path.Combine(dir, "skytempleenemy.unity3D"));
            for (int i = 0; i < ITEM_FILES.Length; ++i)
            {
                mItems[i] = Load(Path.Combine(dir, "items", ITEM_FILES[i] + ".unity3D"));
            }
        }

        public static List<Dictionary<string, string>> Load(string path)
        {
            List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
            if (!File.Exists(path))
            {
                return rows;
            }
            string[] lines = File.ReadAllText(path).Replace("\r", string.Empty).Replace("\"", string.Empty).Split('\n');
            string[] header = lines[0].Split('\t');
            for (int i = 1; i < lines.Length; ++i)
            {
                if (lines[i] == string.Empty)
                {
                    continue;
                }
                string[] cells = lines[i].Split('\t');
                Dictionary<string, string> row = new Dictionary<string, string>();
                for (int c = 0; c < header.Length; ++c)
                {
                    row[header[c]] = c < cells.Length ? cells[c] : string.Empty;
                }
                rows.Add(row);
            }
            return rows;
        }

        public static int Int(Dictionary<string, string> row, string column)
        {
            string cell;
            int value;
            if (row != null && row.TryGetValue(column, out cell) && int.TryParse(cell, out value))
            {
                return value;
            }
            return 0;
        }

        public static Dictionary<string, string> Find(List<Dictionary<string, string>> rows, string column, int value)
        {
            foreach (Dictionary<string, string> row in rows)
            {
                if (Int(row, column) == value)
                {
                    return row;
                }
            }
            return null;
        }

        public Dictionary<string, string> Item(int type, int id)
        {
            if (type < 0 || type >= mItems.Length)
            {
                return null;
            }
            return Find(mItems[type], "ID", id);
        }

        /// <summary>
        /// The city map a new role starts on: the first map with talk NPCs (the login and
        /// create-role maps have none).
        /// </summary>
        public Dictionary<string, string> CityMap()
        {
            foreach (Dictionary<string, string> row in mMaps)
            {
                if (row["TalkNpcs"] != string.Empty)
                {
                    return row;
                }
            }
            return mMaps.Count > 0 ? mMaps[0] : null;
        }
    }
}
