/*
 * Plays the phone start end to end against the fixture's server. A new account reaches the main
 * window through download, login window, the platform's sign-in and role creation. A restart
 * reuses the saved sign-in, and a server-side drop of the connection leads back into the city.
 * Each test owns one GameFixture, disposed by its using block, and reads state from the client
 * singletons and from the fixture's Show() and Log text.
 */
using System.Net.Http;
using ObneTra;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start on the phone, with the README's commands: download, login window, the platform's
    /// sign-in, a new account creates its role (a class picked, then another: the camera clips' events), main
    /// window; a restart and a dropped connection come back into the game.
    /// </summary>
    [Collection("Game")]
    public class StartChainTests
    {
        [Fact]
        public void NewAccountSignsInCreatesRoleAndReachesMainWindow()
        {
            using (GameFixture game = new GameFixture())
            {
                // This wait has the longest limit in the test, since the start includes the
                // download.
                Assert.True(game.RunUntil(() => game.Window<MobLoginUI>("MobLoginUI") != null, 60), "login window\n" + game.Show() + game.Log);
                game.Frames(1);
                Assert.Contains("版本号: 1.0", game.Show());
                game.Click("NewGameBtn");
                Assert.NotNull(GameClient.Instance.ntModule);
                // The resource address chosen at start must end in the /res/QS_L/ folder.
                Assert.EndsWith("/res/QS_L/", InitGame.Instance.mstrResSIp);
                // The account exists with password "pw": a wrong one is refused and the platform asks again.
                new HttpClient().GetStringAsync("http://127.0.0.1:" + game.Server.HttpPort + "/loginex?username=newplayer&password=pw").Wait();
                // Type enters "user password" into the platform sign-in; the wrong password must
                // be refused, and no create-role window may open after a short run of frames.
                game.Type("newplayer wrong");
                Assert.True(game.RunUntil(() => game.Log.Contains("Sign-in refused"), 10), game.Log);
                game.Frames(0.2);
                Assert.Null(game.Window<CreateRole>("CreateRole"));
                game.Type("newplayer pw");
                Assert.True(game.RunUntil(() => game.Window<CreateRole>("CreateRole") != null, 30), "create-role window\n" + game.Show() + game.Log);
                // Two classes are clicked in turn and only the second counts, so the description
                // shown is that class's and the role ends with job 3.
                game.Click("2pojin");
                game.Click("3anyu");
                Assert.Contains("desc: 黑夜的代言人", game.Show());
                game.Click("input");
                game.Type("Hero");
                game.Click("login");
                Assert.True(game.RunUntil(() => game.Window<MobMainUi>(UIManager.MAINUI_NAME) != null, 30), "main window\n" + game.Show() + game.Log);
                game.Frames(0.5);
                // The signed-in name is kept in the config, which the restart test relies on to
                // sign in again.
                Assert.Equal("newplayer", ConfigManager.Instance.Username);
                Assert.Contains("window MobMainUI (MobMainUi)", game.Show());
                Assert.Contains("mName: Hero", game.Show());
                Assert.Equal(3, GameClient.Instance.MyMainRole.mJob);
            }
        }

        [Fact]
        public void RestartWithTheSameDataGoesBackInWithTheSavedSignIn()
        {
            using (GameFixture game = new GameFixture())
            {
                game.NewRole("again", "Hero");
                game.Restart();
                Assert.True(game.RunUntil(() => game.Show().Contains("欢迎回来，again"), 60), game.Show() + game.Log);
                game.Click("ContinueGameBtn");
                Assert.True(game.RunUntil(() => game.Window<MobMainUi>(UIManager.MAINUI_NAME) != null, 30), game.Show() + game.Log);
                Assert.Equal(1, SceneManager.Instance.CurMapID);
                Assert.Equal("Hero", GameClient.Instance.MyPlayer.mName);

                // A saved password that the sign-in refuses is sent once: then the platform asks the player.
                ConfigManager.Instance.Password = "stale";
                ConfigManager.Instance.SaveConfig();
                // Log only grows, so remembering its length limits the later searches to this
                // restart.
                int from = game.Log.Length;
                game.Restart();
                Assert.True(game.RunUntil(() => game.Log.Substring(from).Contains("platform sign-in screen"), 60), game.Show() + game.Log);
                game.Frames(0.5);
                // Splitting on the stale password yields 2 pieces exactly when it was sent once.
                Assert.Equal(2, game.Log.Substring(from).Split("password=stale").Length);
                game.Type("again pw");
                Assert.True(game.RunUntil(() => game.Show().Contains("欢迎回来，again"), 30), game.Show() + game.Log);
            }
        }

        [Fact]
        public void ADroppedConnectionComesBackThroughTheLoginIntoTheCity()
        {
            using (GameFixture game = new GameFixture())
            {
                game.NewRole("dropped", "Hero");
                // Drop cuts this player's connection on the server. The client first raises
                // Global.isReconnected, and the second wait requires it cleared again with the
                // main window back on map 1.
                game.Server.Drop("dropped");
                Assert.True(game.RunUntil(() => Global.isReconnected, 10), game.Log);
                Assert.True(game.RunUntil(() => game.Window<MobMainUi>(UIManager.MAINUI_NAME) != null && !Global.isReconnected
                    && SceneManager.Instance.CurMapID == 1, 60), game.Show() + game.Log);
                game.Frames(0.5);
                Assert.Contains("mName: Hero", game.Show());
            }
        }
    }
}
