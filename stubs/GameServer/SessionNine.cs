// Stand-in for the game's servers (see Program.cs): the nine-ring tasks (text requests C2S_Nine*).
using System;
using System.Collections.Generic;

namespace GameServer
{
    internal partial class Session
    {
        // A ring's task: clear one of the ordinary dungeons once (task ID = dungeon ID), giving
        // NINE_SOPH sophisticate and NINE_SILVER silver per star; a star costs GOLD_PRICE gold per star
        // had; the ninth ring of the day gives NINE_LAST_SILVER more.
        private const int NINE_RINGS = 9, NINE_SOPH = 10, NINE_SILVER = 100, NINE_LAST_SILVER = 1000;

        /// <summary>
        /// The text requests of the nine-ring tasks; false for other names.
        /// </summary>
        private bool HandleNineText(string name, List<object> v)
        {
            Account a = mAccount;
            switch (name)
            {
                case "C2S_NineOpen":
                    SendNineInfo();
                    break;
                case "C2S_NineGoldRefresh":
                    // The stand-in has no other tasks to deal: the same ones come again, for gold.
                    if (a.mGoldMoney >= GOLD_PRICE)
                    {
                        Change(MAT_GOLD, ref a.mGoldMoney, -GOLD_PRICE);
                    }
                    SendNineInfo();
                    break;
                case "C2S_NineAccept":
                {
                    int id = (int)v[1];
                    if (a.mNineTask == 0 && a.mNineRing < NINE_RINGS && NineTasks().Contains(id))
                    {
                        a.mNineTask = id;
                        a.mNineDone = false;
                        a.mNineAccepted++;
                    }
                    Send(new Text("S2C_NineTaskAcceptTask").Add(a.mNineTask != 0 ? a.mNineTask : -1).Add(a.mNineRing).Add(a.mNineAccepted));
                    SendNineProgress();
                    break;
                }
                case "C2S_NineCancel":
                    a.mNineTask = 0;
                    Send(new Text("S2C_NineTaskCancelTask"));
                    break;
                case "C2S_NineUpgrade":
                {
                    // One star more for its price, while the gold lasts.
                    int stars = NineStars(a.mNineTask);
                    if (a.mNineTask != 0 && a.mGoldMoney >= GOLD_PRICE * stars)
                    {
                        Change(MAT_GOLD, ref a.mGoldMoney, -GOLD_PRICE * stars);
                        a.mNineStars[a.mNineTask] = stars + 1;
                    }
                    Send(AddNineTask(new Text("S2C_NineTaskUpgradeTask"), a.mNineTask));
                    break;
                }
                case "C2S_NineCommit":
                {
                    if (a.mNineTask == 0 || !a.mNineDone)
                    {
                        SendNineProgress();
                        break;
                    }
                    int stars = NineStars(a.mNineTask);
                    a.mNineStars.Remove(a.mNineTask);
                    a.mNineTask = 0;
                    a.mNineRing++;
                    Did(DA_NINE);
                    Change(MAT_SOPHISTICATE, ref a.mSophisticate, NINE_SOPH * stars);
                    Change(MAT_MONEY, ref a.mMoney, NINE_SILVER * stars + (a.mNineRing == NINE_RINGS ? NINE_LAST_SILVER : 0));
                    Send(new Text("S2C_NineTaskCancelTask"));
                    SendNineInfo();
                    break;
                }
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The tasks on offer: one for each ordinary dungeon.
        /// </summary>
        private List<int> NineTasks()
        {
            List<int> ids = new List<int>();
            foreach (Dictionary<string, string> row in mTables.mDungeons)
            {
                if (Tables.Int(row, "IsHero") == 0)
                {
                    ids.Add(Tables.Int(row, "ID"));
                }
            }
            return ids;
        }

        private int NineStars(int id)
        {
            int stars;
            return mAccount.mNineStars.TryGetValue(id, out stars) ? stars : 1;
        }

        /// <summary>
        /// A task record: name, ID, description, count to reach, stars, sophisticate, silver, the
        /// next star's price, link.
        /// </summary>
        private Text AddNineTask(Text t, int id)
        {
            Dictionary<string, string> row = Tables.Find(mTables.mDungeons, "ID", id);
            string dungeon = row != null ? row["Name"] : string.Empty;
            int stars = NineStars(id);
            return t.Add("通关" + dungeon).Add(id).Add("通关副本" + dungeon + "1次").Add(1).Add(stars).Add(NINE_SOPH * stars)
                .Add(NINE_SILVER * stars).Add(GOLD_PRICE * stars).Add("{Dungeon:" + id + "}" + dungeon + "{-}");
        }

        /// <summary>
        /// S2C_NineTaskRefreshInfo: refresh price, task count, seconds to a free refresh (none here),
        /// rings done today, tasks accepted today, silver a ring and the nine rings give, the tasks;
        /// then the accepted task's progress.
        /// </summary>
        private void SendNineInfo()
        {
            Account a = mAccount;
            List<int> ids = NineTasks();
            Text t = new Text("S2C_NineTaskRefreshInfo").Add(GOLD_PRICE).Add(ids.Count).Add(0).Add(a.mNineRing).Add(a.mNineAccepted)
                .Add(NINE_SILVER).Add(NINE_LAST_SILVER);
            foreach (int id in ids)
            {
                AddNineTask(t, id);
            }
            Send(t);
            SendNineProgress();
        }

        /// <summary>
        /// S2C_NineTaskProgress of the accepted task (count reached, ID, done), if any.
        /// </summary>
        private void SendNineProgress()
        {
            Account a = mAccount;
            if (a.mNineTask != 0)
            {
                Send(new Text("S2C_NineTaskProgress").Add(a.mNineDone ? 1 : 0).Add(a.mNineTask).Add(a.mNineDone));
            }
        }
    }
}
