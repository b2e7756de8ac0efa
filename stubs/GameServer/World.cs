// Stand-in for the game's servers (see Program.cs): everything the stand-in keeps, in memory.
using System;
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>
    /// Accounts (by user name), the identify codes the web sign-in gave out, the connected
    /// sessions and the families. Every session handles its requests under a lock on this object.
    /// </summary>
    internal class World
    {
        public Tables mTables;
        public Dictionary<string, Account> mAccounts = new Dictionary<string, Account>();
        public Dictionary<string, string> mPasswords = new Dictionary<string, string>();
        public Dictionary<string, string> mCodes = new Dictionary<string, string>();
        public List<Session> mSessions = new List<Session>();
        public Dictionary<string, Family> mFamilies = new Dictionary<string, Family>();
        // Arena ranking: player indexes, rank 1 first.
        public List<int> mArena = new List<int>();
        // The world boss: its life, its full life, each player's damage.
        public int mBossLife;
        public int mBossMax;
        public Dictionary<string, int> mBossDamage = new Dictionary<string, int>();
        private int mNextPlayerIndex = 1000;

        public World(Tables tables)
        {
            mTables = tables;
        }

        /// <summary>
        /// The web sign-in: a new identify code for a non-empty name and password (a new name
        /// opens an account; a known one needs its password), else null.
        /// </summary>
        public string SignIn(string user, string password)
        {
            lock (this)
            {
                if (user == string.Empty || password == string.Empty)
                {
                    return null;
                }
                if (!mAccounts.ContainsKey(user))
                {
                    Account account = new Account();
                    account.mUser = user;
                    account.mPlayerIndex = mNextPlayerIndex++;
                    mAccounts[user] = account;
                    mPasswords[user] = password;
                }
                else if (mPasswords[user] != password)
                {
                    return null;
                }
                string code = Guid.NewGuid().ToString("N");
                mCodes[code] = user;
                return code;
            }
        }

        public Account FindByIndex(int playerIndex)
        {
            foreach (Account account in mAccounts.Values)
            {
                if (account.mPlayerIndex == playerIndex)
                {
                    return account;
                }
            }
            return null;
        }

        public Account FindByName(string name)
        {
            foreach (Account account in mAccounts.Values)
            {
                if (account.mCreated && account.mName == name)
                {
                    return account;
                }
            }
            return null;
        }

        public Session Online(Account account)
        {
            if (account == null)
            {
                return null;
            }
            foreach (Session session in mSessions)
            {
                if (session.mAccount == account)
                {
                    return session;
                }
            }
            return null;
        }
    }
}
