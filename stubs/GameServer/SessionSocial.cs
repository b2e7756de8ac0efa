// Stand-in for the game's servers (see Program.cs): chat, friends, families, manors.
using System;
using System.Collections.Generic;
using System.Text;

namespace GameServer
{
    internal partial class Session
    {
        // ChatType of S2C_Chat.
        private const int CHAT_NORMAL = 0, CHAT_MSG = 2, CHAT_PRIVATE = 4, CHAT_PRIVATESELF = 5;
        // ManorTradingNpcType, ManorTradingResult; each merchant's price of one unit of stock.
        private const int MTNT_PLAYER = 0, MTNT_VIP = 2, MTR_OK = 1, MTR_NOT_ENOUGH = 4;
        private const int MANOR_PRICE_NORMAL = 10, MANOR_PRICE_PLAYER = 12, MANOR_PRICE_HOT = 15, MANOR_PRICE_VIP = 20;
        // Creating a family costs FAMILY_MONEY silver or FAMILY_GOLD gold; FAMILY_MAX members at level 1.
        private const int FAMILY_MONEY = 1000, FAMILY_GOLD = 50, FAMILY_MAX = 20, FAMILY_EVENTS = 20, FAMILY_BASE_MONEY = 100, FRIEND_MAX = 50;
        // FamilyOperationResult.
        private const int FOR_OK = 1, FOR_HAS_FAMILY = 2, FOR_NO_MEMBER = 4, FOR_APPLICATION_EXISTS = 5, FOR_MAX_MEMBER = 6,
            FOR_NO_MONEY = 9, FOR_NO_GOLD = 10, FOR_NO_FAMILY = 11, FOR_PERMISSION = 12, FOR_NOT_EXISTS = 13, FOR_NAME_INVALID = 14,
            FOR_DISMISS_SELF = 16, FOR_MASTER_QUIT = 18, FOR_GOT_MONEY = 19, FOR_TARGET_NOT_EXISTS = 20, FOR_NAME_EXISTS = 22;

