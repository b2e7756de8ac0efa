using System;
using ObneTra;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Jobs 24–32: daily menu and rewards, daily events, meditation, manor, magic shop, silver and
    /// vitality, top-up and VIP boards, announcements, settings. The shared role is new (level 1),
    /// so the level-locked entries are checked as locks.
    /// </summary>
    [Collection("Main")]
    public class JobsETests
    {
        private MainGame mMain;

        public JobsETests(MainGame main)
        {
            mMain = main;
        }

        private GameFixture Home()
        {
            GameFixture game = mMain.Home();
            MessageBoxManager.Instance.mNotes.Clear();
            return game;
        }

        private static bool Note(GameFixture game, string text)
        {
            return game.RunUntil(() => MessageBoxManager.Instance.mNotes.Contains(text), 5);
        }

        [Fact]
        public void DailyMenuLocksRowsByLevelAndGiftBagIsClaimedOnce()
        {
            GameFixture game = Home();
            Assert.True(GameClient.Instance.MyAccount.mLevel < 10);
            game.Click("Normal");
            Assert.True(game.RunUntil(() => game.Window<MobDailyUI>("MobDailyUI") != null, 5), game.Show());
            MobDailyUI menu = game.Window<MobDailyUI>("MobDailyUI");
            Assert.Equal("[f3390d]10级开启", menu.mLoginGiftBtnLabel.text);
            Assert.Equal("[f3390d]15级开启", menu.mActiveGiftBtnLabel.text);
            game.Click("logingiftBtn");
            game.Frames(0.5);
            Assert.Null(game.Window<MobGiftUI>("MobGiftUI"));
            Assert.NotNull(game.Window<MobDailyUI>("MobDailyUI"));

            game = Home();
            game.Click("giftbagBtn");
            Assert.True(game.RunUntil(() => MessageBoxManager.Instance.mNotes.Count > 0, 5), game.Show());
            MessageBoxManager.Instance.mNotes.Clear();
            game.Click("giftbagBtn");
            Assert.True(Note(game, "没有礼包"), game.Show());
            Assert.True(game.RunUntil(() => !UIManager.Instance.mHaveGetGiftBag, 5));
        }

        [Fact]
        public void DailyEventsNeedLevel20()
        {
            GameFixture game = Home();
            game.Click("dailyActBtn");
            Assert.True(Note(game, "等级不足20级，无法打开"), game.Show());
            Assert.Null(game.Window<MobDailyActionUI>("MobDailyActionUI"));
        }

        [Fact]
        public void MeditationOpensWithCountdownAndSpeedUpsRunOut()
        {
            GameFixture game = Home();
            game.Click("0sit");
            Assert.True(Note(game, "开始打坐！"), game.Show());
            Assert.True(game.RunUntil(() => game.Window<MobXiuXingUI>("MobXiuXingUI") != null, 5), game.Show());
            MobXiuXingUI ui = game.Window<MobXiuXingUI>("MobXiuXingUI");
            Assert.True(game.RunUntil(() => ui.labelCost.text.Contains("剩余加速次数"), 5), game.Show());
            Assert.Matches(@"^\[e5f3f2\]打坐剩余时间:\[-\]\d\d:\d\d:\d\d$", ui.labelCount.text);
            Assert.Contains("消耗[-][ff7f32]10元宝", ui.labelCost.text);

            // Each speed-up costs 10 gold and one of the day's speed-ups and gives the role 100 experience
            // (level N needs N * 100); with none left the window refuses.
            Func<int> experience = () => 50 * GameClient.Instance.MyMainRole.mLevel * (GameClient.Instance.MyMainRole.mLevel - 1)
                + GameClient.Instance.MyMainRole.mCurExperience;
            int count = int.Parse(ui.labelCost.text.Substring(ui.labelCost.text.LastIndexOf(']') + 1).Split('/')[0]);
            for (; count > 0; --count)
            {
                int gold = GameClient.Instance.MyAccount.mGoldMoney;
                int before = experience();
                MessageBoxManager.Instance.mNotes.Clear();
                game.Click("btnspeed");
                Assert.True(Note(game, "购买成功！"), game.Show());
                Assert.True(game.RunUntil(() => GameClient.Instance.MyAccount.mGoldMoney == gold - 10
                    && experience() >= before + 100, 5), game.Show());
                // A level-up's window goes on top; the player closes it.
                UIManager.Instance.CloseUi("MobLevelUpUI");
                Assert.True(game.RunUntil(() => ui.labelCost.text.EndsWith("[e5f3f2]今天加速次数已用尽") || ui.labelCost.text.EndsWith((count - 1) + "/3"), 5), ui.labelCost.text);
            }
            game.Click("btnspeed");
            Assert.True(Note(game, "没有剩余加速次数了！"), game.Show());
            // The other jobs of this game start at level 1 (the push opens the level-up window).
            game.Server.SetLevel("jobs", 1);
            Assert.True(game.RunUntil(() => game.Window<MobLevelUpUI>("MobLevelUpUI") != null, 5));
            UIManager.Instance.CloseUi("MobLevelUpUI");
        }

        [Fact]
        public void ManorShowsOwnGardenAndUpgradesABuildingForSilver()
        {
            GameFixture game = Home();
            game.Click("zhuangyuan");
            Assert.True(game.RunUntil(() => game.Window<MobGardenUI>("MobGardenUI") != null, 5), game.Show());
            MobGardenUI garden = game.Window<MobGardenUI>("MobGardenUI");
            Assert.True(game.RunUntil(() => garden.mGardenTitleLabel.text == "[ffd130]我的庄园[-]", 5), game.Show());
            if (garden.mIronNumLabel.text.StartsWith("[e5f3f2]可收获"))
            {
                // A full run is harvested; the building then starts a new one.
                game.Click("ironGetBtn");
                Assert.True(Note(game, "收获黑铁成功！"), game.Show());
            }
            // A building in production shows its countdown with the first display.
            Assert.True(game.RunUntil(() => garden.mIronNumLabel.text.StartsWith("[e5f3f2]黑铁制造中"), 5), game.Show());
            Assert.Matches(@"^\[ffd130\]00:\d\d:\d\d\[-\]\[e5f3f2\]后完成$", garden.mIronCDLabel.text);

            game.Click("ironEnterBtn");
            Assert.True(game.RunUntil(() => garden.mBuildLabel.text.StartsWith("[e5f3f2]万金工坊"), 5), game.Show());
            string level = garden.mBuildLabel.text;
            int money = GameClient.Instance.MyAccount.mMoney;
            game.Click("upgradeBtn");
            Assert.True(game.RunUntil(() => game.Window<MobMessageboxUI>("MobMessageboxUI") != null, 5), game.Show());
            game.Click("okBtn");
            Assert.True(Note(game, "万金工坊升级成功"), game.Show());
            Assert.True(game.RunUntil(() => garden.mBuildLabel.text != level, 5), game.Show());
            Assert.True(GameClient.Instance.MyAccount.mMoney < money);
        }

        [Fact]
        public void MagicShopStaysClosedBelowLevel35()
        {
            GameFixture game = Home();
            game.Click("Normal");
            Assert.True(game.RunUntil(() => game.Window<MobDailyUI>("MobDailyUI") != null, 5), game.Show());
            Assert.Equal("[f3390d]35级开启", game.Window<MobDailyUI>("MobDailyUI").mExtra1BtnLabel.text);
            game.Click("extra1Btn");
            game.Frames(0.5);
            Assert.Null(game.Window<MobMagicShopUI>("MobMagicShopUI"));
            Assert.False(MobMagicShopUI.msOpenOnProtocol);
        }

        [Fact]
        public void SilverNeedsLevel21()
        {
            GameFixture game = Home();
            game.Click("buymoneyBtn");
            Assert.True(Note(game, "等级不足，21级开放此功能！"), game.Show());
            Assert.Null(game.Window<MobBuyMoneyUI>("MobBuyMoneyUI"));
        }

        [Fact]
        public void TopUpShowsVipLevelsAndTheGiftBoardReturnsToIt()
        {
            GameFixture game = Home();
            game.Click("chongzhi");
            Assert.True(game.RunUntil(() => game.Window<MobIapUI>("MobIapUI") != null, 5), game.Show());
            MobIapUI iap = game.Window<MobIapUI>("MobIapUI");
            Assert.Equal("[ffd130]VIP0", iap.mVipNowLabel.text);
            Assert.Equal("[ffd130]VIP1", iap.mVipAfterLabel.text);
            game.Click("nextBtn");
            Assert.Equal("[6d3412]VIP1特权", iap.mRuleTitleLabel.text);

            game = Home();
            game.Click("chongzhilibaoBtn");
            Assert.True(game.RunUntil(() => game.Window<MobActionUI>("MobActionUI") != null, 5), game.Show());
            MobActionUI board = game.Window<MobActionUI>("MobActionUI");
            Assert.True(game.RunUntil(() => board.mInfoLabel.text == "充值成为VIP1之后，可以获得：额外400元宝", 5), game.Show());
            game.Click("btn1");
            Assert.Equal("单次充值1000元宝以上，还能获得：额外100元宝", board.mInfoLabel.text);
            game.Click("closeBtn");
            Assert.True(game.RunUntil(() => game.Window<MobIapUI>("MobIapUI") != null, 5), game.Show());
            Assert.Null(game.Window<MobActionUI>("MobActionUI"));
        }

        [Fact]
        public void AnnouncementsShowTheServerText()
        {
            GameFixture game = Home();
            game.Click("AnnounBtn");
            Assert.True(game.RunUntil(() => game.Window<MobAnnounUI>("MobAnnounUI") != null, 5), game.Show());
            MobAnnounUI ui = game.Window<MobAnnounUI>("MobAnnounUI");
            Assert.True(game.RunUntil(() => ui.mContent.text.StartsWith("欢迎来到本地服务器"), 5), game.Show());
            Assert.Equal("游戏公告", ui.mTitle.text);
            game.Click("close");
            Assert.Null(game.Window<MobAnnounUI>("MobAnnounUI"));
        }

        [Fact]
        public void SettingsToggleRoleNames()
        {
            GameFixture game = Home();
            game.Click("settingsBtn");
            Assert.True(game.RunUntil(() => game.Window<MobSettingsUI>("MobSettingsUI") != null, 5), game.Show());
            MobSettingsUI ui = game.Window<MobSettingsUI>("MobSettingsUI");
            Assert.Equal("隐藏角色名字", ui.mShowNameLabel.text);
            game.Click("showNameBtn");
            Assert.Equal("显示角色名字", ui.mShowNameLabel.text);
            Assert.False(UIManager.Instance.mIsShowRoleName);
            game.Click("showNameBtn");
            Assert.True(UIManager.Instance.mIsShowRoleName);
            Assert.Equal("隐藏角色名字", ui.mShowNameLabel.text);
        }
    }
}
