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
        private MainGame mMain;

        public JobsLevelTests(MainGame main)
        {
            mMain = main;
        }

        private static Account Me
        {
            get { return GameClient.Instance.MyAccount; }
        }

        /// <summary>
        /// Sets the level on the server, waits until the main window shows it, then runs the job from
        /// the main window alone; the level is back to 1 afterwards, whatever the job did.
        /// </summary>
        private void AtLevel(int level, Action<GameFixture> job)
        {
            try
            {
                Assert.True(SetLevel(level), mMain.Game.Show());
                GameFixture game = mMain.Home();
                MessageBoxManager.Instance.mNotes.Clear();
                job(game);
            }
            finally
            {
                SetLevel(1);
                mMain.Home();
                MessageBoxManager.Instance.mNotes.Clear();
            }
        }

        private bool SetLevel(int level)
        {
            GameFixture game = mMain.Game;
            MobMainUi hud = game.Window<MobMainUi>(UIManager.MAINUI_NAME);
            game.Server.SetLevel("jobs", level);
            // The push also opens the level-up window (Home closes it).
            return game.RunUntil(() => Me.mLevel == level && hud.mLevel.text == level.ToString()
                && game.Window<MobLevelUpUI>("MobLevelUpUI") != null, 5);
        }

        private static bool Note(GameFixture game, string text)
        {
            return game.RunUntil(() => MessageBoxManager.Instance.mNotes.Contains(text), 5);
        }

        /// <summary>
        /// Makes the button at path below parent, where the window's art has it: blank art has only the
        /// children the code looked up, and the click handlers read the row from the button's parents.
        /// </summary>
        private static void Place(UnityEngine.Transform parent, params string[] path)
        {
            foreach (string name in path)
            {
                parent = parent.FindChild(name);
            }
        }

        private static MobDailyUI DailyMenu(GameFixture game)
        {
            game.Click("Normal");
            Assert.True(game.RunUntil(() => game.Window<MobDailyUI>("MobDailyUI") != null, 5), game.Show());
            return game.Window<MobDailyUI>("MobDailyUI");
        }

        [Fact]
        public void GoalsShowTheLevelGoalAndPayItOut()
        {
            AtLevel(10, game =>
            {
                DailyMenu(game);
                game.Click("targetsystemBtn");
                Assert.True(game.RunUntil(() => game.Window<MobTargetSystemUI>("MobTargetSystemUI") != null, 5), game.Show());
                MobTargetSystemUI ui = game.Window<MobTargetSystemUI>("MobTargetSystemUI");
                Assert.True(game.RunUntil(() => ui.mGoalInfo != null && ui.mGoalInfo.mGoals.Count == 1, 5), game.Show());
                Assert.Equal("等级达到10级", ui.mGoalInfo.mGoals[0].mTitle);
                Assert.Equal(GameGoalAwardStatus.GGAS_Finished, ui.mGoalInfo.mGoals[0].mStatus);
                Place(ui.mGrid.transform, "0", "mTarget", "btn", "getBtn");
                int money = Me.mMoney;
                game.Click("getBtn");
                Assert.True(Note(game, "领取成功"), game.Show());
                Assert.True(game.RunUntil(() => Me.mMoney == money + 1000, 5));
                Assert.True(game.RunUntil(() => ui.mGoalInfo.mGoals[0].mStatus == GameGoalAwardStatus.GGAS_Got, 5));
            });
        }

        [Fact]
        public void LoginGiftShowsTheDaysAndGivesTodaysGift()
        {
            AtLevel(10, game =>
            {
                MobDailyUI menu = DailyMenu(game);
                Assert.Equal("[ffd130]进入", menu.mLoginGiftBtnLabel.text);
                game.Click("logingiftBtn");
                Assert.True(game.RunUntil(() => game.Window<MobGiftUI>("MobGiftUI") != null, 5), game.Show());
                MobGiftUI ui = game.Window<MobGiftUI>("MobGiftUI");
                Assert.True(game.RunUntil(() => ui.loginDays.text == "已连续登录1天", 5), game.Show());
                Place(ui.mGridUp.transform, "1", "btn", "btnget");
                game.Click("btnget");
                Assert.True(Note(game, "获取每日登录礼包成功"), game.Show());
            });
        }

        [Fact]
        public void ActivityPointsShowTodaysActivityAndGiveTheFirstReward()
        {
            AtLevel(15, game =>
            {
                DailyMenu(game);
                game.Click("activegiftBtn");
                Assert.True(game.RunUntil(() => game.Window<MobDailyHelpUI>("MobDailyHelpUI") != null, 5), game.Show());
                MobDailyHelpUI ui = game.Window<MobDailyHelpUI>("MobDailyHelpUI");
                Assert.True(game.RunUntil(() => ui.mTodayPower.text == "今日活跃度:[ff8000]20", 5), game.Show());
                Place(ui.mGridDown.transform, "0", "3btnReward", "btnget");
                game.Click("btnget");
                Assert.True(Note(game, "领取活跃度奖励成功"), game.Show());
            });
        }

        [Fact]
        public void DailyEventsShowTheTimesAndSignUpForTheHeroesFight()
        {
            AtLevel(40, game =>
            {
                game.Click("dailyActBtn");
                Assert.True(game.RunUntil(() => game.Window<MobDailyActionUI>("MobDailyActionUI") != null, 5), game.Show());
                MobDailyActionUI ui = game.Window<MobDailyActionUI>("MobDailyActionUI");
                Assert.True(game.RunUntil(() => ui.mElement1.mDescLabel.text.StartsWith("[e5f3f2]每日[-][ffd130]20:00-21:00[-]")
                    && ui.mElement0.mDescLabel.text.Contains("12:00"), 5), game.Show());
                // The heroes-fight row is named "1" in the art, its button two levels below it.
                ui.mElement1.name = "1";
                Place(ui.mElement1.transform, "btns", "actionBtn");
                game.Click("actionBtn");
                Assert.True(Note(game, "报名成功"), game.Show());
            });
        }

        [Fact]
        public void MagicShopOpensFromTheDailyMenu()
        {
            AtLevel(35, game =>
            {
                MobDailyUI menu = DailyMenu(game);
                Assert.NotEqual("[f3390d]35级开启", menu.mExtra1BtnLabel.text);
                game.Click("extra1Btn");
                Assert.True(game.RunUntil(() => game.Window<MobMagicShopUI>("MobMagicShopUI") != null, 5), game.Show());
                MobMagicShopUI ui = game.Window<MobMagicShopUI>("MobMagicShopUI");
                Assert.Null(game.Window<MobDailyUI>("MobDailyUI"));
                Assert.True(game.RunUntil(() => ui.mTitleName.text == "琅琊寰洞", 5), game.Show());
                Assert.False(MobMagicShopUI.msOpenOnProtocol);
            });
        }

        [Fact]
        public void SilverIsBoughtForGold()
        {
            AtLevel(21, game =>
            {
                game.Click("buymoneyBtn");
                Assert.True(game.RunUntil(() => game.Window<MobBuyMoneyUI>("MobBuyMoneyUI") != null, 5), game.Show());
                MobBuyMoneyUI ui = game.Window<MobBuyMoneyUI>("MobBuyMoneyUI");
                string left = "[ffcf00]剩余次数：[-][15f158]" + Me.mBuyMoneyNum + "次[-]";
                Assert.True(game.RunUntil(() => ui.mRemainLabel.text == left, 5), game.Show());
                int money = Me.mMoney;
                int gold = Me.mGoldMoney;
                game.Click("buyBtn");
                // A purchase may be a critical one, with its own note.
                Assert.True(game.RunUntil(() => MessageBoxManager.Instance.mNotes.Contains("购买银币成功！")
                    || MessageBoxManager.Instance.mNotes.Contains("天降奇财，招财获得多倍奖励。"), 5), game.Show());
                Assert.True(game.RunUntil(() => Me.mMoney > money && Me.mGoldMoney < gold, 5), game.Show());
            });
        }

        [Fact]
        public void ShopOpensFromTheRoleWindow()
        {
            AtLevel(7, game =>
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
