using System.Collections.Generic;
using ObneTra;
using UnityEngine;

/// <summary>
/// Star-gazing screen: each gaze (composeDestiny) draws a destiny star into the draw list (bag 1)
/// and moves the star step on; step 4 is the fifth star, 武曲, which can also be summoned for
/// gold. Stars are picked up from the draw list into the destiny bag.
/// </summary>
public class MobGetDestinyUI : UiBase
{
    /// <summary>
    /// One-key run: gazes one after another until the fifth star is reached. GameClient's replies
    /// end the run through Resum.
    /// </summary>
    public class OneKeyBuyStar
    {
        public bool mIsFifthStar = false;
        public bool mStartBuy = false;

        private static OneKeyBuyStar mSelf = null;

        public static OneKeyBuyStar Instance()
        {
            if (mSelf == null)
            {
                mSelf = new OneKeyBuyStar();
            }
            return mSelf;
        }

        public void Resum()
        {
            mStartBuy = false;
        }
    }

    public UILabel mNpcLabel;
    public UILabel mIBLabel;
    public UILabel mItemsLabel;
    /// <summary>
    /// Shown while a summon waits for its reply.
    /// </summary>
    public GameObject mNoticeTween;

    public int mSteps = 0;
    public int mCostMoney = 0;
    public List<Item> mItems = new List<Item>();
    public bool mNeedNotice = false;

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
        UIManager.Instance.mCanGetDestiny = true;
        mNeedNotice = false;
        mNoticeTween.SetActiveRecursively(false);
        OneKeyBuyStar.Instance().Resum();
        GameClient.Instance.getComposeInfo();
        GameClient.Instance.getDestinyBagData(1);
        GameClient.Instance.getUseGoldMoneyInfo(UseGoldMoneyTarget.UGMT_UpgradeDestinyStep, 0, 0);
    }

    public override void CloseWindow()
    {
        OneKeyBuyStar.Instance().Resum();
        base.CloseWindow();
    }

    /// <summary>
    /// Sends the next gaze of a one-key run once the previous reply has come back.
    /// </summary>
    void Update()
    {
        OneKeyBuyStar buyer = OneKeyBuyStar.Instance();
        if (buyer.mStartBuy && !buyer.mIsFifthStar && UIManager.Instance.mCanGetDestiny)
        {
            UIManager.Instance.mCanGetDestiny = false;
            GameClient.Instance.composeDestiny();
        }
    }

    public void DisplayNpcInfo()
    {
        string star = mSteps >= 4 ? "武曲" : "第" + (mSteps + 1) + "星";
        mNpcLabel.text = "[e5f3f2]当前星位：[-][ffd130]" + star + "[-]\n[e5f3f2]观星消耗银币：[-][ffd130]" + mCostMoney + "[-]";
    }

    public void DisplayIBLabel(int nMoney, int nTime)
    {
        mIBLabel.text = "[e5f3f2]消耗[-][ff7f32]" + nMoney + "元宝[-][e5f3f2]召唤武曲  剩余次数 [-][ffd130]" + nTime + "次";
    }

    public void DisplayDestinyWindow()
    {
        string text = string.Empty;
        for (int i = 0; i < mItems.Count; i++)
        {
            TItem item = ItemTable.Instance.getItemInfo(mItems[i].mType, mItems[i].mID);
            if (item != null)
            {
                text += i + ". " + UIManager.Instance.mColorDict[item.mQuality] + item.mName + "[-]\n";
            }
        }
        mItemsLabel.text = text;
    }

    /// <summary>
    /// The compose reply has no bag index for the new star, so it is listed at once and the draw
    /// list is fetched again for the real indices.
    /// </summary>
    public bool UpdateItems(int itemID)
    {
        mItems.Add(new Item((int)ItemType.IT_Destiny, 1, itemID));
        GameClient.Instance.getDestinyBagData(1);
        return true;
    }

    void OnGetChildrenMessage(GameObject obj)
    {
        string btn = obj.name;
        if (btn == "closeBtn")
        {
            UIManager.Instance.CloseUi(this.name);
        }
        else if (btn == "returnBtn")
        {
            UIManager.Instance.CloseUi(this.name);
            UIManager.Instance.OpenUi("MobDestinyBagUI", true);
        }
        else if (btn == "getBtn")
        {
            if (UIManager.Instance.mCanGetDestiny)
            {
                UIManager.Instance.mCanGetDestiny = false;
                GameClient.Instance.composeDestiny();
            }
        }
        else if (btn == "onekeyBtn")
        {
            if (OneKeyBuyStar.Instance().mIsFifthStar)
            {
                MessageBoxManager.Instance.MessageLabel("当前已是‘武曲’，现在试试运气吧");
            }
            else
            {
                OneKeyBuyStar.Instance().mStartBuy = true;
            }
        }
        else if (btn == "callBtn")
        {
            mNeedNotice = true;
            mNoticeTween.SetActiveRecursively(true);
            GameClient.Instance.useGoldMoney(UseGoldMoneyTarget.UGMT_UpgradeDestinyStep, 0, 0);
        }
        else if (btn == "pickupBtn" || btn.StartsWith("item_"))
        {
            // "item_N" picks up entry N of the draw list, "pickupBtn" all of it (index -1). The
            // pickup reply refreshes nothing, so the list is fetched again after it.
            int itemIdx = -1;
            if (btn != "pickupBtn")
            {
                int index = int.Parse(btn.Substring("item_".Length));
                if (index >= mItems.Count)
                {
                    return;
                }
                itemIdx = mItems[index].mItemIndex;
            }
            GameClient.Instance.pickupDestiny(itemIdx, PickupDestinyOption.PDO_All);
            GameClient.Instance.getDestinyBagData(1);
        }
    }
}
