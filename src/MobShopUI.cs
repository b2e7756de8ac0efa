using System.Collections.Generic;
using ObneTra;
using UnityEngine;

/// <summary>
/// Shop opened by GameClient.onOpenShop: the goods of UIShopManager's shop or the buy-back list
/// (tab "goodsBtn" / "repoBtn", kept in UIShopManager.mCurSelLabelName), the bag to sell from, and
/// the player's money.
/// </summary>
public class MobShopUI : UiBase
{
    public UILabel mGoodsLabel;
    public UILabel mBagLabel;
    public UILabel mMoneyLabel;

    /// <summary>
    /// Bag items in the order they are listed, so "sell_N" finds its item.
    /// </summary>
    private List<Item> mBagItems = new List<Item>();

    void Awake()
    {
        mFont = UIManager.Instance.MyFont;
        UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel label in labels)
        {
            label.font = mFont;
        }
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        UIShopManager.Instance.mCurSelLabelName = "goodsBtn";
        GameClient.Instance.getBagData(0);
        GameClient.Instance.getRepurchaseList();
        DisplayGoodsList();
        BagListChanged();
    }

    public void DisplayGoodsList()
    {
        string text = string.Empty;
        if (UIShopManager.Instance.mCurSelLabelName == "repoBtn")
        {
            List<RepurchaseItem> items = UIShopManager.Instance.items;
            for (int i = 0; items != null && i < items.Count; i++)
            {
                text += i + ". " + GetItemText(items[i].mType, items[i].mID, items[i].mItemNum) + "\n";
            }
        }
        else
        {
            Shop shop = UIShopManager.Instance.mShopInfo;
            for (int i = 0; shop != null && i < shop.mCommodities.Count; i++)
            {
                Item item = shop.mCommodities[i];
                TItem info = ItemTable.Instance.getItemInfo(item.mType, item.mID);
                text += i + ". " + GetItemText(item.mType, item.mID, item.mItemNum);
                if (info != null)
                {
                    text += info.mBuyPrice > 0 ? "  [ffd130]" + info.mBuyPrice + "银币[-]" : "  [ff7f32]" + info.mBuyGoldPrice + "元宝[-]";
                }
                text += "\n";
            }
        }
        mGoodsLabel.text = text;
    }

    public void BagListChanged()
    {
        mBagItems.Clear();
        string text = string.Empty;
        Bag bag = ItemManager.Instance.MyBag;
        if (bag != null)
        {
            foreach (Item item in bag.mItems.Values)
            {
                if (item.mItemIndex == -1)
                {
                    continue;
                }
                TItem info = ItemTable.Instance.getItemInfo(item.mType, item.mID);
                text += mBagItems.Count + ". " + GetItemText(item.mType, item.mID, item.mItemNum)
                    + (info != null ? "  [ffd130]" + info.mSellPrice + "银币[-]" : string.Empty) + "\n";
                mBagItems.Add(item);
            }
        }
        mBagLabel.text = text;
        // Only a silver change redraws the purse; the bag that every purchase asks for again comes
        // after the gold change, so the purse is redrawn with the bag.
        UpdateMoneyLabel();
    }

    public void UpdateMoneyLabel()
    {
        Account account = GameClient.Instance.MyAccount;
        mMoneyLabel.text = "[e5f3f2]银币：[ffd130]" + account.mMoney + "[-]  元宝：[ff7f32]" + account.mGoldMoney + "[-]";
    }

    string GetItemText(int type, int id, int num)
    {
        TItem info = ItemTable.Instance.getItemInfo(type, id);
        string name = info != null ? UIManager.Instance.mColorDict[info.mQuality] + info.mName + "[-]" : id.ToString();
        return num > 1 ? name + "*" + num : name;
    }

    void OnGetChildrenMessage(GameObject obj)
    {
        string btn = obj.name;
        if (btn == "closeBtn")
        {
            UIManager.Instance.CloseUi(this.name);
        }
        else if (btn == "goodsBtn" || btn == "repoBtn")
        {
            UIShopManager.Instance.mCurSelLabelName = btn;
            DisplayGoodsList();
        }
        else if (btn.StartsWith("buy_"))
        {
            // "buy_N" buys entry N of the goods list, or buys back entry N of the buy-back list.
            int index = int.Parse(btn.Substring("buy_".Length));
            if (UIShopManager.Instance.mCurSelLabelName == "repoBtn")
            {
                List<RepurchaseItem> items = UIShopManager.Instance.items;
                if (items != null && index < items.Count)
                {
                    GameClient.Instance.repurchaseItem(items[index].mIndex);
                }
            }
            else if (UIShopManager.Instance.mShopInfo != null && index < UIShopManager.Instance.mShopInfo.mCommodities.Count)
            {
                GameClient.Instance.buyItem(UIShopManager.Instance.mShopInfo.mShopID, index);
            }
        }
        else if (btn.StartsWith("sell_"))
        {
            // "sell_N" sells entry N of the bag list.
            int index = int.Parse(btn.Substring("sell_".Length));
            if (index < mBagItems.Count)
            {
                GameClient.Instance.sellItem(mBagItems[index].mItemIndex);
            }
        }
    }
}
