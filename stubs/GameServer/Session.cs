// Stand-in for the game's servers (see Program.cs): one client connection of the game protocol.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// Reads whole messages ([i32 LE length][payload], byte 0 = code), answers each under the
    /// world's lock with its request's code, pushes S2C messages (a ping now and then, the account
    /// info after a login or create that succeeded, money changes, other players ...). The
    /// handlers live in the Session*.cs files by subject.
    /// </summary>
    internal partial class Session
    {
        // Attributes of S2C_NotifyModified (ModifiedAttributeType).
        public const int MAT_MONEY = 1, MAT_GOLD = 2, MAT_SOPHISTICATE = 3, MAT_VITALITY = 4, MAT_CREDIT = 5,
            MAT_FRAGMENTS = 6, MAT_EXPERIENCE = 8, MAT_LEVEL = 9, MAT_ARENA_RANK = 10, MAT_ARENA_WIN = 11,
            MAT_ARENA_POINT = 12, MAT_BUY_VITALITY = 16, MAT_BUY_MONEY = 17, MAT_BAG_IS_MAX = 19;
        // Gold to have bought for VIP level 1, 2, ...: the VIP bar shows the next one's.
        private static readonly int[] VIP_PURCHASE = { 100, 500, 1000, 2000, 5000, 10000, 20000, 50000, 100000, 200000, 500000 };

        public Account mAccount;

        private Server mServer;
        private World mWorld;
        private Tables mTables;
        private TcpClient mClient;
        private NetworkStream mStream;
        private Timer mPing;
        private Timer mPractice;
        private bool mInMap;

        public Session(Server server, TcpClient client)
        {
            mServer = server;
            mWorld = server.World;
            mTables = mWorld.mTables;
            mClient = client;
            mStream = client.GetStream();
        }

        public void Start()
        {
            lock (mWorld)
            {
                mWorld.mSessions.Add(this);
            }
            int period = mServer.PingSeconds * 1000;
            mPing = new Timer(delegate
            {
                Send(new Writer((int)Code.S2C_Ping));
                lock (mWorld)
                {
                    PushDailyAction();
                }
            }, null, period, period);
            mPractice = new Timer(delegate { lock (mWorld) { GrantPractice(); } }, null, PRACTICE_TICK * 1000, PRACTICE_TICK * 1000);
            Thread thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Close()
        {
            lock (mWorld)
            {
                if (!mWorld.mSessions.Remove(this))
                {
                    return;
                }
                LeaveMap();
            }
            mPing.Dispose();
            mPractice.Dispose();
            mClient.Close();
        }

        private void Run()
        {
            try
            {
                byte[] head = new byte[4];
                while (ReadFully(head))
                {
                    byte[] payload = new byte[BitConverter.ToInt32(head, 0)];
                    if (!ReadFully(payload) || payload.Length == 0)
                    {
                        break;
                    }
                    lock (mWorld)
                    {
                        try
                        {
                            Handle(payload);
                        }
                        catch (Exception e)
                        {
                            // A request the stand-in cannot read is logged and skipped.
                            Console.WriteLine("game request " + payload[0] + " failed: " + e);
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            Close();
        }

        private bool ReadFully(byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int count = mStream.Read(buffer, read, buffer.Length - read);
                if (count <= 0)
                {
                    return false;
                }
                read += count;
            }
            return true;
        }

        public void Send(Writer message)
        {
            Send(message.ToArray());
        }

        public void Send(Text message)
        {
            Send(message.ToArray());
        }

        public void Send(byte[] payload)
        {
            byte[] frame = new byte[payload.Length + 4];
            Array.Copy(BitConverter.GetBytes(payload.Length), frame, 4);
            Array.Copy(payload, 0, frame, 4, payload.Length);
            try
            {
                lock (mStream)
                {
                    mStream.Write(frame, 0, frame.Length);
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Handle(byte[] data)
        {
            Code code = (Code)data[0];
            Reader r = new Reader(data, 1);
            Console.WriteLine("game " + (mAccount != null ? mAccount.mUser : "-") + " " + code);
            if (code == Code.Login)
            {
                Login(r);
                return;
            }
            if (mAccount == null)
            {
                return;
            }
            if (code == Code.Create)
            {
                Create(r);
                return;
            }
            // A request that fills the bag is followed by MAT_BagIsMax.
            bool full = mAccount.FreePosition(mAccount.mBags[0]) < 0;
            bool handled = !mAccount.mCreated || (HandleAccount(code, r) || HandleItems(code, r) || HandleRoles(code, r) ||
                HandleWorld(code, r) || HandleSocial(code, r) || HandleMisc(code, r, data));
            if (!full && mAccount.FreePosition(mAccount.mBags[0]) < 0)
            {
                Notify(MAT_BAG_IS_MAX, 1, 1);
            }
            if (handled)
            {
                return;
            }
            // Logout, DropItem, GetSceneList, GetMapInfo: no reply in the client's protocol.
        }

        // ---- login, create, account ----

        private void Login(Reader r)
        {
            string code = r.Fixed(128);
            string user;
            if (!mWorld.mCodes.TryGetValue(code, out user))
            {
                Send(new Writer((int)Code.Login).Bool(false).Bool(false));
                return;
            }
            mAccount = mWorld.mAccounts[user];
            mAccount.mDungeonID = 0;
            if (mAccount.mMapID == BOSS_MAP)
            {
                // A boss fight is left by logging out.
                mAccount.mMapID = mAccount.mBossFromMap;
            }
            Send(new Writer((int)Code.Login).Bool(true).Bool(mAccount.mCreated));
            if (mAccount.mCreated)
            {
                PushAccount();
            }
        }

        /// <summary>
        /// Result: 1 ok, 0 failed (already created, unknown job), 2 name taken, 3 name invalid
        /// (empty or over the 18 UTF-8 bytes the client allows).
        /// </summary>
        private void Create(Reader r)
        {
            string name = r.Fixed(64).Trim();
            int job = r.U8();
            int gender = r.U8();
            int result = 1;
            if (mAccount.mCreated || job < 1 || job > 5)
            {
                result = 0;
            }
            else if (name == string.Empty || Encoding.UTF8.GetByteCount(name) > 18)
            {
                result = 3;
            }
            else if (mWorld.FindByName(name) != null)
            {
                result = 2;
            }
            if (result == 1)
            {
                NewRole(name, job, gender);
            }
            Send(new Writer((int)Code.Create).I32(result));
            if (result == 1)
            {
                PushAccount();
            }
        }

        private void NewRole(string name, int job, int gender)
        {
            Account a = mAccount;
            a.mCreated = true;
            a.mName = name;
            a.mJob = job;
            a.mGender = gender;
            Dictionary<string, string> row = Tables.Find(mTables.mRoles, "Job", job);
            a.mRoles.Add(new Role(0, 0, job, row ?? (mTables.mRoles.Count > 0 ? mTables.mRoles[0] : null)));
            a.MainRole.mLevel = mServer.Level;
            Dictionary<string, string> map = mTables.CityMap();
            a.mMapID = Tables.Int(map, "ID");
            a.mMapX = Tables.Int(map, "StartX");
            a.mMapY = Tables.Int(map, "StartY");
            foreach (Dictionary<string, string> f in mTables.mFormations)
            {
                if (Tables.Int(f, "Level") == 1)
                {
                    int[] places = new int[Account.FORMATION_SIZE];
                    for (int i = 0; i < places.Length; ++i)
                    {
                        places[i] = -1;
                    }
                    a.mFormations[Tables.Int(f, "ID")] = places;
                }
            }
            foreach (KeyValuePair<int, int[]> f in a.mFormations)
            {
                a.mCurFormationID = f.Key;
                Dictionary<string, string> frow = Tables.Find(mTables.mFormations, "ID", f.Key);
                for (int i = 0; i < Account.FORMATION_SIZE; ++i)
                {
                    if (frow["Pos" + i] != string.Empty)
                    {
                        f.Value[i] = 0;
                        break;
                    }
                }
                break;
            }
            foreach (Dictionary<string, string> p in mTables.mPassiveSkills)
            {
                if (Tables.Int(p, "Level") == 1)
                {
                    a.mPassiveSkills.Add(Tables.Int(p, "ID"));
                }
            }
            a.AddItem(a.mBags[0], 0, mTables.FirstID(0), 1);
            a.AddItem(a.mBags[0], 6, 2, 5);
            a.AddItem(a.mBags[0], 14, mTables.FirstID(14), 2);
            a.AddItem(a.mDestinyBag, 7, 1, 1);
            mWorld.mArena.Add(a.mPlayerIndex);
        }

        /// <summary>
        /// S2C_AccountInfo: the client's Account (145 bytes).
        /// </summary>
        private void PushAccount()
        {
            Account a = mAccount;
            Send(new Writer((int)Code.S2C_AccountInfo).Bool(true).Name(a.mName).U8(a.mGender).U8(a.mJob).I16(a.Level)
                .I32(a.mPlayerIndex).I32(a.mMoney).I32(a.mGoldMoney).I32(a.mSophisticate).I32(a.mVitality).I32(a.mMapID)
                .F32(a.mMapX).F32(a.mMapY).I32(a.Level * 100).I32(a.mGuideStep).I32(0).I32(0).I32(a.mVipLevel)
                .I32(a.mBuyVitalityNum).I32(a.mBuyMoneyNum).I32(a.mArenaPoint).I32(a.mDestinyFragment).I32(a.mGoldPurchased)
                .I32(VIP_PURCHASE[Math.Min(a.mVipLevel, VIP_PURCHASE.Length - 1)]));
            if (a.mDungeonID == 0)
            {
                EnterPresence();
            }
            PushTask();
            mDailyAction = -1;
            PushDailyAction();
        }

        /// <summary>
        /// Changes one of the account's numbers and tells the client (S2C_NotifyModified: i16
        /// attribute, i32 change, i32 new value).
        /// </summary>
        private void Change(int attribute, ref int field, int delta)
        {
            field += delta;
            Notify(attribute, delta, field);
        }

        internal void Notify(int attribute, int delta, int value)
        {
            Send(new Writer((int)Code.S2C_NotifyModified).I16(attribute).I32(delta).I32(value));
        }

        private void GainExperience(int experience)
        {
            Role main = mAccount.MainRole;
            main.mExperience += experience;
            Notify(MAT_EXPERIENCE, experience, main.mExperience);
            while (main.mExperience >= main.MaxExperience)
            {
                main.mExperience -= main.MaxExperience;
                main.mLevel++;
                Notify(MAT_LEVEL, 1, main.mLevel);
            }
        }

        private bool HandleAccount(Code code, Reader r)
        {
            switch (code)
            {
                case Code.GetAccountInfo:
                    PushAccount();
                    return true;
                case Code.GetAccountDetailInfo:
                {
                    Account a = mWorld.FindByIndex(r.I32()) ?? mAccount;
                    Writer w = new Writer((int)code).Name(a.mName).U8(a.mGender).Name(a.mFamily).I32(a.mCredit)
                        .I32(mWorld.mArena.IndexOf(a.mPlayerIndex) + 1).I16(a.mRoles.Count);
                    foreach (Role role in a.mRoles)
                    {
                        role.Write(w, true);
                    }
                    Send(w);
                    return true;
                }
                case Code.GetRoleDetailInfo:
                {
                    Role role = mAccount.FindRole(r.I32());
                    bool withEquipment = r.U8() == 1;
                    Writer w = new Writer((int)code).Bool(role != null);
                    if (role != null)
                    {
                        role.Write(w, withEquipment);
                    }
                    Send(w);
                    return true;
                }
            }
            return false;
        }
    }
}
