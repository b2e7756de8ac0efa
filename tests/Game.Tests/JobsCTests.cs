/*
 * Drives the main game's jobs through its UI: tavern recruiting, switching and upgrading
 * formations, world chat, bug feedback and friends. Each test takes the shared game from MainGame,
 * clicks controls by name through GameFixture and polls with RunUntil until a note in
 * MessageBoxManager.mNotes, client state or the Show dump matches. The friend test needs a second
 * player online. OtherPlayer creates it over a raw TCP connection that speaks the game's
 * length-prefixed protocol. It keeps the connection in static fields, so later calls against the
 * same server reuse it.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using ObneTra;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Jobs 15–20: destiny, stones, tavern, formation, chat (and bug feedback), friends.
    /// </summary>
    [Collection("Main")]
    public class JobsCTests
    {
        /// <summary>
        /// The shared game, handed in by xUnit as the "Main" collection's fixture.
        /// </summary>
        private MainGame mMain;

        public JobsCTests(MainGame main)
        {
            mMain = main;
        }

        /// <summary>
        /// True when the text appears anywhere in the notes list, including notes added before this
        /// test.
        /// </summary>
        private static bool Noted(string text)
        {
            return MessageBoxManager.Instance.mNotes.Contains(text);
        }

        [Fact]
        public void TavernRecruitsAPartnerOnlyOnceAndOneForHandedInItems()
        {
            mMain.AtLevel(7, game =>
            {
                // 石敢当 (1000 silver) needs no reputation; 聂小倩 (1500 silver) needs 30, three 精铁 handed in.
                int money = GameClient.Instance.MyAccount.mMoney;
                Tavern(game);
                // Before any 精铁 is bought, the item counter reads 0/3.
                Assert.True(game.RunUntil(() => game.Show().Contains("LoveNumber: [e5f3f2]需求[-][DC143C]0/3[-][e5f3f2]个"), 5), game.Show());
                Assert.Contains("Hand_13: 上 缴", game.Show());
                game.Click("Ok_11");
                // A recruit counts only when both the note is shown and role 11 is in the party.
                Assert.True(game.RunUntil(() => Noted("【石敢当】加入了您的队伍！") && GameClient.Instance.MyPlayer.mRoles.Any(r => r.mRoleID == 11), 5), game.Show());
                Assert.True(game.RunUntil(() => GameClient.Instance.MyAccount.mMoney == money - 1000, 5), game.Show());

                // The partner is in the party now: the refreshed tavern offers him no more (the cards kept move up).
                Assert.True(game.RunUntil(() => !game.Show().Contains("Ok_11") && game.Show().Contains("Hand_15: 上 缴"), 5), game.Show());
                // The refreshed tavern has no Ok_11 any more, so this click must leave the money
                // unchanged.
                game.Click("Ok_11");
                Assert.Equal(money - 1000, GameClient.Instance.MyAccount.mMoney);
                // Without the three items, handing in fails with the shortage note.
                game.Click("Hand_13");
                Assert.True(game.RunUntil(() => Noted("声望或喜好品不足，招募失败！"), 5), game.Show());

                game.Click("exit");
                game.Click("HeadImg");
                Assert.True(game.RunUntil(() => game.Window<MobRoleUI>("MobRoleUI") != null, 5), game.Show());
                game.Click("shopBtn");
                Assert.True(game.RunUntil(() => UIShopManager.Instance.mShopInfo != null && game.Window<MobShopUI>("MobShopUI") != null, 5), game.Show());
                // Finds the shop row for 精铁 (type 12, id 1); its buy button is named by that row
                // index.
                int iron = UIShopManager.Instance.mShopInfo.mCommodities.FindIndex(c => c.mType == 12 && c.mID == 1);
                for (int i = 0; i < 3; ++i)
                {
                    game.Click("buy_" + iron);
                    // Waits a fifth of a second between buys before the next click.
                    game.Frames(0.2);
                }
                game.Click("closeBtn");
                Tavern(game);
                Assert.True(game.RunUntil(() => game.Show().Contains("LoveNumber: [e5f3f2]需求[-][ffd130]3/3[-][e5f3f2]个"), 5), game.Show());
                game.Click("Hand_13");
                Assert.True(game.RunUntil(() => Noted("【聂小倩】加入了您的队伍！") && game.Show().Contains("shengwang: [e5f3f2]声望 [-][ffd130]30"), 5), game.Show());
                // Worked example: 1000 for 石敢当, 150 for the three 精铁 bought in the shop, and 1500
                // for 聂小倩.
                Assert.True(game.RunUntil(() => GameClient.Instance.MyAccount.mMoney == money - 1000 - 150 - 1500, 5), game.Show());
            });
        }

        private static void Tavern(GameFixture game)
        {
            // The role menu's recruit tab opens the tavern window.
            game.Click("Role");
            game.Click("3zhaomu");
            Assert.True(game.RunUntil(() => game.Window<InitMobEmployUI>("MobEmployUI") != null, 10), game.Show());
        }

        [Fact]
        public void FormationInUseIsSwitchedAndSwitchedBack()
        {
            mMain.AtLevel(20, game =>
            {
                game.Click("2buzhen");
                MobFormationUI ui = null;
                Assert.True(game.RunUntil(() => (ui = game.Window<MobFormationUI>("MobFormationUI")) != null && ui.mFormationLabel.text.Contains("(使用中)"), 10), game.Show());
                Formation formation = GameClient.Instance.MyPlayer.CurFormation;
                // Index of the formation in use within the player's list.
                int used = formation.mFormations.FindIndex(f => f.mFormationID == formation.mCurFormationID);
                // Picks the next formation and wraps around: with three formations and used = 2,
                // other = (2 + 1) % 3 = 0.
                int other = (used + 1) % formation.mFormations.Count;
                int otherID = formation.mFormations[other].mFormationID;

                game.Click("formation_" + other);
                game.Click("useBtn");
                string name = FormationTable.Instance.mFormations[otherID].mName;
                Assert.True(game.RunUntil(() => Noted("使用【" + name + "】成功！") && GameClient.Instance.MyPlayer.CurFormation.mCurFormationID == otherID, 5), game.Show());
                Assert.Contains(other + ". " + name + " Lv1 (使用中)", ui.mFormationLabel.text);

                // Using the formation already in use sends nothing.
                int notes = MessageBoxManager.Instance.mNotes.Count;
                game.Click("useBtn");
                game.Frames(0.3);
                Assert.Equal(notes, MessageBoxManager.Instance.mNotes.Count);

                // Puts the first formation back in use, so the upgrade below applies to it.
                game.Click("formation_" + used);
                game.Click("useBtn");
                Assert.True(game.RunUntil(() => GameClient.Instance.MyPlayer.CurFormation.mCurFormationID == formation.mFormations[used].mFormationID, 5), game.Show());

                // The upgrade: the open window shows the new level once the reply is in.
                name = FormationTable.Instance.mFormations[formation.mFormations[used].mFormationID].mName;
                // The upgrade applies to the formation in use, which the label must now show at
                // Lv2.
                game.Click("upgradeBtn");
                Assert.True(game.RunUntil(() => Noted("【" + name + "】等级提升！") && ui.mFormationLabel.text.Contains(name + " Lv2 (使用中)"), 5), game.Show());
            });
        }

        [Fact]
        public void ChatLineGoesOutAndComesBackOnTheWorldChannel()
        {
            GameFixture game = mMain.Home();
            game.Click("chatBtn");
            Assert.True(game.RunUntil(() => game.Window<MobChatUI>("MobChatUI") != null, 10), game.Show());
            game.Click("textbg");
            game.Type("hello world");
            game.Frames(0.2);
            game.Click("enterBtn");
            // The line counts as sent only once the server's echo is in MobChatManager's world
            // list under the player's name.
            Assert.True(game.RunUntil(() => MobChatManager.Instance.mWorldMessage.Any(m => m.mPlayerName == "Tester" && m.mMessage == "hello world"), 5), game.Show());
            Assert.Contains("[ffd130]Tester[-] hello world", game.Show());

            // The name is a link: its popup's chat button opens the private channel with that player.
            game.Click("link");
            game.Click("chatBtn");
            Assert.Equal("Tester", game.Window<MobChatUI>("MobChatUI").mChannelLabel.text);
        }

        [Fact]
        public void BugReportReachesTheServer()
        {
            GameFixture game = mMain.Home();
            game.Click("settingsBtn");
            Assert.True(game.RunUntil(() => game.Window<MobSettingsUI>("MobSettingsUI") != null, 10), game.Show());
            game.Click("feedbackBtn");
            Assert.True(game.RunUntil(() => game.Window<MobFeedbackBugUI>("MobFeedbackBugUI") != null, 10), game.Show());
            game.Click("textbg");
            game.Type("the map flickers");
            game.Frames(0.2);
            game.Click("enterBtn");
            // The server prints the feedback to the console, which GameFixture routes into Log.
            Assert.True(game.RunUntil(() => game.Log.Contains("feedback from Tester: the map flickers"), 5), game.Log);
        }

        [Fact]
        public void FriendIsAddedAndListedButNotTwiceNorSelfNorUnknown()
        {
            GameFixture game = mMain.Home();
            // The second player must be online before the list is read, so the added friend shows
            // as online.
            string friend = OtherPlayer(game);
            game.Click("Social");
            game.Click("friend");
            MobFriendUI ui = null;
            Assert.True(game.RunUntil(() => (ui = game.Window<MobFriendUI>("MobFriendUI")) != null && ui.mFriendList != null, 10), game.Show());
            // The count before adding; the label and the later checks are relative to it.
            int count = ui.mFriendList.Count;

            Add(game, friend);
            Assert.True(game.RunUntil(() => Noted("你已成功关注了" + friend + "！") && ui.mFriendList.Count == count + 1, 5), game.Show());
            Assert.Contains("(上限[-][ffd130]" + (count + 1) + "/50", ui.mListInfoLabel.text);
            // The friend added here is the first online entry in the list.
            Assert.Equal(friend, ui.mFriendList.First(f => f.mIsOnline).mName);

            Add(game, friend);
            Add(game, "Tester");
            Add(game, "Nobody");
            // Duplicate, self and unknown names each give their own note, and the list keeps its
            // size.
            Assert.True(game.RunUntil(() => Noted("无法重复关注好友！") && Noted("你无法关注你自己！") && Noted("未找到你要关注的玩家！"), 5), game.Show());
            Assert.Equal(count + 1, ui.mFriendList.Count);

            // A row's tap shows that friend in the selection popup.
            int row = ui.mFriendList.FindIndex(f => f.mName == friend);
            // Rows are named by their index in mFriendList, so the button path is built from that
            // index.
            game.Click(row + "/bg/btn");
            Assert.Equal(friend, ui.mSelNameLabel.text);
            Assert.Contains("NameLabel: " + friend, game.Show());

            // A spar costs level x 25 + 100 sophistication and is played on the city, which is loaded again
            // after it: its dungeon point still leads to the dungeon board.
            int sophisticate = GameClient.Instance.MyAccount.mSophisticate;
            // Held across the spar; once Unity destroys this map, the reference compares equal to
            // null, which shows the city was loaded again.
            GameObject city = GameObject.Find("Map1");
            game.Click("pkBtn");
            Assert.True(game.RunUntil(() => game.Window<MobMessageboxUI>("MobMessageboxUI") != null, 5), game.Show());
            game.Click("okBtn");
            // The drop of 125 matches level x 25 + 100 at level 1.
            Assert.True(game.RunUntil(() => GameClient.Instance.MyAccount.mSophisticate == sophisticate - 125
                && city == null && GameObject.Find("Map1") != null && game.Window<MobFriendUI>("MobFriendUI") != null, 20), game.Show());
            game.Click("closeBtn");
            game.Click("DungeonPoint");
            Assert.True(game.RunUntil(() => game.Window<MobDungeonBoardUI>("MobDungeonBoardUI") != null, 10), game.Show());
        }

        /// <summary>
        /// Types the name into the text field and waits a tenth of a second before pressing add.
        /// </summary>
        private static void Add(GameFixture game, string name)
        {
            game.Click("textbg");
            game.Type(name);
            game.Frames(0.1);
            game.Click("addBtn");
        }

        // Request codes C2S_Login and C2S_Create.
        private const byte LOGIN = 1, CREATE = 3;
        /// <summary>
        /// The server the second player was made on; a fixture with a new server triggers a fresh
        /// login and creation.
        /// </summary>
        private static GameServer.Server ms_otherServer;
        private static TcpClient ms_other;

        /// <summary>
        /// A second player to befriend: signed in and created over the game's own protocol, kept online.
        /// </summary>
        private static string OtherPlayer(GameFixture game)
        {
            const string NAME = "FriendC";
            if (ms_otherServer != game.Server)
            {
                // The HTTP login returns a code that the TCP login request carries as its text.
                string code = new HttpClient().GetStringAsync("http://127.0.0.1:" + game.Server.HttpPort + "/loginex?username=friendC&password=pw").Result;
                ms_other = new TcpClient("127.0.0.1", game.Server.GamePort);
                NetworkStream s = ms_other.GetStream();
                Send(s, LOGIN, code, 128);
                // Sends the name in a 64-byte field, followed by two tail bytes.
                Send(s, CREATE, NAME, 64, 1, 0);
                byte[] head = new byte[4];
                byte[] body;
                // Reads framed replies, each a 4-byte length and then a body, and skips them until
                // the reply to CREATE.
                do
                {
                    s.ReadExactly(head);
                    body = new byte[BitConverter.ToInt32(head, 0)];
                    s.ReadExactly(body);
                }
                while (body[0] != CREATE);
                // The Int32 right after the reply's code byte must be 1.
                Assert.Equal(1, BitConverter.ToInt32(body, 1));
                ms_otherServer = game.Server;
            }
            return NAME;
        }

        private static void Send(NetworkStream s, byte code, string text, int size, params byte[] tail)
        {
            // Worked example: Send(s, CREATE, "FriendC", 64, 1, 0) builds 1 + 64 + 2 = 67 bytes.
            // The name goes at 1 to 7, zeros pad the rest of the field, and the tail goes at 65
            // and 66.
            byte[] body = new byte[1 + size + tail.Length];
            body[0] = code;
            Encoding.UTF8.GetBytes(text).CopyTo(body, 1);
            tail.CopyTo(body, 1 + size);
            // The body's length goes first as four bytes in the machine's byte order, as
            // BitConverter writes it.
            s.Write(BitConverter.GetBytes(body.Length));
            s.Write(body);
        }
    }
}
