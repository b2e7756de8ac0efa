using System.Net.Http;
using ObneTra;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The phone start (host --phone): InitGame's Android branch makes NtModule, the login window signs in
    /// through the platform, and the top-up window lists the store's products and buys unpaid.
    /// </summary>
    [Collection("Game")]
    public class PhoneTests
    {
        private static GameFixture Phone()
        {
            return new GameFixture(phone: "Adreno 320");
        }

        // Download and the login window, NewGameBtn: the platform's sign-in screen (a keyboard) is open.
        private static void NewGame(GameFixture game)
        {
            Assert.True(game.RunUntil(() => game.Window<MobLoginUI>("MobLoginUI") != null, 60), "login window\n" + game.Show() + game.Log);
            game.Frames(1);
            game.Click("NewGameBtn");
        }

        // The name and password typed on the platform's sign-in screen, a new role, the main window.
        private static void SignInAndCreate(GameFixture game, string name)
        {
            game.Type(name + " pw");
            Assert.True(game.RunUntil(() => game.Window<CreateRole>("CreateRole") != null, 30), "create-role window\n" + game.Show() + game.Log);
            game.Click("2pojin");
            game.Click("input");
            game.Type(name);
            game.Click("login");
            Assert.True(game.RunUntil(() => game.Window<MobMainUi>(UIManager.MAINUI_NAME) != null, 30), "main window\n" + game.Show() + game.Log);
        }

        [Fact]
        public void PhoneSignsInThroughThePlatformAndReachesTheMainWindow()
        {
            using (GameFixture game = Phone())
            {
                NewGame(game);
                Assert.NotNull(GameClient.Instance.ntModule);
                Assert.EndsWith("/res/QS_L/", InitGame.Instance.mstrResSIp);
                // The account exists with password "pw": a wrong one is refused and the platform asks again.
                new HttpClient().GetStringAsync("http://127.0.0.1:" + game.Server.HttpPort + "/loginex?username=phoneA&password=pw").Wait();
                game.Type("phoneA wrong");
                Assert.True(game.RunUntil(() => game.Log.Contains("Sign-in refused"), 10), game.Log);
                game.Frames(0.2);
                Assert.Null(game.Window<CreateRole>("CreateRole"));
                SignInAndCreate(game, "phoneA");
                Assert.Equal("phoneA", ConfigManager.Instance.Username);
                Assert.Contains("mName: phoneA", game.Show());
            }
        }

        [Fact]
        public void TopUpListsTheProductsAndBuyingEndsUnpaid()
        {
            using (GameFixture game = Phone())
            {
                NewGame(game);
                SignInAndCreate(game, "phoneB");
                game.Frames(0.5);
                game.Click("chongzhi");
                Assert.True(game.RunUntil(() => game.Show().Contains("goldmoneylabel: gold300"), 5), game.Show());
                Assert.Contains("goldmoneylabel: gold60", game.Show());
                game.Click("buyBtn");
                Assert.True(game.RunUntil(() => game.Show().Contains("您确定花费"), 5), game.Show());
                game.Click("okBtn");
                Assert.True(game.RunUntil(() => MessageBoxManager.Instance.mNotes.Contains("Payment not completed."), 5), game.Show() + game.Log);
                Assert.Equal(0, GameClient.Instance.MyAccount.mGoldMoneyPurchased);
            }
        }
    }
}
