/*
 * Fills two labels from UIStrengthManager.mItemInfo: DisPlayEquip writes the item's name in its
 * quality colour, DisPlayStrength writes the silver cost and the cooldown, and ClearEquipWindow
 * empties both.
 */
using ObneTra;
using UnityEngine;

/// <summary>
/// Older strengthen window "StrengthUI": shows the item of UIStrengthManager.mItemInfo and its
/// strengthen cost when the item info arrives.
/// </summary>
public class InitStrengthUi : UiBase
{
    public UILabel mEquipLabel;
    public UILabel mStrengthLabel;

    public void ClearEquipWindow()
    {
        mEquipLabel.text = string.Empty;
        mStrengthLabel.text = string.Empty;
    }

    public void DisPlayEquip()
    {
        StrengthenItemInfo info = UIStrengthManager.Instance.mItemInfo;
        TItem item = ItemTable.Instance.getItemInfo(info.mItemType, info.mItemID);
        // An item missing from the table leaves the equip label as it was.
        if (item != null)
        {
            // The quality's entry in mColorDict is put in front of the name to colour it.
            mEquipLabel.text = UIManager.Instance.mColorDict[item.mQuality] + item.mName;
        }
    }

    public void DisPlayStrength()
    {
        StrengthenItemInfo info = UIStrengthManager.Instance.mItemInfo;
        mStrengthLabel.text = "[302208]强化消耗银币：" + info.mMoney + "\n冷却时间：" + UIManager.Instance.GetCountDownTime(UIStrengthManager.Instance.mCDTime);
    }

    void OnGetChildrenMessage(GameObject obj)
    {
        if (obj.name == "closeBtn")
        {
            UIManager.Instance.CloseUi(gameObject.name);
        }
    }
}
