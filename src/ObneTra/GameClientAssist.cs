/*
 * Shows a prompt box when the player lacks a resource or reaches a purchase limit, then acts on
 * the player's choice. PostEvent refreshes the level-restriction flags, builds the text, buttons
 * and box type from the flag, and registers ProcessEventExCallBack. It also stores the flag in
 * static mCurFlag, which the callback passes to OpenUIByFlag once the player confirms.
 */
using System.Runtime;
using UnityEngine;

namespace ObneTra
{
	/// <summary>
	///游戏助手，可以打开各种界面
	/// </summary>
	public class GameClientAssist
	{
				
		public enum BtnFlag
		{
			enu_none = 0,
			enu_vitality,				//体力
			enu_money,					//银币
			enu_goldmoney,				//元宝
			enu_vitality_num,			//体力次数
			enu_sophisticate,			//阅历
			enu_buy,
		};
		
		public bool mIsTaskLimit = false;
		public static bool m19LevelRestrict = false; //19级限制
		public static bool m21LevelRestrict = false; //21级限制
		/// <summary>
		/// Once the level reaches 21, both static flags are false and this turns false, so later
		/// calls skip the level checks.
		/// </summary>
		bool mRestrict = true;
		
		public static GameClientAssist mSelf = null;
		public static GameClientAssist Instance()
		{
			if (mSelf == null)
				mSelf = new GameClientAssist ();
			return mSelf;
		}

		public void PostEvent(BtnFlag flag, int nGoldMoney)
		{
			if(mRestrict){
				if(GameClient.Instance.MyAccount.mLevel >= 19)
					m19LevelRestrict = false;
				else
					m19LevelRestrict = true;
				
				if(GameClient.Instance.MyAccount.mLevel >= 21)
					m21LevelRestrict = false;
				else
					m21LevelRestrict = true;
				
				// Both flags are false only at level 21 or above.
				if(!m19LevelRestrict && !m21LevelRestrict)
					mRestrict = false;
			}
			
			mCurFlag = flag;
			string strText = string.Empty;
			// enu_none matches no case, so the text stays empty.
			switch(flag)
			{
			case BtnFlag.enu_money:
				strText = "银币不足，是否进入天降奇财界面获取银币？";
				break;
			case BtnFlag.enu_vitality:
				strText = "您可以花费" + nGoldMoney.ToString() + "元宝来购买40体力。\n是否购买？";
				break;
			case BtnFlag.enu_goldmoney:
				strText = "元宝不足，是否进入充值界面获取元宝？";
				break;
			case BtnFlag.enu_vitality_num:
				strText = "今天的购买次数已用尽，充值提升VIP等级之后可以增加购买次数，是否前往？";
				break;
			case BtnFlag.enu_sophisticate:
				strText = "阅历不足，达到19级的时候可以开启副本扫荡功能获得大量阅历。";
				break;
			case BtnFlag.enu_buy:
				strText = "银币不足，达到21级的时候可以开启天降奇财功能获得大量银币";
				break;
			}
			
			sMessageBoxInfo _sInfo = new sMessageBoxInfo();
			switch(flag)
			{
			case BtnFlag.enu_vitality:
			case BtnFlag.enu_money:
			case BtnFlag.enu_goldmoney:
				_sInfo.btnText = "购买";
        		_sInfo.anotherBtnText = "取消";
				break;
			case BtnFlag.enu_vitality_num:
				_sInfo.btnText = "充值";
        		_sInfo.anotherBtnText = "取消";
				break;
			case BtnFlag.enu_sophisticate:
			case BtnFlag.enu_buy:
				_sInfo.btnText = "确定";
        		break;
			}
			
			_sInfo.text = strText;
						
			//用户等级是否满足情况
			if(m19LevelRestrict || m21LevelRestrict)
			{
				// At level 20, m19 is false and m21 is true, so enu_buy gets an OK-only box. From
				// level 21 on, every flag gets the two-button type.
				if(flag == BtnFlag.enu_sophisticate || flag == BtnFlag.enu_buy)
					_sInfo.type = MessageBoxType.MB_OkWithoutSel;
				else
					_sInfo.type = MessageBoxType.MB_BothWithoutSel;
			}
			else
				_sInfo.type = MessageBoxType.MB_BothWithoutSel;
			
			_sInfo.callback = ProcessEventExCallBack;
									
			MessageBoxManager.Instance.MessageBox(_sInfo);
		}
		
		/// <summary>
		/// Shared by all calls: a second PostEvent before the callback runs replaces the flag the
		/// callback will use.
		/// </summary>
		static BtnFlag mCurFlag = BtnFlag.enu_none;
		public static void OpenUIByName(string uiname)
		{
			switch(uiname)
			{
			case "MobXiuXingUI":
				GameClient.Instance.practice();
				break;
			case "MobDungeonBoardUI":
				UIManager.Instance.mIsGetDungeonListFromNotice = true;
				GameClient.Instance.getDungeonList(GameClient.Instance.MyAccount.mMapID); //世界探险
				break;
			case "MobTongUI":
				// A player with an empty family name is sent to the apply screen instead.
				if(string.IsNullOrEmpty(GameClient.Instance.MyPlayer.mFamilyName))
					UIManager.Instance.OpenUi("MobTongApplyUI", true);
				else
					UIManager.Instance.OpenUi("MobTongUI", true);
				break;
			default:
				UIManager.Instance.OpenUi(uiname, true);
				break;
			}
		}
		
		public static void OpenUIByFlag(BtnFlag flag)
		{
			switch(flag)
			{
			case BtnFlag.enu_vitality:
				GameClient.Instance.AddVitality();
				break;
			case BtnFlag.enu_money:
				UIManager.Instance.OpenUi("MobBuyMoneyUI",true);
				break;
			case BtnFlag.enu_goldmoney:
				//接入渠道切换（打开Iap与充值页面）
				UIManager.Instance.OpenUi("MobIapUI",true);
				break;
			case BtnFlag.enu_vitality_num:
				//接入渠道切换（打开Iap与充值页面）
				UIManager.Instance.OpenUi("MobIapUI",true);
				break;
			case BtnFlag.enu_sophisticate:
			case BtnFlag.enu_buy:
				// These two prompts only inform, so confirming just closes the box.
				UIManager.Instance.CloseUi("MobMessageboxUI");
				break;
			}
		}
		
        void ProcessEventExCallBack(bool isOk, bool isSelect)
        {
			if (isOk)
			{
				OpenUIByFlag(mCurFlag);
			}
			// Runs whether the player confirmed or cancelled.
			UIManager.Instance.mCanTrain = true;
		}
	}
}
