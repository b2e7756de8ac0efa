// Stand-in for the game's servers (see Program.cs): the daily events: the world boss fight and the
// heroes fight, and the day's activity type that the main window's daily button shows.
using System;
using System.Collections.Generic;

namespace GameServer
{
    internal partial class Session
    {
        // Daily times (hour of begin and end) of the world boss fight and the heroes fight; the boss
        // (enemy BOSS_ENEMY) stands on map BOSS_MAP at BOSS_X, BOSS_Y, the players left of BOSS_WAIT_X
        // until the fight begins. DailyActionType: 0 normal, 1 the boss fight, 2 the heroes fight.
        private const int BOSS_BEGIN = 12, BOSS_END = 13, HEROES_BEGIN = 20, HEROES_END = 21, HEROES_LEVEL = 40;
        private const int BOSS_MAP = 101, BOSS_ENEMY = 11, BOSS_X = 600, BOSS_Y = 200, BOSS_WAIT_X = 450;
        private const string BOSS_NAME = "三藏伏魔";

        private int mDailyAction = -1;

        /// <summary>
        /// The time the events go by: the clock's, or the one a test set (Server.SetEventTime).
        /// </summary>
        private DateTime Now
        {
            get { return mServer.EventTime ?? DateTime.Now; }
        }

        private bool InHours(int begin, int end)
        {
            return Now.Hour >= begin && Now.Hour < end;
        }

        /// <summary>
        /// Seconds from now until the clock next shows that hour.
        /// </summary>
        private int SecondsUntil(int hour)
        {
            DateTime at = Now.Date.AddHours(hour);
            if (at <= Now)
            {
                at = at.AddDays(1);
            }
            return (int)(at - Now).TotalSeconds;
        }

        private int DailyAction()
        {
            return InHours(BOSS_BEGIN, BOSS_END) ? 1 : InHours(HEROES_BEGIN, HEROES_END) ? 2 : 0;
        }

        /// <summary>
        /// Pushes the day's activity type (S2C_ActivityIdentifyID) when it is not the one last told;
        /// a signed-up player is let into a running heroes fight ("Enter" 1). Called after the
        /// account info and with each ping; retell: even when it is the one last told.
        /// </summary>
        internal void PushDailyAction(bool retell = false)
        {
            Account a = mAccount;
            if (a == null || !a.mCreated)
            {
                return;
            }
            int type = DailyAction();
            if (type != mDailyAction || retell)
            {
                mDailyAction = type;
                Send(new Text("S2C_ActivityIdentifyID").Add(type));
            }
            if (type == 2 && a.mHeroesSignUp == Now.Date && !a.mHeroesEntered)
            {
                a.mHeroesEntered = true;
                Send(new Text("S2C_JoinHeroesFight").Add("Enter").Add(1));
            }
        }

