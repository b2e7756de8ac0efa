/*
 * Plays the role, bag, shop, strengthen, combine, train, skill, destiny and stone windows by
 * tapping named objects through GameFixture, then checks both the labels and the client's own
 * data: the account, the main role's equipment and the bag. Each test starts from mMain.Home() or
 * runs its body inside mMain.AtLevel, and all of them share one MainGame. That is why equipment
 * and items left by one test can still be there for the next, and why helpers such as Wear first
 * check what is already worn. The helpers build on each other: RoleWindow opens the role window,
 * TapTip and Wear work inside it, Shop goes through it, and Buy needs the shop to be open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObneTra;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Jobs 9–16: role and bag, shop, strengthen, combine, train, skills, destiny, stones; each
    /// played from the main window through the windows' art.
    /// </summary>
    [Collection("Main")]
    public class JobsBTests
    {
        /// <summary>
        /// The shared game. Tests ask it for the GameFixture through Home, AtLevel or Game at each
        /// step instead of keeping one in a field.
        /// </summary>
        private MainGame mMain;

        public JobsBTests(MainGame main)
        {
            mMain = main;
        }

        /// <summary>
        /// The main window alone, with no notes left from earlier tests.
        /// </summary>
        private static Account Me
        {
            // Read through the singleton on every use, so it gives the client's current account
            // even after the game's singletons have been renewed.
            get { return GameClient.Instance.MyAccount; }
        }

        private static Role MainRole
        {
            // The main role is the one with role ID 0. First throws if the player has none, which
            // fails the test right there.
            get { return GameClient.Instance.MyPlayer.mRoles.First(r => r.mRoleID == 0); }
        }

        private static bool Noted(string text)
        {
            return MessageBoxManager.Instance.mNotes.Contains(text);
        }

        private static RoleEquipment Worn(int type)
        {
            // Null when nothing of that type is worn. Wear and
            // CombineMakesTheNextCharmFromMaterial test for null to decide whether to equip or
            // buy.
            return MainRole.mEquipments.FirstOrDefault(e => e.mType == type);
        }

        /// <summary>
        /// The bag slot of the first item of that type, -1 for none.
        /// </summary>
        private static int Slot(int type, int id = -1)
        {
            // Gives the first match in the dictionary's enumeration order. An id of -1 matches any
            // ID, so Slot(12) finds any type-12 item, while Slot(12, 1) needs ID 1 as well.
            foreach (KeyValuePair<int, Item> pair in ItemManager.Instance.MyBag.mItems)
            {
                if (pair.Value.mType == type && (id == -1 || pair.Value.mID == id))
                {
                    return pair.Key;
                }
            }
            return -1;
        }

        /// <summary>
        /// The role window from the head image, its bag drawn.
        /// </summary>
        private static MobRoleUI RoleWindow(GameFixture game)
        {
            game.Click("HeadImg");
            MobRoleUI role = null;
            // The lambda assigns role as it checks, so after a true result role holds the shown
            // window. The wait also needs the bag items loaded and mSetedSpaceNumber back at -1.
            Assert.True(game.RunUntil(() => (role = game.Window<MobRoleUI>("MobRoleUI")) != null && role.mItems != null
                && role.mSetedSpaceNumber == -1, 10), game.Show());
            return role;
        }

        /// <summary>
        /// The tip of a slot of the role window, from one tap: it names the slot's item.
        /// </summary>
        private static MobTipsUI TapTip(GameFixture game, string slot)
        {
            game.Click(slot);
            // Click has run exactly one frame, so the tip must already be shown; there is no
            // waiting here.
            MobTipsUI tip = game.Window<MobTipsUI>("MobTipsUI");
            Assert.True(tip != null, game.Show());
            // TipId is "type_id". For example "12_1" is split into type 12 and ID 1 and looked up
            // in ItemTable, and that item's name must appear in the tip's text.
            string[] id = tip.TipId.Split('_');
            Assert.Contains(ItemTable.Instance.getItemInfo(int.Parse(id[0]), int.Parse(id[1])).mName, tip.mLabel.text);
            return tip;
        }

        /// <summary>
        /// The main role wears an item of that type (the bag's, put on from its tip) and the main window is shown.
        /// </summary>
        private GameFixture Wear(GameFixture game, int type)
        {
            // Equips only when nothing of that type is worn, so in the shared game a later call
            // goes straight back to the main window.
            if (Worn(type) == null)
            {
                MobRoleUI role = RoleWindow(game);
                int slot = Slot(type);
                // Waits until the bag slot's icon carries a table ID that starts with the type,
                // for example "0_" for type 0, before the slot is tapped.
                Assert.True(game.RunUntil(() => role.mSpacePics[slot].GetComponent<DungeonIcon>().TableID.StartsWith(type + "_"), 10), game.Show());
                TapTip(game, "space" + slot + "/pic");
                game.Click("0equipbtn");
                Assert.True(game.RunUntil(() => Noted("装备成功！") && Worn(type) != null, 10), game.Show());
            }
            // Returns to the main window in both cases, so callers always go on from there.
            return mMain.Home();
        }

        /// <summary>
        /// The shop from the role window (level 7 and up).
        /// </summary>
        private static MobShopUI Shop(GameFixture game)
        {
            RoleWindow(game);
            game.Click("shopBtn");
            MobShopUI shop = null;
            Assert.True(game.RunUntil(() => (shop = game.Window<MobShopUI>("MobShopUI")) != null && shop.mGoodsLabel.text.Length > 0, 10), game.Show());
            return shop;
        }

        private static void Buy(GameFixture game, int type, int id)
        {
            // The shop's "buy_" buttons carry the commodity's list index, so the index is looked
            // up by type and ID.
            int index = UIShopManager.Instance.mShopInfo.mCommodities.FindIndex(g => g.mType == type && g.mID == id);
            int money = Me.mMoney;
            game.Click("buy_" + index);
            // Only checks that silver went down, not by how much. Tests that need the exact price
            // check it themselves.
            Assert.True(game.RunUntil(() => Me.mMoney < money, 10), game.Show());
        }

        [Fact]
        public void RoleWindowEquipsFromTheTipAndRefusesBelowTheLevels()
        {
            // Makes sure a type-0 item is worn first, so the unequip refusal below has something
            // to refuse.
            GameFixture game = Wear(mMain.Home(), 0);
            MobRoleUI role = RoleWindow(game);
            Assert.Contains("rolename: [e5f3f2]Tester[-]", game.Show());
            // Level 1: no unequipping (from level 5) and no shop (from level 7).
            TapTip(game, "equip2/pic");
            // A refused action only adds a note. The weapon stays worn and no shop window opens.
            game.Click("1unequipbtn");
            Assert.True(Noted("等级不足4级，无法卸下装备"), game.Show());
            Assert.NotNull(Worn(0));
            game.Click("shopBtn");
            Assert.True(Noted("等级不足7级，商店还未开启"), game.Show());
            Assert.Null(game.Window<MobShopUI>("MobShopUI"));
        }

        [Fact]
        public void PropertyWindowShowsTheRolesAttributes()
        {
            GameFixture game = mMain.Home();
            RoleWindow(game);
            game.Click("attrBtn");
            Assert.True(game.RunUntil(() => game.Window<MobPropertyUI>("MobPropertyUI") != null
                && game.Show().Contains("value0: 神力：[ffd130]" + MainRole.mCommand), 10), game.Show());
            game.Click("close");
            Assert.Null(game.Window<MobPropertyUI>("MobPropertyUI"));
        }

        [Fact]
        public void ShopBuysSellsAndBuysBack()
        {
            // The body gets the GameFixture to use at level 7, the level the shop needs.
            mMain.AtLevel(7, game =>
            {
                MobShopUI shop = Shop(game);
                Buy(game, 12, 1);
                Assert.True(game.RunUntil(() => Noted("购买成功！"), 5), game.Show());
                Assert.Contains(Me.mMoney.ToString(), shop.mMoneyLabel.text);
                // A purchase for gold alone: the purse shows the new gold.
                int gold = Me.mGoldMoney;
                // Picks the first commodity whose table mBuyPrice is 0 and taps its button by list
                // index.
                game.Click("buy_" + UIShopManager.Instance.mShopInfo.mCommodities.FindIndex(g => ItemTable.Instance.getItemInfo(g.mType, g.mID).mBuyPrice == 0));
                Assert.True(game.RunUntil(() => Me.mGoldMoney < gold && shop.mMoneyLabel.text.EndsWith("元宝：[ff7f32]" + Me.mGoldMoney + "[-]"), 10), game.Show());

                Assert.True(game.RunUntil(() => shop.mBagLabel.text.Contains("精铁"), 10));
                // The line index in the bag label is the index of its "sell_" button.
                int line = Array.FindIndex(shop.mBagLabel.text.Split('\n'), l => l.Contains("精铁"));
                int money = Me.mMoney;
                game.Click("sell_" + line);
                Assert.True(game.RunUntil(() => Noted("出售成功！") && Me.mMoney > money, 10), game.Show());
                // After the buyback button, the goods label must list the 精铁 that was just sold.
                game.Click("repoBtn");
                Assert.Contains("精铁", shop.mGoodsLabel.text);

                money = Me.mMoney;
                // In the buyback list the button index comes from UIShopManager.Instance.items
                // rather than from the commodity list.
                game.Click("buy_" + UIShopManager.Instance.items.FindIndex(i => i.mType == 12 && i.mID == 1));
                Assert.True(game.RunUntil(() => Me.mMoney < money, 10), game.Show());
            });
        }

        [Fact]
        public void StrengthenCostsSilverAndRaisesTheWeapon()
        {
            GameFixture game = Wear(mMain.Home(), 0);
            // Strengthening shows up as the worn weapon's ID going up by one, for example n to n +
            // 1, so the ID is kept for the check.
            int weapon = Worn(0).mID;
            game.Click("Role");
            game.Click("2Enhance");
            MobStrengthUI ui = null;
            Assert.True(game.RunUntil(() => (ui = game.Window<MobStrengthUI>("MobStrengthUI")) != null
                && ui.mLabel_StrengthCostDesc.text.Contains("银币"), 10), game.Show());
            int money = Me.mMoney;
            game.Click("btn_qianghua");
            Assert.True(game.RunUntil(() => Me.mMoney < money && Worn(0).mID == weapon + 1, 10), game.Show());
            // The label must show the silver left after the charge, in exactly this markup.
            Assert.Equal("[daeaee]银币：" + Me.mMoney + "[-]", ui.mLabel_RoleMoney.text);
        }

        [Fact]
        public void CombineMakesTheNextCharmFromMaterial()
        {
            mMain.AtLevel(7, game =>
            {
                Shop(game);
                // Buys a charm only when none is worn, since an earlier run in the shared game may
                // already have put one on.
                if (Worn(5) == null)
                {
                    Buy(game, 5, 10101);
                }
                // Two type-12 ID-1 items are bought as the material for the combine.
                Buy(game, 12, 1);
                Buy(game, 12, 1);
                // Wear puts the charm on when needed and returns the main window, so the role
                // window is opened again from there.
                game = Wear(mMain.Home(), 5);
                RoleWindow(game);
                MobTipsUI tip = TapTip(game, "equip0/pic");
                // The combine button is tapped only once the tip reports the worn item as one that
                // can level up.
                Assert.True(game.RunUntil(() => tip.mTipItemRoom == MobTipsUI.ItemRoom.IR_EQUIPEDCANLVUP, 10), game.Show());
                game.Click("3combinebtn");
                MobCombineUI combine = null;
                Assert.True(game.RunUntil(() => (combine = game.Window<MobCombineUI>("MobCombineUI")) != null && combine.mIBLabel.text.Contains("元宝"), 10), game.Show());
                game.Click("comBtn");
                // The combined charm replaces the worn one, so the worn type-5 item must now have
                // ID 11511.
                Assert.True(game.RunUntil(() => Noted("恭喜您成功合成了护身符！") && Worn(5).mID == 11511, 10), game.Show());
            });
        }

        [Fact]
        public void TrainPreviewsThenApplies()
        {
            GameFixture game = mMain.Home();
            game.Click("Role");
            game.Click("1Train");
            Assert.True(game.RunUntil(() => game.Window<MobPeiYangUI>("MobPeiYangUI") != null && game.Show().Contains("costlabel: [ffd130]100"), 10), game.Show());
            MobPeiYangUI ui = game.Window<MobPeiYangUI>("MobPeiYangUI");
            UILabel shown = ui.mObj0.transform.FindChild("curnum").GetComponent<UILabel>();
            // The label reads "[ffd130]" followed by the number, so the markup prefix is cut off
            // before parsing.
            int command = int.Parse(shown.text.Substring("[ffd130]".Length));
            int money = Me.mMoney;
            game.Click("btn0/btn");
            // Training is a preview: the 100 silver is taken at once, but the value only shows a
            // "+1" suffix until btnok applies it.
            Assert.True(game.RunUntil(() => Me.mMoney == money - 100 && ui.mLabelYueLi.text == "[e5f3f2]银币[-] [ffd130]" + Me.mMoney
                && shown.text.EndsWith("+1"), 10), game.Show());
            game.Click("btnok");
            // Once applied, the value reads the old number plus one, with no suffix.
            Assert.True(game.RunUntil(() => shown.text == "[ffd130]" + (command + 1), 10), game.Show());

            // The gold options as the buttons say: 易筋 (VIP0) takes its 2 gold; 淬骨 (VIP1) is refused at VIP0.
            Assert.Contains("costlabel: [ff7f32]VIP1[-] [e5f3f2]10", game.Show());
            int gold = Me.mGoldMoney;
            game.Click("btn1/btn");
            // The first gold option takes 2 gold and also shows a preview.
            Assert.True(game.RunUntil(() => Me.mGoldMoney == gold - 2 && shown.text.EndsWith("+1"), 10), game.Show());
            game.Click("btnok");
            Assert.True(game.RunUntil(() => shown.text == "[ffd130]" + (command + 2), 10), game.Show());
            game.Click("btn2/btn");
            MobMessageboxUI box = null;
            Assert.True(game.RunUntil(() => (box = game.Window<MobMessageboxUI>(MessageBoxManager.MESSAGEBOX_NAME)) != null, 5), game.Show());
            Assert.Equal("元宝不足，是否进入充值界面获取元宝？", box.mTextLabel.text);
            // The refusal opens a message box and leaves the gold as it was.
            Assert.Equal(gold - 2, Me.mGoldMoney);

            // Refused for want of silver, the buttons take the next tap.
            game.Click("cancelBtn");
            // Puts the account's silver at 50 on the server, below the 100 the option costs, so
            // the next tap is refused.
            game.Server.SetMoney("jobs", 50);
            game.Click("btn0/btn");
            Assert.True(game.RunUntil(() => Noted("没有足够的银币"), 10), game.Show());
            // Restores the silver and waits until the client has it, so the next tap can only fail
            // for the reason being tested.
            game.Server.SetMoney("jobs", money);
            Assert.True(game.RunUntil(() => Me.mMoney == money, 10), game.Show());
            // The same button must work straight after the refusal.
            game.Click("btn0/btn");
            Assert.True(game.RunUntil(() => Me.mMoney == money - 100, 10), game.Show());
        }

        [Fact]
        public void SkillsUpgradeWithSophistication()
        {
            // A skill goes no higher than the role's level; a passive skill is upgraded from its level's LevelLimitation.
            mMain.AtLevel(2, game =>
            {
                game.Click("Role");
                game.Click("1keji");
                MobKejiUI ui = null;
                Assert.True(game.RunUntil(() => (ui = game.Window<MobKejiUI>("MobKejiUI")) != null
                    && ui.mLabelYueLi.text == "[e5f3f2]阅历[-] [ffd130]" + Me.mSophisticate + "[-]" && ui.mLabelCd.text == "00:00:00", 10), game.Show());
                // Both replies of the refresh are in before the rows are keyed for a tap.
                game.Frames(0.5);
                // Each tap on a skill's icon shows that skill's tip, whichever kind was shown before.
                string roleSkill = ui.mRoleSkill.transform.FindChild("name").GetComponent<UILabel>().text;
                // Alternates the role skill, a row skill and the role skill again, so each tap
                // must replace a tip of the other kind.
                foreach (string icon in new[] { "rskill/icon", "0/icon", "rskill/icon" })
                {
                    game.Click(icon);
                    MobTipsUI tip = game.Window<MobTipsUI>("MobTipsUI");
                    Assert.True(tip != null, game.Show());
                    Assert.Contains(icon == "0/icon" ? "铁壁" : roleSkill, tip.mLabel.text);
                }
                // A touch on the list closes the tip and gives the scene its touches back.
                game.Click("skills");
                Assert.Null(game.Window<MobTipsUI>("MobTipsUI"));
                Assert.True(UIManager.Instance.m_bSceneWhirl);
                int sophisticate = Me.mSophisticate;
                game.Click("rskill/lvlup/btnlvlup");
                // A skill upgrade costs 100 sophistication.
                Assert.True(game.RunUntil(() => Noted("升级成功！") && Me.mSophisticate == sophisticate - 100, 10), game.Show());

                // At level 2 铁壁 goes from level 1 (LevelLimitation 1) to 2 (6); 坚韧 stays at 1 (10).
                UnityEngine.Transform rows = ui.mGridObject.transform;
                Assert.Equal("坚韧", rows.FindChild("5/name").GetComponent<UILabel>().text);
                // At role level 2 the 坚韧 row's button is disabled.
                Assert.False(rows.FindChild("5/lvlup/btnlvlup").GetComponent<MobUIClickButton>().clickEnabled);
                Assert.Equal("铁壁", rows.FindChild("0/name").GetComponent<UILabel>().text);
                MessageBoxManager.Instance.mNotes.Clear();
                sophisticate = Me.mSophisticate;
                game.Click("0/lvlup/btnlvlup");
                Assert.True(game.RunUntil(() => Noted("升级成功！") && Me.mSophisticate == sophisticate - 100
                    && rows.FindChild("0/lvl").GetComponent<UILabel>().text == "[ffd130]2级[-]", 10), game.Show());
                // After the upgrade 铁壁 is at level 2, which equals the role's level, so its button
                // is disabled again.
                Assert.False(rows.FindChild("0/lvlup/btnlvlup").GetComponent<MobUIClickButton>().clickEnabled);
            });
        }

        [Fact]
        public void DestinyBagConvertsItsStarsAndLocksDrawingBelow25()
        {
            GameFixture game = mMain.Home();
            game.Click("Role");
            game.Click("0Destiny");
            MobDestinyBagUI bag = null;
            // Waits until the bag holds one detail entry per role of the player.
            Assert.True(game.RunUntil(() => (bag = game.Window<MobDestinyBagUI>("MobDestinyBagUI")) != null
                && bag.mRolesDetail.Count == GameClient.Instance.MyPlayer.mRoles.Count, 10), game.Show());
            Assert.Contains("rolename: [e5f3f2]Tester[-]", game.Show());

            game.Click("getBtn");
            Assert.True(Noted("等级不足25级，无法观星。"), game.Show());
            game.Click("changegreenbtn");
            Assert.True(Noted("一键转化需要VIP1或者40级以上才能使用"), game.Show());
            // Both refusals are notes only; neither opens a message box.
            Assert.Null(game.Window<MobMessageboxUI>(MessageBoxManager.MESSAGEBOX_NAME));

            int stars = bag.mItems.Count;
            int fragments = Me.mDestinyFragmentNum;
            game.Click("changeexpbtn");
            Assert.True(game.RunUntil(() => game.Window<MobMessageboxUI>(MessageBoxManager.MESSAGEBOX_NAME) != null, 5), game.Show());
            game.Click("okBtn");
            // Each star converts into 10 fragments. For example, 3 stars in the bag add 30 and
            // leave the bag empty.
            Assert.True(game.RunUntil(() => Me.mDestinyFragmentNum == fragments + 10 * stars && bag.mItems.Count == 0, 5), game.Show());
            Assert.Contains("numberLabel: [ff7200]星力 " + Me.mDestinyFragmentNum, game.Show());

            // From level 25 two stars are drawn; the one picked up leaves the other and goes to the bag.
            mMain.AtLevel(25, g =>
            {
                g.Click("Role");
                g.Click("0Destiny");
                Assert.True(g.RunUntil(() => g.Window<MobDestinyBagUI>("MobDestinyBagUI") != null, 10), g.Show());
                g.Click("getBtn");
                MobGetDestinyUI get = null;
                Assert.True(g.RunUntil(() => (get = g.Window<MobGetDestinyUI>("MobGetDestinyUI")) != null, 10), g.Show());
                g.Click("getBtn");
                // The first draw yields one star and leaves drawing allowed, so a second draw is
                // possible.
                Assert.True(g.RunUntil(() => get.mItems.Count == 1 && UIManager.Instance.mCanGetDestiny, 5), g.Show());
                g.Click("getBtn");
                // After the second draw the list shows two numbered lines, "0. " and "\n1. ".
                Assert.True(g.RunUntil(() => get.mItemsLabel.text.StartsWith("0. ") && get.mItemsLabel.text.Contains("\n1. "), 5), g.Show());
                g.Click("item_0");
                // Picking item_0 leaves a single line in the draw window.
                Assert.True(g.RunUntil(() => get.mItems.Count == 1 && !get.mItemsLabel.text.Contains("\n1. "), 5), g.Show());
                g.Click("returnBtn");
                // Back in the bag, the picked star is its only item, since the conversion above
                // emptied the bag.
                Assert.True(g.RunUntil(() => (bag = g.Window<MobDestinyBagUI>("MobDestinyBagUI")) != null && bag.mItems.Count == 1, 10), g.Show());
            });
        }

        /// <summary>
        /// The stone window from the main window, with the main role wearing its weapon.
        /// </summary>
        private MobStoneUI StoneWindow()
        {
            // Wear makes sure a type-0 item is worn, so the stone window has equipment to list.
            GameFixture game = Wear(mMain.Home(), 0);
            game.Click("Role");
            game.Click("-1Stone");
            MobStoneUI ui = null;
            Assert.True(game.RunUntil(() => (ui = game.Window<MobStoneUI>("MobStoneUI")) != null && ui.mEquipLabel.text.Contains("仙石"), 10), game.Show());
            return ui;
        }

        [Fact]
        public void StoneGoesIntoWornEquipmentAndComesOut()
        {
            MobStoneUI ui = StoneWindow();
            // The test goes on with mMain.Game in the window that StoneWindow left open.
            GameFixture game = mMain.Game;
            game.Click("equip_0");
            Assert.True(game.RunUntil(() => ui.mCurEquipInfo != null && ui.mBagLabel.text.StartsWith("0. "), 5), game.Show());
            // Bag lines read "0. " plus the stone's text, so the first three characters are cut
            // off.
            string stone = ui.mBagLabel.text.Split('\n')[0].Substring(3);
            game.Click("stone_0");
            // The inlaid stone appears in the slot list, and the equipment line counts one 仙石.
            Assert.True(game.RunUntil(() => ui.mStoneLabel.text == "0. " + stone + "\n" && ui.mEquipLabel.text.Contains("仙石 1"), 5), game.Show());
            game.Click("slot_0");
            // Tapping the slot takes the stone out, leaving the slot list empty and the equipment
            // with no sub-items.
            Assert.True(game.RunUntil(() => ui.mStoneLabel.text == string.Empty && ui.mCurEquipInfo.mSubItems.Count == 0, 5), game.Show());
        }

        [Fact]
        public void StonesCombineIntoTheNextStone()
        {
            StoneWindow();
            GameFixture game = mMain.Game;
            game.Click("stoneCombineBtn");
            MobStoneCombineUI ui = null;
            Assert.True(game.RunUntil(() => (ui = game.Window<MobStoneCombineUI>("MobStoneCombineUI")) != null && ui.mItems.Count > 0 && ui.mSetedSpaceNumber == -1, 10), game.Show());
            Item first = ui.mItems[0];
            game.Click("page0/space0/bg");
            // Choosing a stone shows the combine cost of 500 silver.
            Assert.True(game.RunUntil(() => ui.mDesc.text.Contains("合成消耗银币：[ffd130]500"), 5), game.Show());
            // The stone of the next level, sure.
            Assert.Contains("[ffd130]" + (first.mID % 100 + 1) + "[-]级仙石成功率：[15f158]100.00%", ui.mDesc.text);
            int money = Me.mMoney;
            game.Click("combineBtn");
            // The expected product is type 14: ID 10102 when the first stone is 10101, else 11003.
            TItem made = ItemTable.Instance.getItemInfo(14, first.mID == 10101 ? 10102 : 11003);
            // On success the description turns into the quality's color markup followed by the new
            // stone's name, and exactly 500 silver is gone.
            Assert.True(game.RunUntil(() => ui.mDesc.text == UIManager.Instance.mStoneColorDict[made.mQuality] + made.mName && Me.mMoney == money - 500, 5), game.Show());
        }

        [Fact]
        public void StoneIsRecastIntoAnother()
        {
            StoneWindow();
            GameFixture game = mMain.Game;
            game.Click("stoneRecastBtn");
            MobStoneRecastUI ui = null;
            Assert.True(game.RunUntil(() => (ui = game.Window<MobStoneRecastUI>("MobStoneRecastUI")) != null && ui.mItems.Count > 0 && ui.mSetedSpaceNumber == -1, 10), game.Show());
            // The first stone's ID is kept to compare with the stone made by the recast.
            int stone = ui.mItems[0].mID;
            game.Click("page0/space0/bg");
            Assert.True(game.RunUntil(() => ui.mRecastInfoLabel.text.StartsWith("花费银币："), 5), game.Show());
            int money = Me.mMoney;
            game.Click("recastBtn");
            Assert.True(game.RunUntil(() => ui.mSucessLabel.text == "仙石重铸成功" && Me.mMoney < money, 5), game.Show());
            // After a recast the button reads "继续重铸", offering another.
            Assert.Equal("继续重铸", ui.mRecastBtnName.text);
            // Another stone of the same level (the ID's last two digits).
            Assert.NotEqual(stone, ui.mItems[0].mID);
            Assert.Equal(stone % 100, ui.mItems[0].mID % 100);
        }
    }
}
