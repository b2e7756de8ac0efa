/*
 * Tests for the task, nine-ring and notice state, driven by server messages that are built byte by
 * byte and dispatched, or by calling the trace and GameClient handlers directly, then checked on
 * the singletons' dictionaries and static tables. Start must run first in each such test, and
 * static UI tables are reset by hand where a test reads them. The last tests instead sign in a
 * fresh account through GameFixture, travel between maps with world-map taps, and check the
 * windows that open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ObneTra;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The rules of the state managers (TasktraceMsg's task dictionaries and the one-key task), the
    /// nine-ring task list and the notice popup, each through the server message that GameClient
    /// handles; map loads' main window and a waiting NPC link, through the start chain and the taps.
    /// </summary>
    [Collection("Game")]
    public class ManagerTests
    {
        /// <summary>
        /// Every assertion reads this one singleton, so anything left from an earlier test stays
        /// visible unless the test resets it.
        /// </summary>
        private static TasktraceMsg Trace
        {
            get { return TasktraceMsg.Instance; }
        }

        /// <summary>
        /// Clears the game, points the downloads at res/ and subscribes GameClient to the server's messages.
        /// </summary>
        private static void Start()
        {
            // The clear comes before the two settings below, so they apply to the cleared game.
            GameFixture.Clear();
            UnityNetWork.Instance.ResIPAddress = "file://" + Path.Combine(GameFixture.Root, "res") + "/";
            GameClient.Instance.Init();
        }

        /// <summary>
        /// Hands one server message (code, then the fields) to the game as if it had arrived.
        /// </summary>
        private static void Receive(byte code, params object[] fields)
        {
            // The buffer holds the code byte, then each field in order with no separators, so the
            // field layout must match the handler's reader exactly.
            MemoryStream s = new MemoryStream();
            BinaryWriter w = new BinaryWriter(s);
            w.Write(code);
            foreach (object f in fields)
            {
                // The order of the type checks picks the encoding. A boxed int reaches the last
                // branch, while a boxed long or other type throws InvalidCastException at the
                // (int) unboxing.
                if (f is string)
                {
                    w.Write(Name((string)f));
                }
                else if (f is byte[])
                {
                    // A byte array is written raw, with no length before it.
                    w.Write((byte[])f);
                }
                else if (f is short)
                {
                    w.Write((short)f);
                }
                else if (f is bool)
                {
                    w.Write((bool)f);
                }
                else if (f is byte)
                {
                    w.Write((byte)f);
                }
                else
                {
                    // For example, Receive(code, 302, "高阶", 1, 20, 9) writes 1 + 4 + 64 + 4 + 4 +
                    // 4 = 81 bytes.
                    w.Write((int)f);
                }
            }
            // The tests assert right after each Receive with no frame run in between.
            UnityNetWork.Instance.MyProtocol.MyEvent.Dispatch(s.ToArray());
        }

        private static byte[] Name(string name)
        {
            // The name is a fixed 64-byte field, zero-padded after the UTF-8 bytes. "寻剑" takes 6
            // bytes, leaving 58 zeros, and a name over 64 bytes makes CopyTo throw
            // ArgumentException.
            byte[] b = new byte[64];
            Encoding.UTF8.GetBytes(name).CopyTo(b, 0);
            return b;
        }

        /// <summary>
        /// A task list record as the server sends it: type, count, then 75-byte TaskInfo or 76-byte
        /// TaskCanAcceptInfo records (id, type, name, completed / level, NPC).
        /// </summary>
        private static object[] TaskListBody(int listType, params object[][] tasks)
        {
            List<object> body = new List<object> { (byte)listType, (short)tasks.Length };
            foreach (object[] t in tasks)
            {
                body.Add((int)t[0]);
                // The value is unboxed as int and then narrowed, because casting the boxed int
                // straight to short would throw InvalidCastException.
                body.Add((short)(int)t[1]);
                body.Add((string)t[2]);
                // Only CAN_ACCECPT_TASK_LIST gets the short level limit (4 + 2 + 64 + 2 + 4 = 76
                // bytes). Every other type, including the type 2 used below, gets the one-byte
                // completed flag.
                body.Add(listType == ProcessServerMessage.CAN_ACCECPT_TASK_LIST ? (object)(short)(int)t[3] : (object)(bool)t[3]);
                body.Add((int)t[4]);
            }
            return body.ToArray();
        }

        private static bool Pump(Func<bool> cond)
        {
            // At most 200 frames are run, each updating downloads before the engine frame,
            // stopping as soon as cond holds.
            for (int i = 0; i < 200 && !cond(); i++)
            {
                DownloadManager.Instance.Update();
                Engine.RunFrame();
            }
            // Checked again so the result reflects the state after the last frame run.
            return cond();
        }

        [Fact]
        public void TaskListRepliesReplaceOnlyTheirOwnDictionary()
        {
            Start();
            // Both list kinds come under this one code, and the body's first byte picks the
            // dictionary.
            byte code = (byte)PackageType.PT_C2S_GetTaskList;
            Receive(code, TaskListBody(ProcessServerMessage.CAN_ACCECPT_TASK_LIST,
                new object[] { 101, 1, "寻剑", 0, 7 }, new object[] { 102, 2, "访友", 10, 8 }));
            Receive(code, TaskListBody(ProcessServerMessage.CUR_TASK_LIST,
                new object[] { 201, 2, "送信", true, 30 }, new object[] { 202, 1, "出海", false, 31 }));
            // Sorted because dictionary key order is not guaranteed.
            Assert.Equal(new[] { 101, 102 }, Trace.mCanAcceptDict.Keys.OrderBy(k => k));
            Assert.Equal(new[] { 201, 202 }, Trace.mCurTaskDict.Keys.OrderBy(k => k));
            Assert.Equal("访友", Trace.mCanAcceptDict[102].mName);
            Assert.Equal(10, Trace.mCanAcceptDict[102].mLevelLimitation);
            Assert.True(Trace.mCurTaskDict[201].mCompleted);
            Assert.Equal(31, Trace.mCurTaskDict[202].mEndNpc);

            // A new current list drops the old current tasks and leaves the can-accept ones, and back.
            Receive(code, TaskListBody(ProcessServerMessage.CUR_TASK_LIST, new object[] { 203, 1, "归港", false, 32 }));
            Assert.Equal(new[] { 203 }, Trace.mCurTaskDict.Keys);
            Assert.Equal(2, Trace.mCanAcceptDict.Count);
            // A count of 0 empties the dictionary, so a reply replaces its dictionary rather than
            // merging into it.
            Receive(code, TaskListBody(ProcessServerMessage.CAN_ACCECPT_TASK_LIST));
            Assert.Empty(Trace.mCanAcceptDict);
            Assert.Equal(new[] { 203 }, Trace.mCurTaskDict.Keys);

            // A list of another type is read but stored nowhere.
            Receive(code, TaskListBody(2, new object[] { 204, 1, "未知", false, 33 }));
            Assert.Equal(new[] { 203 }, Trace.mCurTaskDict.Keys);
            Assert.Empty(Trace.mCanAcceptDict);
        }

        [Fact]
        public void AcceptedTaskLeavesCanAcceptAndCancelDropsItsTrace()
        {
            Start();
            Trace.UpdateOneCanAcceptDict(new TaskCanAcceptInfo(301, 1, "旧名", 0, 5));
            // The same id again replaces the earlier record.
            Trace.UpdateOneCanAcceptDict(new TaskCanAcceptInfo(301, 1, "新名", 0, 6));
            Assert.Equal("新名", Trace.mCanAcceptDict[301].mName);
            // A level-locked task is kept with start NPC -1.
            Receive((byte)S2CProtocol.S2C_NotifyTaskCanAcceptButLevel, 302, "高阶", 1, 20, 9);
            Assert.Equal(-1, Trace.mCanAcceptDict[302].mStartNpc);
            Assert.Equal(20, Trace.mCanAcceptDict[302].mLevelLimitation);

            // Adding the task to the current dictionary takes it out of the can-accept one.
            Trace.UpdateOneCurTaskDict(new TaskInfo(301, 1, "新名", false, 40));
            Assert.False(Trace.mCanAcceptDict.ContainsKey(301));
            Assert.Equal(40, Trace.mCurTaskDict[301].mEndNpc);
            byte[] text = Encoding.UTF8.GetBytes("{Npc:40}找船长{-}");
            int offset = 0;
            // The record is a 4-byte id 301, one byte 1, a 2-byte length (20, since "{Npc:40}" is
            // 8 bytes, "找船长" 9 and "{-}" 3), then the text.
            byte[] notify = BitConverter.GetBytes(301).Concat(new byte[] { 1 }).Concat(BitConverter.GetBytes((short)text.Length)).Concat(text).ToArray();
            // offset starts at 0 and is passed by ref so the reader can move it along the record.
            Trace.UpdateTraceDic(new TaskNotify(notify, ref offset));
            Assert.Equal("{Npc:40}找船长{-}", Trace.mTraceDic[301].mMessage);

            // A refused cancel changes nothing; an accepted one drops the task and its trace only.
            Receive((byte)PackageType.PT_C2S_CancelTask, false, 301);
            Assert.True(Trace.mCurTaskDict.ContainsKey(301) && Trace.mTraceDic.ContainsKey(301));
            Receive((byte)PackageType.PT_C2S_CancelTask, true, 301);
            Assert.Empty(Trace.mCurTaskDict);
            Assert.Empty(Trace.mTraceDic);
            // The cancel leaves the can-accept dictionary alone.
            Assert.Equal(new[] { 302 }, Trace.mCanAcceptDict.Keys);
        }

        [Fact]
        public void OneKeyTaskFollowsPickThenMainThenAnyThenUnlockedThenLockedCanAcceptUntilCleared()
        {
            Start();
            Trace.UpdateOneCanAcceptDict(new TaskCanAcceptInfo(401, 1, "锁住", 5, 11));
            // The only listed task is one locked at level 5, so it is the one-key task, and its
            // message wraps the name in its start NPC's tag.
            Assert.Equal(401, Trace.CurOneKeyTaskId);
            Assert.Equal("{Npc:11}锁住{-}", Trace.CurOneKeyTaskMessage);
            Trace.UpdateOneCanAcceptDict(new TaskCanAcceptInfo(402, 1, "可接", 0, 12));
            // An unlocked task (limit 0) outranks the locked one.
            Assert.Equal(402, Trace.CurOneKeyTaskId);
            Assert.Equal("{Npc:12}可接{-}", Trace.CurOneKeyTaskMessage);

            Trace.UpdateOneCurTaskDict(new TaskInfo(501, 2, "支线", false, 30));
            // Any current task outranks the can-accept ones.
            Assert.Equal(501, Trace.CurOneKeyTaskId);
            Assert.Equal("{Npc:30}支线{-}", Trace.CurOneKeyTaskMessage);
            Trace.UpdateOneCurTaskDict(new TaskInfo(502, 1, "主线", false, 31));
            // The type-1 current task outranks the type-2 one.
            Assert.Equal(502, Trace.CurOneKeyTaskId);

            // The task picked in the task window wins while it is listed, even a locked one.
            Trace.mCurTaskUiSelTaskid = 401;
            Assert.Equal(401, Trace.CurOneKeyTaskId);
            Trace.mCurTaskUiSelTaskid = 999;
            // An id that is not listed is passed over, so the ranking applies again.
            Assert.Equal(502, Trace.CurOneKeyTaskId);

            // The flag is set first so that Clear's reset of it is actually checked.
            Trace.mChangeTaskIdByTaskUI = true;
            Trace.Clear();
            Assert.Equal(-1, Trace.CurOneKeyTaskId);
            Assert.Equal(-1, Trace.mCurTaskUiSelTaskid);
            Assert.False(Trace.mChangeTaskIdByTaskUI);
            Assert.Empty(Trace.mCanAcceptDict);
            Assert.Empty(Trace.mCurTaskDict);
        }

        private static List<TextProtocolData> Data(params object[] values)
        {
            // The nine-ring handlers take their fields as a list of TextProtocolData, one per
            // value.
            return values.Select(v => new TextProtocolData(v)).ToList();
        }

        private static object[] NineTask(string name, int id, int goal)
        {
            // A task record is name, id, description, goal, four numbers and the link text;
            // NineTaskRefreshKeepsTheAcceptedTaskFirst passes two records back to back.
            return new object[] { name, id, name + "的说明", goal, 1, 10, 100, 5, "{Npc:1}" + name + "{-}" };
        }

        [Fact]
        public void NineTaskRefreshKeepsTheAcceptedTaskFirst()
        {
            Start();
            // These statics outlive a test, so they are reset before the handlers fill them.
            MobNineTaskUI.mTaskTable.Clear();
            MobNineTaskUI.mCurSelectTask = -1;
            object[] header = { 20, 2, 0, 3, 4, 50, 900 };
            GameClient.Instance.onNineTaskRefreshInfo("S2C_NineTaskRefreshInfo",
                Data(header.Concat(NineTask("甲", 11, 5)).Concat(NineTask("乙", 12, 5)).ToArray()));
            // The message names task 12, second in the table, so the selection becomes index 1.
            GameClient.Instance.onNineTaskProgress("S2C_NineTaskProgress", Data(2, 12, 0));
            Assert.Equal(1, MobNineTaskUI.mCurSelectTask);

            // A refresh keeps the accepted task selected and puts it first.
            GameClient.Instance.onNineTaskRefreshInfo("S2C_NineTaskRefreshInfo",
                Data(header.Concat(NineTask("甲", 11, 5)).Concat(NineTask("乙", 12, 5)).ToArray()));
            // The same two records come in the same order, yet the selected task now sits at index
            // 0.
            Assert.Equal(0, MobNineTaskUI.mCurSelectTask);
            Assert.Equal(new[] { "乙", "甲" }, MobNineTaskUI.mTaskTable.Select(t => t.sTaskName));

            // A cancel leaves no task selected: the next refresh keeps the server's order.
            GameClient.Instance.onNineTaskCancelTask("S2C_NineTaskCancelTask", Data());
            GameClient.Instance.onNineTaskRefreshInfo("S2C_NineTaskRefreshInfo",
                Data(header.Concat(NineTask("甲", 11, 5)).Concat(NineTask("乙", 12, 5)).ToArray()));
            Assert.Equal(-1, MobNineTaskUI.mCurSelectTask);
            Assert.Equal(new[] { "甲", "乙" }, MobNineTaskUI.mTaskTable.Select(t => t.sTaskName));
        }

        [Fact]
        public void GiftItemPostsItsMatchingNoticeAndOkOpensTheNoticeWindow()
        {
            Start();
            // The notice's picture comes from LoadData, which needs the game's NoDestory object.
            new GameObject("NoDestory").AddComponent<NoDestory>();
            MobNoticeUI.matchinfoList.Clear();
            // After the first line, each tab-separated row is one notice; the second row's second
            // column is the level 5 that keeps gift 902 out.
            TUINotice.loadUINoticeTable("head\n0\t0\t0\t13_901\t礼包到了\t去看看\tnoticeatlas\tgift\tMobWorldMap\n"
                + "0\t5\t0\t13_902\t五级礼包\t去看看\tnoticeatlas\tgift\tMobWorldMap");
            byte code = (byte)S2CProtocol.S2C_NotifyAddItem;
            // Not a gift, and a gift whose notice needs level 5 (items post level 0): no notice.
            Receive(code, (int)ItemType.IT_Stone, 901, 0, 1, 3);
            Receive(code, (int)ItemType.IT_Gift, 902, 0, 1, 4);
            Assert.Empty(MobNoticeUI.matchinfoList);

            Receive(code, (int)ItemType.IT_Gift, 901, 0, 1, 5);
            MobNoticeUI notice = null;
            // The window appears only after downloads and frames, so Pump is used here; the
            // assignment inside the lambda keeps the window for the checks below.
            Assert.True(Pump(() => (notice = UIManager.Instance.getwindowui("MobNoticeUI") as MobNoticeUI) != null
                && UIManager.Instance.isVisible("MobNoticeUI")));
            Assert.Equal("礼包到了", notice.mNoticeLabel.text);
            Assert.Equal("去看看", notice.mBtnLabel.text);

            UICamera.Click(notice.transform.FindChild("okBtn").gameObject);
            Assert.Empty(MobNoticeUI.matchinfoList);
            Assert.False(UIManager.Instance.isVisible("MobNoticeUI"));
            // The world map that opens is the window named in the row's last column.
            Assert.True(Pump(() => UIManager.Instance.isVisible("MobWorldMap")));
        }

        /// <summary>
        /// A new account signed in through the start chain, its main window shown, on map 1.
        /// </summary>
        private static GameFixture Play(string account)
        {
            // Each call builds its own fixture, which the calling test disposes through using.
            GameFixture game = new GameFixture();
            game.NewRole(account, "Hero");
            return game;
        }

        private static void Travel(GameFixture game, int map)
        {
            game.Click("worldmap");
            // The wait ends when the world map window and the map's button btn_<map> both exist,
            // with up to 5 passed to RunUntil.
            Assert.True(game.RunUntil(() => game.Window<InitMobWorldMap>("MobWorldMap") != null && GameObject.Find("btn_" + map) != null, 5), game.Show());
            game.Click("btn_" + map);
            // Arrival means the map id changed, the world map closed and the main window is back.
            Assert.True(game.RunUntil(() => SceneManager.Instance.CurMapID == map && game.Window<InitMobWorldMap>("MobWorldMap") == null
                && game.Window<MobMainUi>(UIManager.MAINUI_NAME) != null, 10), game.Show());
            game.Frames(0.3);
        }

        [Fact]
        public void MapLoadsDrawTheMainWindowsChatPreviewOnce()
        {
            using (GameFixture game = Play("chatmaps"))
            {
                // Going out and back loads a map twice, so a preview drawn again on the second
                // load would leave more children than messages.
                Travel(game, 2);
                Travel(game, 1);
                MobMainUi hud = game.Window<MobMainUi>(UIManager.MAINUI_NAME);
                Assert.Equal(MobChatManager.Instance.mMainUiChatMessage.Count, hud.mChat.transform.childCount);
            }
        }

        [Fact]
        public void NpcLinkWaitingForItsMapOpensTheNamedMenu()
        {
            using (GameFixture game = Play("npclink"))
            {
                Travel(game, 2);
                // The task's NPC is on map 1: its link waits until the NPC appears there.
                game.Click("Task");
                game.Frames(0.3);
                Assert.Null(game.Window<MobNpcMenuUI>("MobNpcMenuUI"));
                Travel(game, 1);
                // No further tap is made: returning to map 1 is enough for the menu to open.
                Assert.True(game.RunUntil(() => game.Window<MobNpcMenuUI>("MobNpcMenuUI") != null, 10), game.Show());
                MobNpcMenuUI menu = game.Window<MobNpcMenuUI>("MobNpcMenuUI");
                Assert.Equal("城主", menu.mNameLabel.text);
                // Contains is used because the menu text can hold more than this entry.
                Assert.Contains("1. [ffdd8b]海盗来袭[-]", menu.mMenuLabel.text);
            }
        }

        [Fact]
        public void HandedInTaskLeavesOneForAHigherLevelThatTheTaskButtonShows()
        {
            using (GameFixture game = Play("limit"))
            {
                game.Click("Task");
                Assert.True(game.RunUntil(() => game.Window<MobNpcMenuUI>("MobNpcMenuUI") != null, 10), game.Show());
                // The first menu entry accepts the task, and the note text confirms it.
                game.Click("menu_1");
                Assert.True(game.RunUntil(() => MessageBoxManager.Instance.mNotes.Contains("领取任务成功！"), 5), game.Show());
                game.Click("Task");
                Assert.True(game.RunUntil(() => game.Window<MobDungeonBoardUI>("MobDungeonBoardUI") != null && GameObject.Find("Icon_1001_0") != null, 10), game.Show());
                game.FightDungeon("Icon_1001_0");

                // The hand-in: the task's link leads to its NPC again.
                game.Click("Task");
                Assert.True(game.RunUntil(() => game.Window<MobNpcMenuUI>("MobNpcMenuUI") != null, 10), game.Show());
                game.Click("menu_1");
                Assert.True(game.RunUntil(() => MessageBoxManager.Instance.mNotes.Contains("任务完成！"), 5), game.Show());

                // The next task needs a higher level: the main window's task button opens the level-limit window.
                game.Click("Task");
                // The same Task button now opens the level-limit window instead of an NPC link.
                Assert.True(game.RunUntil(() => game.Window<MobLimitUI>("MobLimitUI") != null, 5), game.Show());
            }
        }
    }
}
