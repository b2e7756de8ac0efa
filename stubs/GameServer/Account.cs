// Stand-in for the game's servers (see Program.cs): one account's in-memory state.
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>
    /// An account: the main role's name and look, money and counters, roles, bags, formations,
    /// friends and the rest the replies report. Bags are position → item: 0 bag, 1 store; the
    /// destiny bag and the destiny draw list are kept apart.
    /// </summary>
    internal class Account
    {
        public const int BAG_SIZE = 36;
        public const int FORMATION_SIZE = 9;

        public string mUser;
        public int mPlayerIndex;
        public bool mCreated;
        public string mName = string.Empty;
        public int mGender;
        public int mJob;
        public int mMoney = 10000;
        public int mGoldMoney = 100;
        public int mSophisticate = 1000;
        public int mVitality = 100;
        public int mCredit;
        public int mMapID;
        public float mMapX;
        public float mMapY;
        // The guide's last step (res/settings guidestep: every main-window button shown): the stand-in plays
        // no tutorial.
        public int mGuideStep = 99;
        public int mVipLevel;
        // Purchases left today (vitality, money, practice speed-ups).
        public int mBuyVitalityNum = 3;
        public int mBuyMoneyNum = 3;
        public int mBuyPracticeNum = 3;
        public int mBuyDestinyStepNum = 3;
        public int mResetHeroNum = 3;
        public int mBuyArenaPointNum = 5;
        public int mArenaPoint = 15;
        public int mArenaWinNum;
        public int mDestinyFragment;
        public int mDestinyStep;
        public string mFamily = string.Empty;
        public int mMeritorious;
        public List<Role> mRoles = new List<Role>();
        public Dictionary<int, Item>[] mBags = { new Dictionary<int, Item>(), new Dictionary<int, Item>() };
        public Dictionary<int, Item> mDestinyBag = new Dictionary<int, Item>();
        public Dictionary<int, Item> mDestinyDraw = new Dictionary<int, Item>();
        public List<Item> mRepurchase = new List<Item>();
        public int mNextItemIndex = 1;
        public int mNextRoleIndex = 1;
        public int mCurFormationID;
        // Formation ID → role index on each of the nine places (-1 = empty).
        public SortedDictionary<int, int[]> mFormations = new SortedDictionary<int, int[]>();
        public List<string> mFriends = new List<string>();
        // Arena records: other side's name → (time, attacked, won, rank after).
        public List<KeyValuePair<string, int[]>> mArenaRecords = new List<KeyValuePair<string, int[]>>();
        public int mArenaBestRank;
        // When the cooldown after the last arena fight ends (cleared by its gold purchase).
        public System.DateTime mArenaColddownEnd;
        public List<int> mPassiveSkills = new List<int>();
        // Role index → the command, blood, wise a CTrain offers until it is applied.
        public Dictionary<int, int[]> mCTrainPending = new Dictionary<int, int[]>();
        public int mCTrainRole;
        public System.DateTime[] mManorTime = { System.DateTime.Now, System.DateTime.Now, System.DateTime.Now };
        public int[] mManorStock = new int[3];
        public int mManorTradingLevel = 1;
        public System.DateTime mPracticeStart;
        public bool mInPractice;
        public int mPracticeExp;
        public System.DateTime mStrengthenColddownEnd;
        // Magic shop: goods (see Session.StockMagicShop), the free good (kind, type, id, count) or null,
        // refreshes left, and how far the stocking has gone through the priced items.
        public List<int[]> mMagicGoods;
        public int[] mMagicFree;
        public int mMagicFreeRefresh = 1;
        public int mMagicGoldRefresh = 10;
        public int mMagicStock;
        public int mLoginDays = 1;
        public bool[] mLoginAwardGot = new bool[7];
        public bool[] mDailyAwardGot = new bool[10];
        // Times each daily activity was done today (Session.DA_*).
        public int[] mDailyDone = new int[20];
        public HashSet<int> mGoalsGot = new HashSet<int>();
        public bool mHasGift = true;
        // The one task of the stand-in (Session.TASK_*): 0 can accept, 1 accepted, 2 completed, 3 handed in.
        public int mTaskState;
        public HashSet<int> mPassedDungeons = new HashSet<int>();
        // Hero dungeons entered today; the gold reset (UseGoldMoney 6) opens them again.
        public HashSet<int> mHeroDungeonsToday = new HashSet<int>();
        public int mDungeonID;
        public int mDungeonFight;
        public int[] mManorLevel = { 1, 1, 1 };
        public int mSkyTempleLayer = 1;
        public int mSkyTempleTemple;
        // The last sky temple layer whose gift was taken (0 none).
        public int mSkyTempleGiftLayer;
        // The highest sky temple hall reached, and the mysterious hall's enemy (-1 none) and whether it is beaten.
        public int mSkyTempleMaxLayer = 1;
        public int mSkyTempleMaxTemple;
        public int mSkyTempleMysterious = -1;
        public bool mSkyTempleMysteryPassed;
        // Gold bought with money (billing answers unpaid here, so it stays 0 unless set).
        public int mGoldPurchased;
        // The map left for the world boss fight; the day signed up for the heroes fight and
        // whether it has let the player in.
        public int mBossFromMap;
        public System.DateTime mHeroesSignUp;
        public bool mHeroesEntered;
        // Heroes-fight souls: hunted ones in the three slots (-1 empty), the one set up (-1 none) and its rounds.
        public int[] mHeroesSouls = { -1, -1, -1 };
        public int mHeroesSoul = -1;
        public int mHeroesSoulRounds;
        // Nine-ring tasks: rings handed in and tasks accepted today, the accepted task (0 none) and
        // whether it is done, stars bought for tasks (task ID → stars).
        public int mNineRing;
        public int mNineAccepted;
        public int mNineTask;
        public bool mNineDone;
        public Dictionary<int, int> mNineStars = new Dictionary<int, int>();

        public Role MainRole
        {
            get { return mRoles.Count > 0 ? mRoles[0] : null; }
        }

        public int Level
        {
            get { return MainRole != null ? MainRole.mLevel : 1; }
        }

        public Role FindRole(int roleIndex)
        {
            foreach (Role role in mRoles)
            {
                if (role.mRoleIndex == roleIndex)
                {
                    return role;
                }
            }
            return null;
        }

        public int FreePosition(Dictionary<int, Item> bag)
        {
            for (int i = 0; i < BAG_SIZE; ++i)
            {
                if (!bag.ContainsKey(i))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Puts num of (type, id) into the bag, on a stack of the same kind for non-equipment
        /// (type 6 and up), else on the first free place. Null when the bag is full.
        /// </summary>
        public Item AddItem(Dictionary<int, Item> bag, int type, int id, int num)
        {
            if (type >= 6)
            {
                foreach (Item same in bag.Values)
                {
                    if (same.mType == type && same.mID == id)
                    {
                        same.mNum += num;
                        return same;
                    }
                }
            }
            int position = FreePosition(bag);
            if (position < 0)
            {
                return null;
            }
            Item item = new Item(mNextItemIndex++, position, type, id, num);
            bag[position] = item;
            return item;
        }

        /// <summary>
        /// The bag (0 or 1) holding the item with this index, or -1.
        /// </summary>
        public int FindBag(int itemIndex, out Item found)
        {
            for (int b = 0; b < mBags.Length; ++b)
            {
                foreach (Item item in mBags[b].Values)
                {
                    if (item.mItemIndex == itemIndex)
                    {
                        found = item;
                        return b;
                    }
                }
            }
            found = null;
            return -1;
        }

        public Item FindEquipped(int itemIndex)
        {
            foreach (Role role in mRoles)
            {
                foreach (Item item in role.mEquipments.Values)
                {
                    if (item.mItemIndex == itemIndex)
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        public static Item FindIn(IDictionary<int, Item> bag, int itemIndex)
        {
            foreach (Item item in bag.Values)
            {
                if (item.mItemIndex == itemIndex)
                {
                    return item;
                }
            }
            return null;
        }
    }
}