        /// <summary>
        /// The text requests of the daily events; false for other names.
        /// </summary>
        private bool HandleEventText(string name, List<object> v)
        {
            Account a = mAccount;
            switch (name)
            {
                case "C2S_BossFightTime":
                    if ((string)v[1] == "GetTime")
                    {
                        Send(new Text("S2C_BossFightTime").Add("Time").Add(1).Add(BOSS_BEGIN).Add(0).Add(BOSS_END).Add(0).Add(BOSS_NAME));
                    }
                    else if ((string)v[1] == "Join")
                    {
                        JoinBossFight();
                    }
                    return true;
                case "C2S_BossFight":
                    BossFightCommand((string)v[1]);
                    return true;
                case "C2S_CheckHeroesFight":
                    // The client shows these four as the fight's daily begin and end (hour, minute).
                    Send(new Text("S2C_CheckHeroesFight").Add("Check").Add(HEROES_BEGIN).Add(0).Add(HEROES_END).Add(0));
                    return true;
                case "C2S_JoinHeroesFight":
                {
                    // "SignUp": 1 signed up (for today's fight, let in at once while it runs), 2
                    // below level 40, 3 already signed up.
                    int result = a.Level < HEROES_LEVEL ? 2 : a.mHeroesSignUp == Now.Date ? 3 : 1;
                    if (result == 1)
                    {
                        a.mHeroesSignUp = Now.Date;
                        Did(DA_HEROES_FIGHT);
                        a.mHeroesEntered = false;
                    }
                    Send(new Text("S2C_JoinHeroesFight").Add("SignUp").Add(result));
                    PushDailyAction();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// "Join": the player is taken to the boss map ("Enter": map, boss, its place, seconds until
        /// the fight ends and until it begins, then the map change as an EnterMap reply) and told
        /// the boss's life. A boss that is down stands up again for the next join.
        /// </summary>
        private void JoinBossFight()
        {
            Account a = mAccount;
            if (mWorld.mBossLife <= 0)
            {
                mWorld.mBossMax = 0;
                foreach (int[] role in EnemyTeam(Tables.Find(mTables.mEnemies, "ID", BOSS_ENEMY)))
                {
                    mWorld.mBossMax += role[4];
                }
                mWorld.mBossLife = mWorld.mBossMax;
                mWorld.mBossDamage.Clear();
            }
            bool running = InHours(BOSS_BEGIN, BOSS_END);
            int begin = running ? 0 : SecondsUntil(BOSS_BEGIN);
            int end = running ? SecondsUntil(BOSS_END) : begin + (BOSS_END - BOSS_BEGIN) * 3600;
            Send(new Text("S2C_BossFight").Add("Enter").Add(BOSS_MAP).Add(BOSS_ENEMY).Add(BOSS_X).Add(BOSS_Y).Add(end).Add(BOSS_WAIT_X).Add(begin));
            if (a.mMapID != BOSS_MAP)
            {
                a.mBossFromMap = a.mMapID;
            }
            Dictionary<string, string> row = Tables.Find(mTables.mMaps, "ID", BOSS_MAP);
            LeaveMap();
            a.mMapID = BOSS_MAP;
            a.mMapX = Tables.Int(row, "StartX");
            a.mMapY = Tables.Int(row, "StartY");
            List<Session> others = OthersInMap();
            Writer w = new Writer((int)Code.EnterMap).I32(1).I32(BOSS_MAP).I32(others.Count);
            foreach (Session other in others)
            {
                other.WriteMapPlayer(w);
            }
            Send(w);
            EnterPresence();
            Send(new Text("S2C_BossFight").Add("Hp").Add(mWorld.mBossLife).Add(mWorld.mBossMax));
        }

        /// <summary>
        /// C2S_BossFight: "Attack" while the fight runs: the player wins (the boss falls), everyone
        /// on the boss map gets its life, the damage list and "Over"; "GetState": no buff on
        /// sale (-1); "Exit": back to the map the player came from; "Clear": no wait to clear, as
        /// fights are not lost here (no answer).
        /// </summary>
        private void BossFightCommand(string cmd)
        {
            Account a = mAccount;
            if (a.mMapID != BOSS_MAP)
            {
                return;
            }
            switch (cmd)
            {
                case "Attack":
                {
                    if (!InHours(BOSS_BEGIN, BOSS_END) || mWorld.mBossLife <= 0)
                    {
                        break;
                    }
                    Dictionary<string, string> enemy = Tables.Find(mTables.mEnemies, "ID", BOSS_ENEMY);
                    Writer w = new Writer((int)Code.S2C_BossFight);
                    WriteFight(w, a.mName, TeamOf(a), enemy != null ? enemy["Name"] : string.Empty, EnemyTeam(enemy), true);
                    Send(w);
                    int own;
                    mWorld.mBossDamage.TryGetValue(a.mName, out own);
                    mWorld.mBossDamage[a.mName] = own + mWorld.mBossLife;
                    Did(DA_BOSS);
                    mWorld.mBossLife = 0;
                    foreach (Session session in mWorld.mSessions)
                    {
                        if (session.mAccount != null && session.mAccount.mMapID == BOSS_MAP)
                        {
                            int damage;
                            mWorld.mBossDamage.TryGetValue(session.mAccount.mName, out damage);
                            Text top = new Text("S2C_BossFight").Add("Top").Add(damage).Add(mWorld.mBossDamage.Count);
                            foreach (KeyValuePair<string, int> d in mWorld.mBossDamage)
                            {
                                top.Add(d.Key).Add(d.Value);
                            }
                            session.Send(new Text("S2C_BossFight").Add("Hp").Add(0).Add(mWorld.mBossMax));
                            session.Send(top);
                            session.Send(new Text("S2C_BossFight").Add("Over"));
                        }
                    }
                    break;
                }
                case "GetState":
                    Send(new Text("S2C_BossFight").Add("State").Add(-1).Add("暂无可购买的鼓舞"));
                    break;
                case "Exit":
                {
                    Send(new Text("S2C_BossFight").Add("Exit"));
                    Dictionary<string, string> row = Tables.Find(mTables.mMaps, "ID", a.mBossFromMap);
                    LeaveMap();
                    a.mMapID = a.mBossFromMap;
                    a.mMapX = Tables.Int(row, "StartX");
                    a.mMapY = Tables.Int(row, "StartY");
                    EnterPresence();
                    break;
                }
            }
        }
    }
}
