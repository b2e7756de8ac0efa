/*
 * Applies server replies and attribute-change notifications to the client's local account, player
 * and main-role models, then refreshes whichever game windows are open. Each handler follows the
 * same pattern: store the server's value, then ask UIManager whether a named window is visible,
 * fetch it with getwindowui, cast it to its window class and call that window's refresh method.
 * Attribute gains are shown as floating labels over the player, or passed to SaveDungonNM while
 * MyDungeon.IsDungeon is true. onUseGoldMoney handles the result of a gold purchase and often
 * sends follow-up requests such as getUseGoldMoneyInfo, whose reply arrives in
 * onGetUseGoldMoneyInfo. The floating find-way marker is created once and afterwards only shown or
 * hidden.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ObneTra
{
    public partial class GameClient
    {
        /// <summary>
        /// Handles one attribute-change notification. mAbsValue is written into the matching model
        /// field as the new total. Where a gain label is built, mValue is the amount shown. Most
        /// cases do nothing at all when the model object they write to is null.
        /// </summary>
        void runNotifyModified(NotifyModified info)
        {
            
            // Attribute types with no case here are ignored. Every case ends in break, so exactly
            // one branch runs per notification.
            switch (info.mModitiedAttribute)
            {
                case ModifiedAttributeType.MAT_GuideStep:
                    {
                        if (m_Account != null)
                        {
                            // Writes the step only when an account exists. Without one, the debug
                            // log and the m_bMainUiChange flag are skipped as well.
                            m_Account.mGuideStep = info.mAbsValue;
                            Global.DebugLog("On guide step changed......" + m_Account.mGuideStep);
                            UIManager.Instance.m_bMainUiChange = true;
                        }
                    }
                    break;
                // 更新天庭副本购买次数
                case ModifiedAttributeType.MAT_BuySkyTempleNum:
                    {
                        if (UIManager.Instance.isVisible("MobSkyTempleUI"))
                        {
                            MobSkyTempleUI init = UIManager.Instance.getwindowui("MobSkyTempleUI") as MobSkyTempleUI;
                            // The new purchase count goes to getRefreshUseGoldMoney only while the
                            // sky temple window is visible. Otherwise the notification has no
                            // effect.
                            getRefreshUseGoldMoney(info.mAbsValue);
                        }
                    }
                    break;
                //Money Change
                case ModifiedAttributeType.MAT_Money:
                    {
                        // Unlike most cases, only the store depends on m_Account. The flag and the
                        // window refresh below still run when the account is null.
                        if (m_Account != null)
                        {
                            m_Account.mMoney = info.mAbsValue;
                        }
                        // The else-if chain below refreshes at most one window: the first visible
                        // one in the order shop, buy money, strength, stone recast, stone combine,
                        // peiyang. If both the shop and the strength window are open, only the
                        // shop label is updated.
                        UIManager.Instance.m_bMainUiChange = true;

                        // 商店
                        if (UIManager.Instance.isVisible("MobShopUI"))
                        {			
                            MobShopUI init = UIManager.Instance.getwindowui("MobShopUI") as MobShopUI;
                            init.UpdateMoneyLabel();
                        }
                        else if (UIManager.Instance.isVisible("MobBuyMoneyUI"))
                        {
                            MobBuyMoneyUI init =
                                UIManager.Instance.getwindowui("MobBuyMoneyUI") as MobBuyMoneyUI;
                            init.UpdateMoneyLabel();
                        }
                        //点化 
                        else if (UIManager.Instance.isVisible("MobStrengthUI"))
                        {
                            MobStrengthUI init = UIManager.Instance.getwindowui("MobStrengthUI") as MobStrengthUI;
                            init.DisplayRoleMoney();
                        }
                        //重投
                        else if (UIManager.Instance.isVisible("MobStoneRecastUI"))
                        {
                            MobStoneRecastUI init = UIManager.Instance.getwindowui("MobStoneRecastUI") as MobStoneRecastUI;
                            init.UpdateMoneyLabel();
                        }
                        //合璧
                        else if (UIManager.Instance.isVisible("MobStoneCombineUI"))
                        {
                            MobStoneCombineUI init = UIManager.Instance.getwindowui("MobStoneCombineUI") as MobStoneCombineUI;
                            init.UpdataMoneyLabel();
                        }
                        else if (UIManager.Instance.isVisible("MobPeiYangUI"))
                        {
                            MobPeiYangUI init = UIManager.Instance.getwindowui("MobPeiYangUI") as MobPeiYangUI;
                            init.UpdateLabelText();
                        }
                        
                    }
                    break;
                // Destiny Fragments Change
                case ModifiedAttributeType.MAT_DestinyFragments:
                    {
                        if (m_Account != null)
                        {
                            // The count is stored first, so the window refresh reads the new
                            // value. Only the bag window is updated when it and the change-destiny
                            // window are both visible, because the checks form an else-if chain.
                            m_Account.mDestinyFragmentNum = info.mAbsValue;
                            if (UIManager.Instance.isVisible("MobDestinyBagUI"))
                            {
                                MobDestinyBagUI bagUI = UIManager.Instance.getwindowui("MobDestinyBagUI") as MobDestinyBagUI;
                                bagUI.UpdateDestinyNum();
                            }
                            else if (UIManager.Instance.isVisible("MobChangeDestinyUI"))
                            {
                                MobChangeDestinyUI bagUI = UIManager.Instance.getwindowui("MobChangeDestinyUI") as MobChangeDestinyUI;
                                bagUI.UpdateDestinyNum();
                            }
                        }
                    }
                    break;
                //GoldMoney Change
                case ModifiedAttributeType.MAT_GoldMoney:
                    {
                        if (m_Account != null)
                        {
                            m_Account.mGoldMoney = info.mAbsValue;
                            UIManager.Instance.m_bMainUiChange = true;
                            // The buy-money window check stands alone, so it refreshes whenever
                            // that window is visible. The heroes-fight and stone-recast checks
                            // after it form their own else-if chain, so at most one of those two
                            // is updated.
                            if (UIManager.Instance.isVisible("MobBuyMoneyUI"))
                            {
                                MobBuyMoneyUI init =
                                    UIManager.Instance.getwindowui("MobBuyMoneyUI") as MobBuyMoneyUI;
                                init.UpdateGoldLabel();
                            }
                            if (UIManager.Instance.isVisible("MobHeroesFightUI"))
                            {
                                MobHeroesFightUI init = UIManager.Instance.getwindowui("MobHeroesFightUI") as MobHeroesFightUI;
                                init.UpdateGoldMoneyLabel();
                            }
                            //重投
                            else if (UIManager.Instance.isVisible("MobStoneRecastUI"))
                            {
                                MobStoneRecastUI init = UIManager.Instance.getwindowui("MobStoneRecastUI") as MobStoneRecastUI;
                                init.UpdateMoneyLabel();
                            }
                        }
                    }
                    break;
                //Credit Change
                case ModifiedAttributeType.MAT_Credit:
                    {
                        // Credit is stored on m_Player rather than m_Account, so this case depends
                        // on the player object and ignores the account.
                        if (m_Player != null)
                        {
                            m_Player.mCredit = info.mAbsValue;
                            UIManager.Instance.m_bMainUiChange = true;
                            // Only a positive change shows a label; a spend still updates the
                            // stored total silently. For example, mAbsValue 1200 with mValue 50
                            // stores 1200 and builds a label reading +50 followed by the unit
                            // text.
                            if (info.mValue > 0)
                            {
                                // The bracketed hex prefix and the [-] suffix are NGUI colour
                                // tags; they set the label colour and end it again.
                                string value = "[8B4513]+" + info.mValue.ToString() + "声望[-]";
                                // Inside a dungeon the text goes to SaveDungonNM instead of
                                // ShowPlayerModified. The same split is repeated for
                                // sophistication, vitality and experience.
                                if (MyDungeon.IsDungeon)
                                {
                                    SaveDungonNM(value);
                                }
                                else
                                {
                                    ShowPlayerModified(value);
                                }
                            }
                        }
                    }
                    break;
                //Sophisticate Change
                case ModifiedAttributeType.MAT_Sophisticate:
                    {
                        if (m_Account != null)
                        {
                            // Same pattern as credit, except the value is stored on m_Account and
                            // the guard checks the account instead of the player.
                            m_Account.mSophisticate = info.mAbsValue;
                            UIManager.Instance.m_bMainUiChange = true;
                            if (info.mValue > 0)
                            {
                                string value = "[1E90FF]+" + info.mValue.ToString() + "阅历[-]";
                                if (MyDungeon.IsDungeon)
                                {
                                    SaveDungonNM(value);
                                }
                                else
                                {
                                    ShowPlayerModified(value);
                                }
                            }
                        }
                    }
                    break;
                //Vitality
                case ModifiedAttributeType.MAT_Vitality:
                    {
                        if (m_Account != null)
                        {
                            // Sends a request for the buy-vitality cost information before storing
                            // the new value. That reply is handled in onGetUseGoldMoneyInfo, which
                            // keeps mGoldMoneyUsed and refreshes one vitality window.
                            getUseGoldMoneyInfo(UseGoldMoneyTarget.UGMT_BuyVitality, 0, 0);
                            // Each of the three window checks below is a separate if, so every
                            // visible window gets refreshed, not only the first one found.
                            m_Account.mVitality = info.mAbsValue;

                            //更新体力显示
                            if(UIManager.Instance.isVisible("MobDungeonBoardUI"))
                            {
                                MobDungeonBoardUI board = UIManager.Instance.getwindowui("MobDungeonBoardUI") as MobDungeonBoardUI;
                                board.UpdateActLabel();
                            }
                            if (UIManager.Instance.isVisible("MobDungeonSao"))
                            {
                                InitMobDungeonSao board = UIManager.Instance.getwindowui("MobDungeonSao") as InitMobDungeonSao;
                                board.UpdateTili();
                            }
                            if (UIManager.Instance.isVisible("MobYXFBUI"))
                            {
                                MobYXFBUI board = UIManager.Instance.getwindowui("MobYXFBUI") as MobYXFBUI;
                                board.UI_VitalityChanged(string.Empty);
                            }
                            UIManager.Instance.m_bMainUiChange = true;
                            // The label is built only for gains; using vitality, which gives a
                            // non-positive mValue, just updates the total.
                            if (info.mValue > 0)
                            {
                                string value = "[EABE46]+" + info.mValue.ToString() + "体力[-]";
                                if (MyDungeon.IsDungeon)
                                {
                                    SaveDungonNM(value);
                                }
                                else
                                {
                                    ShowPlayerModified(value);
                                }
                            }
                        }
                    }
                    break;
                //MainRoleExperience
                case ModifiedAttributeType.MAT_MainRoleExperience:
                    {
                        if (MyMainRole != null)
                        {
                            // Experience is stored on MyMainRole, so this case depends on the main
                            // role existing rather than on the account.
                            MyMainRole.mCurExperience = info.mAbsValue;
                            UIManager.Instance.m_bMainUiChange = true;
                            if (info.mValue > 0)
                            {
                                string value = "[32CD32]+" + info.mValue.ToString() + "经验[-]";
                                if (MyDungeon.IsDungeon)
                                {
                                    SaveDungonNM(value);
                                }
                                else
                                {
                                    ShowPlayerModified(value);
                                }
                            }

                            // 修行界面
                            if(UIManager.Instance.isVisible("MobXiuXingUI"))
                            {
                                // The practice window receives the delta mValue through AddExp,
                                // not the new total. This call is not guarded by the
                                // positive-value check above, so it runs for zero or negative
                                // changes too.
                                UiBase wnd = UIManager.Instance.getwindowui("MobXiuXingUI");
                                if (wnd != null)
                                {
                                    (wnd as MobXiuXingUI).AddExp(info.mValue);
                                }
                            }
                            // 主界面 经验条更新
                            if (UIManager.Instance.isVisible("MobMainUI"))
                            {
                                MobMainUi wnd = UIManager.Instance.getwindowui("MobMainUI") as MobMainUi;
                                // The main window and the raid window checks below are
                                // independent, so each visible one updates its experience display.
                                if (wnd != null) wnd.UpdateMainUIExpSlider();
                            }
                            // 扫荡界面 经验条更新
                            if (UIManager.Instance.isVisible("MobDungeonSao"))
                            {
                                InitMobDungeonSao wnd = UIManager.Instance.getwindowui("MobDungeonSao") as InitMobDungeonSao;
                                if (wnd != null) wnd.UpdateExp();
                            }
                        }
                    }
                    break;
                //MainRoleLevel
                case ModifiedAttributeType.MAT_MainRoleLevel:
                    {
						// Both task lists are requested before the null check, so they are fetched
						// even when MyMainRole is null.
						getTaskList(0);
						getTaskList(1);
                        if (MyMainRole != null)
                        {
                            // The account keeps its level as a short, so the server's int is
                            // narrowed here. The role keeps the full int value.
                            MyAccount.mLevel = (short)info.mAbsValue;
                            MyMainRole.mLevel = info.mAbsValue;
                            // Requests fresh role details for the main role. This runs inside or
                            // outside a dungeon alike.
                            getRoleDetailInfo(MyMainRole.mRoleIndex, true);
                            // Inside a dungeon only isLevelUpInDungeon is set. The main-UI flag,
                            // the message, the level-up window and the guide trigger all belong to
                            // the else branch and are skipped.
                            if (MyDungeon.IsDungeon)
                            {
                                isLevelUpInDungeon = true;
                            }
                            else
                            {
                                UIManager.Instance.m_bMainUiChange = true;
                                MessageBoxManager.Instance.MessageLabel("角色等级提升！");
                                UIManager.Instance.OpenUi("MobLevelUpUI", true);
                                // Passes the new level to the guide processor; the other two
                                // arguments are -1.
                                GuidProcesser.instance.TriggerEvent((int)MyMainRole.mLevel, -1, -1);
                            }
                        }
                    }
                    break;
                //Buy Vitality Number
                case ModifiedAttributeType.MAT_BuyVitalityNum:
                    {
                        if (m_Account != null)
                        {
                            // Stores the purchase count only; no window is refreshed from here.
                            m_Account.mBuyVitalityNum = info.mAbsValue;
                        }
                    }
                    break;
                //Buy Money Number
                case ModifiedAttributeType.MAT_BuyMoneyNum:
                    {
                        if (m_Account != null)
                        {
                            m_Account.mBuyMoneyNum = info.mAbsValue;
                            // The buy-money window is fetched without a visibility check. The
                            // truth test that follows skips the refresh when no window object
                            // comes back.
                            InitBuyMoneyUI init = UIManager.Instance.getwindowui("BuyMoneyUI") as InitBuyMoneyUI;
                            if (init)
                            {
                                init.DisplayRemainInfo();
                            }
                        }
                    }
                    break;
                //Arena Point
                case ModifiedAttributeType.MAT_ArenaPoint:
                    {
                        if (m_Account != null)
                        {
                            // Stored silently with no window refresh; the arena window is not
                            // notified of this change.
                            m_Account.mArenaPoint = info.mAbsValue;
                        }
                    }
                    break;
                //Vip Level
                case ModifiedAttributeType.MAT_VipLevel:
                    {
                        if (m_Account != null)
                        {
                            // A VIP change writes the account field and raises the m_bMainUiChange
                            // flag, with no direct window call.
                            m_Account.mVipLevel = info.mAbsValue;
                            UIManager.Instance.m_bMainUiChange = true;
                        }
                    }
                    break;
                //GoldMoneyPurchased
                case ModifiedAttributeType.MAT_GoldMoneyPurchased:
                    {
                        if (m_Account != null)
                        {
                            // This case and the next one store different fields but both call the
                            // same DisplayIpaInfo when the IAP window is visible.
                            m_Account.mGoldMoneyPurchased = info.mAbsValue;
                            if (UIManager.Instance.isVisible("MobIapUI"))
                            {
                                MobIapUI mw = UIManager.Instance.getwindowui("MobIapUI") as MobIapUI;
                                if (mw != null)
                                {
                                    mw.DisplayIpaInfo();
                                }
                            }
                        }
                    }
                    break;
                //GoldMoneyNeedPurchased
                case ModifiedAttributeType.MAT_GoldMoneyNeedPurchased:
                    {
                        if (m_Account != null)
                        {
                            m_Account.mGoldMoneyNeedPurchased = info.mAbsValue;
                            if (UIManager.Instance.isVisible("MobIapUI"))
                            {
                                MobIapUI mw = UIManager.Instance.getwindowui("MobIapUI") as MobIapUI;
                                if (mw != null)
                                {
                                    mw.DisplayIpaInfo();
                                }
                            }
                        }
                    }
                    break;
                //Arena Rank
                case ModifiedAttributeType.MAT_ArenaRank:
                    {
                        if (m_Player != null)
                        {
                            // Ranking is stored on m_Player, so it depends on the player object
                            // rather than the account.
                            m_Player.mRanking = info.mAbsValue;
                        }
                    }
                    break;
                //Bag Is Max
                case ModifiedAttributeType.MAT_BagIsMax:
                    {
                        // Only a value of exactly 1 turns the main window notice on. Any other
                        // value leaves the notice as it is; it is never switched off here. The
                        // window is fetched without a visibility check.
                        if (info.mValue == 1)
                        {
                            MobMainUi mw = UIManager.Instance.getwindowui("MobMainUI") as MobMainUi;
                            if (mw != null) mw.SetNoticeActive(true);
                        }
                    }
                    break;
            }
        }
        /////////////////////////////////////头顶显示单位/////////////////////////////////////
        //目标位置获得动作
        public void ShowAutoFindWay()
        {
            // The marker object is built only on the first call and kept in mFindWayObject. Later
            // calls take the else branch and just re-enable its sprite.
            if (mFindWayObject == null)
            {
                mFindWayObject = new GameObject();
                mFindWayObject.name = "AutoFindWay";
                mFindWayObject.transform.parent = UIManager.Instance.roleNameRoot.transform;
                mFindWayObject.layer = UIManager.Instance.roleNameRoot.layer;
                // The string overload of AddComponent attaches an NGUI sprite, and its atlas is
                // looked up by name through LoadData.
                UISprite sprite = mFindWayObject.AddComponent("UISprite") as UISprite;
                sprite.atlas = LoadData.Instance.GetAtlasByName("mainuiatlas");
                if (mPlayerObject == null)
                {
                    return;
                }
                //设置屏幕位置
                Vector3 objScreenPos = mPlayerObject.transform.position;
                // Places the marker above the player. The world position goes to the main camera's
                // screen space, is scaled by the UI camera's orthographic size, and is shifted by
                // half the screen so that the origin becomes the screen centre.
                Camera mainCam = Camera.mainCamera;
                if (mainCam)
                {
                    Vector3 ScreenPos = mainCam.WorldToScreenPoint(objScreenPos);
                    ScreenPos.x *= UIManager.Instance.UICamera.orthographicSize;
                    ScreenPos.y *= UIManager.Instance.UICamera.orthographicSize;

                    // For example, with screen position (480, 320), orthographic size 1 and a
                    // 960x640 screen, the marker lands at local (0, 170, 20): centred and 170
                    // units up.
                    mFindWayObject.transform.localPosition =
                        new Vector3(ScreenPos.x - Global.screenWidth / 2,
                    ScreenPos.y - Global.screenHeight / 2 + 170, 20);
                }
                sprite.spriteName = "findway";
                sprite.MakePixelPerfect();
                // ActorFindWay gets the player object as mTarget and is attached to the marker.
                ActorFindWay af = mFindWayObject.AddComponent("ActorFindWay") as ActorFindWay;
                af.mTarget = mPlayerObject;
            }
            else
            {
                // This is the reuse path; it only re-enables the existing sprite and leaves the
                // position and target from the first creation unchanged.
                UISprite mSprite = mFindWayObject.GetComponent<UISprite>();
                if (mSprite != null)
                {
                    mSprite.enabled = true;
                }
            }
        }
        /// <summary>
        /// Hides the marker by disabling its sprite but keeps the object, so the next
        /// ShowAutoFindWay call reuses it. It does nothing when the marker has never been created.
        /// </summary>
        public void StopShowAutoFindWay()
        {
            if (mFindWayObject != null)
            {
                UISprite mSprite = mFindWayObject.GetComponent<UISprite>();
                if (mSprite != null)
                {
                    mSprite.enabled = false;
                }
            }
        }
        /// <summary>
        /// Shows text as a floating label over the player. If there is no player object or no
        /// role-name root, the text is dropped without any fallback.
        /// </summary>
        public void ShowPlayerModified(string szText)
        {
            if (mPlayerObject && UIManager.Instance.roleNameRoot != null)
            {
                // A new object is created under the role-name root on each call, so several gains
                // arriving together produce several separate labels.
                GameObject AddObject = new GameObject();
                AddObject.name = "AddObject";
                AddObject.transform.parent = UIManager.Instance.roleNameRoot.transform;
                AddObject.layer = UIManager.Instance.roleNameRoot.layer;
                UILabel label = AddObject.AddComponent("UILabel") as UILabel;
                label.text = szText;
                label.font = UIManager.Instance.MyFont;
                label.effectStyle = UILabel.Effect.Shadow;
                label.MakePixelPerfect();
                // AddPlayerInfo is given the player object as its target and the first Actor found
                // in the player's children. That actor is null if the player has none.
                AddPlayerInfo up = AddObject.AddComponent("AddPlayerInfo") as AddPlayerInfo;
                up.target = mPlayerObject;
                up.actor = mPlayerObject.GetComponentInChildren<Actor>();
            }
        }
        /// <summary>
        /// Sends a received dungeon list either to a link event or to the dungeon board. Which one
        /// depends on UIManager's mIsGetDungeonListFromNotice flag.
        /// </summary>
        void onGetDungeonList(DungeonInfo[] info)
        {
            if (UIManager.Instance.mIsGetDungeonListFromNotice)
            {
                // The flag is cleared before the list is used, so only this one reply goes to the
                // link path. The next list goes to the board.
                UIManager.Instance.mIsGetDungeonListFromNotice = false;

                // Picks the largest dungeon ID in the list, starting from 0. For example, IDs 3, 7
                // and 5 give 7, which is passed on as the text "7".
                int id = 0;
                for (int i = 0; i < info.Length; i++)
                {
                    if (info[i].mDungeonID > id)
                    {
                        id = info[i].mDungeonID;
                    }
                }

                // An empty list, or one with only non-positive IDs, leaves id at 0, so no link
                // event fires.
                if (id > 0)
                {
                    LinkTextParser.ProcessLinkEvent("Dungeon", id.ToString());
                }
            }
            else if (UIManager.Instance.isVisible("MobDungeonBoardUI"))
            {
                // The board path runs only when the notice flag was not set and the board window
                // is visible. Otherwise the list is discarded.
                MobDungeonBoardUI init = UIManager.Instance.getwindowui("MobDungeonBoardUI") as MobDungeonBoardUI;
                if (init)
                {
                    init.OnGetDungeonList(info);
                }
            }
        }
        /// <summary>
        /// Reacts to a gold purchase result, first by target and then by result code. Any result
        /// without a case for its target gets no reaction. For most targets, not enough gold posts
        /// the enu_goldmoney event through GameClientAssist instead of showing a label.
        /// </summary>
        void onUseGoldMoney(UseGoldMoneyTarget target, UseGoldMoneyResult result)
        {
            switch (target)
            {
                // On success for a bag purchase, the bag is not changed locally; getBagData(0)
                // asks the server for the bag contents again.
                case UseGoldMoneyTarget.UGMT_BuyBagNum:
                    {
                        switch (result)
                        {
                            case UseGoldMoneyResult.UGMR_Unknown:
                                {
                                    MessageBoxManager.Instance.MessageLabel("系统错误，开启失败！");
                                }
                                break;
                            case UseGoldMoneyResult.UGMR_NotEnoughGoldMoney:
                                {
                                    GameClientAssist.Instance().PostEvent(GameClientAssist.BtnFlag.enu_goldmoney, 0);
                                }
                                break;
                            case UseGoldMoneyResult.UGMR_Ok:
                                {
                                    //获取背包信息
                                    getBagData(0);
                                }
                                break;
                        }
                    }
                    break;
                case UseGoldMoneyTarget.UGMT_BuyPractice:
                    {
                        switch (result)
                        {
                            case UseGoldMoneyResult.UGMR_Ok:
                                {
									// The practice window is fetched without a visibility check,
									// so its notice is cleared whenever the window object exists.
									// Then the practice info is requested again.
									MobXiuXingUI wind = UIManager.Instance.getwindowui("MobXiuXingUI") as MobXiuXingUI;
									if(wind != null)
									{
										wind.mNeedNotice = false;
										wind.mNoticeTween.SetActiveRecursively(false);
									}
									
                                    MessageBoxManager.Instance.MessageLabel("购买成功！");
                                    //获取修行信息
                                    getPracticeInfo();
                                }
                                break;
                            case UseGoldMoneyResult.UGMR_NotEnoughGoldMoney:
                                {
                                    GameClientAssist.Instance().PostEvent(GameClientAssist.BtnFlag.enu_goldmoney, 0);
                                }
                                break;
                            case UseGoldMoneyResult.UGMR_UsedOver:
                                {
                                    MessageBoxManager.Instance.MessageLabel("您今天的购买次数已经用光了！");
                                }
                                break;
                            case UseGoldMoneyResult.UGMR_Unknown:
                            case UseGoldMoneyResult.UGMR_Invalid:
                                {
                                    MessageBoxManager.Instance.MessageLabel("系统错误，购买失败！");
                                }
                                break;
                        }
                    }
                    break;
                case UseGoldMoneyTarget.UGMT_BuyArenaPoint:
                    {
                        switch (result)
                        {
                            case UseGoldMoneyResult.UGMR_Unknown:
                                {
                                    MessageBoxManager.Instance.MessageLabel("系统错误，购买失败！");
                                }
                                break;
                            case UseGoldMoneyResult.UGMR_NotEnoughGoldMoney:
                                {
                                    GameClientAssist.Instance().PostEvent(GameClientAssist.BtnFlag.enu_goldmoney, 0);
                                }
                                break;
                            case UseGoldMoneyResult.UGMR_UsedOver:
                                {
                                    MessageBoxManager.Instance.MessageLabel("您今天的购买次数已经用光了！");
                                }
                                break;
                            case UseGoldMoneyResult.UGMR_Ok:
                                {
                                    MessageBoxManager.Instance.MessageLabel("购买成功，竞技场挑战次数增加一次！");
                                    // On success the local arena count is raised by one straight
                                    // away rather than waiting for a new value from the server.
                                    // The arena window then redraws if it is visible.
                                    UIArenaManager.Instance.mArenaInfo.mArenaPoint++;
                                    if (UIManager.Instance.isVisible("MobArenaUI"))
                                    {
                                        MobArenaUI ui = UIManager.Instance.getwindowui("MobArenaUI") as MobArenaUI;
                                        if (ui != null) ui.DisplayOtherInfo();
                                    }
                                }
                                break;
                        }
                    }
                    break;
                case UseGoldMoneyTarget.UGMT_BuyVitality:
                    {
                        // The can-buy flag is set back to true before the result is checked, so it
                        // is reset for every result, including ones with no case below.
                        UIManager.Instance.mCanBuyVitality = true;
                        switch (result)
                        {
                            case UseGoldMoneyResult.UGMR_Unknown:
                                {
                                    MessageBoxManager.Instance.MessageLabel("购买体力失败！");
                                }
                                break;
                            case UseGoldMoneyResult.UGMR_Ok:
                                {
                                    UIManager.Instance.m_bMainUiChange = true;

                                    MessageBoxManager.Instance.MessageLabel("购买体力成功！");
                                }
                                break;
                            case UseGoldMoneyResult.UGMR_NotEnoughGoldMoney:
                                {
                                    GameClientAssist.Instance().PostEvent(GameClientAssist.BtnFlag.enu_goldmoney, 0);
                                }
                                break;
                            case UseGoldMoneyResult.UGMR_Invalid:
                                {
                                    // 体力已满
                                    if (m_Account != null && m_Account.mVitality >= 200)
                                    {
                                        MessageBoxManager.Instance.MessageLabel("体力满");
                                        break;
                                    }
                                }
	                            break;
	                        case UseGoldMoneyResult.UGMR_UsedOver:
	                            {
	                                // Unlike the other targets, running out of vitality purchases
	                                // posts the enu_vitality_num event instead of a label.
	                                GameClientAssist.Instance().PostEvent(GameClientAssist.BtnFlag.enu_vitality_num, 0);
	                            }
	                            break;
                        }
                    }
                    break;
                case UseGoldMoneyTarget.UGMT_ResetHeroDungeon:
                    {
                        switch (result)
                        {
                            case UseGoldMoneyResult.UGMR_Unknown:
                                {
                                    MessageBoxManager.Instance.MessageLabel("系统错误，重置失败！");
                                }
                                break;
                            case UseGoldMoneyResult.UGMR_Ok:
                                {

                                    // After a reset the hero dungeon window is opened again
                                    // through OpenWindow, but only if it is already visible.
                                    if (UIManager.Instance.isVisible("MobYXFBUI"))
                                    {
                                        MobYXFBUI ui = UIManager.Instance.getwindowui("MobYXFBUI") as MobYXFBUI;
                                        if (ui)
                                        {
                                            ui.OpenWindow();
                                        }
                                    }
                                    MessageBoxManager.Instance.MessageLabel("重置英雄副本成功！");
                                }
                                break;
                            case UseGoldMoneyResult.UGMR_NotEnoughGoldMoney:
                                {
                                    GameClientAssist.Instance().PostEvent(GameClientAssist.BtnFlag.enu_goldmoney, 0);
                                }
                                break;
                            case UseGoldMoneyResult.UGMR_Invalid:
                                {
                                    MessageBoxManager.Instance.MessageLabel("重置失败！");
                                }
                                break;
                            case UseGoldMoneyResult.UGMR_UsedOver:
                                {
                                    MessageBoxManager.Instance.MessageLabel("您今天的重置次数已经用完了！");
                                }
                                break;
                        }
                    }
                    break;
                case UseGoldMoneyTarget.UGMT_UpgradeDestinyStep:
                    {
                        // The notice on the destiny window is cleared before the result switch, so
                        // it is cleared for every result, failures included, whenever the window
                        // object exists.
                        MobGetDestinyUI temp = UIManager.Instance.getwindowui("MobGetDestinyUI") as MobGetDestinyUI;
                        if (temp != null)
                        {
                            temp.mNeedNotice = false;
                            temp.mNoticeTween.SetActiveRecursively(false);
                        }
                        switch (result)
                        {
                            case UseGoldMoneyResult.UGMR_Unknown:
                                {
                                    MessageBoxManager.Instance.MessageLabel("召唤失败");
                                }
                                break;
                            case UseGoldMoneyResult.UGMR_Ok:
                                {
                                    //武星招人成功，刷新武星招人界面
                                    getComposeInfo();

                                    //刷新一次招武星信息
                                    getUseGoldMoneyInfo(UseGoldMoneyTarget.UGMT_UpgradeDestinyStep, 0, 0);

                                    // Before this message, the compose info and the summon cost
                                    // info are both requested again. After it, the one-key buy
                                    // helper is resumed, and mIsFifthStar is then set on it.
                                    MessageBoxManager.Instance.MessageLabel("召唤成功");

                                    //一键购买首席武星
                                    MobGetDestinyUI.OneKeyBuyStar.Instance().Resum();
                                    MobGetDestinyUI.OneKeyBuyStar.Instance().mIsFifthStar = true;
                                }
                                break;
                            case UseGoldMoneyResult.UGMR_NotEnoughGoldMoney:
                                {
                                    GameClientAssist.Instance().PostEvent(GameClientAssist.BtnFlag.enu_goldmoney, 0);
                                }
                                break;
                            case UseGoldMoneyResult.UGMR_Invalid:
                                {
                                    MessageBoxManager.Instance.MessageLabel("当前已是‘武曲’，不需要召唤");
                                }
                                break;
                            case UseGoldMoneyResult.UGMR_UsedOver:
                                {
                                    MessageBoxManager.Instance.MessageLabel("您今天的召唤次数已经用完了！");
                                }
                                break;
                        }
                    }
                    break;
                case UseGoldMoneyTarget.UGMT_BuyMoney:
                    {
                        // Like the vitality case, the buy-money flag is reset before the result
                        // switch, so it is reset for every result.
                        UIManager.Instance.mCanBuyMoney = true;
                        switch (result)
                        {
                            case UseGoldMoneyResult.UGMR_Unknown:
                                {
                                    MessageBoxManager.Instance.MessageLabel("购买银币失败！");
                                }
                                break;
                            case UseGoldMoneyResult.UGMR_Ok:
                                {
                                    UIManager.Instance.m_bMainUiChange = true;

                                    //刷新 银币获取信息
                                    getUseGoldMoneyInfo(UseGoldMoneyTarget.UGMT_BuyMoney, 0, 0);

                                    MessageBoxManager.Instance.MessageLabel("购买银币成功！");
                                }
                                break;
                            case UseGoldMoneyResult.UGMR_NotEnoughGoldMoney:
                                {
                                    GameClientAssist.Instance().PostEvent(GameClientAssist.BtnFlag.enu_goldmoney, 0);
                                }
                                break;
                            case UseGoldMoneyResult.UGMR_Invalid:
                                {
                                    MessageBoxManager.Instance.MessageLabel("今天的购买次数已经用完。");
                                }
                                break;
                            case UseGoldMoneyResult.UGMR_Critical:
                                {
                                    // A critical purchase is handled like a normal success: it
                                    // raises the main-UI flag and requests the buy-money info
                                    // again. Only the message is different.
                                    UIManager.Instance.m_bMainUiChange = true;

                                    //刷新 银币获取信息
                                    getUseGoldMoneyInfo(UseGoldMoneyTarget.UGMT_BuyMoney, 0, 0);

                                    MessageBoxManager.Instance.MessageLabel("天降奇财，招财获得多倍奖励。");
                                }
                                break;
                            case UseGoldMoneyResult.UGMR_UsedOver:
                                {
                                    MessageBoxManager.Instance.MessageLabel("您今天的购买次数已经用完了！");
                                }
                                break;
                        }
                    }
                    break;
                case UseGoldMoneyTarget.UGMT_ClearArenaColddown:
                    {
                        switch (result)
                        {
                            case UseGoldMoneyResult.UGMR_Ok:
                                {
                                    // On success the arena cooldown is zeroed locally. Unknown and
                                    // used-over results have no case here, so they produce no
                                    // message.
                                    UIArenaManager.Instance.mFightCDTime = 0;
                                    MessageBoxManager.Instance.MessageLabel("清除成功");
                                }
                                break;
                            case UseGoldMoneyResult.UGMR_Invalid:
                                {
                                    MessageBoxManager.Instance.MessageLabel("不需要使用元宝");
                                }
                                break;
                            case UseGoldMoneyResult.UGMR_NotEnoughGoldMoney:
                                {
                                    MessageBoxManager.Instance.MessageLabel("元宝不足");
                                }
                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Shows the cost information for a gold purchase in the window that uses it. The meaning
        /// of mNormal, mCritical and mGoldMoneyUsed depends on the target: for practice mNormal is
        /// the bonus, for hero dungeon reset it is the resets left. Targets not listed are ignored.
        /// </summary>
        void onGetUseGoldMoneyInfo(UseGoldMoneyTarget target, UseGoldMoneyInfo info)
        {
            if (target == UseGoldMoneyTarget.UGMT_UpgradeDestinyStep)
            {
                if (UIManager.Instance.isVisible("MobGetDestinyUI"))
                {
                    MobGetDestinyUI destinyui = UIManager.Instance.getwindowui("MobGetDestinyUI") as MobGetDestinyUI;
                    if (destinyui)
                    {
                        //銀幣標籤
                        destinyui.DisplayIBLabel(info.mNormal, info.mCritical);
                    }
                }
            }
            else if (target == UseGoldMoneyTarget.UGMT_BuyVitality)
            {
                // The cost is kept in mGoldMoneyUsed even when no vitality window is visible, so
                // it is still available after the window checks.
                mGoldMoneyUsed = info.mGoldMoneyUsed;

                // Only the first visible window among raid, dungeon board and hero dungeon
                // receives the critical value and the cost.
                if (UIManager.Instance.isVisible("MobDungeonSao"))
                {
                    InitMobDungeonSao uitili = UIManager.Instance.getwindowui("MobDungeonSao") as InitMobDungeonSao;
                    if (uitili)
                    {
                        uitili.UpdateIBTili(info.mCritical, info.mGoldMoneyUsed);
                    }
                }
                else if (UIManager.Instance.isVisible("MobDungeonBoardUI"))
                {
                    MobDungeonBoardUI uitili = UIManager.Instance.getwindowui("MobDungeonBoardUI") as MobDungeonBoardUI;
                    if (uitili)
                    {
                        uitili.UpdateIBTili(info.mCritical, info.mGoldMoneyUsed);
                    }
                }
                else if (UIManager.Instance.isVisible("MobYXFBUI"))
                {
                    MobYXFBUI uitili = UIManager.Instance.getwindowui("MobYXFBUI") as MobYXFBUI;
                    if (uitili)
                    {
                        uitili.UpdateIBTili(info.mCritical, info.mGoldMoneyUsed);
                    }
                }
            }
            else if (target == UseGoldMoneyTarget.UGMT_BuyPractice)
            {
                if (UIManager.Instance.isVisible("MobXiuXingUI"))
                {
                    // The window is fetched after the visibility check, but the cast result is
                    // used without a null test. Cost and bonus are written to it before
                    // DisplayCostGoldMoney reads them.
                    MobXiuXingUI uitili = UIManager.Instance.getwindowui("MobXiuXingUI") as MobXiuXingUI;

                    // 需要花费的元宝数
                    uitili.mBuyPracticeCost = info.mGoldMoneyUsed;
                    // 附加获得修为
                    uitili.mBuyExpNumber = info.mNormal;

                    // 更新界面
                    uitili.DisplayCostGoldMoney();
                }
            }
            else if (target == UseGoldMoneyTarget.UGMT_BuyArenaPoint)
            {
                if (UIManager.Instance.isVisible("MobArenaUI"))
                {
                    MobArenaUI ui = UIManager.Instance.getwindowui("MobArenaUI") as MobArenaUI;
                    if (ui != null)
                    {
                        // A positive mNormal passes the cost on to ProcessOnBuyArenaTime, and zero
                        // shows the purchases-over warning. A negative mNormal matches neither
                        // branch, so nothing happens.
                        if (info.mNormal > 0)
                        {
                            ui.ProcessOnBuyArenaTime(info.mGoldMoneyUsed);
                        }
                        else if (info.mNormal == 0)
                        {
                            ui.WaringBuyArenaTimeOver();
                        }
                    }
                }
            }
            else if (target == UseGoldMoneyTarget.UGMT_ResetHeroDungeon)
            {
                if (UIManager.Instance.isVisible("MobYXFBUI"))
                {
                    MobYXFBUI yxfbui = UIManager.Instance.getwindowui("MobYXFBUI") as MobYXFBUI;
                    if (yxfbui)
                    {
                        // Cost and remaining resets are set before UpdateResetDungeonLabel, which
                        // runs after both fields are written.
                        yxfbui.mResetIBNum = info.mGoldMoneyUsed;
                        yxfbui.mLeftResetTime = info.mNormal;
                        yxfbui.UpdateResetDungeonLabel();
                    }
                }
            }
            else if (target == UseGoldMoneyTarget.UGMT_BuyMoney)
            {
                // Both buy-money windows are checked separately, so each visible one refreshes.
                // The same steps run for each.
                if (UIManager.Instance.isVisible("BuyMoneyUI"))
                {
                    InitBuyMoneyUI init = UIManager.Instance.getwindowui("BuyMoneyUI") as InitBuyMoneyUI;
                    if (init)
                    {
                        init.DisplayRemainInfo();
                        // If any of the three fields is -1, the window keeps its previous mInfo,
                        // yet DisplayInfo still runs. For example, a reply with mNormal -1 redraws
                        // the old values.
                        if (info.mCritical != -1 && info.mGoldMoneyUsed != -1 && info.mNormal != -1)
                        {
                            init.mInfo = info;
                        }
                        init.DisplayInfo();
                    }
                }

                if (UIManager.Instance.isVisible("MobBuyMoneyUI"))
                {
                    MobBuyMoneyUI init = UIManager.Instance.getwindowui("MobBuyMoneyUI") as MobBuyMoneyUI;
                    if (init)
                    {
                        init.DisplayRemainInfo();
                        if (info.mCritical != -1 && info.mGoldMoneyUsed != -1 && info.mNormal != -1)
                        {
                            init.mInfo = info;
                        }
                        init.DisplayInfo();
                    }
                }
            }
            else if (target == UseGoldMoneyTarget.UGMT_BuyBagNum)
            {
                if (UIManager.Instance.isVisible("MobRoleUI"))
                {
                    MobRoleUI init = UIManager.Instance.getwindowui("MobRoleUI") as MobRoleUI;
                    // Passes the cost and mCritical to the role window's bag-space handler. The
                    // cast result is used without a null test.
                    init.ProcessBuyItemSpace(info.mGoldMoneyUsed, info.mCritical);
                }
            }
        }
        /// <summary>
        /// Handles one raid result. The raid window is fetched without a visibility check, and the
        /// reply is dropped if that window does not exist.
        /// </summary>
        void onRaidsDungeon(RaidsResult result)
        {
            InitMobDungeonSao mw = UIManager.Instance.getwindowui("MobDungeonSao") as InitMobDungeonSao;
            if (mw == null) return;

            // Failures cancel the raid with a message; the not-passed and unknown results share
            // the same message. A finished result does nothing, and Ok hands the whole result to
            // the window to show.
            switch (result.mResult)
            {
                case RaidsDungeonResult.RDR_NoMoreSpace:
                    {
                        mw.OnCancel("背包没空间了！无法继续扫荡！");
                    }
                    break;
                case RaidsDungeonResult.RDR_NoMoreVitality:
                    {
                        mw.OnCancel("没体力了！无法继续扫荡！");
                    }
                    break;
                case RaidsDungeonResult.RDR_NotPass:
                    {
                        mw.OnCancel("系统错误！");
                    }
                    break;
                case RaidsDungeonResult.RDR_Unknown:
                    {
                        mw.OnCancel("系统错误！");
                    }
                    break;
                case RaidsDungeonResult.RDR_Finished:
                    break;
                case RaidsDungeonResult.RDR_Ok:
                    {
                        mw.OnDisplaySingleResult(result);
                    }
                    break;
            }
        }
        /// <summary>
        /// Sends destiny bag contents to a window chosen by bagIdx. Index 1 goes to the summon
        /// window and index 0 to the bag or change window. Any other index is ignored, as is a list
        /// whose window is not visible.
        /// </summary>
        void onGetDestinyBagData(int bagIdx, List<Item> items)
        {
            if(bagIdx == 1)
            {
                if (UIManager.Instance.isVisible("MobGetDestinyUI"))
                {
                    MobGetDestinyUI ui = UIManager.Instance.getwindowui("MobGetDestinyUI") as MobGetDestinyUI;
                    // The list reference itself is assigned to the window, so the window and the
                    // caller share the same List object.
                    ui.mItems = items;
                    ui.DisplayDestinyWindow();
                }
            }
            else if (bagIdx == 0)
            {
                //展开武星包裹
                if (UIManager.Instance.isVisible("MobDestinyBagUI"))
                {
                    // Only the first visible window receives the items: the destiny bag window
                    // first, then the change-destiny window.
                    MobDestinyBagUI ui = UIManager.Instance.getwindowui("MobDestinyBagUI") as MobDestinyBagUI;
                    ui.mItems = items;
                    ui.DisplaySpaces();
                }
                else if (UIManager.Instance.isVisible("MobChangeDestinyUI"))
                {
                    MobChangeDestinyUI ui = UIManager.Instance.getwindowui("MobChangeDestinyUI") as MobChangeDestinyUI;
                    ui.mItems = items;
                    ui.DisplaySpaces();
                }
            }
        }
    }
}
