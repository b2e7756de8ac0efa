// Stand-in for the game's servers (see Program.cs): maps, other players, NPC menus, tasks,
// dungeons, fights and the arena.
using System;
using System.Collections.Generic;

namespace GameServer
{
    internal partial class Session
    {
        private int mMenuNpc;

        private bool HandleWorld(Code code, Reader r)
        {
            Account a = mAccount;
            switch (code)
            {
                case Code.GetMapList:
                {
                    List<int> maps = ListedMaps();
                    Writer w = new Writer((int)code).I16(maps.Count);
                    foreach (int map in maps)
                    {
                        w.I32(map);
                    }
                    Send(w);
                    return true;
                }
                case Code.EnterMap:
                {
                    // Only the maps GetMapList lists can be entered (the boss map is entered by its fight).
                    int mapID = r.I32();
                    Dictionary<string, string> row = ListedMaps().Contains(mapID) ? Tables.Find(mTables.mMaps, "ID", mapID) : null;
                    Writer w = new Writer((int)code).I32(row != null ? 1 : 0).I32(mapID);
                    if (row == null)
                    {
                        Send(w.I32(0));
                        return true;
                    }
                    LeaveMap();
                    a.mMapID = mapID;
                    a.mMapX = Tables.Int(row, "StartX");
                    a.mMapY = Tables.Int(row, "StartY");
                    List<Session> others = OthersInMap();
                    w.I32(others.Count);
                    foreach (Session other in others)
                    {
                        other.WriteMapPlayer(w);
                    }
                    Send(w);
                    EnterPresence();
                    return true;
                }
                case Code.MoveTo:
                {
                    r.F32();
                    r.F32();
                    a.mMapX = r.F32();
                    a.mMapY = r.F32();
                    Send(new Writer((int)code).Bool(true));
                    foreach (Session other in OthersInMap())
                    {
                        other.Send(new Writer((int)Code.S2C_PlayerMoveTo).I32(a.mPlayerIndex).F32(a.mMapX).F32(a.mMapY));
                    }
                    return true;
                }
                case Code.GetMenu:
                {
                    // Each talk NPC has one entry; choosing it opens its talk (S2C_OpenMenu).
                    mMenuNpc = r.I32();
                    bool task = mMenuNpc == TASK_NPC && (a.mTaskState == 0 || a.mTaskState == 2);
                    Writer w = new Writer((int)code).I16(task ? 2 : 1).Name("交谈");
                    Send(task ? w.Name(TASK_NAME) : w);
                    return true;
                }
                case Code.ClickMenu:
                {
                    Dictionary<string, string> npc = Tables.Find(mTables.mTalkNpcs, "ID", mMenuNpc);
                    int index = r.I16();
                    if (index == 1 && mMenuNpc == TASK_NPC && (a.mTaskState == 0 || a.mTaskState == 2))
                    {
                        Send(new Writer((int)code).Bool(true));
                        a.mTaskState++;
                        if (a.mTaskState == 3)
                        {
                            Send(new Writer((int)Code.S2C_NotifyTaskOver).I32(TASK_ID));
                            Change(MAT_MONEY, ref a.mMoney, TASK_MONEY);
                            GainExperience(TASK_EXPERIENCE);
                        }
                        PushTask();
                        return true;
                    }
                    Send(new Writer((int)code).Bool(npc != null && index == 0));
                    if (npc != null && index == 0)
                    {
                        byte[] message = System.Text.Encoding.UTF8.GetBytes(npc["Message"]);
                        Send(new Writer((int)Code.S2C_OpenMenu).I32(mMenuNpc).I16(0).I16(message.Length).Bytes(message));
                    }
                    return true;
                }
                case Code.GetTaskList:
                {
                    // TaskList: u8 type (0 current, 1 can accept), i16 count, TaskInfo or TaskCanAcceptInfo.
                    int type = r.U8();
                    bool current = type == 0 && (a.mTaskState == 1 || a.mTaskState == 2);
                    bool canAccept = type == 1 && a.mTaskState == 0;
                    Writer w = new Writer((int)code).U8(type).I16(current || canAccept ? 1 : 0);
                    if (current)
                    {
                        w.I32(TASK_ID).I16(1).Name(TASK_NAME).Bool(a.mTaskState == 2).I32(TASK_NPC);
                    }
                    else if (canAccept)
                    {
                        w.I32(TASK_ID).I16(1).Name(TASK_NAME).I16(0).I32(TASK_NPC);
                    }
                    Send(w);
                    return true;
                }
                case Code.GetTaskExtraInfo:
                {
                    // TaskExtraInfo: id, description(256), start and end NPC, detail(256), money, gold,
                    // vitality, credit, sophisticate, experience, i16 reward items.
                    bool ok = r.I32() == TASK_ID;
                    Writer w = new Writer((int)code).Bool(ok);
                    if (ok)
                    {
                        w.I32(TASK_ID).Fixed(TASK_NAME, 256).I32(TASK_NPC).I32(TASK_NPC).Fixed("清剿海盗营地后回复城主。", 256)
                            .I32(TASK_MONEY).I32(0).I32(0).I32(0).I32(0).I32(TASK_EXPERIENCE).I16(0);
                    }
                    Send(w);
                    return true;
                }
                case Code.CancelTask:
                {
                    int id = r.I32();
                    bool ok = id == TASK_ID && a.mTaskState == 1;
                    Send(new Writer((int)code).Bool(ok).I32(id));
                    if (ok)
                    {
                        a.mTaskState = 0;
                        PushTask();
                    }
                    return true;
                }
                case Code.GetDungeonList:
                {
                    Dictionary<string, string> map = Tables.Find(mTables.mMaps, "ID", r.I32());
                    List<int> ids = new List<int>();
                    foreach (string id in (map != null ? map["Dungeons"] : string.Empty).Split(','))
                    {
                        if (id != string.Empty)
                        {
                            ids.Add(int.Parse(id));
                        }
                    }
                    // The open dungeons (the board draws only those listed), each with whether it can be
                    // swept (passed before).
                    ids.RemoveAll(id => EnterDungeonResult(id) != 1 && EnterDungeonResult(id) != 2);
                    Writer w = new Writer((int)code).I32(ids.Count);
                    foreach (int id in ids)
                    {
                        w.I32(id).Bool(a.mPassedDungeons.Contains(id));
                    }
                    Send(w);
                    return true;
                }
                case Code.GetHeroDungeonList:
                {
                    List<int> ids = new List<int>();
                    foreach (Dictionary<string, string> row in mTables.mDungeons)
                    {
                        if (Tables.Int(row, "IsHero") == 1)
                        {
                            ids.Add(Tables.Int(row, "ID"));
                        }
                    }
                    Writer w = new Writer((int)code).I32(ids.Count);
                    foreach (int id in ids)
                    {
                        w.I32(id).Bool(!a.mHeroDungeonsToday.Contains(id));
                    }
                    Send(w);
                    return true;
                }
                case Code.EnterDungeon:
                {
                    int id = r.I32();
                    int result = EnterDungeonResult(id);
                    if (result == 1)
                    {
                        Change(MAT_VITALITY, ref a.mVitality, -Tables.Int(Tables.Find(mTables.mDungeons, "ID", id), "Vitality"));
                        LeaveMap();
                        a.mDungeonID = id;
                        a.mDungeonFight = 0;
                        if (Tables.Int(Tables.Find(mTables.mDungeons, "ID", id), "IsHero") == 1)
                        {
                            a.mHeroDungeonsToday.Add(id);
                            Did(DA_HERO_DUNGEON);
                        }
                    }
                    Send(new Writer((int)code).U8(result).I32(id));
                    if (result == 1)
                    {
                        PushDungeonEnemy();
                    }
                    return true;
                }
                case Code.LeaveDungeon:
                    Send(new Writer((int)code).Bool(a.mDungeonID != 0));
                    a.mDungeonID = 0;
                    EnterPresence();
                    return true;
                case Code.DoDungeonAction:
                    DungeonFight();
                    return true;
                case Code.RaidsDungeon:
                {
                    int id = r.I32();
                    int count = r.I16();
                    Dictionary<string, string> row = Tables.Find(mTables.mDungeons, "ID", id);
                    int vitality = Tables.Int(row, "Vitality") * count;
                    int result = row == null || !a.mPassedDungeons.Contains(id) ? 3 : a.mVitality < vitality ? 5 : 1;
                    Writer w = new Writer((int)code).U8(result);
                    if (result == 1)
                    {
                        Change(MAT_VITALITY, ref a.mVitality, -vitality);
                        w.U8(count);
                        for (int i = 0; i < count; ++i)
                        {
                            w.I32(Tables.Int(row, "Experience")).I32(Tables.Int(row, "Sophisticate")).I32(Tables.Int(row, "Money")).I32(0).U8(0);
                            Reward(row);
                        }
                        w.I32(0).I32(0).I32(0).I32(0).U8(0);
                    }
                    Send(w);
                    return true;
                }
                case Code.GetArenaInfo:
                    SendArenaInfo();
                    return true;
                case Code.AttackArenaPlayer:
                    AttackArena(r.I16());
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The maps of the world map: those with talk NPCs.
        /// </summary>
        private List<int> ListedMaps()
        {
            List<int> maps = new List<int>();
            foreach (Dictionary<string, string> row in mTables.mMaps)
            {
                if (row["TalkNpcs"] != string.Empty)
                {
                    maps.Add(Tables.Int(row, "ID"));
                }
            }
            return maps;
        }

        // The stand-in's one task: accepted from and handed in to talk NPC 1, done by clearing dungeon 1001.
        private const int TASK_ID = 1, TASK_NPC = 1, TASK_DUNGEON = 1001, TASK_MONEY = 500, TASK_EXPERIENCE = 100;
        private const string TASK_NAME = "海盗来袭";
        // The task after it, from the same NPC, needs NEXT_TASK_LEVEL; the stand-in only tells it
        // while the main role is below that level (it has no play of its own).
        private const int NEXT_TASK_ID = 2, NEXT_TASK_LEVEL = 5;
        private const string NEXT_TASK_NAME = "海盗余党";

        /// <summary>
        /// Tells the client where the task stands: can accept (S2C_NotifyTaskCanAccept), accepted
        /// (S2C_NotifyTaskAccepted and the trace link to the dungeon) or completed (also
        /// S2C_NotifyTaskCompleted, the trace links back to the NPC); once handed in, the next task
        /// as waiting for its level (S2C_NotifyTaskCanAcceptButLevel) while the level is below it, and the
        /// current task list.
        /// </summary>
        private void PushTask()
        {
            Account a = mAccount;
            if (a.mTaskState == 0)
            {
                Send(new Writer((int)Code.S2C_NotifyTaskCanAccept).I32(TASK_ID).Name(TASK_NAME).I32(1).I32(TASK_NPC));
                return;
            }
            if (a.mTaskState == 3)
            {
                if (a.Level < NEXT_TASK_LEVEL)
                {
                    Send(new Writer((int)Code.S2C_NotifyTaskCanAcceptButLevel).I32(NEXT_TASK_ID).Name(NEXT_TASK_NAME).I32(1)
                        .I32(NEXT_TASK_LEVEL).I32(TASK_NPC));
                }
                // The current task list, now empty: the main window redraws its task from the lists.
                Send(new Writer((int)Code.GetTaskList).U8(0).I16(0));
                return;
            }
            Send(new Writer((int)Code.S2C_NotifyTaskAccepted).I32(TASK_ID).Name(TASK_NAME).I32(1).I32(TASK_NPC));
            TraceTask();
        }

        /// <summary>
        /// S2C_TaskNotify with the task's trace link; S2C_NotifyTaskCompleted when it is completed.
        /// </summary>
        private void TraceTask()
        {
            Account a = mAccount;
            string trace = a.mTaskState == 1 ? "{Dungeon:" + TASK_DUNGEON + "}清剿海盗营地{-}" : "{Npc:" + TASK_NPC + "}回复城主{-}";
            byte[] text = System.Text.Encoding.UTF8.GetBytes(trace);
            Send(new Writer((int)Code.S2C_TaskNotify).I32(TASK_ID).U8(0).I16(text.Length).Bytes(text));
            if (a.mTaskState == 2)
            {
                Send(new Writer((int)Code.S2C_NotifyTaskCompleted).I32(TASK_ID));
            }
        }

        /// <summary>
        /// MapPlayerInfo: i32 index, name, family name, u8 status, u8 job, u8 gender, i32 wrap,
        /// f32 x, f32 y, i32 hull item ID.
        /// </summary>
        public void WriteMapPlayer(Writer w)
        {
            Item hull;
            mAccount.MainRole.mEquipments.TryGetValue(1, out hull);
            w.I32(mAccount.mPlayerIndex).Name(mAccount.mName).Name(mAccount.mFamily).U8(0).U8(mAccount.mJob).U8(mAccount.mGender)
                .I32(0).F32(mAccount.mMapX).F32(mAccount.mMapY).I32(hull != null ? hull.mID : 0);
        }

        private List<Session> OthersInMap()
        {
            List<Session> others = new List<Session>();
            foreach (Session session in mWorld.mSessions)
            {
                if (session != this && session.mInMap && session.mAccount.mMapID == mAccount.mMapID)
                {
                    others.Add(session);
                }
            }
            return others;
        }

        /// <summary>
        /// The player is on its map (after the account info, entering a map, leaving a dungeon):
        /// the others there see it come in (S2C_PlayerMoveIn).
        /// </summary>
        private void EnterPresence()
        {
            if (mInMap)
            {
                return;
            }
            mInMap = true;
            Writer moveIn = new Writer((int)Code.S2C_PlayerMoveIn);
            WriteMapPlayer(moveIn);
            foreach (Session other in OthersInMap())
            {
                other.Send(moveIn);
            }
        }

        private void LeaveMap()
        {
            if (!mInMap)
            {
                return;
            }
            mInMap = false;
            foreach (Session other in OthersInMap())
            {
                other.Send(new Writer((int)Code.S2C_PlayerMoveOut).I32(mAccount.mPlayerIndex));
            }
        }

        /// <summary>
        /// EnterDungeonResult: 0 failed (no such dungeon or below its level), 1 ok, 2 not enough
        /// vitality, 3 the dungeon before it not passed.
        /// </summary>
        private int EnterDungeonResult(int id)
        {
            Dictionary<string, string> row = Tables.Find(mTables.mDungeons, "ID", id);
            if (row == null || Tables.Int(row, "LevelLimitation") > mAccount.Level)
            {
                return 0;
            }
            if (row["PreDungeon"] != string.Empty && !mAccount.mPassedDungeons.Contains(Tables.Int(row, "PreDungeon")))
            {
                return 3;
            }
            return mAccount.mVitality < Tables.Int(row, "Vitality") ? 2 : 1;
        }

        /// <summary>
        /// The enemy IDs of a dungeon's script ("Enemy(id,n);Enemy(id,n)").
        /// </summary>
        private List<int> DungeonEnemies(Dictionary<string, string> row)
        {
            List<int> enemies = new List<int>();
            foreach (string part in row["Script"].Split(';'))
            {
                int open = part.IndexOf("Enemy(");
                if (open >= 0)
                {
                    enemies.Add(int.Parse(part.Substring(open + 6).Split(',', ')')[0]));
                }
            }
            return enemies;
        }

        /// <summary>
        /// S2C_DungeonAction DAT_Enemy: the dungeon's next enemy, placed along the way from the
        /// dungeon's player position.
        /// </summary>
        private void PushDungeonEnemy()
        {
            Dictionary<string, string> row = Tables.Find(mTables.mDungeons, "ID", mAccount.mDungeonID);
            List<int> enemies = DungeonEnemies(row);
            if (mAccount.mDungeonFight >= enemies.Count)
            {
                return;
            }
            string[] start = row["PlayerPos"].Split(';')[0].Trim('(', ')').Split(',');
            int x = int.Parse(start[0]) + 200 * (mAccount.mDungeonFight + 1);
            int y = int.Parse(start[1]);
            Send(new Writer((int)Code.S2C_DungeonAction).U8(2).I32(enemies[mAccount.mDungeonFight]).I32(x).I32(y));
        }

        /// <summary>
        /// DungeonFightResult against the current enemy: the player's side wins; the last fight
        /// gives the dungeon's experience, sophisticate and money and marks it passed.
        /// </summary>
        private void DungeonFight()
        {
            Account a = mAccount;
            Dictionary<string, string> row = Tables.Find(mTables.mDungeons, "ID", a.mDungeonID);
            List<int> enemies = row != null ? DungeonEnemies(row) : new List<int>();
            Writer w = new Writer((int)Code.DoDungeonAction);
            if (a.mDungeonFight >= enemies.Count)
            {
                w.Bool(false).Bool(true);
                WriteFight(w, a.mName, TeamOf(a), string.Empty, new List<int[]>(), false);
                Send(w.I32(0).I32(0).I32(0).U8(0));
                return;
            }
            Dictionary<string, string> enemy = Tables.Find(mTables.mEnemies, "ID", enemies[a.mDungeonFight]);
            bool last = a.mDungeonFight == enemies.Count - 1;
            w.Bool(true).Bool(last);
            WriteFight(w, a.mName, TeamOf(a), enemy != null ? enemy["Name"] : string.Empty, EnemyTeam(enemy), true);
            if (last)
            {
                w.I32(Tables.Int(row, "Experience")).I32(Tables.Int(row, "Sophisticate")).I32(Tables.Int(row, "Money")).U8(0);
            }
            else
            {
                w.I32(0).I32(0).I32(0).U8(0);
            }
            Send(w);
            a.mDungeonFight++;
            if (last)
            {
                a.mPassedDungeons.Add(a.mDungeonID);
                Did(DA_DUNGEON);
                Reward(row);
                if (a.mDungeonID == TASK_DUNGEON && a.mTaskState == 1)
                {
                    a.mTaskState = 2;
                    TraceTask();
                }
                if (a.mDungeonID == a.mNineTask && !a.mNineDone)
                {
                    a.mNineDone = true;
                    SendNineProgress();
                }
            }
            else
            {
                PushDungeonEnemy();
            }
        }

        private void Reward(Dictionary<string, string> dungeon)
        {
            Change(MAT_MONEY, ref mAccount.mMoney, Tables.Int(dungeon, "Money"));
            Change(MAT_SOPHISTICATE, ref mAccount.mSophisticate, Tables.Int(dungeon, "Sophisticate"));
            GainExperience(Tables.Int(dungeon, "Experience"));
        }

        /// <summary>
        /// A side of a fight: (id, job, gender, level, life, morale, skill, place) for each role
        /// placed in the current formation (the main role alone when none is placed).
        /// </summary>
        private List<int[]> TeamOf(Account account)
        {
            List<int[]> team = new List<int[]>();
            int[] places = account.mFormations[account.mCurFormationID];
            for (int i = 0; i < places.Length; ++i)
            {
                Role role = account.FindRole(places[i]);
                if (role != null)
                {
                    team.Add(new int[] { role.mRoleID, role.mJob, account.mGender, role.mLevel, role.Stat("MaxLife"), role.Stat("InitMorale"), role.mSkillID, i });
                }
            }
            if (team.Count == 0)
            {
                Role main = account.MainRole;
                team.Add(new int[] { 0, main.mJob, account.mGender, main.mLevel, main.Stat("MaxLife"), main.Stat("InitMorale"), main.mSkillID, 0 });
            }
            return team;
        }

        /// <summary>
        /// The enemies of an enemies row: its Slot0..8 cells "roleID,level".
        /// </summary>
        private List<int[]> EnemyTeam(Dictionary<string, string> enemy)
        {
            List<int[]> team = new List<int[]>();
            for (int i = 0; enemy != null && i < Account.FORMATION_SIZE; ++i)
            {
                string[] cell = enemy["Slot" + i].Split(',');
                if (cell.Length == 2)
                {
                    Dictionary<string, string> row = Tables.Find(mTables.mRoles, "ID", int.Parse(cell[0]));
                    team.Add(new int[] { int.Parse(cell[0]), Tables.Int(row, "Job"), 0, int.Parse(cell[1]),
                        row != null ? Tables.Int(row, "MaxLife") : 1000, Tables.Int(row, "InitMorale"), Tables.Int(row, "SkillID"), i });
                }
            }
            return team;
        }

        /// <summary>
        /// FightResult: the winner's first role strikes each role of the other side once, each
        /// strike taking all its life (no strikes when the winning side is empty). Role indexes in the records count the source roles first,
        /// then the target roles, as the record's role list holds them. No equipment is sent.
        /// </summary>
        private static void WriteFight(Writer w, string srcName, List<int[]> src, string dstName, List<int[]> dst, bool srcWin)
        {
            int[] winner = srcWin ? (src.Count > 0 ? src[0] : null) : (dst.Count > 0 ? dst[0] : null);
            List<int[]> losers = winner == null ? new List<int[]>() : srcWin ? dst : src;
            w.Bool(srcWin).Name(srcName).Name(dstName).U8(src.Count).U8(dst.Count).U8(0).U8(0).I32(losers.Count);
            foreach (int[] role in src)
            {
                WriteFightRole(w, role);
            }
            foreach (int[] role in dst)
            {
                WriteFightRole(w, role);
            }
            int attacker = srcWin ? 0 : src.Count;
            for (int i = 0; i < losers.Count; ++i)
            {
                int target = srcWin ? src.Count + i : i;
                w.I32(1).I32(1).I32(0).I32(0);
                w.U8(attacker).U8(target).I32(winner[6]).U8(0).U8(0).U8(0).U8(0).I32(losers[i][4]).I32(0)
                    .I32(winner[4]).I32(winner[5]).I32(0).I32(0).U8(0);
            }
        }

        private static void WriteFightRole(Writer w, int[] role)
        {
            w.I32(role[0]).U8(role[1]).U8(role[2]).I32(0).I32(role[3]).I32(role[4]).I32(role[5]).I32(role[6]).U8(role[7]);
        }

        // ---- arena ----

        /// <summary>
        /// ArenaInfo: rank, best rank, wins, arena points, cooldown, reward time, own and other
        /// reward (rank, credit, money), top three, the five ranked just above and the player, the
        /// last records. Ranks go out zero-based (the client shows rank + 1); record times as
        /// seconds ago.
        /// </summary>
        private void SendArenaInfo()
        {
            Account a = mAccount;
            int rank = mWorld.mArena.IndexOf(a.mPlayerIndex) + 1;
            int better = Math.Max(1, rank - 1);
            Writer w = new Writer((int)Code.GetArenaInfo).I32(rank - 1).I32((a.mArenaBestRank == 0 ? rank : a.mArenaBestRank) - 1)
                .I32(a.mArenaWinNum).I32(a.mArenaPoint).I32(ArenaColddownLeft(a)).I32(ArenaRewardSeconds())
                .I32(rank - 1).I32(ArenaRewardCredit(rank)).I32(ArenaRewardMoney(rank))
                .I32(better - 1).I32(ArenaRewardCredit(better)).I32(ArenaRewardMoney(better));
            int top = Math.Min(3, mWorld.mArena.Count);
            w.U8(top);
            for (int i = 0; i < top; ++i)
            {
                WriteArenaPlayer(w, i + 1);
            }
            int first = Math.Max(1, rank - 5);
            w.U8(rank - first + 1);
            for (int i = first; i <= rank; ++i)
            {
                WriteArenaPlayer(w, i);
            }
            w.U8(a.mArenaRecords.Count);
            foreach (KeyValuePair<string, int[]> record in a.mArenaRecords)
            {
                w.I32((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() - record.Value[0]).Bool(record.Value[1] == 1).Bool(record.Value[2] == 1)
                    .Name(record.Key).I32(record.Value[3] - 1);
            }
            Send(w);
        }

        // Seconds of cooldown after each arena fight; the rank rewards are given daily at ARENA_REWARD_HOUR.
        private const int ARENA_COLDDOWN = 600, ARENA_REWARD_HOUR = 21;

        private static int ArenaColddownLeft(Account a)
        {
            return Math.Max(0, (int)Math.Ceiling((a.mArenaColddownEnd - DateTime.Now).TotalSeconds));
        }

        /// <summary>
        /// Seconds until the next daily reward time.
        /// </summary>
        private static int ArenaRewardSeconds()
        {
            DateTime next = DateTime.Today.AddHours(ARENA_REWARD_HOUR);
            if (next <= DateTime.Now)
            {
                next = next.AddDays(1);
            }
            return (int)(next - DateTime.Now).TotalSeconds;
        }

        // The rank reward: credit and money fall with the rank.
        private static int ArenaRewardCredit(int rank)
        {
            return 1000 / Math.Max(1, rank);
        }

        private static int ArenaRewardMoney(int rank)
        {
            return 10000 / Math.Max(1, rank);
        }

        private void WriteArenaPlayer(Writer w, int rank)
        {
            Account p = mWorld.FindByIndex(mWorld.mArena[rank - 1]);
            w.I32(p.mPlayerIndex).I32(rank - 1).Name(p.mName).I32(p.Level).U8(p.mJob).U8(p.mGender);
        }

        /// <summary>
        /// The attacker always wins (one arena point); a better rank is swapped. Both sides get a
        /// record; the attacker's cooldown starts. The client sends the zero-based rank it was given.
        /// </summary>
        private void AttackArena(int rank)
        {
            Account a = mAccount;
            rank++;
            Writer w = new Writer((int)Code.AttackArenaPlayer);
            if (rank < 1 || rank > mWorld.mArena.Count || a.mArenaPoint <= 0 || mWorld.mArena[rank - 1] == a.mPlayerIndex
                || ArenaColddownLeft(a) > 0)
            {
                WriteFight(w, a.mName, TeamOf(a), string.Empty, new List<int[]>(), false);
                Send(w);
                return;
            }
            Account other = mWorld.FindByIndex(mWorld.mArena[rank - 1]);
            WriteFight(w, a.mName, TeamOf(a), other.mName, TeamOf(other), true);
            Send(w);
            Change(MAT_ARENA_POINT, ref a.mArenaPoint, -1);
            Did(DA_ARENA);
            Change(MAT_ARENA_WIN, ref a.mArenaWinNum, 1);
            a.mArenaColddownEnd = DateTime.Now.AddSeconds(ARENA_COLDDOWN);
            int own = mWorld.mArena.IndexOf(a.mPlayerIndex) + 1;
            if (rank < own)
            {
                mWorld.mArena[rank - 1] = a.mPlayerIndex;
                mWorld.mArena[own - 1] = other.mPlayerIndex;
                Notify(MAT_ARENA_RANK, rank - own, rank);
                own = rank;
                if (a.mArenaBestRank == 0 || rank < a.mArenaBestRank)
                {
                    a.mArenaBestRank = rank;
                }
            }
            int time = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            AddRecord(a, other.mName, new int[] { time, 1, 1, own });
            AddRecord(other, a.mName, new int[] { time, 0, 0, mWorld.mArena.IndexOf(other.mPlayerIndex) + 1 });
        }

        private static void AddRecord(Account account, string name, int[] record)
        {
            account.mArenaRecords.Add(new KeyValuePair<string, int[]>(name, record));
            if (account.mArenaRecords.Count > 5)
            {
                account.mArenaRecords.RemoveAt(0);
            }
        }
    }
}
