using ObneTra;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start (jobs.md §A): download, login window, sign-in, create a role, main window.
    /// </summary>
    [Collection("Game")]
    public class StartChainTests
    {
        [Fact]
        public void NewAccountCreatesRoleAndReachesMainWindow()
        {
            using (GameFixture game = new GameFixture("newplayer", "pw"))
            {
                Assert.True(game.RunUntil(() => game.Window<MobLoginUI>("MobLoginUI") != null, 60), "login window\n" + game.Show());
                game.Frames(1);
                game.Click("ComfirmBtn");
                Assert.True(game.RunUntil(() => game.Window<CreateRole>("CreateRole") != null, 30), "create-role window\n" + game.Show());
                game.Click("2pojin");
                game.Click("input");
                game.Type("Hero");
                game.Click("login");
                Assert.True(game.RunUntil(() => game.Window<MobMainUi>(UIManager.MAINUI_NAME) != null, 30), "main window\n" + game.Show());
                Assert.True(game.RunUntil(() => game.Show().Contains("Hero"), 10), game.Show());
            }
        }
    }
}
