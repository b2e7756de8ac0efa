/*
 * Group F tests, each run inside mMain.AtLevel at the level the feature needs, and two of them
 * with an extra numeric argument. Before clicking, server helpers arrange the state a test needs:
 * PassDungeons marks dungeons as passed and SetEventTime moves the event clock. Each test then
 * works through windows by name, polling with RunUntil and reading the account through Me and
 * server notes through Note. The checks compare the vitality, silver, gold and map id read before
 * an action with the values read after it.
 */
using System;
using ObneTra;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Group F jobs: hero dungeon, dungeon sweep, nine-ring tasks, heroes fight, world boss fight, each
    /// played from the main window at its level; the daily events run at a day and hour the server is set to.
    /// </summary>
    [Collection("Main")]
    public class JobsFTests
    {
        private MainGame mMain;

        public JobsFTests(MainGame main)
        {
            mMain = main;
        }

        /// <summary>
        /// Shorthand for the client's account, read again on each access so values are current.
        /// </summary>
        private static Account Me
        {
            get { return GameClient.Instance.MyAccount; }
        }

        /// <summary>
        /// Polls the shared note list for an exact match, waiting up to 5 units.
        /// </summary>
        private static bool Note(GameFixture game, string text)
        {
            return game.RunUntil(() => MessageBoxManager.Instance.mNotes.Contains(text), 5);
        }

        [Fact]
        public void HeroDungeonIsEnteredFromTheDailyMenuAndFoughtThrough()
        {
            mMain.AtLevel(22, game =>
            {
                // The hero dungeon 风暴海峡 follows the city's last dungeon (1002 stays unpassed for the sweep's board).
                game.Server.PassDungeons("jobs", 1003);
                game.Click("Normal");
                Assert.True(game.RunUntil(() => game.Window<MobDailyUI>("MobDailyUI") != null, 5), game.Show());
                game.Click("herodungeonBtn");
                Assert.True(game.RunUntil(() => game.Window<MobYXFBUI>("MobYXFBUI") != null
                    && game.Window<MobYXFBUI>("MobYXFBUI").mDungeonLabel.text == "0. [ffdd8b]风暴海峡[-] [15f158]可挑战[-]\n", 5), game.Show());
                int vitality = Me.mVitality;
                game.Click("dungeon_0");
                // The dungeon fight may take up to 30 units before the result window opens.
                Assert.True(game.RunUntil(() => game.Window<InitMobDungeonOver>("MobDungeonOver") != null, 30), game.Show());
                Assert.Equal(2001, SceneManager.Instance.CurMapID);
                // Entering costs 10 vitality.
                Assert.Equal(vitality - 10, Me.mVitality);
                game.Click("btn_GoOn");
                Assert.True(game.RunUntil(() => game.Window<MobDungeonReward>("MobDungeonReward") != null, 5), game.Show());
                Assert.Equal("[ffd130]风暴海峡[-] 通关", game.Window<MobDungeonReward>("MobDungeonReward").mTitleLabel.text);
                game.Click("okBtn");
                Assert.True(game.RunUntil(() => game.Window<MobDungeonReward>("MobDungeonReward") == null, 5), game.Show());
                game.Click("exitBtn");
                // Leaving the dungeon puts the player back on map 1 with the main window shown.
                Assert.True(game.RunUntil(() => !GameClient.Instance.MyDungeon.IsDungeon && SceneManager.Instance.CurMapID == 1
                    && game.Window<MobMainUi>(UIManager.MAINUI_NAME) != null, 10), game.Show());
            });
        }

        [Fact]
        public void DungeonIsSweptFromItsEntryOnTheBoard()
        {
            mMain.AtLevel(18, game =>
            {
                // Only 1001 is marked passed, so 1001 offers a sweep button and 1002 does not.
                game.Server.PassDungeons("jobs", 1001);
                game.Click("DungeonPoint");
                Assert.True(game.RunUntil(() => GameObject.Find("Button_1001_1") != null, 10), game.Show());
                // A dungeon never passed offers no sweep.
                Assert.NotNull(GameObject.Find("Icon_1002_0"));
                Assert.Null(GameObject.Find("Button_1002_1"));
                game.Click("Button_1001_1");
                Assert.True(game.RunUntil(() => game.Window<InitMobDungeonSao>("MobDungeonSao") != null, 5), game.Show());
                // Opening the sweep window replaces the dungeon board.
                Assert.Null(game.Window<MobDungeonBoardUI>("MobDungeonBoardUI"));
                Assert.Contains("lab_role: 海盗营地", game.Show());

                // Three runs of 5 vitality, each giving the dungeon's 100 experience, 5 sophisticate and 50 silver.
                int vitality = Me.mVitality;
                game.Click("btn_sao_3");
                // The totals are three times each run's gain: 300 experience, 15 sophistication,
                // 150 silver.
                Assert.True(game.RunUntil(() => game.Show().Contains("经验[57DD86]+300[f9ce3d] 阅历[57DD86]+15[f9ce3d] 银币[57DD86]+150[-]"), 10), game.Show());
                Assert.Contains("第3轮", game.Show());
                // Three runs at 5 vitality each cost 15.
                Assert.Equal(vitality - 15, Me.mVitality);
                game.Click("btn_exit");
                // The sweep window closes at once on exit, without any polling.
                Assert.Null(game.Window<InitMobDungeonSao>("MobDungeonSao"));
            });
        }

        [Fact]
        public void NineRingTaskIsAcceptedDoneInItsDungeonAndHandedIn()
        {
            mMain.AtLevel(32, game =>
            {
                MobNineTaskUI ui = NineTasks(game);
                // The first task asks for one pass of 海盗营地 and pays 10 sophistication and 100
                // silver; on failure the task text is printed instead of the screen.
                Assert.True(game.RunUntil(() => ui.mTaskLabel.text.StartsWith("0. [ffdd8b]通关海盗营地[-] 难度 [ffd130]1[-]\n通关副本海盗营地1次  阅历 [ffd130]10[-] 银币 [ffd130]100[-]\n1."), 5), ui.mTaskLabel.text);
                game.Click("acceptBtn_0");
                // After acceptance the task shows 0 of 1 done.
                Assert.True(game.RunUntil(() => ui.mTaskLabel.text.Contains("(进行中 0/1)"), 5), game.Show());

                // "Go" follows the task's link to the dungeon board, with the dungeon marked.
                game.Click("goBtn");
                Assert.True(game.RunUntil(() => game.Window<MobDungeonBoardUI>("MobDungeonBoardUI") != null && GameObject.Find("Icon_1001_0") != null, 10), game.Show());
                // The board marks dungeon 1001 as the tip for the task.
                Assert.Equal(1001, UIManager.Instance.m_nDungeonTipNum);
                game.FightDungeon("Icon_1001_0");

                // The task window is opened again after the fight, since the dungeon took the
                // player away from it.
                ui = NineTasks(game);
                Assert.True(game.RunUntil(() => ui.mTaskLabel.text.Contains("(已完成)"), 5), game.Show());
                int money = Me.mMoney;
                game.Click("commitBtn");
                // Handing in raises the ring count to 1 and pays the task's 100 silver.
                Assert.True(game.RunUntil(() => ui.mInfoLabel.text.Contains("当前环数：[ffd130]1[-]") && Me.mMoney == money + 100, 5), game.Show());
                Assert.DoesNotContain("(已完成)", ui.mTaskLabel.text);
            });
        }

        /// <summary>
        /// Opens the nine-ring window from the daily menu and waits until its task text has loaded.
        /// </summary>
        private static MobNineTaskUI NineTasks(GameFixture game)
        {
            game.Click("Normal");
            Assert.True(game.RunUntil(() => game.Window<MobDailyUI>("MobDailyUI") != null, 5), game.Show());
            game.Click("defendbossBtn");
            Assert.True(game.RunUntil(() => game.Window<MobNineTaskUI>("MobNineTaskUI") != null
                && game.Window<MobNineTaskUI>("MobNineTaskUI").mTaskLabel.text != string.Empty, 5), game.Show());
            return game.Window<MobNineTaskUI>("MobNineTaskUI");
        }

        [Fact]
        public void HeroesFightIsSignedUpForAndLetsThePlayerInWhenItRuns()
        {
            mMain.AtLevel(40, game =>
            {
                game.Click("dailyActBtn");
                Assert.True(game.RunUntil(() => game.Window<MobDailyActionUI>("MobDailyActionUI") != null, 5), game.Show());
                // The sign-up button of the row named 1 in the daily action window.
                game.Click("1/btns/actionBtn");
                Assert.True(Note(game, "报名成功"), game.Show());

                // At 20:30 the server lets the signed-up player in.
                game.Server.SetEventTime(new DateTime(2000, 1, 1, 20, 30, 0));
                // Once the event clock has been moved, the server opens the fight window for the
                // signed-up player without any click.
                Assert.True(game.RunUntil(() => game.Window<MobHeroesFightUI>("MobHeroesFightUI") != null, 5), game.Show());
                MobHeroesFightUI ui = game.Window<MobHeroesFightUI>("MobHeroesFightUI");
                // The window's info arrives separately, so it is awaited before the labels are
                // read.
                Assert.True(game.RunUntil(() => ui.mInfo != null, 5), game.Show());
                Assert.StartsWith("[e5f3f2]胜 [ffd130]0", ui.mFightRecordLabel.text);

                // A soul is hunted into the first slot for 10 gold, then set up.
                Assert.Equal("猎 魂", ui.mSouls[0].mBtnName.text);
                int gold = Me.mGoldMoney;
                game.Click("getSoulBtn0");
                // The hunt asks for confirmation before taking gold.
                Assert.True(game.RunUntil(() => game.Window<MobMessageboxUI>("MobMessageboxUI") != null, 5), game.Show());
                game.Click("okBtn");
                // The slot's button turns to "inject" and exactly 10 gold is spent.
                Assert.True(game.RunUntil(() => ui.mSouls[0].mBtnName.text == "注 入" && Me.mGoldMoney == gold - 10, 5), game.Show());
                Assert.Contains(MessageBoxManager.Instance.mNotes, n => n.StartsWith("猎魂成功，"));
                // The hunted soul's id is looked up in the state table so its name can be checked
                // after injection.
                THeroesFightState soul = HeroesFightStateTable.Instance.mHeroesFightStateDict[ui.mInfo.mSouls[0]];
                // The same slot button now injects the soul.
                game.Click("getSoulBtn0");
                Assert.True(Note(game, "注入成功"), game.Show());
                Assert.Contains(soul.mName + "[-]", ui.mCurSoulLabel.text);
                // After injection the slot's button goes back to hunting.
                Assert.Equal("猎 魂", ui.mSouls[0].mBtnName.text);
            }, 19);
        }

        [Fact]
        public void BossFightIsJoinedFromTheDailyButtonFoughtAndLeft()
        {
            mMain.AtLevel(20, game =>
            {
                // The starting map is kept so the return trip can be checked against it.
                int map = Me.mMapID;
                game.Click("dailyActBtn");
                // The daily button takes the player to map 101 and opens the boss fight window.
                Assert.True(game.RunUntil(() => Me.mMapID == 101 && game.Window<InitBossFightUi>(BossFight.WINDOW_NAME) != null, 10), game.Show());
                // The boss stands where the player does (no ground to place it on here): once the fight
                // begins the player attacks at once and, the fights being won, the boss falls to that blow.
                Assert.True(game.RunUntil(() => game.Show().Contains("lab_val: 0/50000") && game.Show().Contains("myInfo: 50000")
                    && GameClient.Instance.MyDungeon.m_FightRender.FightState == FightRender.FightRenderState.Exit, 10), game.Show());

                // Leaving asks for confirmation first.
                game.Click("exitBtn");
                Assert.True(game.RunUntil(() => game.Window<MobMessageboxUI>("MobMessageboxUI") != null, 5), game.Show());
                game.Click("okBtn");
                // Both the account's map and the scene's map must be back to the starting one,
                // with the boss window gone.
                Assert.True(game.RunUntil(() => Me.mMapID == map && SceneManager.Instance.CurMapID == map
                    && game.Window<InitBossFightUi>(BossFight.WINDOW_NAME) == null, 10), game.Show());
            }, 12);
        }
    }
}
