/*
 * Shows the buy-silver window. Awake gives every child label the shared font and keeps the two
 * balance labels, found by object name. OpenWindow asks the client for the gold-use info and sets
 * UIManager's mCanBuyMoney flag. DisplayInfo and DisplayRemainInfo fill the labels from mInfo and
 * the account. The buy button clears mCanBuyMoney before it calls useGoldMoney, so further clicks
 * send nothing until the flag is set true again, as OpenWindow does.
 */
using UnityEngine;

public class MobBuyMoneyUI:UiBase
{
	public UILabel mLuckyLabel;
	public UILabel mCostLabel;
	public UILabel mCommonLabel;
	public UILabel mRemainLabel;
	public ObneTra.UseGoldMoneyInfo mInfo;
	private UILabel mMoneyLabel;
	private UILabel mGoldLabel;
	void Awake()
	{
		mFont = ObneTra.UIManager.Instance.MyFont;
		// Every child label gets the font, but only labels named exactly "moneylabel" and
		// "goldlabel" are kept. UpdateMoneyLabel and UpdateGoldLabel depend on these two fields.
		UILabel[] childs = base.gameObject.GetComponentsInChildren<UILabel>();
		foreach(var child in childs)
		{
			child.font = mFont;
			if(child.name == "moneylabel")
			{
				mMoneyLabel = child;
			}
			else if(child.name == "goldlabel")
			{
				mGoldLabel = child;
			}
		}
	}
	public override void OpenWindow ()
	{
		base.OpenWindow ();
		ObneTra.GameClient.Instance.getUseGoldMoneyInfo(ObneTra.UseGoldMoneyTarget.UGMT_BuyMoney, 0, 0);
		ObneTra.UIManager.Instance.mCanBuyMoney = true;
	}
	public void UpdateMoneyLabel()
	{
		mMoneyLabel.text = "[e5f3f2]银币 [-][ffd130]"+ObneTra.GameClient.Instance.MyAccount.mMoney.ToString ()+"[-]";
	}
	public void UpdateGoldLabel()
	{
		mGoldLabel.text = "[e5f3f2]元宝 [-][ffd130]"+ObneTra.GameClient.Instance.MyAccount.mGoldMoney.ToString ()+"[-]";
	}
	public void DisplayInfo()
	{
		UpdateMoneyLabel ();
		UpdateGoldLabel ();
		// When there is no info, or the info shows no gold used, the window shows the exhausted
		// text and clears the cost, lucky and normal labels.
		if(mInfo == null || mInfo.mGoldMoneyUsed <= 0)
		{
			mCostLabel.text = string.Empty;
			mLuckyLabel.text = string.Empty;
			mCommonLabel.text = string.Empty;
			mRemainLabel.text = "[ffcf00]招财次数已耗尽";
		}
		else
		{
			mCostLabel.text = "[ffcf00]消耗：[-][15f158]本次消耗"+mInfo.mGoldMoneyUsed.ToString()+"元宝[-]";
			mCostLabel.MakePixelPerfect();
			// The lucky reward is the critical multiplier times the normal reward. For example,
			// mCritical 3 with mNormal 1000 shows 3000.
			int luckymoney = mInfo.mCritical*mInfo.mNormal;
			mLuckyLabel.text = "[ffcf00]幸运一击：[-][15f158]暴击获得"+luckymoney.ToString()+"银币奖励";
			mLuckyLabel.MakePixelPerfect();
			mCommonLabel.text = "[ffcf00]普通：[-][15f158]每次招财获得"+mInfo.mNormal.ToString ()+"银币[-]";
			mCommonLabel.MakePixelPerfect();
		}
	}
	public void DisplayRemainInfo()
	{
		mRemainLabel.text = "[ffcf00]剩余次数：[-][15f158]"+ObneTra.GameClient.Instance.MyAccount.mBuyMoneyNum.ToString ()+"次[-]";
		mRemainLabel.MakePixelPerfect();
	}
	public void OnGetChildrenMessage(GameObject childObj)
	{
		if(childObj != null)
		{
			if(childObj.name == "closeBtn")
			{
				ObneTra.UIManager.Instance.CloseUi(base.name);
			}
			else if(childObj.name == "buyBtn")
			{
				ObneTra.Account account = ObneTra.GameClient.Instance.MyAccount;
				if(account != null)
				{
					// With no purchases left, the window shows a message box and does not touch
					// the flag. With purchases left, the flag gates the request.
					if(account.mBuyMoneyNum > 0)
					{
						if(ObneTra.UIManager.Instance.mCanBuyMoney)
						{
							ObneTra.UIManager.Instance.mCanBuyMoney = false;
							ObneTra.GameClient.Instance.useGoldMoney(ObneTra.UseGoldMoneyTarget.UGMT_BuyMoney, 0, 0);
						}
					}
					else
					{
						ObneTra.MessageBoxManager.Instance.MessageLabel("今天的购买次数已经用完。");
					}
				}
			}
		}
	}
}
