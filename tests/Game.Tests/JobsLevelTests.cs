/*
 * Drives the client through level-gated daily features. Each test asks the shared MainGame's
 * AtLevel to raise the main role to a level, then clicks through the windows that open. Every
 * expected change is polled with RunUntil, with a limit of 5. Jobs whose main-window buttons stay
 * hidden are started from a row of the activity window through GoFromActivity. All tests share one
 * game, so balance checks compare against a snapshot taken just before the click, and a failed
 * wait passes game.Show() as its message so the screen is printed.
 */
using System;
using ObneTra;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The level-locked jobs past their locks: the stand-in raises the main role's level (the level
    /// push the client handles), the job is played from the main window, and the level goes back to 1.
    /// </summary>
    [Collection("Main")]
    public class JobsLevelTests
    {
        /// <summary>
        /// The one MainGame shared by the "Main" collection. xUnit passes it to the constructor, so
        /// account state such as money carries from one test to the next.
        /// </summary>
        private MainGame mMain;

        public JobsLevelTests(MainGame main)
        {
            mMain = main;
        }

        /// <summary>
        /// Looked up on every access rather than stored, so a check made after a reply sees
        /// whatever account object the client holds at that moment.
        /// </summary>
        private static Account Me
        {
            get { return GameClient.Instance.MyAccount; }
        }

        /// <summary>
        /// Becomes true once the exact text is among the notes MessageBoxManager has collected, and
        /// false if it doesn't appear within the limit. A note left from an earlier identical click
        /// would satisfy it at once, which is why the speed-up loop clears mNotes each round.
        /// </summary>
        private static bool Note(GameFixture game, string text)
        {
            return game.RunUntil(() => MessageBoxManager.Instance.mNotes.Contains(text), 5);
        }

        /// <summary>
        /// Clicking "Normal" on the main window opens the daily menu, and the assert fails the test
        /// if it never appears. Callers then click its entries by name.
        /// </summary>
        private static MobDailyUI DailyMenu(GameFixture game)
        {
            game.Click("Normal");
            Assert.True(game.RunUntil(() => game.Window<MobDailyUI>("MobDailyUI") != null, 5), game.Show());
            return game.Window<MobDailyUI>("MobDailyUI");
        }

        /// <summary>
        /// The activity window's "go" button of to-do row index (the main window's buttons for these
        /// jobs stay hidden at the stand-in's guide step 0).
        /// </summary>
        private static void GoFromActivity(GameFixture game, int index)
        {
            DailyMenu(game);
            game.Click("activegiftBtn");
            // The rows of an earlier opening (at another level) stay until the reply rebuilds them.
            MobDailyHelpUI ui = null;
            // The assignment inside the lambda re-fetches the window on every poll. The wait ends
            // only when the row's go button both exists and has clickEnabled set, so the click
            // lands on a usable button of the current build.
            Assert.True(game.RunUntil(() => (ui = game.Window<MobDailyHelpUI>("MobDailyHelpUI")) != null && ui.mGridUp.transform.FindChild(index + "/3labelbtn/btngo") != null
                && ui.mGridUp.transform.FindChild(index + "/3labelbtn/btngo").GetComponent<MobUIClickButton>().clickEnabled, 5), game.Show());
            game.Click(index + "/3labelbtn/btngo");
        }

        [Fact]
        public void GoalsShowTheLevelGoalAndPayItOut()
        {
            // At level 10 the goal list holds exactly one goal, already GGAS_Finished. Claiming it
            // must add 1000 to mMoney and move its status to GGAS_Got.
            mMain.AtLevel(10, game =>
            {
                DailyMenu(game);
                game.Click("targetsystemBtn");
                Assert.True(game.RunUntil(() => game.Window<MobTargetSystemUI>("MobTargetSystemUI") != null, 5), game.Show());
                MobTargetSystemUI ui = game.Window<MobTargetSystemUI>("MobTargetSystemUI");
                Assert.True(game.RunUntil(() => ui.mGoalInfo != null && ui.mGoalInfo.mGoals.Count == 1, 5), game.Show());
                Assert.Equal("等级达到10级", ui.mGoalInfo.mGoals[0].mTitle);
                Assert.Equal(GameGoalAwardStatus.GGAS_Finished, ui.mGoalInfo.mGoals[0].mStatus);
                // The one goal has its page, and the list stays on it.
                Assert.Equal(1, ui.mTauch.PageCount);
                Assert.Equal(0, ui.mTauch.CurPage);
                // Read right before the click, so earlier spending by other tests doesn't affect
                // the expected 1000 rise.
                int money = Me.mMoney;
                game.Click("0/target/btn/getBtn");
                Assert.True(Note(game, "领取成功"), game.Show());
                Assert.True(game.RunUntil(() => Me.mMoney == money + 1000, 5));
                Assert.True(game.RunUntil(() => ui.mGoalInfo.mGoals[0].mStatus == GameGoalAwardStatus.GGAS_Got, 5));
            });
        }

        [Fact]
        public void LoginGiftAndGiftBagGiveTodaysGifts()
        {
            // With a fresh account the login gift reports one day of login. Claiming row 1 adds
            // 5000 to mMoney and then shows as 1/1 in row 1 of the activity list.
            mMain.AtLevel(10, game =>
            {
                MobDailyUI menu = DailyMenu(game);
                Assert.Equal("[ffd130]进入", menu.mLoginGiftBtnLabel.text);
                game.Click("logingiftBtn");
                Assert.True(game.RunUntil(() => game.Window<MobGiftUI>("MobGiftUI") != null, 5), game.Show());
                MobGiftUI ui = game.Window<MobGiftUI>("MobGiftUI");
                Assert.True(game.RunUntil(() => ui.loginDays.text == "已连续登录1天", 5), game.Show());
                Assert.Equal("5000银币", ui.mGridUp.transform.FindChild("1/desc").GetComponent<UILabel>().text);
                int money = Me.mMoney;
                game.Click("1/btn/btnget");
                Assert.True(Note(game, "获取每日登录礼包成功"), game.Show());
                Assert.True(game.RunUntil(() => Me.mMoney == money + 5000, 5));

                // Taking it is today's 领取登陆礼包 in the activity window.
                game.Click("opendailyhelp");
                MobDailyHelpUI help = null;
                Assert.True(game.RunUntil(() => (help = game.Window<MobDailyHelpUI>("MobDailyHelpUI")) != null && help.mGridUp.transform.FindChild("1/2count") != null
                    && help.mGridUp.transform.FindChild("1/2count").GetComponent<UILabel>().text == "1/1", 5), game.Show());

                // The main window's gift bag (from level 5) is claimed once and then hides.
                game = mMain.Home();
                game.Click("giftbagBtn");
                Assert.True(game.RunUntil(() => MessageBoxManager.Instance.mNotes.Count > 0, 5), game.Show());
                Assert.True(game.RunUntil(() => !UIManager.Instance.mHaveGetGiftBag, 5));
            });
        }

        [Fact]
        public void ActivityPointsShowTodaysActivityAndGiveTheFirstReward()
        {
            // At level 15, row 0 of the activity list is already 1/1. Its reward is therefore
            // claimable and adds 2000 to mSophisticate.
            mMain.AtLevel(15, game =>
            {
                DailyMenu(game);
                game.Click("activegiftBtn");
                Assert.True(game.RunUntil(() => game.Window<MobDailyHelpUI>("MobDailyHelpUI") != null, 5), game.Show());
                MobDailyHelpUI ui = game.Window<MobDailyHelpUI>("MobDailyHelpUI");
                Assert.True(game.RunUntil(() => ui.mTodayPower.text.StartsWith("今日活跃度:[ff8000]"), 5), game.Show());
                Assert.Equal("1/1", ui.mGridUp.transform.FindChild("0/2count").GetComponent<UILabel>().text);
                int sophisticate = Me.mSophisticate;
                game.Click("0/3btnReward/btnget");
                Assert.True(Note(game, "领取活跃度奖励成功"), game.Show());
                Assert.True(game.RunUntil(() => Me.mSophisticate == sophisticate + 2000, 5));
            });
        }

        [Fact]
        public void DailyEventsShowTheTimesAndSignUpForTheHeroesFight()
        {
            // At level 40, element 1 of the daily events window must show the 20:00-21:00 slot and
            // element 0 must mention 12:00. Row 1's action button then has to confirm the sign-up.
            mMain.AtLevel(40, game =>
            {
                game.Click("dailyActBtn");
                Assert.True(game.RunUntil(() => game.Window<MobDailyActionUI>("MobDailyActionUI") != null, 5), game.Show());
                MobDailyActionUI ui = game.Window<MobDailyActionUI>("MobDailyActionUI");
                Assert.True(game.RunUntil(() => ui.mElement1.mDescLabel.text.StartsWith("[e5f3f2]每日[-][ffd130]20:00-21:00[-]")
                    && ui.mElement0.mDescLabel.text.Contains("12:00"), 5), game.Show());
                game.Click("1/btns/actionBtn");
                Assert.True(Note(game, "报名成功"), game.Show());
            });
        }

        [Fact]
        public void MeditationOpensWithCountdownAndSpeedUpsRunOut()
        {
            // Row 7 of the activity list starts meditation at level 20. The countdown label must
            // read as hh:mm:ss.
            mMain.AtLevel(20, game =>
            {
                GoFromActivity(game, 7);
                Assert.True(Note(game, "开始打坐！"), game.Show());
                Assert.True(game.RunUntil(() => game.Window<MobXiuXingUI>("MobXiuXingUI") != null, 5), game.Show());
                MobXiuXingUI ui = game.Window<MobXiuXingUI>("MobXiuXingUI");
                Assert.True(game.RunUntil(() => ui.labelCost.text.Contains("剩余加速次数"), 5), game.Show());
                Assert.Matches(@"^\[e5f3f2\]打坐剩余时间:\[-\]\d\d:\d\d:\d\d$", ui.labelCount.text);

                // Each speed-up costs 10 gold and one of the day's speed-ups and gives 100 experience; with none
                // left the window refuses.
                int count = int.Parse(ui.labelCost.text.Substring(ui.labelCost.text.LastIndexOf(']') + 1).Split('/')[0]);
                // count is the number before '/' in the text after the label's last ']'. For a
                // label ending "]3/5" it is 3, so the loop clicks once per remaining speed-up.
                for (; count > 0; --count)
                {
                    int gold = Me.mGoldMoney;
                    int experience = GameClient.Instance.MyMainRole.mCurExperience;
                    // Cleared each round so the previous click's identical success note can't end
                    // this round's wait early.
                    MessageBoxManager.Instance.mNotes.Clear();
                    game.Click("btnspeed");
                    Assert.True(Note(game, "购买成功！"), game.Show());
                    Assert.True(game.RunUntil(() => Me.mGoldMoney == gold - 10
                        && GameClient.Instance.MyMainRole.mCurExperience == experience + 100, 5));
                }
                // Once every speed-up is used, the label must switch to the used-up text. A
                // failure here reports the label itself.
                Assert.True(game.RunUntil(() => ui.labelCost.text == "[e5f3f2]今天加速次数已用尽", 5), ui.labelCost.text);
                game.Click("btnspeed");
                Assert.True(Note(game, "没有剩余加速次数了！"), game.Show());
            });
        }

        [Fact]
        public void ManorUpgradesABuildingAndOffersTheStockToTheBlackMarket()
        {
            // Row 14 of the activity list opens the manor at level 30, and the iron line must show
            // either the producing or the harvestable state.
            mMain.AtLevel(30, game =>
            {
                GoFromActivity(game, 14);
                Assert.True(game.RunUntil(() => game.Window<MobGardenUI>("MobGardenUI") != null, 5), game.Show());
                MobGardenUI garden = game.Window<MobGardenUI>("MobGardenUI");
                Assert.True(game.RunUntil(() => garden.mGardenTitleLabel.text == "[ffd130]我的庄园[-]", 5), game.Show());
                Assert.Matches(@"^\[e5f3f2\](黑铁制造中|可收获)", garden.mIronNumLabel.text);

                game.Click("ironEnterBtn");
                Assert.True(game.RunUntil(() => garden.mBuildLabel.text.StartsWith("[e5f3f2]万金工坊"), 5), game.Show());
                // The building label is saved before upgrading. A changed label together with less
                // mMoney afterwards shows the upgrade took effect.
                string level = garden.mBuildLabel.text;
                int money = Me.mMoney;
                game.Click("upgradeBtn");
                Assert.True(game.RunUntil(() => game.Window<MobMessageboxUI>("MobMessageboxUI") != null, 5), game.Show());
                game.Click("okBtn");
                Assert.True(Note(game, "万金工坊升级成功"), game.Show());
                Assert.True(game.RunUntil(() => garden.mBuildLabel.text != level && Me.mMoney < money, 5), game.Show());

                // The trade list's black-market row ("t-1") offers to buy the building's stock.
                game.Click("tradeBtn");
                // Checked without waiting, so the trade list must already be on screen when the
                // tradeBtn click returns.
                Assert.Contains("NameLabel: 黑市商人", game.Show());
                game.Click("t-1/bg");
                // The offer quotes 0 of each because this test never collects any stock.
                Assert.True(game.RunUntil(() => game.Show().Contains("您是否确定以0银币的价格，出售0个黑铁给黑市商人？"), 5), game.Show());
                // Nothing has been picked up: the sale of nothing is refused.
                game.Click("okBtn");
                Assert.True(Note(game, "交易数量不足，交易失败"), game.Show());
            });
        }

        [Fact]
        public void MagicShopOpensFromTheDailyMenu()
        {
            mMain.AtLevel(35, game =>
            {
                MobDailyUI menu = DailyMenu(game);
                // The extra1 label must differ from the level-35 lock text, showing the entry is
                // open at this level.
                Assert.NotEqual("[f3390d]35级开启", menu.mExtra1BtnLabel.text);
                game.Click("extra1Btn");
                Assert.True(game.RunUntil(() => game.Window<MobMagicShopUI>("MobMagicShopUI") != null, 5), game.Show());
                MobMagicShopUI ui = game.Window<MobMagicShopUI>("MobMagicShopUI");
                // Opening the magic shop closes the daily menu.
                Assert.Null(game.Window<MobDailyUI>("MobDailyUI"));
                Assert.True(game.RunUntil(() => ui.mTitleName.text == "琅琊寰洞" && ui.mGoodsGrid.transform.childCount > 1, 5), game.Show());
                Assert.False(MobMagicShopUI.msOpenOnProtocol);

                // A good's tip opens on one tap; its buy button and the box's ok pay its price (silver or gold).
                int price = MobMagicShopUI.mGoods[0].sPrice;
                // Silver and gold are summed because the good may be priced in either. Whichever
                // is paid, the sum must fall by exactly sPrice.
                int purse = Me.mMoney + Me.mGoldMoney;
                game.Click("0/rect");
                game.Click("10buybtn");
                Assert.True(game.RunUntil(() => game.Window<MobMessageboxUI>(MessageBoxManager.MESSAGEBOX_NAME) != null, 5), game.Show());
                game.Click("okBtn");
                Assert.True(game.RunUntil(() => Me.mMoney + Me.mGoldMoney == purse - price, 5), game.Show());
            });
        }

        [Fact]
        public void SilverIsBoughtForGold()
        {
            // Row 9 of the activity list opens the silver purchase window at level 21.
            mMain.AtLevel(21, game =>
            {
                GoFromActivity(game, 9);
                Assert.True(game.RunUntil(() => game.Window<MobBuyMoneyUI>("MobBuyMoneyUI") != null, 5), game.Show());
                MobBuyMoneyUI ui = game.Window<MobBuyMoneyUI>("MobBuyMoneyUI");
                // The expected remaining-count label is built from mBuyMoneyNum before buying.
                // After one purchase it must show one fewer, for example 5 becoming 4.
                string left = "[ffcf00]剩余次数：[-][15f158]" + Me.mBuyMoneyNum + "次[-]";
                Assert.True(game.RunUntil(() => ui.mRemainLabel.text == left, 5), game.Show());
                int money = Me.mMoney;
                int gold = Me.mGoldMoney;
                left = "[ffcf00]剩余次数：[-][15f158]" + (Me.mBuyMoneyNum - 1) + "次[-]";
                game.Click("buyBtn");
                // A purchase may be a critical one, with its own note.
                Assert.True(game.RunUntil(() => MessageBoxManager.Instance.mNotes.Contains("购买银币成功！")
                    || MessageBoxManager.Instance.mNotes.Contains("天降奇财，招财获得多倍奖励。"), 5), game.Show());
                // Only the direction of each balance change is checked, since a critical purchase
                // pays more than a normal one.
                Assert.True(game.RunUntil(() => Me.mMoney > money && Me.mGoldMoney < gold && ui.mRemainLabel.text == left, 5), game.Show());
            });
        }

        [Fact]
        public void ShopOpensFromTheRoleWindow()
        {
            // At level 7 the role window, opened from the head image, leads to the shop. Opening
            // the shop closes the role window.
            mMain.AtLevel(7, game =>
            {
                game.Click("HeadImg");
                Assert.True(game.RunUntil(() => game.Window<MobRoleUI>("MobRoleUI") != null, 5), game.Show());
                game.Click("shopBtn");
                Assert.True(game.RunUntil(() => game.Window<MobShopUI>("MobShopUI") != null, 5), game.Show());
                Assert.Null(game.Window<MobRoleUI>("MobRoleUI"));
                MobShopUI shop = game.Window<MobShopUI>("MobShopUI");
                Assert.True(game.RunUntil(() => shop.mGoodsLabel.text.Contains("精铁"), 5), game.Show());
            });
        }
    }
}
