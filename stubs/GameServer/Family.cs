// Stand-in for the game's servers (see Program.cs): a family (guild).
using System.Collections.Generic;

namespace GameServer
{
    internal class Family
    {
        public string mName;
        public string mMaster;
        public List<string> mMembers = new List<string>();
        // Applicant name → message.
        public Dictionary<string, string> mApplications = new Dictionary<string, string>();
        public List<string> mInvited = new List<string>();
        public string mAnnouncement = string.Empty;
        public int mLevel = 1;
        public int mExperience;
        public int mMoney;
        public int mWater;
        public HashSet<string> mWatered = new HashSet<string>();
        public HashSet<string> mMoneyGot = new HashSet<string>();
        // The six learning places: member name or null.
        public string[] mLearners = new string[6];
        // Member name → blood offerings to the family boss.
        public Dictionary<string, int> mJx = new Dictionary<string, int>();
        // The activity, oldest first (the last FAMILY_EVENTS kept).
        public List<FamilyEvent> mEvents = new List<FamilyEvent>();
    }
}
