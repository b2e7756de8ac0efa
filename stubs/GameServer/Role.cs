// Stand-in for the game's servers (see Program.cs): a role (the main role or a recruited one).
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>
    /// The main role has role ID 0 (the client finds it so); recruited roles carry their
    /// rolenormal table ID. Stats come from the role's rolenormal row.
    /// </summary>
    internal class Role
    {
        // The stat columns of rolenormal in the order the client's Role reads them.
        public static readonly string[] STATS = { "Command", "Blood", "Wise", "MaxLife", "InitMorale", "AttackPsy", "AttackSki",
            "AttackMag", "DefensePsy", "DefenseSki", "DefenseMag", "Critical", "CriticalEffect", "Dodge", "Parry", "Durable",
            "DamageUp", "RobustRate", "StormRate", "HitRate", "AntiDefenseRate", "KillRate" };

        public int mRoleIndex;
        public int mRoleID;
        public int mJob;
        public int mLevel = 1;
        public int mExperience;
        public int mSkillID;
        public Dictionary<string, int> mStats = new Dictionary<string, int>();
        // Trained (cultured) command, blood, wise.
        public int[] mTrained = new int[3];
        // Equipment position → item.
        public SortedDictionary<int, Item> mEquipments = new SortedDictionary<int, Item>();
        // Destiny position → item.
        public SortedDictionary<int, Item> mDestiny = new SortedDictionary<int, Item>();

        public Role(int roleIndex, int roleID, int job, Dictionary<string, string> row)
        {
            mRoleIndex = roleIndex;
            mRoleID = roleID;
            mJob = job;
            mSkillID = Tables.Int(row, "SkillID");
            foreach (string stat in STATS)
            {
                mStats[stat] = Tables.Int(row, stat);
            }
        }

        public int MaxExperience
        {
            get { return mLevel * 100; }
        }

        public int Stat(string name)
        {
            int trained = name == "Command" ? mTrained[0] : name == "Blood" ? mTrained[1] : name == "Wise" ? mTrained[2] : 0;
            return mStats[name] + trained;
        }

        /// <summary>
        /// The client's Role layout: i32 roleIndex; i32 roleID; u8 job; i32 level; i32 exp;
        /// i32 maxExp; i32 skillID; 22 × i32 stats; u8 count + that many equipment items.
        /// </summary>
        public void Write(Writer w, bool withEquipment)
        {
            w.I32(mRoleIndex).I32(mRoleID).U8(mJob).I32(mLevel).I32(mExperience).I32(MaxExperience).I32(mSkillID);
            foreach (string stat in STATS)
            {
                w.I32(Stat(stat));
            }
            w.U8(withEquipment ? mEquipments.Count : 0);
            if (withEquipment)
            {
                foreach (Item item in mEquipments.Values)
                {
                    item.Write(w);
                }
            }
        }
    }
}
