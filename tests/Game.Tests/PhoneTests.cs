/*
 * Runs the top-up flow on a fresh role: the button named chongzhi opens a window whose labels list
 * the products, and buying and confirming ends with the payment-not-completed note while the
 * account's purchased gold stays 0.
 */
using ObneTra;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The phone's store: the top-up window lists the store's products and buys unpaid.
    /// </summary>
    [Collection("Game")]
    public class PhoneTests
    {
        [Fact]
        public void TopUpListsTheProductsAndBuyingEndsUnpaid()
        {
            using (GameFixture game = new GameFixture())
            {
                game.NewRole("phoneB", "phoneB");
                game.Frames(0.5);
                game.Click("chongzhi");
                // RunUntil keeps running frames until the condition holds or the limit of 5 runs
                // out, and the Show() text passed as the message is what a failure prints.
                Assert.True(game.RunUntil(() => game.Show().Contains("goldmoneylabel: gold300"), 5), game.Show());
                Assert.Contains("goldmoneylabel: gold60", game.Show());
                game.Click("buyBtn");
                Assert.True(game.RunUntil(() => game.Show().Contains("您确定花费"), 5), game.Show());
                game.Click("okBtn");
                Assert.True(game.RunUntil(() => MessageBoxManager.Instance.mNotes.Contains("Payment not completed."), 5), game.Show() + game.Log);
                // The refused payment must credit nothing to the account.
                Assert.Equal(0, GameClient.Instance.MyAccount.mGoldMoneyPurchased);
            }
        }
    }
}
