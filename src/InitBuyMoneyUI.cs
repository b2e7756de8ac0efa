/*
 * Drives the window for buying silver coins with gold. Opening it asks GameClient for the current
 * offer, and DisplayInfo and DisplayRemainInfo fill the labels from mInfo and the account.
 * DisplayInfo reads mInfo, so mInfo must be set before DisplayInfo is called. The buy button
 * spends gold only while the account has purchases left today, and OnCritical plays shake
 * animations for a critical result.
 */
using UnityEngine;
using ObneTra;

public class InitBuyMoneyUI : UiBase
{
    public UILabel mCurCostLabel;  // 当次消费
    public UILabel mLuckyLabel;  // 运气奖
    public UILabel mCommonLabel; // 普通奖
    public UILabel mRemainLabel; // 今日剩余次数   
    public UISprite mCritical; //暴击特效
    public UseGoldMoneyInfo mInfo = null;


    // Use this for initialization
    void Awake()
    {
        mFont = UIManager.Instance.MyFont;
        // Every child label gets the shared font and starts blank, so nothing shows until the
        // Display methods write to it.
        UILabel[] labelArr = this.gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel label in labelArr)
        {
            label.font = mFont;
            label.text = string.Empty;
        }
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        // The critical sprite starts hidden each time the window opens. The info request is sent
        // for the buy-money target with both extra arguments set to zero.
        mCritical.enabled = false;

        GameClient.Instance.getUseGoldMoneyInfo(UseGoldMoneyTarget.UGMT_BuyMoney, 0, 0);
    }


    public void OnCritical()
    {
        // Each animation is played only if its component exists, so a missing one is skipped.
        Animation anim = ui.gameObject.GetComponent<Animation>();
        if (anim != null)
        {
            anim.Play("Shake");
        }

        if (mCritical != null)
        {
            Animation spriteAnim = mCritical.GetComponent<Animation>();
            if (spriteAnim != null)
            {
                spriteAnim.Play("ShakeScale");
            }
        }
    }

    public void DisplayInfo()
    {
        // The text uses NGUI colour markup, where [rrggbb] starts a colour and [-] returns to the
        // previous one.
        mCurCostLabel.text = "[ffdd8b]本次消耗[-][ffff00]" + mInfo.mGoldMoneyUsed.ToString() + "[-][ffdd8b]元宝[-]";
        mCurCostLabel.enabled = true;

        mLuckyLabel.text = "[ffdd8b]可获得[-][ffff00]" + mInfo.mCritical.ToString() + "倍银币";
        mLuckyLabel.enabled = true;

        mCommonLabel.text = "[ffdd8b]每次获得" + mInfo.mNormal.ToString() + "银币[-]";
        mCommonLabel.enabled = true;
    }

    public void DisplayRemainInfo()
    {
        mRemainLabel.text = "[ffdd8b]" +  GameClient.Instance.MyAccount.mBuyMoneyNum.ToString() + "次[-]";
        mRemainLabel.enabled = true;
    }


    //按钮响应
    public void OnGetChildrenMessage(GameObject childObj)
    {
        if (childObj != null)
        {
            if (childObj.name == "closeBtn")
            {
                UIManager.Instance.CloseUi(this.name);
            }
            else if (childObj.name == "buyBtn")
            {
                Account acc = GameClient.Instance.MyAccount;
                if (null != acc)
                {
                    // A null account does nothing. When no purchases are left, a notice is shown
                    // and no request is sent.
                    if (acc.mBuyMoneyNum > 0)
                    {
                        GameClient.Instance.useGoldMoney(UseGoldMoneyTarget.UGMT_BuyMoney, 0, 0);
                    }
                    else
                    {
                        MessageBoxManager.Instance.MessageLabel("今天的购买次数已经用完。");
                    }
                }
            }
            else if (childObj.name == "buytenBtn")
            {
                // 十连抽取
            }
        }
    }
}
