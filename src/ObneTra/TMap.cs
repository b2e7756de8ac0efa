/*
 * Builds one map record from a row's cells, read left to right with a running index. The first
 * four cells hold the ID, name and spawn coordinates. Next comes a comma list of dungeon IDs, then
 * a semicolon list of NPC entries, each split into an ID and two floats.
 */
using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// One map row. Columns: ID, name, start x, start y (the spawn point), dungeons (comma list of
    /// dungeon IDs), talk NPCs ("id,x,y;id,x,y"). Empty list cells give empty lists.
    /// </summary>
    public class TMap
    {
        public int mID;
        public string mName;
        public int mStartX;
        public int mStartY;
        public List<int> mDungeons;
        public List<TMapTalkNpc> mTalkNpcs;

        public TMap(string[] blocks)
        {
            int idx = 0;
            // Only an empty cell becomes 0; whitespace or other text still makes int.Parse throw.
            mID = int.Parse(blocks[idx] == string.Empty ? "0" : blocks[idx]); idx++;
            mName = blocks[idx]; idx++;
            mStartX = int.Parse(blocks[idx] == string.Empty ? "0" : blocks[idx]); idx++;
            mStartY = int.Parse(blocks[idx] == string.Empty ? "0" : blocks[idx]); idx++;

            mDungeons = new List<int>();
            // Empty pieces are skipped, so "" gives an empty list and "3,,5" gives [3, 5].
            foreach (string id in blocks[idx].Split(','))
            {
                if (id != string.Empty)
                {
                    mDungeons.Add(int.Parse(id));
                }
            }
            idx++;

            mTalkNpcs = new List<TMapTalkNpc>();
            foreach (string npc in blocks[idx].Split(';'))
            {
                if (npc == string.Empty)
                {
                    continue;
                }
                // Each entry needs at least three comma pieces; fewer throws
                // IndexOutOfRangeException, and extra pieces are ignored. Example: "7,1.5,2" gives
                // NPC 7 at (1.5, 2).
                string[] subblocks = npc.Split(',');
                TMapTalkNpc t = new TMapTalkNpc();
                t.mID = int.Parse(subblocks[0]);
                // The invariant culture makes '.' the decimal point, so the value reads the same
                // on any device locale.
                t.fPositionX = float.Parse(subblocks[1], System.Globalization.CultureInfo.InvariantCulture);
                t.fPositionY = float.Parse(subblocks[2], System.Globalization.CultureInfo.InvariantCulture);
                mTalkNpcs.Add(t);
            }
            idx++;
        }
    }
}
