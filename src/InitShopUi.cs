/*
 * Lists goods as text in one label. CheckUpdate, run when the window opens, shows the buy-back
 * list when the shop manager's selected tab is "repoBtn", and otherwise the shop's commodities,
 * one per line.
 */
using System.Collections.Generic;
using ObneTra;
using UnityEngine;

/// <summary>
/// Older shop window "ShopUI", shown beside "BagUI": the goods of UIShopManager's shop, or the
/// buy-back list once an item was sold (mCurSelLabelName "repoBtn").
/// </summary>
public class InitShopUi : UiBase
{
    public UILabel mGoodsLabel;

    public override void OpenWindow()
    {
        base.OpenWindow();
        CheckUpdate();
    }

    public void CheckUpdate()
    {
        string text = string.Empty;
        if (UIShopManager.Instance.mCurSelLabelName == "repoBtn")
        {
            List<RepurchaseItem> items = UIShopManager.Instance.items;
            // A null buy-back list draws as empty; buy-back lines add a count, so three pieces
            // give "name*3".
            for (int i = 0; items != null && i < items.Count; i++)
            {
                text += GetItemName(items[i].mType, items[i].mID) + "*" + items[i].mItemNum + "\n";
            }
        }
        else if (UIShopManager.Instance.mShopInfo != null)
        {
            foreach (Item item in UIShopManager.Instance.mShopInfo.mCommodities)
            {
                text += GetItemName(item.mType, item.mID) + "\n";
            }
        }
        // The label is always overwritten, so with no shop info it is cleared.
        mGoodsLabel.text = text;
    }

    string GetItemName(int type, int id)
    {
        TItem info = ItemTable.Instance.getItemInfo(type, id);
        // An item missing from the table shows its id number instead of a name.
        return info != null ? info.mName : id.ToString();
    }

    void OnGetChildrenMessage(GameObject obj)
    {
        if (obj.name == "closeBtn")
        {
            UIManager.Instance.CloseUi(gameObject.name);
        }
    }
}
