/*
 * Exercises the data-loading side of the game without the fixture's full start. It covers the
 * tab-separated table loaders and their row rules, and the dispatch by table name in
 * NoDestory.LoadIable against the shipped settings files. It also covers the version list parser,
 * the download queue with its ordering, pausing, failures and kept bundles, and the config file
 * round trip. Most tests call GameFixture.Clear first so the table singletons start empty. The
 * download tests drive the queue by running engine frames through the local Frames helper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObneTra;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The settings tables, the version list, the download queue and the saved settings.
    /// </summary>
    [Collection("Game")]
    public class TableTests
    {
        /// <summary>
        /// Reads the first match found anywhere under res/settings for the given name plus
        /// .unity3D; with no match the [0] index throws.
        /// </summary>
        private static string Settings(string file)
        {
            return File.ReadAllText(Directory.GetFiles(Path.Combine(GameFixture.Root, "res", "settings"), file + ".unity3D", SearchOption.AllDirectories)[0]);
        }

        /// <summary>
        /// Rows of an internal table class (PassiveSkillTable, FormationUpgradeTable).
        /// </summary>
        private static int InternalCount(string table, string field)
        {
            // Looks the type up by full name in the assembly that holds ItemTable, reads its
            // static Instance property and counts the named field through ICollection.
            Type t = typeof(ItemTable).Assembly.GetType("ObneTra." + table);
            return ((ICollection)t.GetField(field).GetValue(t.GetProperty("Instance").GetValue(null))).Count;
        }

        [Fact]
        public void NewTablesSkipHeaderAndEmptyOrShortLinesAndLaterRowWins()
        {
            GameFixture.Clear();
            // Row templates ({0} ID, {1} name); each table keeps rows of three or more cells by ID.
            var tables = new (string row, Action<string> load, Func<int, string> name, Func<int> count)[]
            {
                ("{0}\t{1}\t1\tdesc\tatlas\tsprite\t\t\t\t\t\t\t\t", s => ItemTable.Instance.loadItemTable((int)ItemType.IT_Armor, s),
                    id => ItemTable.Instance.getItemInfo((int)ItemType.IT_Armor, id)?.mName, () => ItemTable.Instance.mItems[(int)ItemType.IT_Armor].Count),
                ("{0}\t{1}\t300\t200\t\t", s => MapTable.Instance.loadMapTable(s),
                    id => MapTable.Instance.mMaps.ContainsKey(id) ? MapTable.Instance.mMaps[id].mName : null, () => MapTable.Instance.mMaps.Count),
                ("{0}\t{1}\tmessage", s => ObjectTable.Instance.loadObjectTable(s),
                    id => ObjectTable.Instance.mObjects.ContainsKey(id) ? ObjectTable.Instance.mObjects[id].mMenuContent : null, () => ObjectTable.Instance.mObjects.Count),
                ("{0}\t{1}\t2\tdesc", s => SkillEffectTable.Instance.loadSkillEffectTable(s),
                    id => SkillEffectTable.Instance.mSkills.ContainsKey(id) ? SkillEffectTable.Instance.mSkills[id].mName : null, () => SkillEffectTable.Instance.mSkills.Count),
            };
            foreach (var t in tables)
            {
                // The text holds, in order: a header row with ID 9, a row 5 named old, an empty
                // line, a two-cell line with ID 7, and a row 5 with a quoted name new, mixing \r\n
                // and \n endings. Each loader must skip the header, the empty line and the short
                // line, strip the quotes and let the later row replace the first, leaving one row
                // named new.
                string text = string.Format(t.row, 9, "head") + "\r\n" + string.Format(t.row, 5, "old") + "\r\n\n7\tshort\n"
                    + string.Format(t.row, 5, "\"new\"") + "\r\n";
                t.load(text);
                Assert.Equal(1, t.count());
                Assert.Equal("new", t.name(5));
                Assert.Null(t.name(9));
            }
            // The skill-effect template puts 2 in its third cell, read back as the level of ID 5;
            // the absent ID 6 gives an empty name and level 0.
            Assert.Equal(2, SkillEffectTable.Instance.GetSkillLvl(5));
            Assert.Equal(string.Empty, SkillEffectTable.Instance.GetSkillName(6));
            Assert.Equal(0, SkillEffectTable.Instance.GetSkillLvl(6));
        }

        [Fact]
        public void ItemsAreKeptPerTypeAndListCellsParse()
        {
            GameFixture.Clear();
            // Counting cells from zero: cell 6 gives level limit 5, empty cell 7 job limit 0, cell
            // 8 strengthen count 3, cell 10 buy price 20, and empty cell 11 gold price 0. Cell 12
            // holds name,value pairs split on semicolons.
            ItemTable.Instance.loadItemTable((int)ItemType.IT_Weapon, "h\n1\tSword\t2\td\ta\ts\t5\t\t3\t10\t20\t\tMA_AttackPsy,15;MA_AddDodge,7\t\n");
            // The same ID 1 under the hull type must stay apart from the weapon, and the armor
            // type, never loaded, has no item 1.
            ItemTable.Instance.loadItemTable((int)ItemType.IT_Hull, "h\n1\tHull\t1\td\ta\ts\t\t\t\t\t\t\t\t\n");
            TItem sword = ItemTable.Instance.getItemInfo((int)ItemType.IT_Weapon, 1);
            Assert.Equal("Hull", ItemTable.Instance.getItemInfo((int)ItemType.IT_Hull, 1).mName);
            Assert.Null(ItemTable.Instance.getItemInfo((int)ItemType.IT_Armor, 1));
            Assert.Equal(((int)ItemType.IT_Weapon, "Sword", 5, 0, 3, 20, 0), (sword.mType, sword.mName, sword.mLevelLimitation, sword.mJobLimitation, sword.mStrengthenTime, sword.mBuyPrice, sword.mBuyGoldPrice));
            Assert.Equal(15, sword.mAttributes[(int)MagicAttribute.MA_AttackPsy]);
            Assert.Equal(7, sword.mAttributes[(int)MagicAttribute.MA_AddDodge]);
            Assert.Empty(sword.mSubAttributes);

            // Cell 4 is a comma list of dungeon IDs and cell 5 a semicolon list of id,x,y entries,
            // with fractional positions such as 800.5 kept; map 4 shows empty cells becoming empty
            // lists.
            MapTable.Instance.loadMapTable("h\n3\tCity\t300\t200\t1001,1002\t1,500,220;2,800.5,200\n4\tField\t0\t0\t\t\n");
            TMap city = MapTable.Instance.mMaps[3];
            Assert.Equal(new[] { 1001, 1002 }, city.mDungeons);
            Assert.Equal(new[] { 1, 2 }, city.mTalkNpcs.Select(n => n.mID));
            Assert.Equal(800.5f, city.mTalkNpcs[1].fPositionX);
            Assert.Empty(MapTable.Instance.mMaps[4].mDungeons);
            Assert.Empty(MapTable.Instance.mMaps[4].mTalkNpcs);
        }

        [Fact]
        public void ConfigTableReadsFightSpeedAfterHeader()
        {
            GameFixture.Clear();
            Assert.Equal(1f, ConfigTable.Instance.FightSpeed);
            // The first FightSpeed line sits in the header position and is skipped. The quoted 4
            // is read and then replaced by the last line's 2.5, while the value is 1 before any
            // load.
            ConfigTable.Instance.loadConfigTable("FightSpeed\t9\r\nOther\t3\n\nFightSpeed\t\"4\"\r\nFightSpeed\t2.5\r\n");
            Assert.Equal(2.5f, ConfigTable.Instance.FightSpeed);
        }

        [Fact]
        public void LoadIableHandsEachTableToItsLoader()
        {
            GameFixture.Clear();
            // LoadIable is called on a NoDestory component placed on a new GameObject, and each
            // name below must fill its own table.
            NoDestory nd = new GameObject("NoDestory").AddComponent<NoDestory>();
            var tables = new List<(string name, Func<int> count)>
            {
                ("rolenormal", () => RoleTable.Instance.mRoleInfo.Count),
                ("formations", () => FormationTable.Instance.mFormations.Count),
                ("formationupgrade", () => InternalCount("FormationUpgradeTable", "mFormationUpgrade")),
                ("talknpc", () => TalkNpcTable.Instance.mTalkNpc.Count),
                ("enemies", () => EnemyTable.Instance.mEnemies.Count),
                ("maps", () => MapTable.Instance.mMaps.Count),
                ("dungeongroup", () => DungeonGroupTable.Instance.mGroups.Count),
                ("dungeons", () => DungeonTable.Instance.mDungeons.Count),
                ("passiveskills", () => InternalCount("PassiveSkillTable", "mPassiveSkills")),
                ("guidestep", () => GuideStepTable.Instance.mGuideStepUILimited.Count),
                ("objects", () => ObjectTable.Instance.mObjects.Count),
                ("vipdesc", () => VipDescTable.Instance.mVipDescs.Count),
                ("fightsoulstate", () => HeroesFightStateTable.Instance.mHeroesFightStateDict.Count),
                ("skytempleenemy", () => SkyTempleTable.Instance.mSkyTempleDict.Count),
                ("skills_c", () => SkillEffectTable.Instance.mSkills.Count),
                ("loadingtips", () => ChangeSceneMgr.Instance.GetRandomTips().Length),
            };
            // Adds one entry per item type below IT_Count, named item plus the type name after its
            // three-character prefix, lowercased: IT_Weapon gives itemweapon.
            for (ItemType it = ItemType.IT_Weapon; it < ItemType.IT_Count; it++)
            {
                // Copying the loop variable gives each lambda its own type rather than a shared
                // one.
                ItemType type = it;
                tables.Add(("item" + type.ToString().Substring(3).ToLower(), () => ItemTable.Instance.mItems.ContainsKey((int)type) ? ItemTable.Instance.mItems[(int)type].Count : 0));
            }
            foreach (var t in tables)
            {
                // Each count must be 0 before and above 0 after loading the shipped file, which
                // shows the name reached the right loader.
                Assert.True(t.count() == 0, t.name);
                nd.LoadIable(t.name, Settings(t.name));
                Assert.True(t.count() > 0, t.name);
            }

            // The first line is a header, so only FightSpeed 3 is read.
            nd.LoadIable("config", "Name\tValue\nFightSpeed\t3\n");
            Assert.Equal(3f, ConfigTable.Instance.FightSpeed);
            // With one entry per name part the random name is fixed: the two parts joined in
            // order.
            nd.LoadIable("namepart0", "Zhao");
            nd.LoadIable("namepart1", "Yun");
            Assert.Equal("ZhaoYun", NameTable.Instance.randomName());
            nd.LoadIable("uinotice", "h\n1\t1\t0\tT4-key\tlost\tgo\ta\ts\tMobShopUI\n");
            Assert.Equal("MobShopUI", TUINotice.GetNotice(TUINotice.enNoticeReason.enr_fight_failed, 5, 0, "T4-key").noticeParam.openUiName);
        }

        [Fact]
        public void LoadIableLoadsChunkedTablesPastTheFirstChunk()
        {
            GameFixture.Clear();
            NoDestory nd = new GameObject("NoDestory").AddComponent<NoDestory>();
            foreach (var t in new (string name, Func<int> count)[] { ("dungeons", () => DungeonTable.Instance.mDungeons.Count), ("passiveskills", () => InternalCount("PassiveSkillTable", "mPassiveSkills")) })
            {
                string[] lines = Settings(t.name).Replace("\r", string.Empty).Split('\n');
                // row keeps the first data row from its first tab on, so prefixing 1 to 120 gives
                // 120 rows that differ only in ID, under the file's own header line.
                string row = lines[1].Substring(lines[1].IndexOf('\t'));
                string text = lines[0] + "\n" + string.Join("\n", Enumerable.Range(1, 120).Select(id => id + row)) + "\n";
                nd.LoadIable(t.name, text);
                Assert.True(t.count() == 120, t.name);
            }
        }

        [Fact]
        public void ResEditionParsesNameAndUppercaseMd5PerLine()
        {
            // Quotes around a name are removed, the md5 is uppercased, and the empty line between
            // entries yields no entry.
            List<sResStruct> list = ResEdition.Instance.InitEditionInfoEx("\"settings/maps.unity3D\"\tab12cd\r\n\nui/MobLoginUI.unity3D\tFF00\n");
            Assert.Equal(new[] { "settings/maps.unity3D", "ui/MobLoginUI.unity3D" }, list.Select(r => r.name));
            Assert.Equal(new[] { "AB12CD", "FF00" }, list.Select(r => r.md5));
        }

        private static sDownloadInfo Job(string dir, string file, eDownloadResType type, List<(string name, UnityEngine.Object obj, byte progress)> got)
        {
            sDownloadInfo info = new sDownloadInfo();
            info.path = "file://" + Path.Combine(dir, file);
            info.name = file;
            info.type = type;
            info.callback = (name, obj, t, progress) => got.Add((name, obj, progress));
            return info;
        }

        /// <summary>
        /// Runs at most 20 engine frames, stopping as soon as until returns true, so a wait that
        /// never succeeds still ends.
        /// </summary>
        private static void Frames(Func<bool> until)
        {
            for (int i = 0; i < 20 && !until(); i++)
            {
                Engine.RunFrame();
            }
        }

        private static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "t4-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void DownloadQueueCallsBackInOrderWithTheAssetOnceStarted()
        {
            GameFixture.Clear();
            new GameObject("NoDestory").AddComponent<NoDestory>();
            string dir = TempDir();
            File.WriteAllText(Path.Combine(dir, "tips.unity3D"), "hello");
            File.WriteAllText(Path.Combine(dir, "prop.unity3D"), "");
            var got = new List<(string name, UnityEngine.Object obj, byte progress)>();
            // prop, added second with true and 3, is expected back first. The progress values 75
            // and 100 equal 3 of 4 and 4 of 4 of the summed third arguments.
            DownloadManager.Instance.AddDownObjToLst(Job(dir, "tips.unity3D", eDownloadResType.T_TextAsset, got), false, 1);
            DownloadManager.Instance.AddDownObjToLst(Job(dir, "prop.unity3D", eDownloadResType.T_GameObject, got), true, 3);
            // Jobs only queue until StartDownload, so frames alone call nothing back.
            Frames(() => false);
            Assert.Empty(got);

            DownloadManager.Instance.StartDownload();
            // Setting IsStop right after starting holds the queue, and clearing it lets both jobs
            // finish.
            DownloadManager.Instance.IsStop = true;
            Frames(() => false);
            Assert.Empty(got);

            DownloadManager.Instance.IsStop = false;
            Frames(() => got.Count == 2);
            Assert.Equal(new[] { "prop.unity3D", "tips.unity3D" }, got.Select(g => g.name));
            Assert.Equal(new byte[] { 75, 100 }, got.Select(g => g.progress));
            // A GameObject job delivers an object named after the file without its extension. A
            // TextAsset job delivers the AssetBundle, from which the tips asset reads back as
            // hello.
            Assert.Equal("prop", Assert.IsType<GameObject>(got[0].obj).name);
            Assert.Equal("hello", ((TextAsset)Assert.IsType<AssetBundle>(got[1].obj).Load("tips", typeof(TextAsset))).text);
        }

        [Fact]
        public void DownloadQueueAnswersAFailedJobWithNullAndKeepsBundlesUntilUnloaded()
        {
            GameFixture.Clear();
            new GameObject("NoDestory").AddComponent<NoDestory>();
            string dir = TempDir();
            File.WriteAllText(Path.Combine(dir, "tips.unity3D"), "hello");
            var got = new List<(string name, UnityEngine.Object obj, byte progress)>();
            // The missing file is answered with a null object, and the next job is still served.
            DownLoadConfig.LoadDelayedRes(Job(dir, "missing.unity3D", eDownloadResType.T_TextAsset, got));
            DownLoadConfig.LoadDelayedRes(Job(dir, "tips.unity3D", eDownloadResType.T_TextAsset, got));
            Frames(() => got.Count == 2);
            Assert.Null(got[0].obj);
            Assert.NotNull(got[1].obj);

            // The kept bundle answers a job for its URL without reading the file again.
            File.Delete(Path.Combine(dir, "tips.unity3D"));
            DownLoadConfig.LoadDelayedRes(Job(dir, "tips.unity3D", eDownloadResType.T_TextAsset, got));
            Frames(() => got.Count == 3);
            Assert.Same(got[1].obj, got[2].obj);

            // After unloading, the file is gone and no bundle is kept, so the job gets null.
            DownloadManager.Instance.UnloadRes("tips.unity3D");
            DownLoadConfig.LoadDelayedRes(Job(dir, "tips.unity3D", eDownloadResType.T_TextAsset, got));
            Frames(() => got.Count == 4);
            Assert.Null(got[3].obj);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ConfigManagerDefaultsWithoutFileAndReadsBackWhatItSaved()
        {
            GameFixture.Clear();
            string old = Engine.DataPath;
            // Pointing DataPath at an empty temp directory means no saved config exists, so the
            // defaults are read; finally restores the old path and removes the directory.
            Engine.DataPath = TempDir();
            try
            {
                ConfigManager cm = ConfigManager.Instance;
                Assert.Equal((string.Empty, string.Empty, -1, true), (cm.Username, cm.Password, cm.ServerID, cm.IsShowPlayer));
                cm.Username = "tom";
                cm.Password = "pw";
                cm.ServerID = 7;
                cm.IsShowPlayer = false;
                cm.SaveConfig();
                // After Clear, Instance must read back from the saved file the values just set.
                GameFixture.Clear();
                cm = ConfigManager.Instance;
                Assert.Equal(("tom", "pw", 7, false), (cm.Username, cm.Password, cm.ServerID, cm.IsShowPlayer));
            }
            finally
            {
                Directory.Delete(Engine.DataPath, true);
                Engine.DataPath = old;
            }
        }
    }
}
