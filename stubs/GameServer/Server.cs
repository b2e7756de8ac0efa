// Stand-in for the game's servers (see Program.cs): starts and stops both sides.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// The stand-in as one object, for Program and for tests in-process: Start(httpPort, gamePort,
    /// resDir) listens on 127.0.0.1 (port 0 = a free port; HttpPort/GamePort tell which), Stop()
    /// closes everything.
    /// </summary>
    public class Server
    {
        public int HttpPort;
        public int GamePort;
        public string ResDir;
        internal World World;
        // Seconds between the pings the server sends each connection.
        public int PingSeconds = 30;
        // The level the main role of each account created from now on starts at (--level).
        public int Level = 1;
        // The chance, in percent, that a sky temple refresh activates the mysterious hall.
        public int MysteriousPercent = 30;
        // The time the daily events (the world boss fight, the heroes fight) go by; null: the clock's.
        internal DateTime? EventTime;

        private Http mHttp;
        private TcpListener mListener;

        public void Start(int httpPort, int gamePort, string resDir)
        {
            ResDir = Path.GetFullPath(resDir);
            World = new World(new Tables(ResDir));
            mListener = new TcpListener(IPAddress.Loopback, gamePort);
            mListener.Start();
            GamePort = ((IPEndPoint)mListener.LocalEndpoint).Port;
            mHttp = new Http(this);
            HttpPort = mHttp.Start(httpPort);
            Thread thread = new Thread(Accept);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            mHttp.Stop();
            mListener.Stop();
            List<Session> sessions;
            lock (World)
            {
                sessions = new List<Session>(World.mSessions);
            }
            foreach (Session session in sessions)
            {
                session.Close();
            }
        }

        /// <summary>
        /// For tests: sets the account's main role level and tells its client, if connected, as a
        /// level change is told (S2C_NotifyModified MAT_MainRoleLevel).
        /// </summary>
        public void SetLevel(string account, int level)
        {
            lock (World)
            {
                Account a = World.mAccounts[account];
                Role main = a.MainRole;
                int delta = level - main.mLevel;
                main.mLevel = level;
                main.mExperience = 0;
                Session session = World.Online(a);
                if (session != null)
                {
                    session.Notify(Session.MAT_LEVEL, delta, level);
                }
            }
        }

        /// <summary>
        /// For tests: sets the account's gold and tells its client, if connected, as a gold change is told.
        /// </summary>
        public void SetGold(string account, int gold)
        {
            lock (World)
            {
                Account a = World.mAccounts[account];
                int delta = gold - a.mGoldMoney;
                a.mGoldMoney = gold;
                Session session = World.Online(a);
                if (session != null)
                {
                    session.Notify(Session.MAT_GOLD, delta, gold);
                }
            }
        }

        /// <summary>
        /// For tests: sets the account's silver and tells its connected client, as a silver change is told.
        /// </summary>
        public void SetMoney(string account, int money)
        {
            lock (World)
            {
                Account a = World.mAccounts[account];
                World.Online(a).Notify(Session.MAT_MONEY, money - a.mMoney, money);
                a.mMoney = money;
            }
        }

        /// <summary>
        /// For tests: sets the time the daily events go by (null: the clock's again) and tells the
        /// connected clients the day's activity at once.
        /// </summary>
        public void SetEventTime(DateTime? time)
        {
            lock (World)
            {
                EventTime = time;
                foreach (Session session in World.mSessions)
                {
                    session.PushDailyAction(true);
                }
            }
        }

        /// <summary>
        /// For tests: closes the account's connection, as a dropped network would.
        /// </summary>
        public void Drop(string account)
        {
            Session session;
            lock (World)
            {
                session = World.Online(World.mAccounts[account]);
            }
            session.Close();
        }

        /// <summary>
        /// For tests: marks the account's dungeons passed, as their last fights would.
        /// </summary>
        public void PassDungeons(string account, params int[] ids)
        {
            lock (World)
            {
                World.mAccounts[account].mPassedDungeons.UnionWith(ids);
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = mListener.AcceptTcpClient();
                    new Session(this, client).Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }
}
