using System;
using ObneTra;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    [CollectionDefinition("Main")]
    public class MainCollection : ICollectionFixture<MainGame>
    {
    }

    /// <summary>
    /// One game for the job tests: a new account signed in, its role created, the main window shown.
    /// Each job test starts from Home().
    /// </summary>
    public class MainGame : IDisposable
    {
        public GameFixture Game;

        public MainGame()
        {
            Game = new GameFixture();
            Game.NewRole("jobs", "Tester");
        }

        /// <summary>
        /// Closes every window but the main one, gives the account its 100 gold again (the jobs spend it), lets the
        /// replies in flight arrive and clears the notes shown.
        /// </summary>
        public GameFixture Home()
        {
            Game.Server.SetGold("jobs", 100);
            foreach (UiBase ui in UnityEngine.Object.FindObjectsOfType(typeof(UiBase)) as UiBase[])
            {
                if (ui.visible && ui.name != UIManager.MAINUI_NAME)
                {
                    UIManager.Instance.CloseUi(ui.name);
                }
            }
            Game.Frames(0.3);
            MessageBoxManager.Instance.mNotes.Clear();
            return Game;
        }

        /// <summary>
        /// Runs the job from the main window with the main role at that level (the stand-in's level push, whose
        /// level-up window Home closes) and, for eventHour 0-23, the daily events at that hour of a fixed day; level
        /// 1 and the clock come back afterwards.
        /// </summary>
        public void AtLevel(int level, Action<GameFixture> job, int eventHour = -1)
        {
            MobMainUi hud = Game.Window<MobMainUi>(UIManager.MAINUI_NAME);
            try
            {
                Game.Server.SetLevel("jobs", level);
                Require(Game.RunUntil(() => GameClient.Instance.MyAccount.mLevel == level && hud.mLevel.text == level.ToString()
                    && Game.Window<MobLevelUpUI>("MobLevelUpUI") != null, 5), "level " + level);
                Game.Server.SetEventTime(eventHour < 0 ? (DateTime?)null : new DateTime(2000, 1, 1, eventHour, 30, 0));
                Game.Frames(0.3);
                job(Home());
            }
            finally
            {
                Game.Server.SetEventTime(null);
                Game.Server.SetLevel("jobs", 1);
                Game.RunUntil(() => GameClient.Instance.MyAccount.mLevel == 1, 5);
                Home();
            }
        }

        private void Require(bool ok, string what)
        {
            if (!ok)
            {
                throw new Exception("start chain stopped before the " + what + "\n" + Game.Show());
            }
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }
}
