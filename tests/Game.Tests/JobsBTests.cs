using System.Collections.Generic;
using System.Linq;
using ObneTra;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Jobs 9–16: role and bag, shop, strengthen, combine, train, skills, destiny, stones.
    /// </summary>
    [Collection("Main")]
    public class JobsBTests
    {
        private MainGame mMain;

        public JobsBTests(MainGame main)
        {
            mMain = main;
        }

        /// <summary>
        /// The main window alone, with no notes left from earlier tests.
        /// </summary>
        private GameFixture Home()
        {
            GameFixture game = mMain.Home();
            MessageBoxManager.Instance.mNotes.Clear();
            return game;
        }

        private static Account Me
        {
            get { return GameClient.Instance.MyAccount; }
        }

        private static Role MainRole
        {
            get { return GameClient.Instance.MyPlayer.mRoles[0]; }
        }

        private static bool Noted(string text)
        {
            return MessageBoxManager.Instance.mNotes.Contains(text);
        }

        private static Item BagItem(int type, int id)
        {
            foreach (Item item in ItemManager.Instance.MyBag.mItems.Values)
            {
                if (item.mType == type && item.mID == id)
                {
                    return item;
                }
            }
            return null;
        }

        private static RoleEquipment Worn(int type)
        {
            foreach (RoleEquipment e in MainRole.mEquipments)
            {
                if (e.mType == type)
                {
                    return e;
                }
            }
            return null;
        }

        /// <summary>
        /// The role page's bag, fetched as the role window does.
        /// </summary>
        private static MobRoleUI OpenRoleWindow(GameFixture game)
        {
            ItemManager.Instance.MyBag = null;
            game.Click("HeadImg");
            Assert.True(game.RunUntil(() => game.Window<MobRoleUI>("MobRoleUI") != null && ItemManager.Instance.MyBag != null, 10), game.Show());
            return game.Window<MobRoleUI>("MobRoleUI");
        }

        /// <summary>
        /// The item tip of the role window, set up the way a click on a bag or equipment slot does. The
        /// first slot click loads the tip window.
        /// </summary>
        private static MobTipsUI Tip(GameFixture game, string tipId, MobTipsUI.ItemRoom room)
        {
            if (UIManager.Instance.getwindowui("MobTipsUI") == null)
            {
                game.Click("pic");
                Assert.True(game.RunUntil(() => game.Window<MobTipsUI>("MobTipsUI") != null, 10), game.Show());
                UIManager.Instance.CloseUi("MobTipsUI");
            }
            MobTipsUI tip = UIManager.Instance.getwindowui("MobTipsUI") as MobTipsUI;
            // Two buttons a row, as the tip's art lays them out (a blank grid has none).
            tip.btnGroups.maxPerLine = 2;
            tip.TipType = MobTipsUI.enToolTipType.enTT_Item;
            tip.TipId = tipId;
            tip.mTipItemRoom = room;
            tip.mSubItems = new List<SubItem>();
            tip.mElements = new Dictionary<ItemElementType, int>();
            UIManager.Instance.OpenUi("MobTipsUI", true);
            return tip;
        }

        /// <summary>
        /// Buys num of (type, id) with the shop's buy request (the shop sells every priced item).
        /// </summary>
        private static void Buy(GameFixture game, int type, int id, int num)
        {
            UIShopManager.Instance.mShopInfo = null;
            GameClient.Instance.openShop(1);
            Assert.True(game.RunUntil(() => UIShopManager.Instance.mShopInfo != null, 10));
            List<Item> goods = UIShopManager.Instance.mShopInfo.mCommodities;
            int index = goods.FindIndex(g => g.mType == type && g.mID == id);
            for (int i = 0; i < num; i++)
            {
                int money = Me.mMoney;
                GameClient.Instance.buyItem(1, index);
                Assert.True(game.RunUntil(() => Me.mMoney < money, 10));
            }
            UIManager.Instance.CloseUi("MobShopUI");
        }

        /// <summary>
        /// The main role wears (type, id): bought and equipped through the requests when it does not.
        /// </summary>
        private static RoleEquipment Wear(GameFixture game, int type, int id)
        {
            RoleEquipment worn = Worn(type);
            if (worn != null && worn.mID == id)
            {
                return worn;
            }
            GameClient.Instance.getBagData(0);
            game.Frames(0.3);
            if (BagItem(type, id) == null)
            {
                Buy(game, type, id, 1);
                GameClient.Instance.getBagData(0);
                Assert.True(game.RunUntil(() => BagItem(type, id) != null, 10));
            }
            GameClient.Instance.equipItem(BagItem(type, id).mItemIndex, MainRole.mRoleIndex);
            Assert.True(game.RunUntil(() => Worn(type) != null && Worn(type).mID == id, 10), game.Show());
            return Worn(type);
        }

        [Fact]
        public void RoleWindowShowsTheBagAndEquipsFromTheTip()
        {
            GameFixture game = Home();
            RoleEquipment worn = Worn(0);
            if (worn != null)
            {
                GameClient.Instance.unequipItem(MainRole.mRoleIndex, 0);
                Assert.True(game.RunUntil(() => Worn(0) == null, 10));
            }
            MobRoleUI role = OpenRoleWindow(game);
            Assert.True(game.RunUntil(() => role.mItems != null, 10));
            Assert.Equal(36, role.mItems.mItemNum);
            Item weapon = BagItem(0, 10101);
            Assert.NotNull(weapon);

            Tip(game, "0_10101_" + weapon.mItemIndex, MobTipsUI.ItemRoom.IR_BAG);
            game.Click("0equipbtn");
            Assert.True(game.RunUntil(() => Noted("装备成功！") && Worn(0) != null, 10), game.Show());
            Assert.Null(game.Window<MobTipsUI>("MobTipsUI"));
            Assert.True(game.RunUntil(() => BagItem(0, 10101) == null, 10));
        }

        [Fact]
        public void WornClothGivesTheModelItsLevel()
        {
            GameFixture game = Home();
            // 布衣 (level 1): the coded ID's second and third digits are the cloth level.
            Wear(game, 1, 10101);
            Assert.Equal("01", GameClient.Instance.getRoleClothLevel());
        }

        [Fact]
        public void RoleWindowRefusals()
        {
            GameFixture game = Home();
            Wear(game, 0, 10101);
            OpenRoleWindow(game);
            // Level 1: no unequipping (from level 5) and no shop (from level 7).
            Tip(game, "0_10101_0", MobTipsUI.ItemRoom.IR_EQUIPED);
            game.Click("1unequipbtn");
            Assert.True(Noted("等级不足4级，无法卸下装备"));
            Assert.NotNull(Worn(0));
            // A refused button leaves the tip open; a touch elsewhere closes it.
            UIManager.Instance.CloseUi("MobTipsUI");
            game.Click("shopBtn");
            game.Frames(0.5);
            Assert.True(Noted("等级不足7级，商店还未开启"));
            Assert.Null(game.Window<MobShopUI>("MobShopUI"));
            Assert.NotNull(game.Window<MobRoleUI>("MobRoleUI"));
            // The main role cannot be dismissed: its page has no fire button to act on.
            game.Click("fireBtn");
            Assert.Null(game.Window<MobMessageboxUI>(MessageBoxManager.MESSAGEBOX_NAME));
        }

        [Fact]
        public void ShopBuysSellsAndBuysBack()
        {
            GameFixture game = Home();
            // The request the role window's shop button sends from level 7.
            GameClient.Instance.openShop(1);
            Assert.True(game.RunUntil(() => game.Window<MobShopUI>("MobShopUI") != null, 10), game.Show());
            MobShopUI shop = game.Window<MobShopUI>("MobShopUI");
            Assert.True(game.RunUntil(() => shop.mGoodsLabel.text.Contains("精铁"), 10));
            int iron = UIShopManager.Instance.mShopInfo.mCommodities.FindIndex(g => g.mType == 12 && g.mID == 1);
            int money = Me.mMoney;
            game.Click("buy_" + iron);
            Assert.True(game.RunUntil(() => Noted("购买成功！") && Me.mMoney == money - 50, 10), game.Show());
            Assert.Contains(Me.mMoney.ToString(), shop.mMoneyLabel.text);

            Assert.True(game.RunUntil(() => shop.mBagLabel.text.Contains("精铁"), 10));
            string[] lines = shop.mBagLabel.text.Split('\n');
            int line = System.Array.FindIndex(lines, l => l.Contains("精铁"));
            money = Me.mMoney;
            game.Click("sell_" + line);
            Assert.True(game.RunUntil(() => Noted("出售成功！") && UIShopManager.Instance.items.Exists(i => i.mType == 12 && i.mID == 1), 10), game.Show());
            Assert.Contains("精铁", shop.mGoodsLabel.text);
            Assert.Equal("repoBtn", UIShopManager.Instance.mCurSelLabelName);
            Assert.True(Me.mMoney > money);

            int entry = UIShopManager.Instance.items.FindIndex(i => i.mType == 12 && i.mID == 1);
            money = Me.mMoney;
            game.Click("buy_" + entry);
            Assert.True(game.RunUntil(() => Me.mMoney < money, 10), game.Show());
        }

        [Fact]
        public void StrengthenCostsSilver()
        {
            GameFixture game = Home();
            Wear(game, 0, 10101);
            game.Click("2Enhance");
            Assert.True(game.RunUntil(() => game.Window<MobStrengthUI>("MobStrengthUI") != null, 10), game.Show());
            MobStrengthUI ui = game.Window<MobStrengthUI>("MobStrengthUI");
            Assert.True(game.RunUntil(() => ui.mLabel_StrengthCostDesc.text.Contains("100 银币"), 10), game.Show());
            int money = Me.mMoney;
            game.Click("btn_qianghua");
            Assert.True(game.RunUntil(() => Me.mMoney == money - 100 && UIManager.Instance.mCanStrengthItem, 10), game.Show());
            Assert.Equal("[daeaee]银币：" + Me.mMoney + "[-]", ui.mLabel_RoleMoney.text);
            // The sword is at its next level (一阶2星, attack 33), the window shows the one after, and the
            // cooldown has grown.
            Assert.True(game.RunUntil(() => Worn(0).mID == 10102 && ui.mLabel_SelEquipDesc.text.Contains("+36(+3)"), 10), game.Show());
            GameClient.Instance.getStrengthenItemColddown();
            Assert.True(game.RunUntil(() => UIStrengthManager.Instance.mCDTime > 0, 10));
        }

        [Fact]
        public void CombineNeedsMaterialThenMakesTheNextItem()
        {
            GameFixture game = Home();
            RoleEquipment charm = Wear(game, 5, 10101);
            OpenRoleWindow(game);
            // What a click on the equipped slot does: ask for the combine info, show the tip.
            UIManager.Instance.mCurCombinePlayerIndex = MainRole.mRoleIndex;
            UIManager.Instance.mCurCombinePlayerRoleID = MainRole.mRoleID;
            MobTipsUI tip = Tip(game, "5_10101_5", MobTipsUI.ItemRoom.IR_EQUIPED);
            GameClient.Instance.getCombineItemInfo(charm.mItemIndex, -1);
            Assert.True(game.RunUntil(() => tip.mTipItemRoom == MobTipsUI.ItemRoom.IR_EQUIPEDCANLVUP, 10), game.Show());
            game.Click("3combinebtn");
            Assert.True(game.RunUntil(() => game.Window<MobCombineUI>("MobCombineUI") != null, 10), game.Show());
            Assert.Null(game.Window<MobRoleUI>("MobRoleUI"));
            MobCombineUI combine = game.Window<MobCombineUI>("MobCombineUI");
            Assert.True(game.RunUntil(() => combine.mIBLabel.text.Contains("元宝"), 10));

            if (BagItem(12, 1) == null)
            {
                game.Click("comBtn");
                Assert.True(game.RunUntil(() => Noted("材料不足，合成失败！"), 10), game.Show());
                Assert.NotNull(game.Window<MobCombineUI>("MobCombineUI"));
                Buy(game, 12, 1, 2);
                UIManager.Instance.OpenUi("MobCombineUI", true);
                game.Frames(0.5);
            }
            game.Click("comBtn");
            Assert.True(game.RunUntil(() => Noted("恭喜您成功合成了护身符！") && game.Window<MobCombineUI>("MobCombineUI") == null, 10), game.Show());
            Assert.True(game.RunUntil(() => Worn(5) != null && Worn(5).mID == 11511, 10));
        }

        [Fact]
        public void TrainPreviewsThenApplies()
        {
            GameFixture game = Home();
            game.Click("1Train");
            Assert.True(game.RunUntil(() => game.Window<MobPeiYangUI>("MobPeiYangUI") != null, 10), game.Show());
            MobPeiYangUI ui = game.Window<MobPeiYangUI>("MobPeiYangUI");
            // Blank art has no button rows (btn0.., btnok), so OpenWindow stops before its request: the test
            // sends what OpenWindow, "btn0" (silver) and "btnok" send.
            GameClient.Instance.getCTrainInfo(-1);
            Assert.True(game.RunUntil(() => ui.mTauch.PageCount == GameClient.Instance.MyPlayer.mRoles.Count, 10), game.Show());
            int money = Me.mMoney;
            int command = MainRole.mCommand;
            GameClient.Instance.cTrain(MainRole.mRoleIndex, false, -1);
            Assert.True(game.RunUntil(() => Me.mMoney == money - 100 && ui.mLabelYueLi.text == "[e5f3f2]银币[-] [ffd130]" + Me.mMoney, 10), game.Show());
            Assert.True(UIManager.Instance.mCanTrain);
            GameClient.Instance.applyCTrainResult();
            Assert.True(game.RunUntil(() => MainRole.mCommand == command + 1, 10), game.Show());
        }

        [Fact]
        public void SkillsUpgradeWithSophistication()
        {
            GameFixture game = Home();
            game.Click("1keji");
            Assert.True(game.RunUntil(() => game.Window<MobKejiUI>("MobKejiUI") != null, 10), game.Show());
            MobKejiUI ui = game.Window<MobKejiUI>("MobKejiUI");
            // Four skills a row, as the window's art lays them out (a blank grid has none); shown again with it.
            ui.mGridObject.maxPerLine = 4;
            UIManager.Instance.OpenUi("MobKejiUI", true);
            Assert.True(game.RunUntil(() => ui.mLabelYueLi.text == "[e5f3f2]阅历[-] [ffd130]" + Me.mSophisticate + "[-]"
                && ui.mPassiveSkillInfo.Count > 0, 10), game.Show());
            Assert.True(game.RunUntil(() => ui.mLabelCd.text == "00:00:00", 10), game.Show());
            // Both replies of the refresh are in before the rows are keyed for a click.
            game.Frames(0.5);
            // The role skill's upgrade button (under the row's "lvlup"); the skill goes to its next level of res/.
            UnityEngine.GameObject btn = ui.mRoleSkill.transform.FindChild("lvlup").FindChild("btnlvlup").gameObject;
            int sophisticate = Me.mSophisticate;
            ui.gameObject.SendMessage("OnGetChildrenMessage", btn);
            Assert.True(game.RunUntil(() => Noted("升级成功！") && Me.mSophisticate == sophisticate - 100, 10), game.Show());
            Assert.True(UIManager.Instance.mCanUpgradeKeji);
        }

        [Fact]
        public void DestinyBagListsTheStarsAndConvertsThem()
        {
            GameFixture game = Home();
            game.Click("0Destiny");
            MobDestinyBagUI bag = null;
            Assert.True(game.RunUntil(() => (bag = game.Window<MobDestinyBagUI>("MobDestinyBagUI")) != null
                && bag.mItems.Count == 1 && bag.mRolesDetail.Count == 1, 10), game.Show());
            // A new account starts with one 天狼星 (destiny 1) in its bag.
            Assert.Equal(1, bag.mItems[0].mID);

            game.Click("changeexpbtn");
            Assert.True(game.RunUntil(() => game.Window<MobMessageboxUI>(MessageBoxManager.MESSAGEBOX_NAME) != null, 5), game.Show());
            game.Click("okBtn");
            Assert.True(game.RunUntil(() => Noted("转化成功，获得10点星力") && bag.mItems.Count == 0, 5), game.Show());
            Assert.Equal(10, GameClient.Instance.MyAccount.mDestinyFragmentNum);
            Assert.True(UIManager.Instance.mCanChangeDestiny);
        }

        [Fact]
        public void DestinyObservingAndColourConvertingAreLockedAtLevelOne()
        {
            GameFixture game = Home();
            game.Click("0Destiny");
            Assert.True(game.RunUntil(() => game.Window<MobDestinyBagUI>("MobDestinyBagUI") != null, 10), game.Show());

            game.Click("getBtn");
            game.Frames(0.3);
            Assert.True(Noted("等级不足25级，无法观星。"), game.Show());
            Assert.Null(game.Window<MobGetDestinyUI>("MobGetDestinyUI"));
            Assert.NotNull(game.Window<MobDestinyBagUI>("MobDestinyBagUI"));

            game.Click("changegreenbtn");
            game.Frames(0.3);
            Assert.True(Noted("一键转化需要VIP1或者40级以上才能使用"), game.Show());
            Assert.Null(game.Window<MobMessageboxUI>(MessageBoxManager.MESSAGEBOX_NAME));
        }

        [Fact]
        public void StoneGoesIntoWornEquipmentAndComesOut()
        {
            GameFixture game = Home();
            game.Click("-1Stone");
            Assert.True(game.RunUntil(() => game.Window<MobStoneUI>("MobStoneUI") != null && ItemManager.Instance.MyBag != null, 10), game.Show());
            if (GameClient.Instance.MyMainRole.mEquipments.Count == 0)
            {
                // The stones go into worn equipment: the main role puts on the new account's weapon.
                Item weapon = ItemManager.Instance.MyBag.mItems.Values.First(i => i.mType == (int)ItemType.IT_Weapon && i.mItemIndex != -1);
                GameClient.Instance.equipItem(weapon.mItemIndex, GameClient.Instance.MyMainRole.mRoleIndex);
                game = Home();
                game.Click("-1Stone");
            }
            MobStoneUI ui = null;
            Assert.True(game.RunUntil(() => (ui = game.Window<MobStoneUI>("MobStoneUI")) != null && ui.mEquipLabel.text.Contains("仙石 0"), 10), game.Show());

            game.Click("equip_0");
            Assert.True(game.RunUntil(() => ui.mCurEquipInfo != null && ui.mBagLabel.text.Contains("0. [ffffff]红晶石"), 5), game.Show());
            game.Click("stone_0");
            Assert.True(game.RunUntil(() => ui.mStoneLabel.text == "0. [ffffff]红晶石[-]\n" && ui.mEquipLabel.text.Contains("仙石 1"), 5), game.Show());
            game.Click("slot_0");
            Assert.True(game.RunUntil(() => ui.mStoneLabel.text == string.Empty && ui.mCurEquipInfo.mSubItems.Count == 0, 5), game.Show());
        }
    }
}
