/*
 * Level-1 checks on the shared role: locked daily-menu rows, the top-up window with its VIP board,
 * the announcement text and the role-name setting. Each test starts from mMain.Home, clicks a
 * named button, and polls with RunUntil until the window or its text appears.
 */
using ObneTra;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Jobs 24, 30-32 at level 1 (the shared role is new): the daily menu's locks, top-up and VIP
    /// boards, announcements, settings. The level-locked jobs are in JobsLevelTests.
    /// </summary>
    [Collection("Main")]
    public class JobsETests
    {
        /// <summary>
        /// xUnit passes in the shared fixture, so these tests drive the same client as the other
        /// "Main" collection classes.
        /// </summary>
        private MainGame mMain;

        public JobsETests(MainGame main)
        {
            mMain = main;
        }

        [Fact]
        public void DailyMenuLocksRowsByLevel()
        {
            GameFixture game = mMain.Home();
            // A precondition rather than a feature check: the lock labels below only show while
            // the role is under level 10.
            Assert.True(GameClient.Instance.MyAccount.mLevel < 10);
            game.Click("Normal");
            Assert.True(game.RunUntil(() => game.Window<MobDailyUI>("MobDailyUI") != null, 5), game.Show());
            MobDailyUI menu = game.Window<MobDailyUI>("MobDailyUI");
            Assert.Equal("[f3390d]10级开启", menu.mLoginGiftBtnLabel.text);
            Assert.Equal("[f3390d]15级开启", menu.mActiveGiftBtnLabel.text);
            // A locked row opens nothing: after half a unit of frames the gift window is absent
            // and the menu is still open.
            game.Click("logingiftBtn");
            game.Frames(0.5);
            Assert.Null(game.Window<MobGiftUI>("MobGiftUI"));
            Assert.NotNull(game.Window<MobDailyUI>("MobDailyUI"));
        }

        [Fact]
        public void TopUpShowsVipLevelsAndTheGiftBoardReturnsToIt()
        {
            GameFixture game = mMain.Home();
            game.Click("chongzhi");
            Assert.True(game.RunUntil(() => game.Window<MobIapUI>("MobIapUI") != null, 5), game.Show());
            MobIapUI iap = game.Window<MobIapUI>("MobIapUI");
            // A new role is shown at VIP0, with VIP1 as the next level.
            Assert.Equal("[ffd130]VIP0", iap.mVipNowLabel.text);
            Assert.Equal("[ffd130]VIP1", iap.mVipAfterLabel.text);
            game.Click("nextBtn");
            Assert.Equal("[6d3412]VIP1特权", iap.mRuleTitleLabel.text);

            // The test goes home again so the gift board opens from the main screen.
            game = mMain.Home();
            game.Click("chongzhilibaoBtn");
            Assert.True(game.RunUntil(() => game.Window<MobActionUI>("MobActionUI") != null, 5), game.Show());
            MobActionUI board = game.Window<MobActionUI>("MobActionUI");
            Assert.True(game.RunUntil(() => board.mInfoLabel.text == "充值成为VIP1之后，可以获得：额外400元宝", 5), game.Show());
            game.Click("btn1");
            Assert.Equal("单次充值1000元宝以上，还能获得：额外100元宝", board.mInfoLabel.text);
            // Closing the gift board leads to the top-up window rather than back to the main
            // screen.
            game.Click("closeBtn");
            Assert.True(game.RunUntil(() => game.Window<MobIapUI>("MobIapUI") != null, 5), game.Show());
            Assert.Null(game.Window<MobActionUI>("MobActionUI"));
        }

        [Fact]
        public void AnnouncementsShowTheServerText()
        {
            GameFixture game = mMain.Home();
            game.Click("AnnounBtn");
            Assert.True(game.RunUntil(() => game.Window<MobAnnounUI>("MobAnnounUI") != null, 5), game.Show());
            MobAnnounUI ui = game.Window<MobAnnounUI>("MobAnnounUI");
            // The content arrives from the server, so it is polled until it starts with the
            // welcome text.
            Assert.True(game.RunUntil(() => ui.mContent.text.StartsWith("欢迎来到本地服务器"), 5), game.Show());
            Assert.Equal("游戏公告", ui.mTitle.text);
            game.Click("close");
            Assert.Null(game.Window<MobAnnounUI>("MobAnnounUI"));
        }

        [Fact]
        public void SettingsToggleRoleNames()
        {
            GameFixture game = mMain.Home();
            game.Click("settingsBtn");
            Assert.True(game.RunUntil(() => game.Window<MobSettingsUI>("MobSettingsUI") != null, 5), game.Show());
            MobSettingsUI ui = game.Window<MobSettingsUI>("MobSettingsUI");
            Assert.Equal("隐藏角色名字", ui.mShowNameLabel.text);
            // Each click flips both the label and UIManager's flag; the second click puts names
            // back on, so later tests find the default again.
            game.Click("showNameBtn");
            Assert.Equal("显示角色名字", ui.mShowNameLabel.text);
            Assert.False(UIManager.Instance.mIsShowRoleName);
            game.Click("showNameBtn");
            Assert.True(UIManager.Instance.mIsShowRoleName);
            Assert.Equal("隐藏角色名字", ui.mShowNameLabel.text);
        }
    }
}
