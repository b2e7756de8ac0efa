using ObneTra;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Group A jobs: main HUD, walking and NPCs, tasks, world map, dungeons.
    /// </summary>
    [Collection("Main")]
    public class JobsATests
    {
        private MainGame mMain;

        public JobsATests(MainGame main)
        {
            mMain = main;
        }

        private static bool Noted(string text)
        {
            return MessageBoxManager.Instance.mNotes.Contains(text);
        }

        /// <summary>
        /// The map's dungeon entrance: walking there opens the board, filled once the server's list is in.
        /// </summary>
        private static void Board(GameFixture game)
        {
            game.Click("DungeonPoint");
            Assert.True(game.RunUntil(() => game.Window<MobDungeonBoardUI>("MobDungeonBoardUI") != null && GameObject.Find("Icon_1001_0") != null, 10), game.Show());
        }

        private static System.Collections.Generic.List<ActorFighter2D> Fighters()
        {
            return new System.Collections.Generic.List<Object>(Object.FindObjectsOfType(typeof(ActorFighter2D))).ConvertAll(o => (ActorFighter2D)o);
        }

        /// <summary>
        /// The life shown by fighter i's blood bar (its ProgressBar2), or null with no bar.
        /// </summary>
        private static float? Life(int i)
        {
            GameObject bar = GameObject.Find("BloodBar" + i);
            UISlider life = bar == null ? null : System.Array.Find(bar.GetComponentsInChildren<UISlider>(), s => s.name == "ProgressBar2");
            return life == null ? (float?)null : life.sliderValue;
        }

        [Fact]
        public void HudShowsTheAccountAndBuysVitality()
        {
            GameFixture game = mMain.Home();
            MobMainUi hud = game.Window<MobMainUi>(UIManager.MAINUI_NAME);
            Account account = GameClient.Instance.MyAccount;
            Assert.True(game.RunUntil(() => hud.mName.text == "Tester", 5), game.Show());
            Assert.Equal(account.mLevel.ToString(), hud.mLevel.text);
            Assert.Equal("VIP" + account.mVipLevel, hud.mVipLv.text);
            Assert.Equal(account.mVitality + "/200", hud.mActLabel.text);

            int vitality = account.mVitality;
            MessageBoxManager.Instance.mNotes.Clear();
            game.Click("addtili");
            Assert.True(game.RunUntil(() => Noted("购买体力成功！"), 5), game.Show());
            Assert.True(game.RunUntil(() => hud.mActLabel.text == (vitality + 40) + "/200", 5), game.Show());
        }

        [Fact]
        public void TappingAnNpcOpensItsMenuAndTalk()
        {
            GameFixture game = mMain.Home();
            TMap map = MapTable.Instance.mMaps[SceneManager.Instance.CurMapID];
            TTalkNpc npc = TalkNpcTable.Instance.mTalkNpc[map.mTalkNpcs[map.mTalkNpcs.Count - 1].mID];
            game.Click(EActorType.E_DialogNpc.ToString() + npc.mID);
            Assert.True(game.RunUntil(() => game.Window<MobNpcMenuUI>("MobNpcMenuUI") != null, 10), game.Show());
            MobNpcMenuUI menu = game.Window<MobNpcMenuUI>("MobNpcMenuUI");
            Assert.Equal(npc.mName, menu.mNameLabel.text);
            Assert.Equal("0. [ffdd8b]交谈[-]\n", menu.mMenuLabel.text);

            game.Click("menu_0");
            Assert.True(game.RunUntil(() => menu.visible && menu.mTalkLabel.text == npc.mMessage, 5), game.Show());
            game.Click("closeBtn");
            Assert.Null(game.Window<MobNpcMenuUI>("MobNpcMenuUI"));
        }

        [Fact]
        public void TaskIsAcceptedFromTheHudAndLeadsToItsDungeon()
        {
            GameFixture game = mMain.Home();
            MobMainUi hud = game.Window<MobMainUi>(UIManager.MAINUI_NAME);
            Assert.True(game.RunUntil(() => hud.mTaskLabel.text == "海盗来袭\n去找城主", 5), game.Show());

            // "Task" follows the link to the task's NPC, whose menu offers the task.
            game.Click("Task");
            Assert.True(game.RunUntil(() => game.Window<MobNpcMenuUI>("MobNpcMenuUI") != null, 10), game.Show());
            Assert.Contains("1. [ffdd8b]海盗来袭[-]", game.Window<MobNpcMenuUI>("MobNpcMenuUI").mMenuLabel.text);
            MessageBoxManager.Instance.mNotes.Clear();
            game.Click("menu_1");
            Assert.True(game.RunUntil(() => Noted("领取任务成功！") && hud.mTaskLabel.text == "清剿海盗营地", 5), game.Show());

            // The task list shows it with the server's details.
            game.Click("taskuiBtn");
            Assert.True(game.RunUntil(() => game.Window<MobTaskUI>("MobTaskUI") != null, 5), game.Show());
            Transform row = game.Window<MobTaskUI>("MobTaskUI").mGrid.transform.FindChild("0-1");
            Assert.Equal("[ffdd8b]任务名称：[主]海盗来袭", row.FindChild("taskname").GetComponent<UILabel>().text);
            Assert.True(game.RunUntil(() => row.FindChild("taskdesc").GetComponent<UILabel>().text == "任务描述：清剿海盗营地后回复城主。", 5), game.Show());

            // Its row's button follows the task's link, now the dungeon: the board opens with it marked.
            game.Click("0-1/btn/autoBtn");
            Assert.True(game.RunUntil(() => game.Window<MobDungeonBoardUI>("MobDungeonBoardUI") != null, 10), game.Show());
            Assert.Equal(1001, UIManager.Instance.m_nDungeonTipNum);
        }

        [Fact]
        public void WorldMapTravelsThereAndBack()
        {
            GameFixture game = mMain.Home();
            foreach (int map in new int[] { 2, 1 })
            {
                game.Click("worldmap");
                Assert.True(game.RunUntil(() => game.Window<InitMobWorldMap>("MobWorldMap") != null && GameObject.Find("btn_" + map) != null, 5), game.Show());
                game.Click("btn_" + map);
                Assert.True(game.RunUntil(() => SceneManager.Instance.CurMapID == map && game.Window<InitMobWorldMap>("MobWorldMap") == null
                    && game.Window<MobMainUi>(UIManager.MAINUI_NAME) != null, 10), game.Show());
                Assert.Equal(map, GameClient.Instance.MyAccount.mMapID);
            }
            // The current map's button only closes the map.
            game.Click("worldmap");
            Assert.True(game.RunUntil(() => game.Window<InitMobWorldMap>("MobWorldMap") != null && GameObject.Find("btn_1") != null, 5), game.Show());
            game.Click("btn_1");
            Assert.Null(game.Window<InitMobWorldMap>("MobWorldMap"));
            Assert.Equal(1, SceneManager.Instance.CurMapID);
        }

        [Fact]
        public void DungeonIsFoughtThroughAndLeft()
        {
            GameFixture game = mMain.Home();
            int level = GameClient.Instance.MyMainRole.mLevel;
            int money = GameClient.Instance.MyAccount.mMoney;

            // The map's dungeon entrance: walking there opens the board.
            Board(game);
            game.Click("Icon_1001_0");
            // The fight is played on the map: both sides stand there with their blood bars, and the first
            // target's bar drops to the life its record gives.
            Assert.True(game.RunUntil(() => Fighters().Exists(f => f.IsLeft()) && Fighters().Exists(f => !f.IsLeft()), 30), game.Show());
            Assert.All(Fighters(), f => Assert.NotNull(Life(f.GetComponent<ActorInfo>().index)));
            FightResult fight = MessageBoxManager.Instance.mDungeonFightResult.mFightResult;
            FightRecordOneTarget hit = fight.mFightRecord[0].mFightRecord[0].mRecords[0];
            Assert.True(game.RunUntil(() => Life(hit.mDstIndex) == (float)hit.mDstLife / fight.mRoles[hit.mDstIndex].mLife, 10), game.Show());
            Assert.True(game.RunUntil(() => game.Window<InitMobDungeonOver>("MobDungeonOver") != null, 30), game.Show());
            Assert.Empty(Fighters());
            Assert.True(GameClient.Instance.MyDungeon.IsDungeon);
            Assert.True(MessageBoxManager.Instance.mDungeonFightResult.mWin);
            Assert.Equal(1001, SceneManager.Instance.CurMapID);

            game.Click("btn_GoOn");
            Assert.True(game.RunUntil(() => game.Window<MobDungeonReward>("MobDungeonReward") != null, 5), game.Show());
            MobDungeonReward reward = game.Window<MobDungeonReward>("MobDungeonReward");
            Assert.Equal("[ffd130]海盗营地[-] 通关", reward.mTitleLabel.text);
            game.Click("okBtn");

            // Inside a dungeon the world map's button is hidden; the exit leads back to the city.
            MessageBoxManager.Instance.mNotes.Clear();
            game.Click("worldmap");
            Assert.Null(game.Window<InitMobWorldMap>("MobWorldMap"));
            Assert.False(Noted("角色等级提升！"));
            game.Click("exitBtn");
            Assert.True(game.RunUntil(() => !GameClient.Instance.MyDungeon.IsDungeon && SceneManager.Instance.CurMapID == 1
                && game.Window<MobMainUi>(UIManager.MAINUI_NAME) != null, 10), game.Show());
            Assert.Equal(money + 50, GameClient.Instance.MyAccount.mMoney);
            // A level gained in the dungeon is announced once the player is out; the world map still opens.
            Assert.Equal(GameClient.Instance.MyMainRole.mLevel > level, Noted("角色等级提升！"));
            game.Click("worldmap");
            Assert.True(game.RunUntil(() => game.Window<InitMobWorldMap>("MobWorldMap") != null, 5), game.Show());
        }

        [Fact]
        public void DungeonBoardLeavesALockedDungeonOff()
        {
            GameFixture game = mMain.Home();
            Board(game);
            // 1003 needs level 5 and 1002 passed: the board has no entry for it.
            Assert.NotNull(GameObject.Find("Dungeon_1001"));
            Assert.Null(GameObject.Find("Dungeon_1003"));
            Assert.Null(GameObject.Find("Icon_1003_0"));
        }
    }
}
