using ObneTra;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start (jobs.md §A) with the README's commands: download, login window, sign-in, a new account
    /// creates its role (a class picked, then another: the camera clips' events), main window.
    /// </summary>
    [Collection("Game")]
    public class StartChainTests
    {
        [Fact]
        public void NewAccountCreatesRoleAndReachesMainWindow()
        {
            using (GameFixture game = new GameFixture("newplayer", "pw"))
            {
                Assert.True(game.RunUntil(() => game.Window<MobLoginUI>("MobLoginUI") != null, 60), "login window\n" + game.Show() + game.Log);
                game.Frames(1);
                game.Click("ComfirmBtn");
                Assert.True(game.RunUntil(() => game.Window<CreateRole>("CreateRole") != null, 30), "create-role window\n" + game.Show() + game.Log);
                game.Click("2pojin");
                game.Click("3anyu");
                Assert.Contains("desc: 黑夜的代言人", game.Show());
                game.Click("input");
                game.Type("Hero");
                game.Click("login");
                Assert.True(game.RunUntil(() => game.Window<MobMainUi>(UIManager.MAINUI_NAME) != null, 30), "main window\n" + game.Show() + game.Log);
                game.Frames(0.5);
                MobMainUi main = game.Window<MobMainUi>(UIManager.MAINUI_NAME);
                Assert.Equal("Hero", main.mName.text);
                Assert.Contains("window MobMainUI (MobMainUi)", game.Show());
                Assert.Contains("mName: Hero", game.Show());
                Assert.Equal(3, GameClient.Instance.MyMainRole.mJob);
            }
        }
    }
}
