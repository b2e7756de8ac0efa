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
        public List<Dictionary<string, string>> mFightSouls;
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
            mFightSouls = Load(Path.Combine(dir, "task", "heroesfight", "fightsoulstate.unity3D"));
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
        /// The ID of the first row of an item table (its first item at its first level), or 0.
        /// </summary>
        public int FirstID(int type)
        {
            return type >= 0 && type < mItems.Length && mItems[type].Count > 0 ? Int(mItems[type][0], "ID") : 0;
        }

        /// <summary>
        /// The row after (type, id) in its table; with otherName, the first later row of another
        /// name (the next item, past the levels of this one). Null at the end.
        /// </summary>
        public Dictionary<string, string> NextRow(int type, int id, bool otherName)
        {
            Dictionary<string, string> row = Item(type, id);
            if (row == null)
            {
                return null;
            }
            List<Dictionary<string, string>> rows = mItems[type];
            for (int i = rows.IndexOf(row) + 1; i < rows.Count; ++i)
            {
                if (!otherName || rows[i]["Name"] != row["Name"])
                {
                    return rows[i];
                }
            }
            return null;
        }

        /// <summary>
        /// An equipment's row at strengthen level (StrengthenTime) time: equipment and stone IDs are
        /// coded 1LLSS (LL the level limitation, which the client reads as the cloth level and
        /// stone colour, SS the strengthen level), so the levels of one item differ in SS only.
        /// </summary>
        public Dictionary<string, string> AtStrengthen(int type, int id, int time)
        {
            Dictionary<string, string> row = Item(type, id);
            Dictionary<string, string> at = row != null && time > 0 && time < 100 ? Item(type, id - id % 100 + time) : null;
            return at != null && at["Name"] == row["Name"] ? at : null;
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
