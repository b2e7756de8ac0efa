/*
 * Drives the main in-game HUD: it fills labels from the account, player and main role held by
 * GameClient, reacts to property and task notifications, and routes each button click, delivered
 * to OnGetChildrenMessage by the clicked child's name, to a window, a game request or a submenu
 * slide. Update polls UIManager's shared m_bMainUiChange flag and, when it is set, refreshes the
 * labels and runs LevelChanged before clearing the flag. OpenWindow runs the same sequence itself
 * by raising and lowering that flag around LevelChanged, then sets dungeon mode, the task tracker
 * and the daily-activity button. TaskInfoChanged parses the followed task's link text into
 * mCurlinktype and mCurlinkvalue, which the Task button later hands to
 * LinkTextParser.ProcessLinkEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ObneTra;

/// <summary>
/// Extends MainUIBase and overrides the hooks for opening, closing, property changes, task changes,
/// guide start and dungeon mode.
/// </summary>
public class MobMainUi : MainUIBase
{
    /// <summary>
    /// State of the followed task: TS_CANACC when it is in the can-accept table, TS_FINISH when
    /// completed while the marks' parent is active, TS_ACC for any other accepted task, and TS_NONE
    /// only as the starting value.
    /// </summary>
    private enum TASK_STATE
    {
        TS_NONE,
        TS_CANACC,
        TS_ACC,
        TS_FINISH
    }

    /// <summary>
    /// Second-level submenus slid in and out by their TweenPosition through ShowGroup; the Role,
    /// Social and Team buttons toggle their own submenu and close the other two.
    /// </summary>
    public GameObject lvl2_Role;
    public GameObject lvl2_Social;
    public GameObject lvl2_Team;

    public UILabel mActLabel;
    public UILabel mGoldLabel;
    public UILabel mSilverLabel;
    public UILabel mVipLv;
    public UILabel mName;
    public UILabel mSph;
    public UILabel mLevel;

    /// <summary>
    /// Icon of the followed task; TaskInfoChanged attaches a DungeonIcon to it and points it at the
    /// NPC, dungeon or UI named by the task link.
    /// </summary>
    public UISprite mTaskBtn;
    public UILabel mTaskLabel;

    public UILabel mExpLabel;
    public UIFilledSprite mExpSlider;

    /// <summary>
    /// Head portrait; UpdateMainUI gives it a DungeonIcon that shows the main role's formation head
    /// icon.
    /// </summary>
    public UISprite mImg;

    public GameObject mChat;

    public UISprite mExitBtn;

    /// <summary>
    /// Top-right button group; the UIGrid on its parent is cached in mGrid and repositioned
    /// whenever buttons in that grid are shown or hidden.
    /// </summary>
    public GameObject mGroup_Right_Up;
    /// <summary>
    /// Holder of the task mark sprite kept in mMarkSign; marks are switched on only while this
    /// holder's parent is active.
    /// </summary>
    public GameObject mMarks;
    private UISprite mMarkSign;

    /// <summary>
    /// mLastlinktype keeps the link type from before the latest parse, while mLasttaskid and
    /// mLastTaskState are written only when TaskInfoChanged runs to its end.
    /// </summary>
    private TASK_STATE mCurTaskState = TASK_STATE.TS_NONE;
    private TASK_STATE mLastTaskState = TASK_STATE.TS_NONE;
    private string mLastlinktype = string.Empty;
    /// <summary>
    /// Link type and value of the followed task; both start empty, Parse fills them by reference,
    /// and the Task button and the icon setup read them.
    /// </summary>
    private string mCurlinktype = string.Empty;
    private string mCurlinkvalue = string.Empty;
    private int mLasttaskid = -1;
    /// <summary>
    /// Product id waiting for confirmation; ProcessBuyCallback uses it once and empties it, so a
    /// second OK sends nothing.
    /// </summary>
    private string mLastProductID = string.Empty;

    private bool m_bCanAutoProcessLink = false;
    
    private GameObject mcurlvl1;

    /// <summary>
    /// Grid holding mGroup_Right_Up, taken from that group's parent in Awake.
    /// </summary>
    UIGrid mGrid;

    public GameObject mGogo;
    public GameObject mNoticeTween;
    /// <summary>
    /// Remembered notice state, so LevelChanged can reapply it after it reactivates the whole
    /// hierarchy.
    /// </summary>
    public bool mIsNoticeShow = false;



    /// <summary>
    /// Left-side buttons hidden in dungeon mode; LevelChanged hides them again if they were hidden
    /// before it reactivated everything.
    /// </summary>
    public GameObject mBtns;

    /// <summary>
    /// Board sprites swap between Mob_MainUI_Board and Mob_MainUI_Board_Sel, and the Sel sprites
    /// are enabled, to mark which submenu button is pressed; TweenScaleOnly keeps both sets in
    /// step.
    /// </summary>
    public UISprite lvl2_Role_board;
    public UISprite lvl2_Social_board;
    public UISprite lvl2_Team_board;

    public UISprite lvl2_Role_Sel;
    public UISprite lvl2_Social_Sel;
    public UISprite lvl2_Team_Sel;

    /// <summary>
    /// Gift bag button and its shaking effect, shown or hidden by CheckCanGetGiftBag.
    /// </summary>
    public GameObject mGiftBagObj;
    public GameObject mGiftBagEffect;
    public GameObject mNormalEffect;

    /// <summary>
    /// Daily-activity button; setDailyAction picks its sprite, and the click handler in turn reads
    /// that sprite name to decide what the button does.
    /// </summary>
    public GameObject mDailyActObj;
    public GameObject mDailyActEffect;
    public UISprite mDailyBtnImg;
    public DailyActionType mDailyActType;


    /// <summary>
    /// Runs once before Start: applies the UIManager font to the child labels found at this point,
    /// caches the mark sprite and the grid, and creates the chat layout in a fixed rectangle that
    /// grows downward and scrolls by itself; MobChatManager writes the main-screen chat into it.
    /// </summary>
    void Awake()
    {
        mFont = UIManager.Instance.MyFont;

        UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel label in labels)
        {
            label.font = mFont;
        }

        mMarkSign = mMarks.GetComponentInChildren<UISprite>();
        MobChatManager.Instance.mMainUiChatLayout = new NGUILayout(mChat, new Rect(0.0f, 67.0f, 450.0f, 102.0f));
        MobChatManager.Instance.mMainUiChatLayout.SetDownToward();
        MobChatManager.Instance.mMainUiChatLayout.SetAutoScroll();
        mGrid = mGroup_Right_Up.transform.parent.GetComponent<UIGrid>();
        mTaskLabel.color = Color.white;
        mTaskLabel.effectStyle = UILabel.Effect.Outline;
        mTaskLabel.effectColor = Color.black;
    }

     /// <summary>
     /// Fills the task tracker once at startup; TaskInfoChanged returns early inside a dungeon or
     /// on a map id of 100 or above.
     /// </summary>
     void Start()
    {
         TaskInfoChanged();
    }
    

    /// <summary>
    /// Acts only when the effect object is already active; it then loops and restarts its animation
    /// and every particle system under it, and leaves a hidden effect untouched.
    /// </summary>
    void CheckNormalBtnShow() //是否显示激活“日常”按钮的特效
    {
        if (mNormalEffect.active)
        {
            UnityEngine.Animation mBtnAnimation = mNormalEffect.GetComponentInChildren<UnityEngine.Animation>();
            mBtnAnimation.wrapMode = WrapMode.Loop;
            mBtnAnimation.Play();

            ParticleSystem[] mBtnParticle = mNormalEffect.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem Particle in mBtnParticle)
            {
                Particle.loop = true;
                Particle.Play();
            }
        }

    }

    /// <summary>
    /// The requested state is stored first, so a notice asked for while the parent is hidden is
    /// still remembered and LevelChanged can show it later; the slide tween plays only while the
    /// parent is active.
    /// </summary>
    public void SetNoticeActive(bool isNotice)
    {
        mIsNoticeShow = isNotice;
        if (isNotice)
        {
            if (mNoticeTween.transform.parent.gameObject.active)
            {
                mNoticeTween.SetActiveRecursively(isNotice);
                TweenPosition tween = mNoticeTween.GetComponent<TweenPosition>();
                tween.Play(true);
            }
        }
        else
            mNoticeTween.SetActiveRecursively(false);
    }

    /// <summary>
    /// Shows the gift bag only when UIManager reports a gift and the account is level 5 or higher,
    /// so level 4 with a gift keeps it hidden; the grid is repositioned in both cases because the
    /// button takes a grid slot.
    /// </summary>
    void CheckCanGetGiftBag() //是否弹出礼品栏，并播放摇动特效
    {

        if (UIManager.Instance.mHaveGetGiftBag && GameClient.Instance.MyAccount.mLevel >= 5)
        {
            mGiftBagObj.SetActiveRecursively(true);
            UnityEngine.Animation mGiftAnimation = mGiftBagEffect.GetComponentInChildren<UnityEngine.Animation>();
            mGiftAnimation.wrapMode = WrapMode.Loop;
            mGiftAnimation.Play();

            ParticleSystem[] mGiftParticle = mGiftBagEffect.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem Particle in mGiftParticle)
            {
                Particle.loop = true;
                Particle.Play();
            }
        }
        else
            mGiftBagObj.SetActiveRecursively(false);
        mGrid.Reposition();
    }

    /// <summary>
    /// Below level 20 the shared type is forced to DAT_Unknown and the button is hidden, whatever
    /// was passed. At 20 or above, a shared type still at DAT_Unknown becomes DAT_Normal and
    /// overrides the argument; otherwise the argument is used as given. For example, level 25 with
    /// shared DAT_Unknown and argument DAT_HeroesFight ends with the normal icon and no effect.
    /// </summary>
    public void setDailyAction(DailyActionType actionType)
    {
        if (GameClient.Instance.MyAccount.mLevel < 20)
        {
            UIManager.Instance.mDailyActType = DailyActionType.DAT_Unknown;
            actionType = DailyActionType.DAT_Unknown;
        }
        else if (UIManager.Instance.mDailyActType == DailyActionType.DAT_Unknown)
        {
            UIManager.Instance.mDailyActType = DailyActionType.DAT_Normal;
            actionType = DailyActionType.DAT_Normal;
        }

        // Only boss defence and heroes fight turn the highlight effect on; a value without a case
        // here changes nothing.
        switch (actionType)
        {
            case DailyActionType.DAT_Unknown:
                mDailyActObj.SetActiveRecursively(false);
                setDailyActionEffect(false, actionType);
                break;
            case DailyActionType.DAT_Normal:
                mDailyActObj.SetActiveRecursively(true);
                mDailyBtnImg.spriteName = "actionicon";
                mDailyBtnImg.MakePixelPerfect();
                setDailyActionEffect(false, actionType);
                break;
            case DailyActionType.DAT_DefendBoss:
                mDailyActObj.SetActiveRecursively(true);
                mDailyBtnImg.spriteName = "Mob_DefendBossBtn";
                mDailyBtnImg.MakePixelPerfect();
                setDailyActionEffect(true, actionType);
                break;
            case DailyActionType.DAT_HeroesFight:
                mDailyActObj.SetActiveRecursively(true);
                mDailyBtnImg.spriteName = "Mob_HeroesFight_Icon";
                mDailyBtnImg.MakePixelPerfect();
                setDailyActionEffect(true, actionType);
                break;
        }
    }

    /// <summary>
    /// Activates or hides the effect object; the animation and particles are restarted in loop mode
    /// only when it is turned on for a type other than DAT_Normal.
    /// </summary>
    void setDailyActionEffect(bool isAction, DailyActionType actionType)
    {
        mDailyActEffect.SetActiveRecursively(isAction);
        if (isAction && actionType != DailyActionType.DAT_Normal)
        {
            UnityEngine.Animation mBtnAnimation = mDailyActEffect.GetComponentInChildren<UnityEngine.Animation>();
            mBtnAnimation.wrapMode = WrapMode.Loop;
            mBtnAnimation.Play();

            ParticleSystem[] mBtnParticle = mDailyActEffect.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem Particle in mBtnParticle)
            {
                Particle.loop = true;
                Particle.Play();
            }
        }
    }

    /// <summary>
    /// Polls the shared flag every frame; LevelChanged does nothing while the flag is false, so the
    /// flag is cleared only after it has run.
    /// </summary>
    void Update()
    {
        if (UIManager.Instance.m_bMainUiChange)
        {
            UpdateMainUI();
            LevelChanged();
            UIManager.Instance.m_bMainUiChange = false;
        }
    }

    /// <summary>
    /// Clears the submenu highlights and closes all three submenus before a guide starts.
    /// </summary>
    public override void BeginGuid()
    {
        TweenScaleOnly(string.Empty);
        ShowGroup(lvl2_Role, false);
        ShowGroup(lvl2_Social, false);
        ShowGroup(lvl2_Team, false);
    }

    /// <summary>
    /// Returns without change while the account or the player is missing, so the labels keep their
    /// previous text.
    /// </summary>
    public void UpdateMainUI()
    {
        if (GameClient.Instance.MyAccount == null || GameClient.Instance.MyPlayer == null)
        {
            return;
        }
        

        // Reuses the DungeonIcon already on the head image, or adds one the first time.
        DungeonIcon btn = mImg.gameObject.GetComponent<DungeonIcon>();
        if (btn == null)
        {
            btn = mImg.gameObject.AddComponent<DungeonIcon>();
        }

        btn.icon = mImg;
        btn.mDungeonID = GameClient.Instance.MyMainRole.mRoleID;
        btn.TableID = GameClient.Instance.MyMainRole.mRoleID.ToString();
        btn.mAdjustSize = false;
        btn.TableType = DungeonIcon.enTableType.ett_formationheadicon;
        

        mName.text = GameClient.Instance.MyPlayer.mName;
        mLevel.text = GameClient.Instance.MyAccount.mLevel.ToString();
        // Vitality is shown against the fixed 200 written into the text.
        mActLabel.text = GameClient.Instance.MyAccount.mVitality.ToString() + "/200";

        int goldmoney = GameClient.Instance.MyAccount.mGoldMoney;
        int money = GameClient.Instance.MyAccount.mMoney;
        int sph = GameClient.Instance.MyAccount.mSophisticate;
        // Values above 100000 are shown in whole units of 10000 with the 万 suffix, truncated by
        // integer division: 123456 becomes 12万, while exactly 100000 stays 100000. Silver and the
        // mSph value follow the same rule.
        if (goldmoney > 100000)
        {
            mGoldLabel.text = (goldmoney / 10000).ToString() + "万";
        }
        else
            mGoldLabel.text = goldmoney.ToString();

        if (money > 100000)
        {
            mSilverLabel.text = (money / 10000).ToString() + "万";
        }
        else
            mSilverLabel.text = money.ToString();

        if (sph > 100000)
        {
            mSph.text = (sph / 10000).ToString() + "万";
        }
        else
           mSph.text = sph.ToString();

        mVipLv.text = "VIP" + GameClient.Instance.MyAccount.mVipLevel.ToString();
        mVipLv.MakePixelPerfect();
        UpdateMainUIExpSlider();
    }
    /// <summary>
    /// Multiplying by 1.0f forces float division; for example, 250 of 1000 experience gives 0.25,
    /// shown as 25.00% after a colour tag and filling a quarter of the slider.
    /// </summary>
    public void UpdateMainUIExpSlider()
    {
        float exp = GameClient.Instance.MyMainRole.mCurExperience * 1.0f/ GameClient.Instance.MyMainRole.mMaxExperience;
        mExpLabel.text = string.Format("[ffd130]{0:F2}%",exp*100.0f);
        mExpSlider.fillAmount = exp;
    }
    /// <summary>
    /// Money, gold and vitality changes refresh the whole label set; a guide step change reruns
    /// LevelChanged, which only acts if m_bMainUiChange is already set. Other types are ignored by
    /// the switch.
    /// </summary>
    public override void PlayerPropChanged(ModifiedAttributeType stype, string newval, bool bAdd)
    {
        
        switch (stype)
        {
            case ModifiedAttributeType.MAT_Money:
            case ModifiedAttributeType.MAT_GoldMoney:
            case ModifiedAttributeType.MAT_Vitality:
            {
                UpdateMainUI();
                break;
            }
            case ModifiedAttributeType.MAT_GuideStep:
            {
                LevelChanged();
                break;
            }
            default:
                break;
        }
        // A vitality change is also forwarded, as the new value string, to the MobYXFBUI window
        // while it is visible.
        if (stype == ModifiedAttributeType.MAT_Vitality && UIManager.Instance.isVisible("MobYXFBUI"))
        {
            MobYXFBUI temp = UIManager.Instance.getwindowui("MobYXFBUI") as MobYXFBUI;
            temp.UI_VitalityChanged(newval);
        }
        
    }
    /// <summary>
    /// Calls the base class first, then hides or shows the left button group when it is assigned.
    /// </summary>
    public override void HideLeftBtns(bool bHide)
    {
        base.HideLeftBtns(bHide);
        if (mBtns != null)
        {
            mBtns.SetActiveRecursively(!bHide);
            
        }
    }

    /// <summary>
    /// Plays the group's TweenPosition forward to show it or backward to hide it, and ignores
    /// groups without one. When the group has a child grid, the target x is first set to minus the
    /// grid's width, so a width of 240 slides the group to x = -240, with the target y and z kept.
    /// </summary>
    void ShowGroup(GameObject it, bool bShow)
    {
        TweenPosition reward = it.GetComponent<TweenPosition>();
        if (reward != null)
        {
            UIGrid grid = it.GetComponentInChildren<UIGrid>();
            if (grid  == null)
            {
                reward.Play(bShow);
            	return;
            }
          
    
            reward.to = new Vector3(-grid.width, reward.to.y, reward.to.z);
             
            reward.Play(bShow);

            
        }
    }

    /// <summary>
    /// Updates only the submenu highlights: for the named button, the board sprite swaps to the
    /// other state and the Sel sprite toggles, while the other two are reset to unselected. Any
    /// other name, including empty, clears all three. A board whose sprite is neither known name
    /// keeps its sprite, while its Sel sprite still toggles.
    /// </summary>
    void TweenScaleOnly(string szName)
    {
        if (szName == "Role")
        {
            if (lvl2_Role_board.spriteName == "Mob_MainUI_Board_Sel")
                lvl2_Role_board.spriteName = "Mob_MainUI_Board";
            else if (lvl2_Role_board.spriteName == "Mob_MainUI_Board")
                lvl2_Role_board.spriteName = "Mob_MainUI_Board_Sel";
            
            lvl2_Role_Sel.enabled = !lvl2_Role_Sel.enabled;
            lvl2_Social_board.spriteName = "Mob_MainUI_Board";
            lvl2_Team_board.spriteName = "Mob_MainUI_Board";
            lvl2_Social_Sel.enabled = false;
            lvl2_Team_Sel.enabled = false;
        }
        else if (szName == "Social")
        {
            if (lvl2_Social_board.spriteName == "Mob_MainUI_Board_Sel")
                lvl2_Social_board.spriteName = "Mob_MainUI_Board";
            else if (lvl2_Social_board.spriteName == "Mob_MainUI_Board")
                lvl2_Social_board.spriteName = "Mob_MainUI_Board_Sel";
            
            lvl2_Social_Sel.enabled = !lvl2_Social_Sel.enabled;
            lvl2_Role_board.spriteName = "Mob_MainUI_Board";
            lvl2_Team_board.spriteName = "Mob_MainUI_Board";
            lvl2_Role_Sel.enabled = false;
            lvl2_Team_Sel.enabled = false;
        }
        else if (szName == "Team")
        {
            if (lvl2_Team_board.spriteName == "Mob_MainUI_Board_Sel")
                lvl2_Team_board.spriteName = "Mob_MainUI_Board";
            else if (lvl2_Team_board.spriteName == "Mob_MainUI_Board")
                lvl2_Team_board.spriteName = "Mob_MainUI_Board_Sel";
            
            lvl2_Team_Sel.enabled = !lvl2_Team_Sel.enabled;
            lvl2_Role_board.spriteName = "Mob_MainUI_Board";
            lvl2_Social_board.spriteName = "Mob_MainUI_Board";
            lvl2_Role_Sel.enabled = false;
            lvl2_Social_Sel.enabled = false;
        }
        else
        {
            lvl2_Role_board.spriteName = "Mob_MainUI_Board";
            lvl2_Social_board.spriteName = "Mob_MainUI_Board";
            lvl2_Team_board.spriteName = "Mob_MainUI_Board";
            lvl2_Role_Sel.enabled = false;
            lvl2_Social_Sel.enabled = false;
            lvl2_Team_Sel.enabled = false;
        }
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        UpdateMainUI(); TweenScaleOnly(string.Empty);
        // The flag is raised around LevelChanged only when it is not already set, so a change that
        // is already pending stays set for Update to handle.
        if (UIManager.Instance.m_bMainUiChange == false)
        {
            UIManager.Instance.m_bMainUiChange = true;
            LevelChanged();
            UIManager.Instance.m_bMainUiChange = false;
        }
        // A dungeon or a boss fight hides the left buttons and shows the exit button; otherwise
        // the reverse.
        if (GameClient.Instance.MyDungeon.IsDungeon || GameClient.Instance.MyDungeon.m_FightRender.m_curFightType == eFightType.T_BossFight)
        {
            HideLeftBtns(true);
            ActiveExitDungeonBtn(true);
        }
        else
        {
            HideLeftBtns(false);
            ActiveExitDungeonBtn(false);
        }

        TaskInfoChanged();

        if (GameClient.Instance.MyAccount.mLevel < 20)
        {
            mDailyActType = DailyActionType.DAT_Unknown;
        }
        // The button follows the type held in UIManager, which setDailyAction itself resets below
        // level 20.
        setDailyAction(UIManager.Instance.mDailyActType);

        MobChatManager.Instance.updateTotalMainUiChat();
        GameClient.Instance.hasGift();
        // mGogo and the notice start hidden each time the window opens, while mIsNoticeShow keeps
        // its value.
        mGogo.SetActiveRecursively(false);
        mNoticeTween.SetActiveRecursively(false);
    }

    /// <summary>
    /// Clears the chat layout's content before the base class closes the window.
    /// </summary>
    public override void CloseWindow()
    {
        MobChatManager.Instance.mMainUiChatLayout.ClearLayout();
        base.CloseWindow();
    }

    /// <summary>
    /// Receives clicks from child buttons and switches on the clicked object's name. Any click
    /// first hides an open notice, and clicks are ignored while the dungeon reward or dungeon-over
    /// window is visible. Submenu entries open their window, clear the highlights and close,
    /// through ShowGroup, the object two levels above the button.
    /// </summary>
    private void OnGetChildrenMessage(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        if (mIsNoticeShow)
            SetNoticeActive(false);
        if (UIManager.Instance.isVisible("MobDungeonReward") || UIManager.Instance.isVisible("MobDungeonOver"))
            return;
        switch (obj.name)
        {
            // The button's own submenu is played with the negation of its tween's hasPlayed, so
            // repeated clicks alternate it, and the other two submenus are closed.
            case "Role":
                TweenScaleOnly(obj.name);
                ShowGroup(lvl2_Role, !lvl2_Role.GetComponent<TweenPosition>().hasPlayed);
                ShowGroup(lvl2_Social, false);
                ShowGroup(lvl2_Team, false);
                break;
            case "Social":
                TweenScaleOnly(obj.name);
                ShowGroup(lvl2_Role, false);
                ShowGroup(lvl2_Social, !lvl2_Social.GetComponent<TweenPosition>().hasPlayed);
                ShowGroup(lvl2_Team, false);
                break;
            case "Team":
                TweenScaleOnly(obj.name);
                ShowGroup(lvl2_Role, false);
                ShowGroup(lvl2_Social, false);
                ShowGroup(lvl2_Team, !lvl2_Team.GetComponent<TweenPosition>().hasPlayed);
                break;
            case "1Train":
            {
                UIManager.Instance.OpenUi("MobPeiYangUI", false);
                TweenScaleOnly(string.Empty);
                ShowGroup(obj.transform.parent.parent.gameObject , false);
                break;
            }
            case "1keji":
            {
                UIManager.Instance.OpenUi("MobKejiUI", false);
                TweenScaleOnly(string.Empty);
                ShowGroup(obj.transform.parent.parent.gameObject, false);
                break;
            }
            // A limited task opens the limit window; otherwise the parsed link is processed,
            // except an Npc link with no value, which returns and does nothing.
            case "Task":
                {
                    if (GameClientAssist.Instance().mIsTaskLimit)
                    {
                        UIManager.Instance.OpenUi("MobLimitUI", true);
                    }
                    else
                    {
                        Global.DebugLog(mCurlinktype + "::" + mCurlinkvalue);
                        if (mCurlinktype == "Npc" && mCurlinkvalue == string.Empty)
                        {
                            return;
                        }
                        LinkTextParser.ProcessLinkEvent(mCurlinktype, mCurlinkvalue);
                    }
                    break;
                }
            case "2Enhance":
            {
                UIManager.Instance.OpenUi("MobStrengthUI", false);
                TweenScaleOnly(string.Empty);
                ShowGroup(obj.transform.parent.parent.gameObject, false);
                break;
            }
            case "2buzhen":
            {
                UIManager.Instance.OpenUi("MobFormationUI", false);
                TweenScaleOnly(string.Empty);
                ShowGroup(obj.transform.parent.parent.gameObject, false);
                break;
            }
            // Blocked with a message inside a dungeon or on a map id of 100 or above; the Normal
            // and arena buttons use the same guard.
            case "worldmap":
            {
                if (GameClient.Instance.MyDungeon.IsDungeon)
                {
                    MessageBoxManager.Instance.MessageLabel("副本中......");
                    return;
                }
                if (GameClient.Instance.MyAccount.mMapID >= 100)
                {
                    MessageBoxManager.Instance.MessageLabel("Boss活动中...");
                    return;
                }
                UIManager.Instance.OpenUi("MobWorldMap", false);
                TweenScaleOnly(string.Empty);
                ShowGroup(obj.transform.parent.parent.gameObject, false);
                break;
            }
            case "3Equipment":
            {
                UIManager.Instance.OpenUi("MobRoleUI", false);
                TweenScaleOnly(string.Empty);
                ShowGroup(obj.transform.parent.parent.gameObject, false);
                break;
            }
            case "0Destiny":
            {
                UIManager.Instance.OpenUi("MobDestinyBagUI", false);
                TweenScaleOnly(string.Empty);
                ShowGroup(obj.transform.parent.parent.gameObject, false);
                break;
            }
            case "3zhaomu":
            {
                UIManager.Instance.OpenUi("MobEmployUI", false);
                TweenScaleOnly(string.Empty);
                ShowGroup(obj.transform.parent.parent.gameObject, false);
                break;
            }
            
            case "Normal":
            {
                if (GameClient.Instance.MyDungeon.IsDungeon)
                {
                    MessageBoxManager.Instance.MessageLabel("副本中......");
                    return;
                }
                if (GameClient.Instance.MyAccount.mMapID >= 100)
                {
                    MessageBoxManager.Instance.MessageLabel("Boss活动中...");
                    return;
                }
                UIManager.Instance.OpenUi("MobDailyUI", false);
                break;
            }
            // On a map id of 100 or above this leaves the boss map after a confirmation prompt;
            // otherwise it asks to leave the dungeon only when UIManager allows escape, and
            // otherwise does nothing.
            case "exitBtn":
            {
                if (GameClient.Instance.MyAccount.mMapID >= 100)
                {
                    GameClient.Instance.m_curBossFight.ExitBossMapEx("您确定退出？");
                }
                else if (UIManager.Instance.mCanEscapeDungeon)
                {
                    GameClient.Instance.MyDungeon.ApplyLeaveDungeon();
                }
                break;
            }
            case "0sit":
            {
                GameClient.Instance.practice();
                TweenScaleOnly(string.Empty);
                ShowGroup(obj.transform.parent.parent.gameObject, false);
                break;
            }
            case "HeadImg":
                UIManager.Instance.OpenUi("MobRoleUI", false);
                break;
            case "chatBtn":
                UIManager.Instance.OpenUi("MobChatUI", false);
                break;
            case "chongzhi":
                UIManager.Instance.OpenUi("MobIapUI", false);
                break;
            // Needs level 21, so a level 20 account sees the message and nothing opens.
            case "buymoneyBtn":
                if (GameClient.Instance.MyAccount.mLevel < 21)
                {
                    MessageBoxManager.Instance.MessageLabel("等级不足，21级开放此功能！");
                    return;
                }
                UIManager.Instance.OpenUi("MobBuyMoneyUI", false);
                break;
            // Buys vitality only while purchases remain for today and mCanBuyVitality is set; the
            // flag is cleared before the request, so further clicks send nothing while it stays
            // false.
            case "addtili":
                {
                    Account temp = GameClient.Instance.MyAccount;
                    if (temp != null)
                    {
                        if (temp.mBuyVitalityNum > 0)
                        {
                            if (UIManager.Instance.mCanBuyVitality)
                            {
                                UIManager.Instance.mCanBuyVitality = false;
                                GameClient.Instance.useGoldMoney(UseGoldMoneyTarget.UGMT_BuyVitality, 0, 0);
                            }

                        }
                        else
                        {
                            MessageBoxManager.Instance.MessageLabel("今天的购买次数已经用完。");
                        }
                    }
                    break;
                }
            case "ForumBtn":
                    GameClient.Instance.ntModule.enterAppBBS();
                break;
            case "PersonalCenterBtn":
                    GameClient.Instance.ntModule.enterPlatform();
                break;
            case "settingsBtn":
                UIManager.Instance.OpenUi("MobSettingsUI", false);
                break;
            case "giftbagBtn":
                GameClient.Instance.getGift();
                break;
            // Stores the account's own player index in UIManager as the garden to enter before the
            // garden window opens.
            case "zhuangyuan":
            {
                UIManager.Instance.mEnterGardenPlayerIndex = GameClient.Instance.MyAccount.mPlayerIndex;
                UIManager.Instance.OpenUi("MobGardenUI", false);
                TweenScaleOnly(string.Empty);
                ShowGroup(obj.transform.parent.parent.gameObject, false);
                break;
            }
            case "friend":
            {
                UIManager.Instance.OpenUi("MobFriendUI", false);
                TweenScaleOnly(string.Empty);
                ShowGroup(obj.transform.parent.parent.gameObject, false);
                break;
            }
            case "chongzhilibaoBtn":
            {
                UIManager.Instance.OpenUi("MobActionUI", false);
                break;
            }
            case "taskuiBtn":
            {
                UIManager.Instance.OpenUi("MobTaskUI", false);
                break;
            }
            case "AnnounBtn":
            {
                UIManager.Instance.OpenUi("MobAnnounUI", false);
                break;
            }
            case "4arenaBtn":
                {
                    if (GameClient.Instance.MyDungeon.IsDungeon)
                    {
                        MessageBoxManager.Instance.MessageLabel("副本中......");
                        return;
                    }
                    if (GameClient.Instance.MyAccount.mMapID >= 100)
                    {
                        MessageBoxManager.Instance.MessageLabel("Boss活动中...");
                        return;
                    }
                    UIManager.Instance.OpenUi("MobArenaUI", false);
                    break;
                }
            // 日常活动入口
            case "dailyActBtn":
                {
                    // The sprite chosen by setDailyAction decides the action: the boss-defence
                    // sprite enters the boss fight, the heroes-fight sprite joins that fight, and
                    // any other sprite opens the daily action window. The dungeon and boss-map
                    // checks use break, which also ends the handler.
                    if(GameClient.Instance.MyAccount.mLevel >= 20)
                    {
                        if (GameClient.Instance.MyDungeon.IsDungeon)
                        {
                            MessageBoxManager.Instance.MessageLabel("副本中......");
                            break;
                        }
                        if (GameClient.Instance.MyAccount.mMapID >= 100)
                        {
                            MessageBoxManager.Instance.MessageLabel("Boss活动中...");
                            break;
                        }

                        if (mDailyBtnImg.spriteName == "Mob_DefendBossBtn")
                        {
                            GameClient.Instance.EnterBossFight();
                        }
                        else if (mDailyBtnImg.spriteName == "Mob_HeroesFight_Icon")
                        {
                            GameClient.Instance.joinHeroesFight();
                        }
                        else
                        {
                            UIManager.Instance.OpenUi("MobDailyActionUI", true);
                        }
                    }
                    else
                    {
                        MessageBoxManager.Instance.MessageLabel("等级不足20级，无法打开");
                    }
                    break;
                }
            // 主界面的战队设置  若没有战队则打开申请战队界面，若有战队则直接打开战队界面
            case "tong":
                {
                    if (string.IsNullOrEmpty(GameClient.Instance.MyPlayer.mFamilyName))
                    {
                        UIManager.Instance.OpenUi("MobTongApplyUI", true);
                    }
                    else
                    {
                        UIManager.Instance.OpenUi("MobTongUI", true);
                    }
                    TweenScaleOnly(string.Empty);
                    ShowGroup(obj.transform.parent.parent.gameObject, false);
                    break;
                }
            case "-1Stone":
            {
                UIManager.Instance.OpenUi("MobStoneUI", false);
                TweenScaleOnly(string.Empty);
                ShowGroup(obj.transform.parent.parent.gameObject, false);
                break;
            }

            default:
                break;
        }
    }

    void ProcessBuyCallback(bool IsClickOk, bool isSelect)
    {
        if (IsClickOk && mLastProductID != string.Empty)
        {
            GameClient.Instance.iapGetOrderSerial(mLastProductID);
            mLastProductID = string.Empty;
        }
    }
	
	/// <summary>
	/// Shows the given mark only while the marks' parent is active; otherwise the call has no
	/// effect and the name is not kept.
	/// </summary>
	public override void ChangeOneKeyMark(string markname)
    {
        if (mMarks.transform.parent.gameObject.active)
        {
            mMarks.SetActiveRecursively(true);
            mMarkSign.spriteName = markname;
            mMarkSign.MakePixelPerfect();
        }
    }
   
   /// <summary>
   /// Leaves the tracker untouched inside a dungeon or on a map id of 100 or above. Task id -1
   /// means there is nothing to follow and clears the label; a null task text returns with the
   /// label as it was.
   /// </summary>
   public override void TaskInfoChanged()
    {
        Global.DebugLog("TaskInfoChanged ...........");
        
        if (GameClient.Instance.MyDungeon.IsDungeon)
        {
            return;
        }
        
        if (GameClient.Instance.MyAccount.mMapID >= 100)
        {
            return;
        }
        
        string mtext = TasktraceMsg.Instance.CurOneKeyTaskMessage;
        int taskId = TasktraceMsg.Instance.CurOneKeyTaskId;

        if (taskId == -1)
        {
			mTaskLabel.text = string.Empty;
			
            return;
        }

        if (mtext == null)
        {
            return;
        }
        // The previous type is saved before Parse overwrites mCurlinktype and mCurlinkvalue by
        // reference.
        mLastlinktype = mCurlinktype;
        LinkTextParser parser = new LinkTextParser();
        parser.Parse(mtext, ref mCurlinktype, ref mCurlinkvalue);

        // The icon is found, or added on the first pass, on the task button each time.
        DungeonIcon icon =  mTaskBtn.GetComponent<DungeonIcon>();
        if (icon == null)
        {
            icon = mTaskBtn.gameObject.AddComponent("DungeonIcon") as DungeonIcon;
        }
        // For a traced task, the label is the text between the first '}' and the next '{' of its
        // message, so "{a}Go north{b}" gives "Go north"; the message must contain a '}' for Split
        // to give a second part.
        if (TasktraceMsg.Instance.mTraceDic.ContainsKey(taskId))
        {
            TaskNotify tracetaskinfo = TasktraceMsg.Instance.mTraceDic[taskId];
            Global.DebugLog(tracetaskinfo.mMessage + "<<-----------------------------------------");
            string[] str = tracetaskinfo.mMessage.Split('}');
            string[] str1 = str[1].Split('{');
            mTaskLabel.text = str1[0];
            
            if (TasktraceMsg.Instance.mCurTaskDict.ContainsKey(taskId))
            {
                TaskInfo myinfo = TasktraceMsg.Instance.mCurTaskDict[taskId];
                // A completed task shows the yellowwenhao mark and becomes TS_FINISH; with the
                // marks' parent inactive, the same task is recorded as TS_ACC and no mark is set.
                if (myinfo.mCompleted && mMarks.transform.parent.gameObject.active)
                {
                    mMarks.SetActiveRecursively(true);
                    mMarkSign.spriteName = "yellowwenhao";
                    mMarkSign.MakePixelPerfect();
                    mCurTaskState = TASK_STATE.TS_FINISH;
                }
                else
                {
                    mCurTaskState = TASK_STATE.TS_ACC;
                }
            }
           
        }
        else if (TasktraceMsg.Instance.mCanAcceptDict.ContainsKey(taskId))
        {
            mCurTaskState = TASK_STATE.TS_CANACC;
            TaskCanAcceptInfo mCanAccInfo = TasktraceMsg.Instance.mCanAcceptDict[taskId];
            TTalkNpc talkNpc = null;
            if (mMarks.transform.parent.gameObject.active)
            {
                mMarks.SetActiveRecursively(true);
                mMarkSign.spriteName = "yellowtanhao";
                mMarkSign.MakePixelPerfect();
            }
            // A level requirement above zero puts the required level, in a colour tag, under the
            // task name, sets the limit flag so the Task button opens the limit window, and
            // returns before the icon is set up.
            if (mCanAccInfo.mLevelLimitation > 0)
            {
                mTaskLabel.text = mCanAccInfo.mName + "\n[cd1926]需要" + mCanAccInfo.mLevelLimitation.ToString() + "级[-]";
                GameClientAssist.Instance().mIsTaskLimit = true;
                return;
            }
            else
            {
                // A start NPC missing from the talk NPC table returns early, leaving the label and
                // the icon as the previous pass set them.
                if (TalkNpcTable.Instance.mTalkNpc.ContainsKey(mCanAccInfo.mStartNpc))
                {
                    talkNpc = TalkNpcTable.Instance.mTalkNpc[mCanAccInfo.mStartNpc];
                }
                else
                {
                    return;
                }
                if (talkNpc != null)
                {
                    mTaskLabel.text = mCanAccInfo.mName + "\n去找" + talkNpc.mName;
                    GameClientAssist.Instance().mIsTaskLimit = false;
                }
            }
        }
        
        // Any pass that reaches this point clears the limit flag and configures the icon from the
        // link type.
        GameClientAssist.Instance().mIsTaskLimit = false;
        switch (mCurlinktype)
        {
            case "Npc":
            case "OpenShop":
                icon.mAdjustSize = false;
                // The scale is copied from the board object found two levels up, so the icon
                // matches the board's size.
                mTaskBtn.transform.localScale = mTaskBtn.transform.parent.parent.FindChild("board").localScale;
                icon.mUnLoadAssertWhenDisable = true;
                // Npc, OpenShop and Dungeon links need a numeric link value, because int.Parse
                // throws on anything else. An Npc link may have none (the Task button then does
                // nothing), and the icon's id is left as it was.
                if (mCurlinkvalue != string.Empty)
                {
                    icon.DungeonID = int.Parse(mCurlinkvalue);
                }
                icon.TableType = DungeonIcon.enTableType.ett_talknpc;
                break;
            // Dungeon links parse the value as the dungeon id, OpenUi links pass the raw value as
            // the table id, and any other type only logs a warning and leaves the icon as it was.
            case "Dungeon":
                icon.DungeonID = int.Parse(mCurlinkvalue);
                icon.TableType = DungeonIcon.enTableType.ett_dungeon;
                break;
            case "OpenUi":
                icon.TableID = mCurlinkvalue;
                icon.TableType = DungeonIcon.enTableType.ett_uitask;
                break;
            default:
                Global.DebugLogWarning("not support task link type");
                break;
        }
        
        // When the task window changed the followed task, the link runs once straight away unless
        // MobScreenUI is visible; the flag is cleared first, so it is used up in both cases.
        if (TasktraceMsg.Instance.mChangeTaskIdByTaskUI)
        {
            TasktraceMsg.Instance.mChangeTaskIdByTaskUI = false;
            if (!UIManager.Instance.isVisible("MobScreenUI"))
            {
                LinkTextParser.ProcessLinkEvent(mCurlinktype, mCurlinkvalue);
            }
        }
        // Only passes that reach the end record the last id and state.
        mLasttaskid = taskId;
        mLastTaskState = mCurTaskState;
    }

    /// <summary>
    /// Dungeon mode shows the exit button's parent and hides the top-right group, or the reverse;
    /// the grid is then repositioned and the task tracker refreshed, which itself returns early
    /// inside a dungeon.
    /// </summary>
    public override void ActiveExitDungeonBtn(bool bActive)
    {
        base.ActiveExitDungeonBtn(bActive);
        mExitBtn.transform.parent.gameObject.SetActiveRecursively(bActive);

        mGroup_Right_Up.SetActiveRecursively(!bActive);
        mGrid.Reposition();
        TaskInfoChanged();
    }
    /// <summary>
    /// Does nothing unless the shared flag is set. It activates the whole hierarchy so hidden guide
    /// buttons can be found, hides every guide button except chongzhi, addtili and 3giftbagBtn,
    /// then turns on those listed for the account's guide step in GuideStepTable. Afterwards it
    /// restores the visibility remembered beforehand and reruns the gift, daily-effect and
    /// daily-action checks.
    /// </summary>
    public void LevelChanged()
    {
        if (UIManager.Instance.m_bMainUiChange)
        {
            // Captured before the SetActiveRecursively(true) below changes them, and restored near
            // the end.
            bool bExitBtnVisible = mExitBtn.gameObject.active;
            bool bTop_RightVisible = mGroup_Right_Up.gameObject.active;
            bool bMarksVisible = mMarks.gameObject.active;              
            Account ma = null;
            ma = GameClient.Instance.MyAccount;
            

            bool bVisible = false;
            GameObject task = null;
            if (ma != null)
            {
                // mGogo and mBtns are remembered in the same way and hidden again right after
                // reactivation.
                bool bVisible1 = mGogo.active;
                bool bVisible2 = mBtns.active;
                gameObject.SetActiveRecursively(true);
                if (!bVisible1)
                    mGogo.SetActiveRecursively(false);
                if (!bVisible2)
                    mBtns.SetActiveRecursively(false);
                // Reactivation shows the notice along with everything else, so its remembered
                // state is applied again.
                SetNoticeActive(mIsNoticeShow);
                MobGuideStep[] tempobj = gameObject.GetComponentsInChildren<MobGuideStep>();

                Dictionary<string, MobGuideStep> dict = new Dictionary<string, MobGuideStep>();
                foreach (MobGuideStep obj in tempobj)
                {
                    // Buttons are keyed by object name, so with duplicate names the last one found
                    // wins.
                    dict[obj.name] = obj;
                    if (obj.name == "taskuiBtn")
                    {
                        task = obj.gameObject;
                    }
                    if (obj.name != "chongzhi" && obj.name != "addtili" && obj.name != "3giftbagBtn")
                        obj.gameObject.SetActiveRecursively(false);
                }

                // The allowed buttons for the step are the keys of that step's inner dictionary;
                // names with no matching guide button are skipped, and a step missing from the
                // table leaves only the three exceptions on.
                int guidestep = ma.mGuideStep;
                Dictionary<int, Dictionary<string, int>> dict1 = GuideStepTable.Instance.mGuideStepUILimited;
                Dictionary<string, int> dict2 = null;
                if (dict1 != null && dict1.ContainsKey(guidestep))
                {
                    dict2 = dict1[guidestep];
                    foreach (string str in dict2.Keys)
                    {
                        if (dict.ContainsKey(str))
                        {
                            dict[str].gameObject.SetActiveRecursively(true);
                            if (str == "taskuiBtn")
                                bVisible = true;
                        }
                    }

                }
               

                dict.Clear();

                // Every grid is repositioned after buttons appear or vanish, so the remaining
                // buttons close the gaps.
                UIGrid[] gridArray = gameObject.GetComponentsInChildren<UIGrid>();
                foreach (UIGrid grid in gridArray)
                {
                    grid.Reposition();
                }
            }
            mExitBtn.transform.parent.gameObject.SetActiveRecursively(bExitBtnVisible);
            mGroup_Right_Up.SetActiveRecursively(bTop_RightVisible);
            // The task window button's widgets are hidden unless the guide step allows it, and the
            // button is activated only when the top-right group was visible.
            UIPanel.HideWidgets(task, !bVisible);
            if(bTop_RightVisible)
                task.SetActiveRecursively(bVisible);
            mMarks.SetActiveRecursively(bMarksVisible);
            mGrid.Reposition();

            // Gift bag, daily effect and daily button are handled last because the reactivation
            // above changed their objects.
            CheckCanGetGiftBag();
            CheckNormalBtnShow();
            setDailyAction(UIManager.Instance.mDailyActType);
        }
    }
}
