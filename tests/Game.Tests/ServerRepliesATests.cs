using System;
using System.Collections.Generic;
using ObneTra;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Replies the jobs' results rest on, through the client's own requests and its records: gold-money
    /// purchases and destiny draws.
    /// </summary>
    [Collection("Main")]
    public class ServerRepliesATests
    {
        private MainGame mMain;

        public ServerRepliesATests(MainGame main)
        {
            mMain = main;
        }

        private static Account Me
        {
            get { return GameClient.Instance.MyAccount; }
        }

        private static ProtocolEvent Events
        {
            get { return UnityNetWork.Instance.MyProtocol.MyEvent; }
        }

        [Fact]
        public void GoldMoneyInfoMatchesWhatAPurchaseGives()
        {
            GameFixture game = mMain.Home();
            Dictionary<UseGoldMoneyTarget, UseGoldMoneyInfo> infos = new Dictionary<UseGoldMoneyTarget, UseGoldMoneyInfo>();
            UseGoldMoneyResult result = UseGoldMoneyResult.UGMR_Unknown;
            Action<UseGoldMoneyTarget, UseGoldMoneyInfo> onInfo = (t, i) => infos[t] = i;
            Action<UseGoldMoneyTarget, UseGoldMoneyResult> onUse = (t, r) => result = r;
            Events.OnGetUseGoldMoneyInfo += onInfo;
            Events.OnUseGoldMoney += onUse;
            try
            {
                GameClient.Instance.getUseGoldMoneyInfo(UseGoldMoneyTarget.UGMT_BuyMoney, 0, 0);
                Assert.True(game.RunUntil(() => infos.ContainsKey(UseGoldMoneyTarget.UGMT_BuyMoney), 5));
                UseGoldMoneyInfo info = infos[UseGoldMoneyTarget.UGMT_BuyMoney];
                int money = Me.mMoney, gold = Me.mGoldMoney, left = Me.mBuyMoneyNum;
                GameClient.Instance.useGoldMoney(UseGoldMoneyTarget.UGMT_BuyMoney, 0, 0);
                Assert.True(game.RunUntil(() => result != UseGoldMoneyResult.UGMR_Unknown && Me.mMoney != money, 5), game.Show());
                // A critical purchase gives the normal gain times the critical number.
                int gain = result == UseGoldMoneyResult.UGMR_Critical ? info.mNormal * info.mCritical : info.mNormal;
                Assert.Equal((money + gain, gold - info.mGoldMoneyUsed, left - 1), (Me.mMoney, Me.mGoldMoney, Me.mBuyMoneyNum));

                // Vitality: the gain the dungeon board's text names, the purchases left, the price.
                GameClient.Instance.getUseGoldMoneyInfo(UseGoldMoneyTarget.UGMT_BuyVitality, 0, 0);
                Assert.True(game.RunUntil(() => infos.ContainsKey(UseGoldMoneyTarget.UGMT_BuyVitality), 5));
                Assert.Equal((40, Me.mBuyVitalityNum), (infos[UseGoldMoneyTarget.UGMT_BuyVitality].mNormal, infos[UseGoldMoneyTarget.UGMT_BuyVitality].mCritical));
            }
            finally
            {
                Events.OnGetUseGoldMoneyInfo -= onInfo;
                Events.OnUseGoldMoney -= onUse;
            }
        }

        [Fact]
        public void DestinyDrawsCountFromStepZeroAndPickOneAndUpgrade()
        {
            GameFixture game = mMain.Home();
            int step = -1;
            List<Item> drawn = null;
            List<Item> bag = null;
            DestinyUpgradeResult upgraded = DestinyUpgradeResult.DUR_Unknown;
            Action<int, int> onInfo = (s, money) => step = s;
            Action<int, List<Item>> onBag = (b, items) =>
            {
                if (b == 1) drawn = items; else bag = items;
            };
            Action<DestinyUpgradeResult, int> onUpgrade = (r, i) => upgraded = r;
            Events.OnGetComposeInfo += onInfo;
            Events.OnGetDestinyBagData += onBag;
            Events.OnUpgradeDestiny += onUpgrade;
            try
            {
                GameClient.Instance.getComposeInfo();
                Assert.True(game.RunUntil(() => step >= 0, 5));
                Assert.Equal(0, step);
                GameClient.Instance.composeDestiny();
                GameClient.Instance.composeDestiny();
                GameClient.Instance.getDestinyBagData(1);
                Assert.True(game.RunUntil(() => drawn != null && drawn.Count == 2, 5), game.Show());
                // One drawn destiny picked up with the option the draw window sends: the other stays.
                Item picked = drawn[0];
                GameClient.Instance.pickupDestiny(picked.mItemIndex, PickupDestinyOption.PDO_All);
                drawn = null;
                GameClient.Instance.getDestinyBagData(1);
                Assert.True(game.RunUntil(() => drawn != null, 5));
                Assert.Equal(new[] { false }, drawn.ConvertAll(i => i.mItemIndex == picked.mItemIndex).ToArray());

                // Converting the other gives the star power the picked one's upgrade costs (its BuyPrice).
                GameClient.Instance.destroyDestiny(drawn[0].mItemIndex, DestoryDestinyOption.DDO_All);
                GameClient.Instance.upgradeDestiny(picked.mItemIndex);
                Assert.True(game.RunUntil(() => upgraded != DestinyUpgradeResult.DUR_Unknown, 5));
                Assert.Equal(DestinyUpgradeResult.DUR_Ok, upgraded);
                GameClient.Instance.getDestinyBagData(0);
                Assert.True(game.RunUntil(() => bag != null && bag.Exists(i => i.mItemIndex == picked.mItemIndex), 5));
                Item now = bag.Find(i => i.mItemIndex == picked.mItemIndex);
                Assert.Equal(ItemTable.Instance.getItemInfo(7, picked.mID).mName, ItemTable.Instance.getItemInfo(7, now.mID).mName);
                Assert.NotEqual(picked.mID, now.mID);
                // The destiny bag and the star power are left as they were: the main role wears it.
                GameClient.Instance.equipDestiny(GameClient.Instance.MyMainRole.mRoleIndex, picked.mItemIndex, 255);
                bag = null;
                GameClient.Instance.getDestinyBagData(0);
                Assert.True(game.RunUntil(() => bag != null && !bag.Exists(i => i.mItemIndex == picked.mItemIndex), 5));
            }
            finally
            {
                Events.OnGetComposeInfo -= onInfo;
                Events.OnGetDestinyBagData -= onBag;
                Events.OnUpgradeDestiny -= onUpgrade;
            }
        }
    }
}
