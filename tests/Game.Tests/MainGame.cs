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
            Game = new GameFixture("jobs", "pw");
            Require(Game.RunUntil(() => Game.Window<MobLoginUI>("MobLoginUI") != null, 60), "login window");
            Game.Frames(1);
            Game.Click("ComfirmBtn");
            Require(Game.RunUntil(() => Game.Window<CreateRole>("CreateRole") != null, 30), "create-role window");
            Game.Click("2pojin");
            Game.Click("input");
            Game.Type("Tester");
            Game.Click("login");
            Require(Game.RunUntil(() => Game.Window<MobMainUi>(UIManager.MAINUI_NAME) != null, 30), "main window");
            Game.Frames(1);
        }

        /// <summary>
        /// Closes every window but the main one and lets the replies in flight arrive.
        /// </summary>
        public GameFixture Home()
        {
            foreach (UiBase ui in UnityEngine.Object.FindObjectsOfType(typeof(UiBase)) as UiBase[])
            {
                if (ui.visible && ui.name != UIManager.MAINUI_NAME)
                {
                    UIManager.Instance.CloseUi(ui.name);
                }
            }
            Game.Frames(0.3);
            return Game;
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
