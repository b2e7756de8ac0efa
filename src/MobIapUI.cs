/*
 * Shows the VIP and top-up panel. DisplayIpaInfo starts browsing at the account's VIP level and
 * fills in purchase progress, the privileges of the browsed level, the gold balance and the store
 * products from GameClient's ntModule. The previous and next buttons step the browsed level
 * between 0 and 12 and redraw the privilege text. A buy button maps its row name back to a product
 * index, stores that product's ID, and either confirms through a message box or goes straight to
 * ProcessBuyCallback, which requests an order serial for the stored ID.
 */
using System;
using System.Linq;
using UnityEngine;

using ObneTra;

public class MobIapUI: UiBase 
{
    /// <summary>
    /// The browsed level, kept between 0 and 12 by the button handlers.
    /// </summary>
    private int mCurSelLevel;
    public UILabel mVipNowLabel;
    public UILabel mVipAfterLabel;
    public UILabel mRuleTitleLabel;
    public UILabel mRuleDescLabel;
    public UILabel mPreBtnLabel;
    public UILabel mNextBtnLabel;
    public UILabel mExpLabel;
    public UILabel mCurGoldLabel;
    public GameObject mIapTemplate;
    public UIFilledSprite mExpSlider;
    private UIGrid mIapGoods;
    private MobUITauch mIapTauch;
    /// <summary>
    /// The product chosen by the last buy click; it is consumed and cleared by ProcessBuyCallback.
    /// </summary>
    private string mLastProductID=string.Empty;