        private bool HandleSocial(Code code, Reader r)
        {
            Account a = mAccount;
            switch (code)
            {
                case Code.Chat:
                {
                    int channel = r.U8();
                    Chat(channel, r.Chars(r.I16()));
                    return true;
                }
                case Code.GetFriendList:
                {
                    int online = 0;
                    foreach (string name in a.mFriends)
                    {
                        online += mWorld.Online(mWorld.FindByName(name)) != null ? 1 : 0;
                    }
                    Writer w = new Writer((int)code).I32(FRIEND_MAX).I32(online).I32(a.mFriends.Count);
                    foreach (string name in a.mFriends)
                    {
                        Account f = mWorld.FindByName(name);
                        w.I32(f.mPlayerIndex).Name(f.mName).I32(f.Level).U8(f.mJob).U8(f.mGender).Bool(mWorld.Online(f) != null);
                    }
                    Send(w);
                    return true;
                }
                case Code.AddFriend:
                {
                    // AddFriendResult: 1 ok, 2 already, 3 self, 4 no such player, 5 list full.
                    string name = r.Fixed(64);
                    int result = name == a.mName ? 3 : mWorld.FindByName(name) == null ? 4 : a.mFriends.Contains(name) ? 2
                        : a.mFriends.Count >= FRIEND_MAX ? 5 : 1;
                    if (result == 1)
                    {
                        a.mFriends.Add(name);
                    }
                    Send(new Writer((int)code).U8(result).Name(name));
                    return true;
                }
                case Code.RemoveFriend:
                {
                    string name = r.Fixed(64);
                    Send(new Writer((int)code).Bool(a.mFriends.Remove(name)).Name(name));
                    return true;
                }
                case Code.GetManorInfo:
                    SendManorInfo(r.I32());
                    return true;
                case Code.PickupManorProductivity:
                {
                    // PickupManorProductivityResult: 1 ok, 2 the production run is not finished. The
                    // pickup is on the manor of the player asked for (a friend's is helped).
                    int playerIndex = r.I32();
                    int type = r.U8();
                    Account m = ManorOwner(playerIndex);
                    int got = type < 3 && ManorTimeLeft(m, type) == 0 ? ManorProductivity(m, type) : 0;
                    if (got > 0)
                    {
                        m.mManorStock[type] = Math.Min(ManorCapacity(m, type), m.mManorStock[type] + got);
                        m.mManorTime[type] = DateTime.Now;
                        Did(DA_HARVEST);
                    }
                    Send(new Writer((int)code).U8(type).U8(got > 0 ? 1 : 2).I32(playerIndex).I32(got));
                    return true;
                }
                case Code.ManorTrade:
                {
                    // Sells the amounts asked for, up to the stock, at the merchant's price (a friend pays
                    // his hot price when he marks the kind hot); nothing to sell: MTR_ProductivityNotEnough.
                    // The reply names the amounts sold.
                    int npc = r.U8();
                    r.I32();
                    int[] sold = new int[3];
                    for (int type = 0; type < 3; ++type)
                    {
                        sold[type] = Math.Max(0, Math.Min(r.I32(), a.mManorStock[type]));
                    }
                    r.U8();
                    bool hot = r.U8() == 1;
                    int price = npc == MTNT_VIP ? MANOR_PRICE_VIP : npc != MTNT_PLAYER ? MANOR_PRICE_NORMAL : hot ? MANOR_PRICE_HOT : MANOR_PRICE_PLAYER;
                    int earned = 0;
                    for (int type = 0; type < 3; ++type)
                    {
                        a.mManorStock[type] -= sold[type];
                        earned += sold[type] * price;
                    }
                    Writer w = new Writer((int)code).U8(earned > 0 ? MTR_OK : MTR_NOT_ENOUGH).I32(3);
                    for (int type = 0; type < 3; ++type)
                    {
                        w.U8(type).I32(sold[type]);
                    }
                    Send(w.I32(earned));
                    if (earned > 0)
                    {
                        Change(MAT_MONEY, ref a.mMoney, earned);
                        Did(DA_TRADE);
                    }
                    return true;
                }
                case Code.UpgradeManor:
                {
                    int type = r.U8();
                    int option = r.U8();
                    int money = type < 3 ? a.mManorLevel[type] * 1000 : 0;
                    int result = type >= 3 ? 0 : a.mMoney < money ? 2 : 1;
                    if (result == 1)
                    {
                        Change(MAT_MONEY, ref a.mMoney, -money);
                        a.mManorLevel[type]++;
                    }
                    Send(new Writer((int)code).U8(result).U8(type).U8(option));
                    return true;
                }
                case Code.UpgradeManorTrading:
                {
                    int option = r.U8();
                    int money = a.mManorTradingLevel * 1000;
                    int result = a.mMoney < money ? 2 : 1;
                    if (result == 1)
                    {
                        Change(MAT_MONEY, ref a.mMoney, -money);
                        a.mManorTradingLevel++;
                    }
                    Send(new Writer((int)code).U8(result).U8(option));
                    return true;
                }
            }
            return HandleFamily(code, r);
        }

        /// <summary>
        /// "/name text" on the world channel is a private line (to the named player, a copy to the
        /// sender, or "offline"); other lines go to everyone (world, activity) or to the family
        /// (channel 2). Channel 5 (bug feedback) is only logged.
        /// </summary>
        private void Chat(int channel, string message)
        {
            Account a = mAccount;
            if (channel == 5)
            {
                Console.WriteLine("feedback from " + a.mName + ": " + message);
                return;
            }
            if (message.StartsWith("/") && message.Contains(" "))
            {
                string name = message.Substring(1, message.IndexOf(' ') - 1);
                string text = message.Substring(message.IndexOf(' ') + 1);
                Session target = mWorld.Online(mWorld.FindByName(name));
                if (target == null)
                {
                    Send(ChatLine(a, CHAT_MSG, 3, string.Empty, text));
                    return;
                }
                target.Send(ChatLine(a, CHAT_PRIVATE, 3, a.mName, text));
                Send(ChatLine(a, CHAT_PRIVATESELF, 3, name, text));
                return;
            }
            Writer line = ChatLine(a, CHAT_NORMAL, channel, a.mName, message);
            foreach (Session session in mWorld.mSessions)
            {
                if (session.mAccount != null && session.mAccount.mCreated && (channel != 2 || (a.mFamily != string.Empty && session.mAccount.mFamily == a.mFamily)))
                {
                    session.Send(line);
                }
            }
        }

