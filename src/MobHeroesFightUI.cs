/*
 * Drives the heroes-fight panel from a HeroesFightInfo in mInfo. OpenWindow requests the fight
 * info and description from GameClient, and DisplayUI renders mInfo into the rank, opponent,
 * loss-streak, record, current-soul and soul-slot labels. Each soul slot is either empty (-1),
 * offering a paid hunt that runs through a confirmation box and ProcessGetSoulCallBack, or filled,
 * offering to install that soul through setupFightSoul. GetNewFightSoul and UpdataSetupState keep
 * mInfo.mSouls and the slot widgets in step. FixedUpdate counts mCDTime down once per second.
 */
using System;
using System.Linq;
using UnityEngine;

using ObneTra;

/// <summary>
/// Widget references for one soul slot; the index into mSouls matches the position in mInfo.mSouls.
/// </summary>
public class MobHeroesFightSoul:MonoBehaviour
{
    public UILabel mBtnName;
    public UILabel mDesc;
    public UILabel mCostGoldMoneyLabel;
    public UILabel mSoulDescLabel;
    public UISprite mIconSpr;
    public UISprite mBoard;
    public GameObject mSoulBtn;
}

public class MobHeroesFightUI : UiBase
{
    public UILabel mCDLabel;
    public UILabel mGoldMoneyLabel;
    public UILabel mGodLikeLabel;
    public UILabel mPhoenixLabel;
    public UILabel mNextRoundFighterLabel;
    public UILabel mPersonalFightDescLabel;
    public UILabel mFightRecordLabel;
    public UILabel mCurSoulLabel;
    public MobHeroesFightSoul[] mSouls;

    /// <summary>
    /// The description sits here when the slot is empty and at mDescPos1, shifted right, when an
    /// icon is shown.
    /// </summary>
    private Vector3 mDescPos0 = new Vector3(0.0f, 31.0f, -5.0f);
    private Vector3 mDescPos1 = new Vector3(55.0f, 31.0f, -5.0f);
    public HeroesFightInfo mInfo = null;
    /// <summary>
    /// Seconds left, taken from mInfo.mColddown in DisplayUI and lowered in FixedUpdate, never
    /// below 0.
    /// </summary>
    private int mCDTime;
    private float deltatm = 0.0f;
    /// <summary>
    /// Remembers which slot opened the confirmation box, because the box callback gets no position.
    /// </summary>
    private int mSelPos = 0;