    void Awake()
    {
        this.mFont = UIManager.Instance.MyFont;
        UILabel[] lbls = this.gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel lbl in lbls)
        {
            lbl.font = this.mFont;
        }
        // Takes the first grid and the first touch component under this window and sets paging to
        // vertical.
        mIapGoods = this.gameObject.GetComponentInChildren<UIGrid>();
        mIapTauch= this.gameObject.GetComponentInChildren<MobUITauch>();
        mIapTauch.mDirection = MobUITauch.enDirection.ed_vertical;
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        mIapTemplate.SetActiveRecursively(false);
        DisplayIpaInfo();
    }

    public void UpdateIapDesc()
    {
        // Both buttons are re-enabled first, because an earlier call may have hidden one of them.
        mPreBtnLabel.transform.parent.gameObject.SetActiveRecursively(true);
        mPreBtnLabel.transform.parent.GetComponentInChildren<UISprite>().enabled = true;
        mNextBtnLabel.transform.parent.gameObject.SetActiveRecursively(true);
        mNextBtnLabel.transform.parent.GetComponentInChildren<UISprite>().enabled = true;

        // Level 0 hides the previous button and level 12 or above hides the next one; for example,
        // level 5 shows "VIP4" and "VIP6".
        if (mCurSelLevel == 0)
        {
            mPreBtnLabel.text =string.Empty;
            mPreBtnLabel.transform.parent.GetComponentInChildren<UISprite>().enabled = false;
            mPreBtnLabel.transform.parent.gameObject.SetActiveRecursively(false);
            mNextBtnLabel.text = "VIP" + (mCurSelLevel + 1);
        }
        else if (mCurSelLevel >= 12)
        {
            mNextBtnLabel.text =string.Empty;
            mNextBtnLabel.transform.parent.GetComponentInChildren<UISprite>().enabled = false;
            mNextBtnLabel.transform.parent.gameObject.SetActiveRecursively(false);
            mPreBtnLabel.text = "VIP" + (mCurSelLevel - 1);
        }
        else
        {
            mPreBtnLabel.text = "VIP" + (mCurSelLevel - 1);
            mNextBtnLabel.text = "VIP" + (mCurSelLevel+1);
        }

        mRuleTitleLabel.text = "[6d3412]VIP"+mCurSelLevel + "特权";
        // The privilege text for a level is split on ';' and shown one entry per line, so
        // mVipDescs needs an entry for every level from 0 to 12.
        string[] desc = VipDescTable.Instance.mVipDescs[mCurSelLevel].Split(';');
        mRuleDescLabel.text = "[6d3412]";
        foreach (string s in desc)
        {
            mRuleDescLabel.text += s + "\n";
        }
    }

    public void DisplayExpNumber()
    {
        mExpLabel.text="[ffd130]"+ GameClient.Instance.MyAccount.mGoldMoneyPurchased +"/" + GameClient.Instance.MyAccount.mGoldMoneyNeedPurchased;
        // Multiplying by 1.0f makes the division floating point; for example, 300 of 1000 fills
        // the bar to 0.3.
        mExpSlider.fillAmount = GameClient.Instance.MyAccount.mGoldMoneyPurchased * 1.0f / GameClient.Instance.MyAccount.mGoldMoneyNeedPurchased;
    }

    public void DisplayIpaInfo()
    {
        mCurSelLevel = GameClient.Instance.MyAccount.mVipLevel;
        mVipNowLabel.text = "[ffd130]VIP" + mCurSelLevel;
        // Level 12 or above counts as the top level and shows MAX as the next level.
        if (mCurSelLevel >= 12)
        {
            mVipAfterLabel.text = "[ffd130]MAX";
        }
        else
        {
            mVipAfterLabel.text = "[ffd130]VIP" + (mCurSelLevel + 1);
        }
        DisplayExpNumber();
        UpdateIapDesc();

        DisplayCurGoldMoney();

        DisplayIapInfo();
    }

    /// <summary>
    /// 清除UIGrid下的所有子项
    /// </summary>
    /// <param name="target"></param>
    private void ClearActivedChild(UIGrid target)
    {

        // Only active children are destroyed; inactive ones are left in place.
        int i = 0;
        for (i = 0; i < target.transform.childCount; ++i)
        {
            GameObject g = target.transform.GetChild(i).gameObject;
            if (g.active)
            {
                g.SetActiveRecursively(false);
                GameObject.Destroy(g);
            }

        }
    }

    public void DisplayCurGoldMoney()
    {
        mCurGoldLabel.text =  "[e5f3f2]元宝 [-][ffd130]"+GameClient.Instance.MyAccount.mGoldMoney;
    }

    public void DisplayIapInfo()
    {
        // Nothing is listed when ntModule is null; both payment checks must pass before products
        // are shown.
        if (GameClient.Instance.ntModule != null)
        {
            if (GameClient.Instance.ntModule.canMakePayments()
                && GameClient.Instance.CanMakePayments)
            {
                Json.JsonProperty productList = GameClient.Instance.ntModule.Products;
                if (productList != null)
                {
                    ClearActivedChild(mIapGoods);
                    int i = 0;
                    foreach (Json.JsonProperty product in productList.Items)
                    {
                        // Rows are named "<index>iap", such as "0iap" and "1iap"; the buyBtn
                        // handler parses this name back to the product index.
                        GameObject newIap = mIapGoods.AddChildFromTemplate(mIapTemplate, i + "iap", true);
                        UILabel[] lbls = newIap.GetComponentsInChildren<UILabel>();
                        foreach (UILabel lbl in lbls)
                        {
                            lbl.font = this.mFont;
                            if (lbl.name == "goldmoneylabel")
                            {
                                lbl.text = product["Title"].Value;
                            }
                            else if (lbl.name == "realmoneylabel")
                            {
                                lbl.text = product["PriceWithUnit"].Value;
                            }
                        }

                        ++i;
                    }

                    mIapGoods.Reposition();
                    // Six products fit on a page, rounded up; for example, 13 products give
                    // (13+5)/6 = 3 pages.
                    mIapTauch.mPageCount = (productList.Items.Count+5)/6;
                }
            }
            else
            {
                // This notice reuses ProcessBuyCallback, which orders only if a product ID is
                // pending.
                sMessageBoxInfo info = new sMessageBoxInfo();
                info.text = "您好，充值功能暂时未开放。您可以查看VIP等级特权。";
                info.btnText = string.Empty;
                info.anotherBtnText = string.Empty;
                info.type = MessageBoxType.MB_OkWithoutSel;
                info.callback = new ProcessBoxCallBack(ProcessBuyCallback);
                MessageBoxManager.Instance.MessageBox(info);
            }
            
        }
        
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
    }

    void OnGetChildrenMessage(GameObject childObj)
    {
        if (childObj == null)
        {
            return;
        }

        if (childObj.name == "nextBtn")
        {
            if (mCurSelLevel < 12)
            {
                ++mCurSelLevel;
                UpdateIapDesc();
            }
        }
        else if (childObj.name == "preBtn")
        {
            if (mCurSelLevel > 0)
            {
                --mCurSelLevel;
                UpdateIapDesc();
            }
        }
        else if (childObj.name == "closeBtn")
        {
            UIManager.Instance.CloseUi(name);
        }
        else if (childObj.name == "buyBtn")
        {
            if (GameClient.Instance.ntModule != null)
            {
                Json.JsonProperty productList = GameClient.Instance.ntModule.Products;
                if (productList != null)
                {
                    // The index is parsed from the row two levels above the button, so "4iap"
                    // gives 4, and it is checked against the current list length.
                    int i = int.Parse(childObj.transform.parent.transform.parent.name.Replace("iap", string.Empty));
                    if (i < productList.Items.Count)
                    {
                        Json.JsonProperty product = productList.Items[i];
                        mLastProductID=product["ProductID"].Value;
                        string txt=product["PriceWithUnit"].Value;
                        // An empty price skips the confirmation and starts the order at once.
                        if(txt!=string.Empty)
                        {
                            sMessageBoxInfo info = new sMessageBoxInfo();
                            info.text = "您确定花费" + product["PriceWithUnit"].Value + "购买“" + product["Title"].Value + "”吗？";
                            info.btnText = string.Empty;
                            info.anotherBtnText = "取消";
                            info.type = MessageBoxType.MB_BothWithoutSel;
                            info.callback = new ProcessBoxCallBack(ProcessBuyCallback);
                            MessageBoxManager.Instance.MessageBox(info);
                        }
                        else
                        {
                            ProcessBuyCallback(true,false);
                        }
                    }
                }
            }
        }

    }

    void ProcessBuyCallback(bool IsClickOk, bool isSelect)
    {
        if (IsClickOk)
        {
            // Clearing the ID after ordering means another OK press sends nothing until a new buy
            // click.
            if(mLastProductID!=string.Empty)
            {
                GameClient.Instance.iapGetOrderSerial(mLastProductID);
                mLastProductID = string.Empty;
            }
            
        }
    }


}