        private static Writer ChatLine(Account from, int type, int channel, string name, string message)
        {
            return new Writer((int)Code.S2C_Chat).I32(from.mPlayerIndex).I32(from.Level).I32(from.mVipLevel).I32(type).I32(channel)
                .Name(name).Str(message);
        }

        // ---- manor ----

        private static int ManorCapacity(Account m, int type)
        {
            return m.mManorLevel[type] * 500;
        }

        private static int ManorLimit(Account m, int type)
        {
            return m.mManorLevel[type] * 100;
        }

        /// <summary>
        /// What a manor has produced since its last pickup: level × 10 a minute, up to level × 100.
        /// </summary>
        private static int ManorProductivity(Account m, int type)
        {
            int minutes = (int)(DateTime.Now - m.mManorTime[type]).TotalMinutes;
            return Math.Min(ManorLimit(m, type), minutes * m.mManorLevel[type] * 10);
        }

        /// <summary>
        /// Seconds until the production run is full (ManorProductivity reaches the limit).
        /// </summary>
        private static int ManorTimeLeft(Account m, int type)
        {
            return Math.Max(0, 600 - (int)(DateTime.Now - m.mManorTime[type]).TotalSeconds);
        }

        /// <summary>
        /// The account whose manor a request names: that player when it is a created account, else
        /// the asker.
        /// </summary>
        private Account ManorOwner(int playerIndex)
        {
            Account m = mWorld.FindByIndex(playerIndex);
            return m != null && m.mCreated ? m : mAccount;
        }

        /// <summary>
        /// ManorSystemInfo of the manor's owner (the asker's own, or the friend's asked for); the
        /// friend list only with one's own.
        /// </summary>
        private void SendManorInfo(int playerIndex)
        {
            Account m = ManorOwner(playerIndex);
            bool self = m == mAccount;
            int online = 0;
            foreach (string name in m.mFriends)
            {
                online += mWorld.Online(mWorld.FindByName(name)) != null ? 1 : 0;
            }
            // Pickups with award: none used of 5 today; helps left on friends' manors: the same 5.
            Writer w = new Writer((int)Code.GetManorInfo).Bool(true).Bool(self).I32(m.mPlayerIndex).I16(0).I16(5)
                .I32(m.mFriends.Count).I32(FRIEND_MAX).I32(online).I32(5);
            for (int type = 0; type < 3; ++type)
            {
                int level = m.mManorLevel[type];
                w.U8(type).I16(level).I32(ManorProductivity(m, type)).I32(ManorLimit(m, type)).I32(level * 10).I32(60)
                    .I32(m.mManorStock[type]).I32(ManorCapacity(m, type)).I32(0).I32(level * 1000).I32(level * 10).I32(10).I32(ManorTimeLeft(m, type))
                    .I32((level + 1) * 100).I32((level + 1) * 10).I32(60).I32((level + 1) * 500).I32(MANOR_PRICE_NORMAL).I32(MANOR_PRICE_PLAYER).I32(MANOR_PRICE_HOT).I32(MANOR_PRICE_VIP).I32(0);
            }
            w.Bool(true).I16(m.mManorTradingLevel).I32(1000).I32(0).I32(0).I32(0).I32(10).I32(0).I32(m.mManorTradingLevel * 1000).I32(10);
            if (self)
            {
                foreach (string name in m.mFriends)
                {
                    Account f = mWorld.FindByName(name);
                    w.Name(f.mName).U8(0).Bool(mWorld.Online(f) != null).Bool(false).I32(f.mPlayerIndex);
                }
            }
            Send(w);
        }

        // ---- family ----

        // FamilyEventType.
        private const int FET_DONATE = 6, FET_LEVEL = 7, FET_JOIN = 8, FET_QUIT = 9, FET_DISMISS = 10,
            FET_ANNOUNCEMENT = 11, FET_MASTER = 12;

        private static void AddEvent(Family f, string name, int type, int param, string description)
        {
            f.mEvents.Add(new FamilyEvent(name, type, param, description));
            if (f.mEvents.Count > FAMILY_EVENTS)
            {
                f.mEvents.RemoveAt(0);
            }
        }

