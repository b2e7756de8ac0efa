using System;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using ObneTra;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The server's replies that tasks, the arena, friends, guild and daily events wait for, through the
    /// client's own requests and records, on a game of their own with a second player online.
    /// </summary>
    public class ServerRepliesBTests : IClassFixture<MainGame>
    {
        private const string PAL = "PalB";
        // Request codes C2S_Login, C2S_Create, C2S_CreateFamily, C2S_ApprovalFamilyApplication; push S2C_AccountInfo.
        private const byte LOGIN = 1, CREATE = 3, CREATE_FAMILY = 99, APPROVAL = 107, ACCOUNT_INFO = 120;
        private static GameServer.Server ms_palServer;
        private static NetworkStream ms_pal;
        private static int ms_palIndex;

        private MainGame mMain;

        public ServerRepliesBTests(MainGame main)
        {
            mMain = main;
        }

        private GameFixture Home()
        {
            GameFixture game = mMain.Home();
            if (ms_palServer != game.Server)
            {
                string code = new HttpClient().GetStringAsync("http://127.0.0.1:" + game.Server.HttpPort + "/loginex?username=palB&password=pw").Result;
                ms_pal = new TcpClient("127.0.0.1", game.Server.GamePort).GetStream();
                Send(LOGIN, Fixed(code, 128));
                Send(CREATE, Fixed(PAL, 64), new byte[] { 1, 0 });
                // S2C_AccountInfo: ok, name, gender, job, i16 level, then the player index.
                ms_palIndex = BitConverter.ToInt32(Read(ACCOUNT_INFO), 70);
                ms_palServer = game.Server;
            }
            return game;
        }

        private static bool Noted(string text)
        {
            return MessageBoxManager.Instance.mNotes.Contains(text);
        }

        private static Account Me
        {
            get { return GameClient.Instance.MyAccount; }
        }

        [Fact]
        public void ArenaFightLeavesACooldownUntilGoldClearsIt()
        {
            GameFixture game = Home();
            UIArenaManager arena = UIArenaManager.Instance;
            arena.mArenaInfo = null;
            GameClient.Instance.getArenaInfo();
            Assert.True(game.RunUntil(() => arena.mArenaInfo != null && arena.mArenaInfo.mTopArenaPlayer.Count > 1, 5));
            Assert.Equal(0, arena.mFightCDTime);
            ArenaPlayerInfo rival = arena.mArenaInfo.mTopArenaPlayer.First(p => p.mIndex != Me.mPlayerIndex);
            GameClient.Instance.attackArenaPlayer(rival.mRank);
            game.Frames(1);
            GameClient.Instance.getArenaInfo();
            Assert.True(game.RunUntil(() => arena.mFightCDTime > 0, 5), game.Show());
            ArenaInfo info = arena.mArenaInfo;
            Assert.Equal(10000 / (info.mRank + 1), info.mSelfReward.mRewardMoney);
            Assert.True(info.mOtherReward.mRewardMoney >= info.mSelfReward.mRewardMoney);

            GameClient.Instance.useGoldMoney(UseGoldMoneyTarget.UGMT_ClearArenaColddown, 0, 0);
            Assert.True(game.RunUntil(() => Noted("清除成功") && arena.mFightCDTime == 0, 5), game.Show());
            GameClient.Instance.useGoldMoney(UseGoldMoneyTarget.UGMT_ClearArenaColddown, 0, 0);
            Assert.True(game.RunUntil(() => Noted("不需要使用元宝"), 5), game.Show());
        }

        [Fact]
        public void FriendsManorIsTheFriendsAndASparCostsSophistication()
        {
            GameFixture game = Home();
            GameClient.Instance.addFriend(PAL);
            ManorSystemInfo manor = null;
            Action<ManorSystemInfo> got = delegate(ManorSystemInfo m) { manor = m; };
            UnityNetWork.Instance.MyProtocol.MyEvent.OnGetManorInfo += got;
            try
            {
                GameClient.Instance.getManorInfo(ms_palIndex);
                Assert.True(game.RunUntil(() => manor != null, 5));
            }
            finally
            {
                UnityNetWork.Instance.MyProtocol.MyEvent.OnGetManorInfo -= got;
            }
            Assert.False(manor.mIsSelf);
            Assert.Equal(ms_palIndex, manor.mPlayerIndex);

            int sophisticate = Me.mSophisticate;
            GameClient.Instance.SendPKFriend(PAL);
            Assert.True(game.RunUntil(() => GameClient.Instance.MyDungeon.m_FightRender.mShowingFightResult != null, 5), game.Show());
            Assert.True(game.RunUntil(() => Me.mSophisticate == sophisticate - (Me.mLevel * 25 + 100), 5));
            Assert.True(game.RunUntil(() => GameClient.Instance.MyDungeon.m_FightRender.mShowingFightResult == null, 30), game.Show());
        }

        [Fact]
        public void GuildIsPaidAsChosenAndTheApprovalNamesTheMaster()
        {
            GameFixture game = Home();
            int gold = Me.mGoldMoney;
            int money = Me.mMoney;
            GameClient.Instance.createFamily("金帮", true);
            Assert.True(game.RunUntil(() => Me.mGoldMoney < gold, 5), game.Show());
            Assert.Equal(money, Me.mMoney);
            GameClient.Instance.quitFamily();
            game.Frames(0.5);

            Send(CREATE_FAMILY, Fixed("友帮", 64), new byte[] { 0 });
            Read(CREATE_FAMILY);
            GameClient.Instance.applyJoinFamily("友帮", "hi");
            game.Frames(0.5);
            Send(APPROVAL, Fixed(GameClient.Instance.MyPlayer.mName, 64), new byte[] { 1 });
            Assert.True(game.RunUntil(() => Noted(PAL + "同意你加入公会！"), 5), game.Show());
            GameClient.Instance.quitFamily();
            game.Frames(0.5);
        }

        [Fact]
        public void BossFightIsJoinedAndLeftButItsMapIsNotEnteredFromTheWorldMap()
        {
            GameFixture game = Home();
            int map = Me.mMapID;
            GameClient.Instance.enterMap(101);
            game.Frames(1);
            Assert.Equal(map, Me.mMapID);

            GameClient.Instance.EnterBossFight();
            Assert.True(game.RunUntil(() => Me.mMapID == 101 && GameClient.Instance.m_curBossFight != null
                && game.Window<UiBase>(BossFight.WINDOW_NAME) != null, 10), game.Show());
            TextProtocol exit = new TextProtocol("C2S_BossFight");
            exit.push("Exit");
            GameClient.Instance.sendTextProtocol(exit);
            Assert.True(game.RunUntil(() => Me.mMapID == map && SceneManager.Instance.CurMapID == map, 10), game.Show());
        }

        [Fact]
        public void HandedInTaskIsFollowedByOneWaitingForItsLevel()
        {
            GameFixture game = Home();
            TasktraceMsg trace = TasktraceMsg.Instance;
            GameClient.Instance.getMenu(1);
            game.Frames(0.3);
            GameClient.Instance.clickMenu(1);
            Assert.True(game.RunUntil(() => trace.mCurTaskDict.ContainsKey(1), 5), game.Show());
            GameClient.Instance.MyDungeon.ApplyEnterDungeon(1001);
            game.Frames(1);
            for (int i = 0; i < 10 && !trace.mCurTaskDict[1].mCompleted; ++i)
            {
                GameClient.Instance.MyDungeon.ApplyDungeonAction();
                game.RunUntil(() => trace.mCurTaskDict[1].mCompleted, 1);
            }
            GameClient.Instance.MyDungeon.ApplyLeaveDungeon();
            game.Frames(1);
            GameClient.Instance.getMenu(1);
            game.Frames(0.3);
            GameClient.Instance.clickMenu(1);
            Assert.True(game.RunUntil(() => trace.mCanAcceptDict.ContainsKey(2) && !trace.mCurTaskDict.ContainsKey(1), 5), game.Show());
            Assert.True(trace.mCanAcceptDict[2].mLevelLimitation > GameClient.Instance.MyMainRole.mLevel);
        }

        private static byte[] Fixed(string text, int size)
        {
            byte[] bytes = new byte[size];
            Encoding.UTF8.GetBytes(text).CopyTo(bytes, 0);
            return bytes;
        }

        private static void Send(byte code, params byte[][] parts)
        {
            byte[] body = new byte[] { code }.Concat(parts.SelectMany(p => p)).ToArray();
            ms_pal.Write(BitConverter.GetBytes(body.Length));
            ms_pal.Write(body);
        }

        private static byte[] Read(byte code)
        {
            byte[] head = new byte[4];
            byte[] body;
            do
            {
                ms_pal.ReadExactly(head);
                body = new byte[BitConverter.ToInt32(head, 0)];
                ms_pal.ReadExactly(body);
            }
            while (body[0] != code);
            return body;
        }
    }
}
