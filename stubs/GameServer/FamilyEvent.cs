// Stand-in for the game's servers (see Program.cs): one entry of a family's (guild's) activity.
namespace GameServer
{
    /// <summary>
    /// What a member did (FamilyEventType), with its number and text as the client's
    /// FamilyEventInfo shows them.
    /// </summary>
    internal class FamilyEvent
    {
        public string mName;
        public int mType;
        public int mParam;
        public string mDescription;

        public FamilyEvent(string name, int type, int param, string description)
        {
            mName = name;
            mType = type;
            mParam = param;
            mDescription = description;
        }
    }
}