        /// <summary>
        /// FamilyEventInfo: name, i16 level, i16 VIP level, u8 job, u8 type, three i32 parameters,
        /// i32 length + the UTF-8 text.
        /// </summary>
        private void WriteEvent(Writer w, FamilyEvent e)
        {
            Account m = mWorld.FindByName(e.mName);
            byte[] text = Encoding.UTF8.GetBytes(e.mDescription);
            w.Name(e.mName).I16(m != null ? m.Level : 0).I16(m != null ? m.mVipLevel : 0).U8(m != null ? m.mJob : 0).U8(e.mType)
                .I32(e.mParam).I32(0).I32(0).I32(text.Length).Bytes(text);
        }

        private static int FamilyMaxMembers(int level)
        {
            return FAMILY_MAX + 5 * (level - 1);
        }

        // Additions to the daily family money, in 1/10000: 500 a family level above 1, 10 a meritorious point.
        private static int FamilyLevelAddition(int level)
        {
            return 500 * (level - 1);
        }

        private static int MeritoriousAddition(int meritorious)
        {
            return Math.Min(10000, 10 * meritorious);
        }

        /// <summary>
        /// The daily family money of a member, counted as the client counts it from the construct info.
        /// </summary>
        private static int FamilyMoney(Family f, Account m)
        {
            return FAMILY_BASE_MONEY * (10000 + FamilyLevelAddition(f.mLevel)) / 10000 * (10000 + MeritoriousAddition(m.mMeritorious)) / 10000;
        }

        private List<Family> RankedFamilies()
        {
            List<Family> families = new List<Family>(mWorld.mFamilies.Values);
            families.Sort((x, y) => y.mLevel != x.mLevel ? y.mLevel - x.mLevel : y.mExperience - x.mExperience);
            return families;
        }

        private Family MyFamily()
        {
            Family family;
            mWorld.mFamilies.TryGetValue(mAccount.mFamily, out family);
            return family;
        }

