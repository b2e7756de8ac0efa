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

        private static Account Me
        {
            get { return GameClient.Instance.MyAccount; }
        }

        /// <summary>
        /// Runs the job at that level (and event time, if any) from the main window; level 1 and the
        /// clock's time come back afterwards.
        /// </summary>
        private void AtLevel(int level, Action<GameFixture> job, int eventHour = -1)
        {
            GameFixture game = mMain.Game;
            MobMainUi hud = game.Window<MobMainUi>(UIManager.MAINUI_NAME);
            try
            {
                game.Server.SetLevel("jobs", level);
                Assert.True(game.RunUntil(() => Me.mLevel == level && hud.mLevel.text == level.ToString(), 5), game.Show());
                game.Server.SetEventTime(eventHour < 0 ? (DateTime?)null : new DateTime(2000, 1, 1, eventHour, 30, 0));
                game.Frames(0.3);
                mMain.Home();
                MessageBoxManager.Instance.mNotes.Clear();
                job(game);
            }
            finally
            {
                game.Server.SetEventTime(null);
                game.Server.SetLevel("jobs", 1);
                game.RunUntil(() => Me.mLevel == 1, 5);
                mMain.Home();
                MessageBoxManager.Instance.mNotes.Clear();
            }
        }

        private static bool Note(GameFixture game, string text)
        {
            return game.RunUntil(() => MessageBoxManager.Instance.mNotes.Contains(text), 5);
        }

        [Fact]
        public void HeroesFightIsSignedUpForAndLetsThePlayerInWhenItRuns()
        {
            AtLevel(40, game =>
            {
                game.Click("dailyActBtn");
                Assert.True(game.RunUntil(() => game.Window<MobDailyActionUI>("MobDailyActionUI") != null, 5), game.Show());
                game.Click("1/btns/actionBtn");
                Assert.True(Note(game, "报名成功"), game.Show());

                // At 20:30 the server lets the signed-up player in.
                game.Server.SetEventTime(new DateTime(2000, 1, 1, 20, 30, 0));
                Assert.True(game.RunUntil(() => game.Window<MobHeroesFightUI>("MobHeroesFightUI") != null, 5), game.Show());
                MobHeroesFightUI ui = game.Window<MobHeroesFightUI>("MobHeroesFightUI");
                Assert.True(game.RunUntil(() => ui.mInfo != null, 5), game.Show());
                Assert.StartsWith("[e5f3f2]胜 [ffd130]0", ui.mFightRecordLabel.text);
            }, 19);
        }

        [Fact]
        public void BossFightIsJoinedFromTheDailyButtonFoughtAndLeft()
        {
            AtLevel(20, game =>
            {
                int map = Me.mMapID;
                game.Click("dailyActBtn");
                Assert.True(game.RunUntil(() => Me.mMapID == 101 && game.Window<InitBossFightUi>(BossFight.WINDOW_NAME) != null, 10), game.Show());
                // The boss stands where the player does (no ground to place it on here): once the fight
                // begins the player attacks at once and, the fights being won, the boss falls to that blow.
                Assert.True(game.RunUntil(() => game.Show().Contains("lab_val: 0/50000") && game.Show().Contains("myInfo: 50000"), 10), game.Show());

                game.Click("exitBtn");
                Assert.True(game.RunUntil(() => game.Window<MobMessageboxUI>("MobMessageboxUI") != null, 5), game.Show());
                game.Click("okBtn");
                Assert.True(game.RunUntil(() => Me.mMapID == map && SceneManager.Instance.CurMapID == map
                    && game.Window<InitBossFightUi>(BossFight.WINDOW_NAME) == null, 10), game.Show());
            }, 12);
        }
    }
}
