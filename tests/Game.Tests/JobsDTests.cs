/*
 * Automated UI tests for the guild, the arena and the sky temple. They drive a running game client
 * through the shared MainGame fixture and read its singletons (GameClient, MessageBoxManager,
 * UIArenaManager) to check what the server changed. Each step clicks or types, then polls with
 * RunUntil, and passes game.Show() as the failure message so a failed wait prints the screen's
 * contents. Membership and arena rank carry over from one test to the next, so tests first check
 * the player's guild and leave it, or create one, before they begin. Confirm, Guild, Leave and
 * OpenArena bundle the common screen paths. OtherPlayer opens a second session (an HTTP sign-in,
 * then length-prefixed TCP frames) so another role can change the server state this client then
 * shows.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using ObneTra;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Guild, arena and sky temple (jobs 21-23).
    /// </summary>
    [Collection("Main")]
    public class JobsDTests
    {
        /// <summary>
        /// xUnit passes the fixture in through the constructor, so every test in the "Main"
        /// collection drives the same client and the same role.
        /// </summary>
        private MainGame mMain;

        public JobsDTests(MainGame main)
        {
            mMain = main;
        }

        [Fact]
        public void GuildIsCreatedShownAndLeft()
        {
            // Home returns the fixture for the main screen; the guild checks below need a player
            // outside any guild, so a membership left by an earlier test is ended first.
            GameFixture game = mMain.Home();
            if (GameClient.Instance.MyPlayer.mFamilyName != string.Empty)
            {
                Leave(game);
            }
            // Both balances are read before creation so the test can check that the fee comes out
            // of silver only.
            int money = GameClient.Instance.MyAccount.mMoney;
            int gold = GameClient.Instance.MyAccount.mGoldMoney;
            MobTongUI tong = Guild(game, "Dragons");
            // Confirm inside Guild has already clicked OK; the box's info label still holds the
            // prompt it showed, which named the 1000 silver fee.
            Assert.Contains("1000银币", MessageBoxManager.Instance.mInfo.text);
            // The deduction arrives from the server later, so this polls rather than comparing at
            // once.
            Assert.True(game.RunUntil(() => GameClient.Instance.MyAccount.mMoney < money, 5), game.Show());
            Assert.Equal(gold, GameClient.Instance.MyAccount.mGoldMoney);
            pageFamilyInfo info = tong.GetComponentInChildren<pageFamilyInfo>();
            Assert.True(game.RunUntil(() => info.lblTongName.text == "Dragons", 5), game.Show());
            Assert.Equal("Tester", info.lblMaster.text);
            // The creator is the only member right after creation.
            Assert.Equal("1/20", info.lblMember.text);

            // Donating 10 points (the tier named by the button's grandparent) at 10 silver a point.
            game.Click("tabBuild");
            pageFamilyBuild build = tong.GetComponentInChildren<pageFamilyBuild>();
            // Clicking before the level label fills could act on a page whose data has not yet
            // arrived.
            Assert.True(game.RunUntil(() => build.lblCurLvl.text == "当前等级：1", 5), game.Show());
            // Silver is read again so the 100 from the donation is measured on its own, apart from
            // the creation fee.
            money = GameClient.Instance.MyAccount.mMoney;
            game.Click("1tier/offer/btnOffer");
            Assert.Equal("您确定花费[ff0000]100银币[-]提升[ffff00]10[-]点贡献度吗", MessageBoxManager.Instance.mInfo.text);
            Confirm(game);
            Assert.True(game.RunUntil(() => MessageBoxManager.Instance.mNotes.Contains("捐献成功"), 5), game.Show());
            Assert.True(game.RunUntil(() => build.lblMyOffer.text == "当前贡献：10", 5), game.Show());
            // Exact equality: 10 points at 10 silver each is 100, and nothing else may be charged.
            Assert.True(game.RunUntil(() => GameClient.Instance.MyAccount.mMoney == money - 100, 5), game.Show());

            // Leaving also returns the shared role to having no guild for later tests; once Leave
            // sees the window close, the family name must already be empty.
            Leave(game);
            Assert.Equal(string.Empty, GameClient.Instance.MyPlayer.mFamilyName);
        }

        [Fact]
        public void GuildTreeIsWateredOnceADay()
        {
            // Guild only creates "Waterers" when the role has no guild; if it is already a member,
            // its current guild's page is used.
            MobTongUI tong = Guild(mMain.Home(), "Waterers");
            GameFixture game = mMain.Game;
            game.Click("tabAction");
            pageFamilyAction action = tong.GetComponentInChildren<pageFamilyAction>();
            // Both the once-a-day prompt and the free option must be on screen before the row is
            // clicked.
            Assert.True(game.RunUntil(() => action.selGrow.text == "每日只能浇灌1次,请选择浇灌方式：" && game.Show().Contains("免费"), 5), game.Show());
            // The free watering is the row named after its gold cost, 0.
            game.Click("0/btnadd");
            // The success note and the "already watered today" label must both appear; the label
            // is what enforces the daily limit in the UI.
            Assert.True(game.RunUntil(() => MessageBoxManager.Instance.mNotes.Contains("浇灌成功")
                && action.selGrow.text == "[ff0000]您今日已经浇灌过了[-]", 5), game.Show());
            // Growth must read as some value other than zero after the watering.
            Assert.StartsWith("当前生长度：", action.curGrow.text);
            Assert.NotEqual("当前生长度：0", action.curGrow.text);
        }

        [Fact]
        public void GuildLearnTeamIsJoined()
        {
            MobTongUI tong = Guild(mMain.Home(), "Scholars");
            GameFixture game = mMain.Game;
            game.Click("tabAction");
            // The page's static learn info must be filled and a join button shown before the first
            // row is clicked.
            Assert.True(game.RunUntil(() => pageFamilyAction.ms_learnInfo != null && game.Show().Contains("Label: 加入"), 5), game.Show());
            game.Click("0/btnbook");
            // After joining, the team list shows the player's own name.
            Assert.True(game.RunUntil(() => game.Show().Contains("Label: Tester") && game.Show().Contains("Label: 元宝召唤"), 5), game.Show());
        }

        [Fact]
        public void GuildFightShowsTheBossAndLocksTheBloodRiteBelow35()
        {
            MobTongUI tong = Guild(mMain.Home(), "Fighters");
            GameFixture game = mMain.Game;
            game.Click("tabFight");
            pageFamilyFight fight = tong.GetComponentInChildren<pageFamilyFight>();
            // The round label reads "1/2" and the boss name is checked with its colour tag
            // included.
            Assert.True(game.RunUntil(() => fight.mlabLun.text == "1/2", 5), game.Show());
            Assert.Equal("[aa5500]海盗小队", fight.mlabBossName.text);
            game.Click("jxbtn");
            // The shared role is below level 35, so the rite button only gives the level note.
            Assert.True(game.RunUntil(() => MessageBoxManager.Instance.mNotes.Contains("对不起，此操作需要35级。"), 5), game.Show());
        }

        [Fact]
        public void GuildApplicationAndItsRefusals()
        {
            // The application window only opens for a player with no guild, so any guild left from
            // an earlier test is ended first.
            GameFixture game = mMain.Home();
            if (GameClient.Instance.MyPlayer.mFamilyName != string.Empty)
            {
                Leave(game);
            }
            // A second role named "Chief" sends a request that carries the name "Cloud"; the rest
            // of the test expects a family of that name in the application list.
            OtherPlayer(game, "Chief", Request(99, Name("Cloud"), new byte[] { 0 }));
            game.Click("tong");
            MobTongApplyUI apply = null;
            // The window is captured inside the lambda so later steps can reach its grid.
            Assert.True(game.RunUntil(() => (apply = game.Window<MobTongApplyUI>("MobTongApplyUI")) != null, 10), game.Show());
            Transform row = null;
            // Rows fill in asynchronously, so Row is retried until a row mentions "Cloud".
            Assert.True(game.RunUntil(() => (row = Row(apply.mGrid, "Cloud")) != null, 5), game.Show());
            Assert.Equal("申请入会", row.FindChild("applyInBtn").GetComponentInChildren<UILabel>().text);

            // A name of the wrong length is refused before any request.
            game.Click("createBtn");
            game.Click("create/name");
            // 26 Latin letters, two more than the 24 the note allows.
            game.Type("abcdefghijklmnopqrstuvwxyz");
            game.Click("moneyCreateBtn");
            Assert.Contains("要求公会名长度为[ffff00]1-8个汉字或1-24个字符[-]", MessageBoxManager.Instance.mNotes);
            // The create panel is closed so the row's apply button can be clicked.
            game.Click("createcancelBtn");

            // The row's child named applyInBtn has a child of the same name, and the click goes to
            // that inner one.
            game.Click(row.name + "/applyInBtn/applyInBtn");
            // Applying opens a text editor for the application message, which is typed and then
            // sent with "ok".
            Assert.True(game.RunUntil(() => game.Window<MobTongUIAlterAnnounce>("MobTongUIAlterAnnounce") != null, 5), game.Show());
            game.Click("edit");
            game.Type("let me in");
            game.Click("ok");
            Assert.True(game.RunUntil(() => MessageBoxManager.Instance.mNotes.Contains("申请已提交"), 5), game.Show());
            // The refreshed list marks the family as applied to and the button cannot apply again.
            Assert.True(game.RunUntil(() => row.FindChild("applyInBtn").GetComponentInChildren<UILabel>().text == "申请中", 5), game.Show());
            // Besides the new label, the button's click flag is off, so a second application
            // cannot be sent.
            Assert.False(row.FindChild("applyInBtn").GetComponentInChildren<MobUIClickButton>().clickEnabled);

            // The master approves: the note names him and the player is in his guild.
            OtherPlayer(game, "Chief", Request(107, Name("Tester"), new byte[] { 1 }));
            // The note and the family name both come from the server after the other session's
            // approval, so both are awaited together.
            Assert.True(game.RunUntil(() => MessageBoxManager.Instance.mNotes.Contains("Chief同意你加入公会！")
                && GameClient.Instance.MyPlayer.mFamilyName == "Cloud", 5), game.Show());
            // A fresh Home is taken before leaving Cloud, so the next test starts from the main
            // screen without a guild.
            Leave(mMain.Home());
        }

        [Fact]
        public void ArenaChallengeWinsTheRivalsRank()
        {
            GameFixture game = mMain.Home();
            MobArenaUI arena = OpenArena(game);
            // At rank 0 the lookup of rank - 1 below would find nothing, so a new rival is made to
            // push the player down first.
            if (UIArenaManager.Instance.mArenaInfo.mRank == 0)
            {
                // Nobody ranks above the player: a new player takes the first place from him.
                OtherPlayer(game, "Rival", Request(52, BitConverter.GetBytes((short)0)));
                // Going home and reopening the arena fetches the ranking again after the other
                // session's change.
                mMain.Home();
                arena = OpenArena(game);
            }
            ArenaInfo before = UIArenaManager.Instance.mArenaInfo;
            // The rival is the board entry whose rank is one better than the player's: a player at
            // rank 4 challenges rank 3.
            int board = before.mArenaPlayer.FindIndex(p => p.mRank == before.mRank - 1);
            string rival = before.mArenaPlayer[board].mName;
            // Ranks are zero-based and shown one-based: rank 4 is shown as 第5名.
            Assert.Contains("第" + (before.mRank + 1) + "名", arena.rewardLabel.text);

            // Board blocks are named by their index in the arena's player list.
            game.Click("BoardBlock_" + board);
            game.Click("ChallengeBtn");
            // The arena window closes while the fight plays.
            Assert.True(game.RunUntil(() => game.Window<MobArenaUI>("MobArenaUI") == null, 5), game.Show());
            // The fight plays, then the arena opens again with the new ranking.
            Assert.True(game.RunUntil(() => game.Window<MobArenaUI>("MobArenaUI") != null
                && UIArenaManager.Instance.mArenaInfo != before, 20), game.Show());
            // The player takes the rival's rank; with the example above, rank 4 becomes 3 and the
            // reward label shows 第4名.
            Assert.Equal(before.mRank - 1, UIArenaManager.Instance.mArenaInfo.mRank);
            Assert.Contains("第" + before.mRank + "名", arena.rewardLabel.text);
            Assert.Contains("你挑战[-][ffd130]" + rival + "[-],[e5f3f2]成功！排名升到第" + before.mRank + "名", arena.historyLabel.text);
            // The challenge uses up one attempt.
            Assert.Contains("剩余次数：[-][ffd130]" + (before.mArenaPoint - 1), arena.arenaPointLabel.text);
        }

        [Fact]
        public void ArenaAttemptIsBoughtWithGold()
        {
            GameFixture game = mMain.Home();
            MobArenaUI arena = OpenArena(game);
            int points = UIArenaManager.Instance.mArenaInfo.mArenaPoint;
            int gold = GameClient.Instance.MyAccount.mGoldMoney;
            game.Click("AddTiliBtn");
            // The purchase prompt has to be on screen before its text can be read.
            Assert.True(game.RunUntil(() => game.Window<UiBase>(MessageBoxManager.MESSAGEBOX_NAME) != null, 5), game.Show());
            Assert.Equal("您确定要花费10元宝增加一次竞技场挑战次数？", MessageBoxManager.Instance.mInfo.text);
            Confirm(game);
            Assert.True(game.RunUntil(() => MessageBoxManager.Instance.mNotes.Contains("购买成功，竞技场挑战次数增加一次！"), 5), game.Show());
            // The new count appears with the success note, while the gold deduction is polled for
            // separately below.
            Assert.Contains("剩余次数：[-][ffd130]" + (points + 1) + "[-]", arena.arenaPointLabel.text);
            Assert.True(game.RunUntil(() => GameClient.Instance.MyAccount.mGoldMoney == gold - 10, 5), game.Show());
        }

        [Fact]
        public void SkyTempleIsLockedBelowLevel50()
        {
            GameFixture game = mMain.Home();
            game.Click("Normal");
            MobDailyUI daily = null;
            Assert.True(game.RunUntil(() => (daily = game.Window<MobDailyUI>("MobDailyUI")) != null, 10), game.Show());
            Assert.Equal("[f3390d]50级开启", daily.mArenaBtnLabel.text);
            game.Click("arenaBtn");
            // A short run of frames gives a window time to open if the click wrongly triggered
            // one.
            game.Frames(0.5);
            Assert.NotNull(game.Window<MobDailyUI>("MobDailyUI"));
            Assert.Null(game.Window<MobSkyTempleUI>("MobSkyTempleUI"));
        }

        [Fact]
        public void SkyTempleHallIsFoughtAndRefreshed()
        {
            // The same button is exercised inside mMain.AtLevel with 50, the level its label named
            // as the unlock.
            mMain.AtLevel(50, game =>
            {
                game.Click("Normal");
                Assert.True(game.RunUntil(() => game.Window<MobDailyUI>("MobDailyUI") != null, 5), game.Show());
                game.Click("arenaBtn");
                SkyTemple(game);
            });
        }

        /// <summary>
        /// Follows one temple visit: fight the current hall, try to sweep, refresh back to the
        /// first hall, sweep up again, then fight the mysterious hall.
        /// </summary>
        private static void SkyTemple(GameFixture game)
        {
            MobSkyTempleUI temple = null;
            // Both the window and its info must exist before the hall index is read.
            Assert.True(game.RunUntil(() => (temple = game.Window<MobSkyTempleUI>("MobSkyTempleUI")) != null
                && temple.mInfo != null, 10), game.Show());
            // The hall index is zero-based, and the label shows it one-based: hall 0 reads 1层.
            int hall = temple.mInfo.mCurTemple;
            Assert.Equal("一重天", temple.mCurTempleLabel.text);
            Assert.StartsWith("当前位置：一重天" + (hall + 1) + "层", temple.mBasicInfoLabel.text);

            // Boss buttons are named by hall index, so this fights the current hall.
            game.Click("boss" + hall);
            Assert.True(game.RunUntil(() => game.Window<MobSkyTempleUI>("MobSkyTempleUI") == null, 5), game.Show());
            // After the fight the temple opens again with a reward box, and up to 20 units are
            // allowed for both to appear.
            Assert.True(game.RunUntil(() => game.Window<MobSkyTempleUI>("MobSkyTempleUI") != null
                && game.Window<UiBase>(MessageBoxManager.MESSAGEBOX_NAME) != null, 20), game.Show());
            // A single hall gives 10 points.
            Assert.Equal("您获得了\n[ffd130]10[-]点阅历\n", MessageBoxManager.Instance.mInfo.text);
            Confirm(game);
            // The win moves the current hall up by one; the label then shows hall + 2, for example
            // 2层 after hall 0.
            Assert.True(game.RunUntil(() => temple.mInfo.mCurTemple == hall + 1, 5), game.Show());
            Assert.StartsWith("当前位置：一重天" + (hall + 2) + "层", temple.mBasicInfoLabel.text);

            // A passed hall offers the sweep, and the sweep has no passed hall above to go to.
            game.Click("boss" + hall);
            // The hall just fought is now below the current one, so clicking it brings up the
            // sweep prompt rather than a fight.
            Assert.True(game.RunUntil(() => game.Window<UiBase>(MessageBoxManager.MESSAGEBOX_NAME) != null, 5), game.Show());
            Assert.Equal("此层已通关，可点击一键扫荡轻松获得通关奖励。", MessageBoxManager.Instance.mInfo.text);
            Confirm(game);
            Assert.True(game.RunUntil(() => MessageBoxManager.Instance.mNotes.Contains("已达到当前通关最高层，无法继续扫荡。"), 5), game.Show());

            // Refresh goes back to the first hall (here always activating the mysterious hall); a second
            // one is refused there.
            game.Server.MysteriousPercent = 100;
            game.Click("refreshBtn");
            // The refresh asks for confirmation first.
            Confirm(game);
            Assert.True(game.RunUntil(() => temple.mInfo.mCurTemple == 0, 5), game.Show());
            Assert.StartsWith("当前位置：一重天1层", temple.mBasicInfoLabel.text);
            // The highest hall reached is kept through the refresh.
            Assert.Contains("最高位置：一重天" + (hall + 2) + "层", temple.mBasicInfoLabel.text);
            Assert.Equal("神秘层已激活", temple.mMysteriousLabel.text);
            game.Click("refreshBtn");
            Confirm(game);
            // The second refresh is refused because the player is already on the first hall.
            Assert.True(game.RunUntil(() => MessageBoxManager.Instance.mNotes.Contains("你已在第一层，不用刷新"), 5), game.Show());

            // The sweep goes through the passed halls up to the highest one.
            game.Click("fightBtn");
            // The sweep stops at the highest hall reached, hall + 1.
            Assert.True(game.RunUntil(() => temple.mInfo.mCurTemple == hall + 1
                && game.Window<UiBase>(MessageBoxManager.MESSAGEBOX_NAME) != null, 5), game.Show());
            // Each swept hall gives 10 points: starting from hall 0 that is 10, from hall 2 it is
            // 30.
            Assert.Equal("扫荡结束\n获得[ffd130]" + 10 * (hall + 1) + "[-]点阅历", MessageBoxManager.Instance.mInfo.text);
            Confirm(game);

            // The mysterious hall is fought once.
            game.Click("boss-1");
            Assert.True(game.RunUntil(() => game.Window<MobSkyTempleUI>("MobSkyTempleUI") == null, 5), game.Show());
            Assert.True(game.RunUntil(() => game.Window<MobSkyTempleUI>("MobSkyTempleUI") != null
                && game.Window<UiBase>(MessageBoxManager.MESSAGEBOX_NAME) != null, 20), game.Show());
            // The mysterious hall gives 20 points, twice a normal hall.
            Assert.Equal("您获得了\n[ffd130]20[-]点阅历\n", MessageBoxManager.Instance.mInfo.text);
            Confirm(game);
            // After its fight the label goes back to saying a refresh may activate it.
            Assert.True(game.RunUntil(() => temple.mMysteriousLabel.text == "神秘层:刷新有几率激活", 5), game.Show());
            // The server's chance is put back to 30 for later runs.
            game.Server.MysteriousPercent = 30;
        }

        /// <summary>
        /// The message box's okBtn, once the box is shown.
        /// </summary>
        private static void Confirm(GameFixture game)
        {
            // Clicking before the box exists would miss it, so the box is awaited first.
            Assert.True(game.RunUntil(() => game.Window<UiBase>(MessageBoxManager.MESSAGEBOX_NAME) != null, 5), game.Show());
            game.Click("okBtn");
            // A short run of frames lets the click's handler finish before the caller's next step.
            game.Frames(0.05);
        }

        /// <summary>
        /// The guild window of the player's guild; a player with none creates one named name for silver.
        /// </summary>
        private static MobTongUI Guild(GameFixture game, string name)
        {
            // Membership is read before any click, because it decides which window the guild entry
            // opens.
            bool member = GameClient.Instance.MyPlayer.mFamilyName != string.Empty;
            game.Click("Social");
            game.Click("tong");
            if (!member)
            {
                // A player without a guild gets the application list window instead of the guild
                // window.
                Assert.True(game.RunUntil(() => game.Window<MobTongApplyUI>("MobTongApplyUI") != null, 10), game.Show());
                // The list's reply closes the create panel: it is opened once the list is in.
                game.Frames(0.5);
                game.Click("createBtn");
                game.Click("create/name");
                game.Type(name);
                game.Click("moneyCreateBtn");
                // Confirm accepts the silver fee prompt, whose text the callers then read from the
                // box.
                Confirm(game);
            }
            MobTongUI tong = null;
            // For a member the guild window opens straight away, and for a new guild it opens once
            // creation succeeds; either way the family name must then be set.
            Assert.True(game.RunUntil(() => (tong = game.Window<MobTongUI>("MobTongUI")) != null, 10), game.Show());
            Assert.True(game.RunUntil(() => GameClient.Instance.MyPlayer.mFamilyName != string.Empty, 5), game.Show());
            return tong;
        }

        private static void Leave(GameFixture game)
        {
            // Guild is given no name because the player is expected to be a member, and the window
            // it returns holds the leave button.
            Guild(game, null);
            game.Click("btnLeaveTong");
            Confirm(game);
            // The guild window closing is taken as the sign that leaving went through.
            Assert.True(game.RunUntil(() => game.Window<MobTongUI>("MobTongUI") == null, 5), game.Show());
        }

        private static MobArenaUI OpenArena(GameFixture game)
        {
            // The old info is cleared so the wait below only passes once fresh arena data has
            // arrived.
            UIArenaManager.Instance.mArenaInfo = null;
            game.Click("Team");
            game.Click("4arenaBtn");
            MobArenaUI arena = null;
            Assert.True(game.RunUntil(() => (arena = game.Window<MobArenaUI>("MobArenaUI")) != null
                && UIArenaManager.Instance.mArenaInfo != null, 10), game.Show());
            // A few more frames let the window fill its labels from the new data.
            game.Frames(0.2);
            return arena;
        }

        private static Transform Row(UIGrid grid, string text)
        {
            // GetComponentsInChildren also returns the grid itself and deeper children, so only
            // direct children of the grid are treated as rows.
            foreach (Transform t in grid.GetComponentsInChildren<Transform>())
            {
                Transform line = t.parent == grid.transform ? t.FindChild("memberline") : null;
                // The first row whose memberline label contains the text is returned, or null if
                // no row matches.
                if (line != null && line.GetComponent<UILabel>().text.Contains(text))
                {
                    return t;
                }
            }
            return null;
        }

        /// <summary>
        /// Another player, through the stand-in's own doors: the web sign-in, then login and a new role
        /// over the game protocol, then each request with its reply awaited.
        /// </summary>
        private static void OtherPlayer(GameFixture game, string name, params byte[][] requests)
        {
            // The HTTP sign-in returns a code that is then sent as the login field; .Result blocks
            // until the reply comes.
            string code = new HttpClient().GetStringAsync("http://127.0.0.1:" + game.Server.HttpPort
                + "/loginex?username=" + name + "&password=pw").Result;
            // Disposing the client at the end of the block closes the connection and ends the
            // second session.
            using (TcpClient tcp = new TcpClient("127.0.0.1", game.Server.GamePort))
            {
                NetworkStream s = tcp.GetStream();
                // The code goes UTF-8 encoded into a fixed 128-byte field padded with zeros; a
                // longer code makes CopyTo throw.
                byte[] id = new byte[128];
                Encoding.UTF8.GetBytes(code).CopyTo(id, 0);
                // Login goes first and role creation second, and the caller's requests follow in
                // order on the same connection.
                Call(s, Request(1, id));
                Call(s, Request(3, Name(name), new byte[] { 1, 0 }));
                foreach (byte[] request in requests)
                {
                    Call(s, request);
                }
            }
        }

        private static void Call(NetworkStream s, byte[] request)
        {
            // Frames are a 4-byte length written by BitConverter in the machine's byte order, then
            // the body.
            s.Write(BitConverter.GetBytes(request.Length));
            s.Write(request);
            byte[] reply;
            // Replies whose first byte differs from the request's code are read and dropped until
            // the matching reply arrives.
            do
            {
                // The first array only carries the length to the next line, which reads that many
                // bytes.
                reply = new byte[BitConverter.ToInt32(Read(s, 4), 0)];
                reply = Read(s, reply.Length);
            }
            while (reply[0] != request[0]);
        }

        private static byte[] Read(NetworkStream s, int count)
        {
            byte[] data = new byte[count];
            // ReadExactly blocks until count bytes have come in and throws if the stream ends
            // first.
            s.ReadExactly(data, 0, count);
            return data;
        }

        /// <summary>
        /// A request is one code byte followed by its parts: Request(99, Name("Cloud"), new byte[]
        /// { 0 }) is 1 + 64 + 1 = 66 bytes.
        /// </summary>
        private static byte[] Request(byte code, params byte[][] parts)
        {
            MemoryStream m = new MemoryStream();
            m.WriteByte(code);
            foreach (byte[] part in parts)
            {
                m.Write(part, 0, part.Length);
            }
            return m.ToArray();
        }

        private static byte[] Name(string name)
        {
            // Names take a fixed 64 bytes padded with zeros; a UTF-8 name over 64 bytes makes
            // CopyTo throw.
            byte[] data = new byte[64];
            Encoding.UTF8.GetBytes(name).CopyTo(data, 0);
            return data;
        }
    }
}