        private bool HandleFamily(Code code, Reader r)
        {
            Account a = mAccount;
            Family f = MyFamily();
            switch (code)
            {
                case Code.GetFamilyList:
                {
                    int begin = r.I32();
                    List<Family> families = RankedFamilies();
                    // Six a page, as the client's list shows them; maxNum is the number of families.
                    int count = Math.Max(0, Math.Min(6, families.Count - begin));
                    Writer w = new Writer((int)code).I32(FAMILY_MONEY).I32(FAMILY_GOLD).I16(1).I32(begin).I32(families.Count).I32(count);
                    for (int i = begin; i < begin + count; ++i)
                    {
                        Family one = families[i];
                        w.I32(i + 1).I32(one.mLevel).Name(one.mName).Name(one.mMaster).I32(one.mMembers.Count).I32(FamilyMaxMembers(one.mLevel))
                            .Bool(one.mApplications.ContainsKey(a.mName));
                    }
                    Send(w);
                    return true;
                }
                case Code.GetFamilyInfo:
                {
                    Family one = f ?? new Family();
                    byte[] announcement = Encoding.UTF8.GetBytes(one.mAnnouncement);
                    Writer w = new Writer((int)code).Name(one.mName).Name(one.mMaster).I32(one.mLevel).I32(one.mExperience).I32(one.mLevel * 1000)
                        .I32(one.mMembers.Count).I32(FamilyMaxMembers(one.mLevel)).I32(one.mMoney).Bool(f != null && !f.mMoneyGot.Contains(a.mName))
                        .I32(announcement.Length).I32(one.mEvents.Count).U8(Post(one, a.mName)).Bytes(announcement);
                    foreach (FamilyEvent e in one.mEvents)
                    {
                        WriteEvent(w, e);
                    }
                    Send(w);
                    return true;
                }
                case Code.GetFamilyMemberList:
                {
                    int begin = r.I32();
                    List<string> members = f != null ? f.mMembers : new List<string>();
                    int count = Math.Max(0, Math.Min(FAMILY_MAX, members.Count - begin));
                    Writer w = new Writer((int)code).I32(begin).I32(members.Count).I32(count);
                    for (int i = begin; i < begin + count; ++i)
                    {
                        Account m = mWorld.FindByName(members[i]);
                        w.I32(Post(f, m.mName)).I16(m.Level).U8(m.mJob).I32(m.mMeritorious).Name(m.mName);
                    }
                    Send(w);
                    return true;
                }
                case Code.GetFamilyConstructInfo:
                {
                    // Money to meritorious: 10 money a point (DonateFamily).
                    Family one = f ?? new Family();
                    Send(new Writer((int)code).I32(one.mLevel).I32(one.mExperience).I32(one.mLevel * 1000).I32(a.mMeritorious).I32(FAMILY_BASE_MONEY)
                        .I32(FamilyLevelAddition(one.mLevel)).I32(MeritoriousAddition(a.mMeritorious)).I32(RankedFamilies().IndexOf(one) + 1).I32(10)
                        .Bool(f != null && !f.mMoneyGot.Contains(a.mName)).I32(FamilyMaxMembers(one.mLevel)).I32(FamilyLevelAddition(one.mLevel))
                        .I32(FamilyMaxMembers(one.mLevel + 1)).I32(FamilyLevelAddition(one.mLevel + 1)));
                    return true;
                }
                case Code.GetFamilyActivityList:
                {
                    // The client reads nothing of it; sent as a page of the activity: i32 begin,
                    // i32 total, i32 count, FamilyEventInfo each, newest first.
                    int begin = r.I32();
                    List<FamilyEvent> events = new List<FamilyEvent>(f != null ? f.mEvents : new List<FamilyEvent>());
                    events.Reverse();
                    int count = Math.Max(0, Math.Min(FAMILY_EVENTS, events.Count - begin));
                    Writer w = new Writer((int)code).I32(begin).I32(events.Count).I32(count);
                    for (int i = begin; i < begin + count; ++i)
                    {
                        WriteEvent(w, events[i]);
                    }
                    Send(w);
                    return true;
                }
                case Code.GetFamilyWarInfo:
                {
                    // The client reads nothing of it; sent as the family boss fight's page: i32 begin,
                    // i32 total, i32 count, then name and blood offerings of each member who offered.
                    int begin = r.I32();
                    List<KeyValuePair<string, int>> offerings = new List<KeyValuePair<string, int>>(f != null ? f.mJx : new Dictionary<string, int>());
                    int count = Math.Max(0, Math.Min(FAMILY_MAX, offerings.Count - begin));
                    Writer w = new Writer((int)code).I32(begin).I32(offerings.Count).I32(count);
                    for (int i = begin; i < begin + count; ++i)
                    {
                        w.Name(offerings[i].Key).I32(offerings[i].Value);
                    }
                    Send(w);
                    return true;
                }
                case Code.GetFamilyApplicationList:
                {
                    int begin = r.I32();
                    List<string> names = new List<string>(f != null ? f.mApplications.Keys : new List<string>());
                    int count = Math.Max(0, Math.Min(FAMILY_MAX, names.Count - begin));
                    Writer w = new Writer((int)code).I32(begin).I32(names.Count).I32(count);
                    for (int i = begin; i < begin + count; ++i)
                    {
                        Account m = mWorld.FindByName(names[i]);
                        byte[] message = Encoding.UTF8.GetBytes(f.mApplications[names[i]]);
                        w.Name(m.mName).I16(m.Level).I16(m.mVipLevel).U8(m.mJob).I32(0).I32(message.Length).Bytes(message);
                    }
                    Send(w);
                    return true;
                }
                case Code.CreateFamily:
                {
                    // Paid in silver, or in gold when the request's flag says so.
                    string name = r.Fixed(64).Trim();
                    bool gold = r.U8() == 1;
                    int result = f != null ? FOR_HAS_FAMILY : name == string.Empty ? FOR_NAME_INVALID : mWorld.mFamilies.ContainsKey(name) ? FOR_NAME_EXISTS
                        : gold ? (a.mGoldMoney < FAMILY_GOLD ? FOR_NO_GOLD : FOR_OK) : a.mMoney < FAMILY_MONEY ? FOR_NO_MONEY : FOR_OK;
                    if (result == FOR_OK)
                    {
                        if (gold)
                        {
                            Change(MAT_GOLD, ref a.mGoldMoney, -FAMILY_GOLD);
                        }
                        else
                        {
                            Change(MAT_MONEY, ref a.mMoney, -FAMILY_MONEY);
                        }
                        Family created = new Family();
                        created.mName = name;
                        created.mMaster = a.mName;
                        created.mMembers.Add(a.mName);
                        mWorld.mFamilies[name] = created;
                        a.mFamily = name;
                        AddEvent(created, a.mName, FET_JOIN, 0, string.Empty);
                    }
                    Send(new Writer((int)code).U8(result));
                    return true;
                }
                case Code.ApplyJoinFamily:
                {
                    Family target;
                    mWorld.mFamilies.TryGetValue(r.Fixed(64), out target);
                    string message = r.Chars(r.I32());
                    int result = f != null ? FOR_HAS_FAMILY : target == null ? FOR_NOT_EXISTS
                        : target.mApplications.ContainsKey(a.mName) ? FOR_APPLICATION_EXISTS : FOR_OK;
                    if (result == FOR_OK)
                    {
                        target.mApplications[a.mName] = message;
                    }
                    Send(new Writer((int)code).U8(result));
                    return true;
                }
                case Code.ModifyFamilyAnnouncement:
                {
                    string text = r.Chars(r.I32());
                    int result = f == null ? FOR_NO_FAMILY : f.mMaster != a.mName ? FOR_PERMISSION : FOR_OK;
                    if (result == FOR_OK)
                    {
                        f.mAnnouncement = text;
                        AddEvent(f, a.mName, FET_ANNOUNCEMENT, 0, string.Empty);
                    }
                    Send(new Writer((int)code).U8(result));
                    return true;
                }
                case Code.GetFamilyMoney:
                {
                    int result = f == null ? FOR_NO_FAMILY : f.mMoneyGot.Contains(a.mName) ? FOR_GOT_MONEY : FOR_OK;
                    if (result == FOR_OK)
                    {
                        f.mMoneyGot.Add(a.mName);
                        Change(MAT_MONEY, ref a.mMoney, FamilyMoney(f, a));
                    }
                    Send(new Writer((int)code).U8(result));
                    return true;
                }
                case Code.QuitFamily:
                {
                    int result = f == null ? FOR_NO_FAMILY : f.mMaster == a.mName && f.mMembers.Count > 1 ? FOR_MASTER_QUIT : FOR_OK;
                    if (result == FOR_OK)
                    {
                        f.mMembers.Remove(a.mName);
                        if (f.mMembers.Count == 0)
                        {
                            mWorld.mFamilies.Remove(f.mName);
                        }
                        a.mFamily = string.Empty;
                        AddEvent(f, a.mName, FET_QUIT, 0, string.Empty);
                    }
                    Send(new Writer((int)code).U8(result));
                    return true;
                }
                case Code.DismissFamilyMember:
                {
                    string name = r.Fixed(64);
                    int result = f == null ? FOR_NO_FAMILY : f.mMaster != a.mName ? FOR_PERMISSION : name == a.mName ? FOR_DISMISS_SELF
                        : !f.mMembers.Contains(name) ? FOR_NO_MEMBER : FOR_OK;
                    if (result == FOR_OK)
                    {
                        f.mMembers.Remove(name);
                        Account m = mWorld.FindByName(name);
                        m.mFamily = string.Empty;
                        AddEvent(f, a.mName, FET_DISMISS, 0, name);
                        FamilyNotice(m, 3, a.mName, name);
                    }
                    Send(new Writer((int)code).U8(result));
                    return true;
                }
                case Code.ChangeFamilyMaster:
                {
                    string name = r.Fixed(64);
                    int result = f == null ? FOR_NO_FAMILY : f.mMaster != a.mName ? FOR_PERMISSION : !f.mMembers.Contains(name) ? FOR_NO_MEMBER : FOR_OK;
                    if (result == FOR_OK)
                    {
                        f.mMaster = name;
                        AddEvent(f, a.mName, FET_MASTER, 0, name);
                        FamilyNotice(mWorld.FindByName(name), 4, a.mName, name);
                    }
                    Send(new Writer((int)code).U8(result));
                    return true;
                }
                case Code.DonateFamily:
                {
                    // One meritorious point costs 10 money (the rate GetFamilyConstructInfo tells) and
                    // adds one experience to the family.
                    int points = r.I32();
                    int result = f == null ? FOR_NO_FAMILY : points <= 0 || a.mMoney < 10 * points ? FOR_NO_MONEY : FOR_OK;
                    if (result == FOR_OK)
                    {
                        Change(MAT_MONEY, ref a.mMoney, -10 * points);
                        a.mMeritorious += points;
                        f.mExperience += points;
                        AddEvent(f, a.mName, FET_DONATE, points, string.Empty);
                        while (f.mExperience >= f.mLevel * 1000)
                        {
                            f.mExperience -= f.mLevel * 1000;
                            f.mLevel++;
                            AddEvent(f, a.mName, FET_LEVEL, f.mLevel, string.Empty);
                        }
                    }
                    Send(new Writer((int)code).U8(result));
                    return true;
                }
                case Code.ApprovalFamilyApplication:
                {
                    string name = r.Fixed(64);
                    bool ok = r.U8() == 1;
                    Account m = mWorld.FindByName(name);
                    int result = f == null ? FOR_NO_FAMILY : f.mMaster != a.mName ? FOR_PERMISSION : !f.mApplications.ContainsKey(name) ? FOR_TARGET_NOT_EXISTS
                        : ok && m.mFamily != string.Empty ? FOR_HAS_FAMILY : ok && f.mMembers.Count >= FamilyMaxMembers(f.mLevel) ? FOR_MAX_MEMBER : FOR_OK;
                    if (result == FOR_OK)
                    {
                        f.mApplications.Remove(name);
                        if (ok)
                        {
                            f.mMembers.Add(name);
                            m.mFamily = f.mName;
                            AddEvent(f, name, FET_JOIN, 0, string.Empty);
                        }
                        // The applicant is told who answered (the name) and the answer (first byte).
                        Session target = mWorld.Online(m);
                        if (target != null)
                        {
                            byte[] answer = new byte[64];
                            answer[0] = (byte)(ok ? 1 : 0);
                            target.Send(new Writer((int)Code.S2C_FamilyNotice).U8(5).Name(a.mName).Bytes(answer));
                        }
                    }
                    Send(new Writer((int)code).U8(result));
                    return true;
                }
                case Code.InviteJoinFamily:
                {
                    string name = r.Fixed(64);
                    Account m = mWorld.FindByName(name);
                    int result = f == null ? FOR_NO_FAMILY : m == null ? FOR_TARGET_NOT_EXISTS : m.mFamily != string.Empty ? FOR_HAS_FAMILY : FOR_OK;
                    if (result == FOR_OK)
                    {
                        f.mInvited.Add(name);
                        FamilyNotice(m, 6, a.mName, f.mName);
                    }
                    Send(new Writer((int)code).U8(result));
                    return true;
                }
                case Code.ReplyInviteJoinFamily:
                {
                    bool ok = r.U8() == 1;
                    r.Fixed(64);
                    Family target;
                    mWorld.mFamilies.TryGetValue(r.Fixed(64), out target);
                    int result = f != null ? FOR_HAS_FAMILY : target == null || !target.mInvited.Contains(a.mName) ? FOR_NOT_EXISTS : FOR_OK;
                    if (result == FOR_OK)
                    {
                        target.mInvited.Remove(a.mName);
                        if (ok && target.mMembers.Count < FamilyMaxMembers(target.mLevel))
                        {
                            target.mMembers.Add(a.mName);
                            a.mFamily = target.mName;
                            AddEvent(target, a.mName, FET_JOIN, 0, string.Empty);
                        }
                    }
                    Send(new Writer((int)code).U8(result));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// FamilyMemberPost: 4 master, 1 member (0 when not a member).
        /// </summary>
        private static int Post(Family family, string name)
        {
            return family == null || !family.mMembers.Contains(name) ? 0 : family.mMaster == name ? 4 : 1;
        }

        private void FamilyNotice(Account to, int type, string name, string target)
        {
            Session session = mWorld.Online(to);
            if (session != null)
            {
                session.Send(new Writer((int)Code.S2C_FamilyNotice).U8(type).Name(name).Name(target));
            }
        }
    }
}