    void Awake()
    {
        this.mFont = UIManager.Instance.MyFont;
        UILabel[] lbls=this.gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel lbl in lbls)
        {
            lbl.font = this.mFont;
        }
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        GameClient.Instance.getHeroesFightInfo();
        GameClient.Instance.getHeroesFightDesc();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
    }

    /// <summary>
    /// Maps an attribute key to its display word; an unknown key gives an empty string, so the text
    /// just lacks the word.
    /// </summary>
    public string getAttributeName(string txt)
    {
        if(txt=="MA_AddAttackPsyPer")
        {
            return "普攻";
        }
        else if(txt=="MA_AddAttackSkiPer")
        {
            return "绝攻";
        }
        else if(txt=="MA_AddAttackMagPer")
        {
            return "法攻";
        }
        else if(txt=="MA_AddDefensePsyPer")
        {
            return "普防";
        }
        else if (txt == "MA_AddDefenseMagPer")
        {
            return "法防";
        }
        else if (txt == "MA_AddDefenseSkiPer")
        {
            return "绝防";
        }
        else if (txt == "MA_AddDodge")
        {
            return "闪避";
        }
        else if (txt == "MA_AddParry")
        {
            return "格挡";
        }
        else if (txt == "MA_AddHitRate")
        {
            return "命中";
        }
        else if (txt == "MA_AddAntiDefenseRate")
        {
            return "破击";
        }
        else if (txt == "MA_AddLifePer")
        {
            return "生命值";
        }
        return string.Empty;
    }

    public void DisplayDesc(string txt)
    {
        mPersonalFightDescLabel.text = txt;
    }

    public void UpdataDesc(string txt)
    {
        // Appends to the current text instead of replacing it as DisplayDesc does.
        mPersonalFightDescLabel.text=mPersonalFightDescLabel.text+txt;
    }

    /// <summary>
    /// Counts the entries among the first nine of mRoles that are not -1; for example, roles 3,-1,5
    /// followed by six -1 give 2.
    /// </summary>
    private int getOnFormationNumber(FormationInfo info)
    {
        int count=0;
        for(int i=0;i<9;++i)
        {
            if(info.mRoles[i]!=-1)
            {
                ++count;
            }
        }
        return count;
    }
    
    public void DisplayUI()
    {
        UpdateGoldMoneyLabel();
        mCDLabel.text = "结束时间 " + UIManager.Instance.GetCountDownTime(mInfo.mColddown);
        mCDTime = mInfo.mColddown;
        // for display
        string godLikeTxt = "[e5f3f2]连胜榜 ";
        // Entries with rank 0 or below are skipped, but numbering uses the list index, so ranks
        // 5,0,2 print as "1." and "3.".
        for (int i = 0; i < mInfo.mKillsRank.Count; ++i)
        {
            if (mInfo.mKillsRank[i].mRank>0)
            {
                godLikeTxt += (i+1) + "."+mInfo.mKillsRank[i].mName +" [ffd130]" +mInfo.mKillsRank[i].mRank + "[-]连胜 ";
            }
        }
        mGodLikeLabel.text = godLikeTxt;

        string nextRoundText="[e5f3f2]下一轮对手：";
        // An empty opponent name shows the bye text instead of a name and health.
        if(mInfo.mNextFighter==string.Empty)
        {
            nextRoundText+="轮空";
        }
        else
        {
            nextRoundText += "[ffd130]" + mInfo.mNextFighter + "  [-]血量：";
            // Health colour bands are 75 and up, 50–74, 25–49, and below 25; for example, 60 takes
            // the second colour.
            if(mInfo.mNextFighterLife>=75)
            {
                nextRoundText += "[15f158]";
            }
            else if (mInfo.mNextFighterLife >= 50 )
            {
                nextRoundText += "[ffd130]";
            }
            else if (mInfo.mNextFighterLife >=25 )
            {
                nextRoundText += "[ff7200]";
            }
            else
            {
                nextRoundText += "[FF0000]";
            }
            nextRoundText+=mInfo.mNextFighterLife + "%";
        }
        mNextRoundFighterLabel.text = nextRoundText;

        string phoenixText="[e5f3f2]当前    [ffd130]"+mInfo.mStreakLoseNum+ "[-]";
        // A count above 1 uses the streak-loss wording, and 0 or 1 uses the single-loss wording.
        if(mInfo.mStreakLoseNum>1)
        {
            phoenixText+="连败\n";
        }
        else
        {
            phoenixText +="败\n";
        }
        // mStrengthNum is divided by 100 for display, so a value of 500 shows as +5%.
        phoenixText += "涅槃    [ffd130]" + mInfo.mBuffNum + "[-]层\n伤害    [ffd130]+" + (mInfo.mStrengthNum/100) + "%";
        mPhoenixLabel.text = phoenixText;

        string myFightRecord = "[e5f3f2]胜 [ffd130]" + mInfo.mTotalWin + "  [-]败 [ffd130]" + mInfo.mTotalLose
            + "[-]\n最高    [ffd130]" + mInfo.mStreakWinMost
             + "[-]连胜\n当前    [ffd130]" + mInfo.mStreakWinNow
            + "[-]连胜\n声望    [ffd130]" + mInfo.mCridit
            + "[-]\n银币    [ffd130]" + mInfo.mMoney;
        mFightRecordLabel.text = myFightRecord;

        // me fight soul desc
        string curSoulText = "[e5f3f2]当前战魂  ";
        // A current soul of -1 means no soul is active.
        if (mInfo.mCurSoul == -1)
        {
            curSoulText += "无";
        }
        else
        {
            THeroesFightState cur = HeroesFightStateTable.Instance.mHeroesFightStateDict[mInfo.mCurSoul];
            curSoulText += UIManager.Instance.mColorDict[cur.mQuality] + cur.mName +"[-]  " + getAttributeName(cur.mAttribute) + "[ffd130]+" + cur.mEffect + "%[-]剩余 [ffd130]" + mInfo.mCurSoulNumber + "回合[-]";
        }

        // When the server gives no team size, it is counted from the current formation and written
        // back into mInfo, so UpdataSetupState later shows the same figure. If several formations
        // match, the last one wins.
        if(mInfo.mRoleNum<1)
        {
            foreach(FormationInfo info in GameClient.Instance.MyPlayer.CurFormation.mFormations)
            {
                if(info.mFormationID == GameClient.Instance.MyPlayer.CurFormation.mCurFormationID)
                {
                    mInfo.mRoleNum =getOnFormationNumber(info);
                }
            }            
        }

        // Without a survivor count, the whole team is treated as alive.
        if(mInfo.mSurvival<1)
        {
            mInfo.mSurvival=mInfo.mRoleNum;
        }

        curSoulText+= "  队伍人数:[ffd130]"+mInfo.mSurvival+"/"+mInfo.mRoleNum;
        mCurSoulLabel.text = curSoulText;

        // mInfo.mSouls must not hold more entries than the mSouls slot array.
        for (int i = 0; i < mInfo.mSouls.Count; ++i)
        {
            UpdateState(i, mInfo.mSouls[i]);
        }
    }

    public void GetNewFightSoul(int newStateID,int pos)
    {
        // mInfo is updated first so that a later click on this slot reads the new id.
        mInfo.mSouls[pos] = newStateID;
        UpdateState(pos, newStateID);
    }

    public void UpdataSetupState(int newStateID)
    {
        string curSoulText = "[e5f3f2]当前战魂  ";
        if (newStateID == -1)
        {
            curSoulText += "无";
        }
        else
        {
            THeroesFightState cur = HeroesFightStateTable.Instance.mHeroesFightStateDict[newStateID];
            // Installing a soul resets the remaining rounds to that state's full duration.
            mInfo.mCurSoulNumber = cur.mEffectLast;
            curSoulText += UIManager.Instance.mColorDict[cur.mQuality] + cur.mName + "[-]  " + getAttributeName(cur.mAttribute) + "[ffd130]+" + cur.mEffect + "%[-]剩余 [ffd130]" + mInfo.mCurSoulNumber + "回合[-]";
        }
        curSoulText += "  队伍人数:[ffd130]" + mInfo.mSurvival + "/" + mInfo.mRoleNum ;
        mCurSoulLabel.text = curSoulText;

        // Every slot holding the installed id is emptied, so duplicates are all cleared.
        for (int i = 0; i < mInfo.mSouls.Count; ++i)
        {
            if (mInfo.mSouls[i]== newStateID)
            {
                mInfo.mSouls[i] = -1;
                UpdateState(i, -1);
            }
        }
    }

    public void UpdateState(int pos,int stateid)
    {
        // The button text set here ("猎 魂" or "注 入") is compared in OnGetChildrenMessage to pick
        // hunt or install, so the two strings must stay identical.
        if (stateid == -1)
        {
            mSouls[pos].mBoard.enabled = false;
            mSouls[pos].mIconSpr.enabled = false;
            mSouls[pos].mDesc.text = "花[ff7f32]10元宝[-],随机获得一种战魂提升自身实力";
            mSouls[pos].mDesc.transform.localPosition = mDescPos0;
            mSouls[pos].mDesc.enabled = true;
            mSouls[pos].mBtnName.text = "猎 魂";
            mSouls[pos].mCostGoldMoneyLabel.text = "[ff7f32]10元宝";
            mSouls[pos].mCostGoldMoneyLabel.enabled = true;
            mSouls[pos].mSoulBtn.SetActiveRecursively(false);
        }
        else
        {
            THeroesFightState state = HeroesFightStateTable.Instance.mHeroesFightStateDict[stateid];
            mSouls[pos].mBoard.enabled = true;
            mSouls[pos].mIconSpr.enabled = true;
            // The icon is drawn by the DungeonIcon component, keyed by the state's mType from the
            // tech table.
            DungeonIcon icon = mSouls[pos].mIconSpr.GetComponent<DungeonIcon>() as DungeonIcon;
            icon.DungeonID = state.mType;
            icon.TableType = DungeonIcon.enTableType.ett_tec;
            mSouls[pos].mDesc.text=UIManager.Instance.mColorDict[state.mQuality]+state.mName+"[-]\n"+getAttributeName(state.mAttribute)+ "[ffd130]+" + state.mEffect + "%[-]\n持续[ffd130]"+state.mEffectLast+"[-]回合";
            mSouls[pos].mDesc.transform.localPosition = mDescPos1;
            mSouls[pos].mDesc.enabled = true;
            mSouls[pos].mCostGoldMoneyLabel.enabled = false;
            mSouls[pos].mBtnName.text = "注 入";
            mSouls[pos].mSoulBtn.SetActiveRecursively(true);
        }
    }

    public void UpdateGoldMoneyLabel()
    {
        mGoldMoneyLabel.text = "[ff7f32]元宝 " + GameClient.Instance.MyAccount.mGoldMoney; 
    }

    public void UpdateCDTime()
    {
        mCDLabel.text = "结束时间 " + UIManager.Instance.GetCountDownTime(mCDTime, false);
    }

    void OnGetChildrenMessage(GameObject obj)
    {
        string objname=obj.name;
        // close btn
        if (objname == "closeBtn")
        {
            UIManager.Instance.CloseUi(name);
        }
        else if (objname.Contains("getSoulBtn"))
        {// get soul btn
            // The slot index comes from the button name; for example, "getSoulBtn2" gives 2.
            int pos = int.Parse(objname.Replace("getSoulBtn", string.Empty));
            // Reads the first label under the button's parent, which is expected to be the name
            // label that UpdateState writes.
            UILabel btnName = (UILabel)obj.transform.parent.gameObject.GetComponentInChildren<UILabel>();
            int cursoul = mInfo.mSouls[pos];
            if (btnName.text == "猎 魂")
            {
                onStartGetNewFightSoul(pos);
            }
            else if (btnName.text == "注 入")
            {
                GameClient.Instance.setupFightSoul(cursoul);
            }
        }
        else if (obj.transform.parent.name == "SoulBtn")
        {
            int pos = int.Parse(objname.Replace("SoulBtn", string.Empty));
            onStartGetNewFightSoul(pos);
        }
    }

    void onStartGetNewFightSoul(int pos)
    {
        mSelPos = pos;
        sMessageBoxInfo info = new sMessageBoxInfo();
        info.btnText = string.Empty;
        info.anotherBtnText = "取消";
        info.text = "您是否确定花费[ff7f32]10元宝[-]进行猎魂？";
        info.type = MessageBoxType.MB_BothWithoutSel;
        // The request is sent only when the user confirms; cancelling leaves mSelPos set but
        // unused.
        info.callback = new ProcessBoxCallBack(ProcessGetSoulCallBack);
        MessageBoxManager.Instance.MessageBox(info);
    }

    void ProcessGetSoulCallBack(bool IsClickOk, bool isSelect)
    {
        if(IsClickOk)
        {
            GameClient.Instance.getNewFightSoul(mSelPos);
        }
    }

    void FixedUpdate()
    {
        // Time.deltaTime inside FixedUpdate is the fixed step, so whole seconds build up in
        // deltatm.
        deltatm+= Time.deltaTime;
        if (deltatm>1.0f)
        {
            // Subtracting one second instead of resetting keeps the leftover fraction, so drift
            // doesn't build up.
            deltatm -= 1.0f;
            --mCDTime;
            if (mCDTime < 0)
            {
                mCDTime = 0;
            }
            // The countdown keeps running while hidden, but the label is refreshed only when the
            // window is visible.
            if (UIManager.Instance.isVisible(this.gameObject.name))
            {
                UpdateCDTime();
            }
        }
    }

}
