/*
 * Shows a paged list of game goals with their progress, status and rewards, plus locked rows that
 * preview three features and open a tooltip when clicked. OpenWindow only sends the data request.
 * Once mGoalInfo holds the goals, DisplayInfo builds or reuses one grid row per goal, fills it,
 * and passes the page count to mTauch. CommitAwardString turns one award into colored label text
 * for those rows. OnGetChildrenMessage routes clicks from child objects by their name: it closes
 * the window, claims a goal's award, or opens a feature tooltip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ObneTra;

public class MobTargetSystemUI : UiBase
{
    /// <summary>
    /// Paging control for the grid; DisplayInfo sets its page count and sends it back to the first
    /// page on every refresh.
    /// </summary>
    public MobUITauch mTauch;
    public UIGrid mGrid;
    /// <summary>
    /// Row template that is cloned once per goal index; DisplayInfo deactivates the template itself
    /// so only the clones show.
    /// </summary>
    public GameObject mElement;

    /// <summary>
    /// Goal data read by DisplayInfo and by the getBtn handler; it is dereferenced without a null
    /// check, so it must be assigned with mGoals filled before either runs.
    /// </summary>
    public GameGoalAwardInfo mGoalInfo;

    /// <summary>
    /// Rows keyed by goal index, created the first time an index is needed and reused by later
    /// calls; each row's object name is its index as text.
    /// </summary>
    private Dictionary<int, GameObject> mTargetObjDict = new Dictionary<int, GameObject>();

    /// <summary>
    /// Preview for a locked row: each sprite name becomes a DungeonIcon.TableID and each
    /// description becomes the text of the label under that icon. mLevel is compared with the
    /// account level to decide whether the row stays locked.
    /// </summary>
    public struct mClipInfo
    {
        public int mLevel;
        public string mSpr1;
        public string mSpr2;
        public string mSpr3;

        public string mDesc1;
        public string mDesc2;
        public string mDesc3;
    }
    /// <summary>
    /// Previews keyed 1 to 3 by InitClip; DisplayInfo looks them up by the zero-based goal index.
    /// </summary>
    private Dictionary<int, mClipInfo> mClipDict = new Dictionary<int, mClipInfo>();

    /// <summary>
    /// Tooltip texts keyed 1 to 12, read by the pic click handler; keys 10 to 12 hold empty text.
    /// </summary>
    private Dictionary<int, string> mClickShowDict = new Dictionary<int, string>();

    /// <summary>
    /// Applies the UIManager font to every child label, then fills the two lookup tables used by
    /// DisplayInfo and the click handler.
    /// </summary>
    void Awake()
    {
        mFont = UIManager.Instance.MyFont;
        UILabel[] labels = this.gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel label in labels)
        {
            label.font = mFont;
        }

        InitClip();
    }

    /// <summary>
    /// Fills both tables with fixed data. A row stays locked while mLevel is greater than the
    /// account level, so tip2 (16) stays locked for a level 15 player and unlocks at level 16.
    /// </summary>
    private void InitClip()
    {
        mClipInfo tip1 = new mClipInfo();
        tip1.mLevel = 9;
        tip1.mDesc1 = "仙风云体\n凝气聚气\n9级";
        tip1.mDesc2 = "高山流水\n莫逆之交\n10级";
        tip1.mDesc3 = "九宫八卦\n玄秘阵眼\n15级";
        tip1.mSpr1 = "MobKejiUI";
        tip1.mSpr2 = "MobFriendUI";
        tip1.mSpr3 = "MobFormationUI";

        mClipInfo tip2 = new mClipInfo();
        tip2.mLevel = 16;
        tip2.mDesc1 = "易筋锻骨\n铸体洗髓\n17级";
        tip2.mDesc2 = "同舟共济\n共同进退\n20级";
        tip2.mDesc3 = "技压群雄\n唯我独尊\n20级";
        tip2.mSpr1 = "MobPeiYangUI";
        tip2.mSpr2 = "MobTongUI";
        tip2.mSpr3 = "MobArenaUI";

        mClipInfo tip3 = new mClipInfo();
        tip3.mLevel = 21;
        tip3.mDesc1 = "神魔乱世\n妖邪伏诛\n22级";
        tip3.mDesc2 = "灭世轮回\n逆命战天\n25级";
        tip3.mDesc3 = "闲坐庭前\n花开花落\n30级";
        tip3.mSpr1 = "MobYXFBUI";
        tip3.mSpr2 = "MobDestinyBagUI";
        tip3.mSpr3 = "MobGardenUI";

        mClickShowDict[1] = "大道三千，移山填海。您可以在这里获取越来越强大的攻击技能和仙法增益！";
        mClickShowDict[2] = "玩家互动平台，记住您不是一个人在战斗！";
        mClickShowDict[3] = "八大阵法，妙用无穷。通过阵法切换获取不同增益，阵眼还会带来额外增益加成。";
        mClickShowDict[4] = "修仙先修体，易筋系统让您和您的同伴在这里脱胎换骨！";
        mClickShowDict[5] = "创建或加入一个帮会，和其他玩家一起面对成长路上的各项挑战。";
        mClickShowDict[6] = "强者的天堂，斗者的舞台，劲爆PVP系统。让你徜徉于无尽的战斗之中！";
        mClickShowDict[7] = "弱者的噩梦，强者的福地。挑战强大妖魔，获取高阶装备图纸，看谁是实力与智慧并重的通关达人！";
        mClickShowDict[8] = "观星而知命，谁人掌控命运的锁链。神奇星命，百变搭配；星辰护体，战无不胜。";
        mClickShowDict[9] = "无钱不修仙，庄园是您主要的经济来源之一。您不仅要抓住商机让您的资源卖出好价钱，也要小心梁上君子让您一无所获！";
        mClickShowDict[10] = string.Empty;
        mClickShowDict[11] = string.Empty;
        mClickShowDict[12] = string.Empty;

        mClipDict[1] = tip1;
        mClipDict[2] = tip2;
        mClipDict[3] = tip3;
    }

    /// <summary>
    /// Does not fill the window; it relies on DisplayInfo being called once the requested data has
    /// been stored in mGoalInfo.
    /// </summary>
    public override void OpenWindow()
    {
        base.OpenWindow();
        //请求数据
        //call DisplayInfo after package is received
        GameClient.Instance.getGameGoalAwardInfo();
    }

    /// <summary>
    /// Walks mGoalInfo.mGoals in order and fills one row per goal: either the locked preview or the
    /// goal's title, status mark, claim button, target lines and awards. It then re-lays out the
    /// grid and resets paging. Rows are reused, so every panel and label is set explicitly on each
    /// call.
    /// </summary>
    public void DisplayInfo()
    {
        //total pages
        int pagecount = (mGoalInfo.mGoals.Count + 3) / 4;

        //first disable all
        mElement.SetActiveRecursively(false);

        for (int i = 0; i < mGoalInfo.mGoals.Count; i++)
        {
            //create element
            if (!mTargetObjDict.ContainsKey(i))
            {
                GameObject obj = mGrid.AddChildFromTemplate(mElement, i.ToString(), true);
                mTargetObjDict[i] = obj;
            }

            // GetComponent<MobTargetSystemCompment> assumes the template carries this component;
            // every later field access goes through it.
            MobTargetSystemCompment element = mTargetObjDict[i].GetComponent<MobTargetSystemCompment>();

            GameGoal goal = mGoalInfo.mGoals[i];

            //clip remains
            if (mClipDict.ContainsKey(i) && mClipDict[i].mLevel > GameClient.Instance.MyAccount.mLevel)
            {
                mClipInfo temp = mClipDict[i];

                element.mClip.SetActiveRecursively(true);
                element.mTarget.SetActiveRecursively(false);

                DungeonIcon icon1 = element.mIcon1.GetComponentInChildren<DungeonIcon>();
                DungeonIcon icon2 = element.mIcon2.GetComponentInChildren<DungeonIcon>();
                DungeonIcon icon3 = element.mIcon3.GetComponentInChildren<DungeonIcon>();

                UILabel label1 = element.mIcon1.GetComponentInChildren<UILabel>();
                UILabel label2 = element.mIcon2.GetComponentInChildren<UILabel>();
                UILabel label3 = element.mIcon3.GetComponentInChildren<UILabel>();

                label1.text = temp.mDesc1;
                label1.enabled = true;

                label2.text = temp.mDesc2;
                label2.enabled = true;

                label3.text = temp.mDesc3;
                label3.enabled = true;

                icon1.TableID = temp.mSpr1;
                icon2.TableID = temp.mSpr2;
                icon3.TableID = temp.mSpr3;

                // All three icons resolve their sprite names through the ett_uitask table type.
                icon1.TableType = DungeonIcon.enTableType.ett_uitask;
                icon2.TableType = DungeonIcon.enTableType.ett_uitask;
                icon3.TableType = DungeonIcon.enTableType.ett_uitask;

                continue;
            }
            else
            {
                // Switching the panels back is needed because a reused row may have been locked on
                // an earlier call.
                element.mClip.SetActiveRecursively(false);
                element.mTarget.SetActiveRecursively(true);
            }

            element.mTitle.text = goal.mTitle;

            UILabel btnlabel = element.mBtn.GetComponentInChildren<UILabel>();
            MobUIClickButton btn = element.mBtn.GetComponentInChildren<MobUIClickButton>();

            // The status picks the mark sprite and whether the claim button responds; only
            // Finished leaves it clickable. An unknown status hides the mark and disables the
            // button without touching its text.
            if (goal.mStatus == GameGoalAwardStatus.GGAS_Finished)
            {
                element.mMark.spriteName = "Mob_TargetSystem_Finish";
                element.mMark.enabled = true;

                btnlabel.text = "领 取";
                btn.clickEnabled = true;
            }
            else if (goal.mStatus == GameGoalAwardStatus.GGAS_NotFinished)
            {
                element.mMark.spriteName = "Mob_TargetSystem_Unfinish";
                element.mMark.enabled = true;

                btnlabel.text = "领 取";

                btn.clickEnabled = false;

            }
            else if (goal.mStatus == GameGoalAwardStatus.GGAS_Got)
            {
                element.mMark.spriteName = "Mob_TargetSystem_Finish";
                element.mMark.enabled = true;

                btnlabel.text = "已领取";

                btn.clickEnabled = false;
            }
            else
            {
                element.mMark.enabled = false;

                btn.clickEnabled = false;
            }

            // Gives each text label, in child order, one target. j advances only when a label gets
            // a target, so once the targets run out every remaining label stays empty.
            UILabel[] texts = element.mTexts.GetComponentsInChildren<UILabel>();
            int j = 0;
            foreach (UILabel label in texts)
            {
                label.text = string.Empty;

                string text = string.Empty;

                if (goal.mTargets.Count <= j)
                {
                    continue;
                }

                GameGoalTarget target = goal.mTargets[j];

                //apply color
                if (target.mCurValue == 0)
                {
                    text = "[e5f3f2]";
                }
                else if (target.mCurValue >= target.mMaxValue)
                {
                    text += "[15f158]";
                }
                else
                {
                    text += "[f3390d]";
                }

                // Adds a wording prefix by target type; an unknown type adds nothing, so the label
                // shows only the color and the counter.
                switch (target.mType)
                {
                    case GameGoalType.GGT_BuyItem:
                        text += "在商店购买道具:";
                        break;
                    case GameGoalType.GGT_CombineItem:
                        // mParams[2] chooses the equipment grade wording, with 0 meaning any
                        // grade; values outside 0 to 5 add no prefix.
                        if (target.mParams[2] == 0)
                        {
                            text += "合成任意装备:";
                        }
                        else if (target.mParams[2] == 1)
                        {
                            text += "合成普通装备:";
                        }
                        else if (target.mParams[2] == 2)
                        {
                            text += "合成绿色装备:";
                        }
                        else if (target.mParams[2] == 3)
                        {
                            text += "合成蓝色装备:";
                        }
                        else if (target.mParams[2] == 4)
                        {
                            text += "合成紫色装备:";
                        }
                        else if (target.mParams[2] == 5)
                        {
                            text += "合成橙色装备:";
                        }
                        break;
                    // Same mParams[2] grade scheme as combining, applied to the destiny wording.
                    case GameGoalType.GGT_ComposeDestiny:
                        if (target.mParams[2] == 0)
                        {
                            text += "获得星命:";
                        }
                        else if (target.mParams[2] == 1)
                        {
                            text += "获得普通星命:";
                        }
                        else if (target.mParams[2] == 2)
                        {
                            text += "获得绿色星命:";
                        }
                        else if (target.mParams[2] == 3)
                        {
                            text += "获得蓝色星命:";
                        }
                        else if (target.mParams[2] == 4)
                        {
                            text += "获得紫色星命:";
                        }
                        else if (target.mParams[2] == 5)
                        {
                            text += "获得橙色星命:";
                        }

                        break;
                    case GameGoalType.GGT_CTrain:
                        text += "使用易筋:";
                        break;
                    // mParams[0] holds the dungeon key. A value of 0 adds the any-dungeon wording,
                    // and a non-null DungeonTable entry adds that dungeon's name.
                    case GameGoalType.GGT_Dungeon:
                        if (target.mParams[0] == 0)
                        {
                            text += "通关任意副本:";
                        }

                        TDungeon dun = DungeonTable.Instance.mDungeons[target.mParams[0]];
                        if (dun != null)
                        {
                            text += "通关副本" + dun.mName + ":";
                        }

                        break;
                    case GameGoalType.GGT_HeroDungeon:
                        text += "通关精英副本:";
                        break;
                    case GameGoalType.GGT_KillEnemy:
                        // mParams[0] is the key into RoleTable; a null entry adds no prefix.
                        TRole role = RoleTable.Instance.mRoleInfo[target.mParams[0]];
                        if (role != null)
                        {
                            text += "打败" + role.mName + ":";
                        }
                        break;
                    // LevelUp, StrengthenItem and UpgradeMainSkill build their wording from
                    // mMaxValue as the required amount, e.g. a max of 10 reads as level 10.
                    case GameGoalType.GGT_LevelUp:
                        text += "等级提升到" + target.mMaxValue.ToString() + "级:";
                        break;
                    // A value of 0 in mParams[0] gives the any-companion wording; otherwise that
                    // key names a role from RoleTable.
                    case GameGoalType.GGT_RecruitRole:
                        if (target.mParams[0] == 0)
                        {
                            text += "招募任意伙伴:";

                        }
                        else
                        {
                            TRole role0 = RoleTable.Instance.mRoleInfo[target.mParams[0]];
                            if (role0 != null)
                            {
                                text += "招募" + role0.mName + ":";
                            }
                        }
                        break;
                    case GameGoalType.GGT_StrengthenItem:

                        text += "强化装备" + target.mMaxValue.ToString() + "次:";
                        break;
                    case GameGoalType.GGT_UpgradeMainSkill:

                        text += "主角技能升级" + target.mMaxValue.ToString() + "次:";
                        break;
                    case GameGoalType.GGT_UpgradeMainSkillStep:
                        text += "主角技能升阶:";
                        break;
                    case GameGoalType.GGT_UpgradeSkill:
                        text += "仙术升级:";
                        break;
                    case GameGoalType.GGT_Arena:
                        text += "参与竞技场:";
                        break;
                    default:
                        break;
                }

                // Every filled line ends with current/max, e.g. "3/5", even when no prefix was
                // added.
                text += target.mCurValue.ToString() + "/" + target.mMaxValue.ToString();

                label.text = text;

                j++;
            }

            // Award labels are matched by object name. The title text is fixed, and award0 to
            // award2 show the first three awards. A missing award leaves its label empty, and
            // awards past the third are not shown.
            UILabel[] awards = element.mAwards.GetComponentsInChildren<UILabel>();
            
            foreach (UILabel label in awards)
            {
                label.text = string.Empty;

                if (label.name == "awardtitle")
                {
                    label.text = "[e5f3f2]目标达成奖励:";
                }
                else if (label.name == "award0")
                {
                    if (goal.mAwards.Count >= 1)
                    {
                        label.text = CommitAwardString(goal.mAwards[0]); 
                    }
                }
                else if (label.name == "award1")
                {
                    if (goal.mAwards.Count >= 2)
                    {
                        label.text = CommitAwardString(goal.mAwards[1]);
                    }
                }
                else if (label.name == "award2")
                {
                    if (goal.mAwards.Count >= 3)
                    {
                        label.text = CommitAwardString(goal.mAwards[2]);
                    }
                }
            }
        }

        //reposition
        mGrid.Reposition();

        //touch
        mTauch.PageCount = pagecount;
        // Every refresh returns the paging control to the first page.
        mTauch.CurPage = 0;
        mTauch.SwitchToNextPage(0, false);

    }

    /// <summary>
    /// Returns one award as label text. Most types show a fixed caption followed by mParams[0] as
    /// the amount, using NGUI color tags, where [-] ends the previous color. An unknown type
    /// returns an empty string.
    /// </summary>
    public string CommitAwardString(GameGoalAward award)
    {
        string text = string.Empty;

        switch (award.mType)
        {
            case GameGoalAwardType.GGAT_Credit:
                text += "[e5f3f2]声望[-][ffd130]" + award.mParams[0].ToString();
                break;
            case GameGoalAwardType.GGAT_Experience:
                text += "[e5f3f2]经验[-][ffd130]" + award.mParams[0].ToString();
                break;
            case GameGoalAwardType.GGAT_GoldMoney:
                text += "[ff7f32]元宝" + award.mParams[0].ToString();
                break;
            case GameGoalAwardType.GGAT_Item:
                // mParams[0] and mParams[1] are the two lookup keys and mParams[2] is the
                // quantity. The name is prefixed with the quality color from mColorDict, and an
                // unknown item yields an empty string.
                TItem item = ItemTable.Instance.getItemInfo(award.mParams[0], award.mParams[1]);
                if (item != null)
                {
                    text += UIManager.Instance.mColorDict[item.mQuality] + item.mName + "x" + award.mParams[2].ToString();
                }
                break;
            case GameGoalAwardType.GGAT_Money:
                text += "[e5f3f2]银币[-][ffd130]" + award.mParams[0].ToString();
                break;
            case GameGoalAwardType.GGAT_Sophisticate:
                text += "[e5f3f2]阅历[-][ffd130]" + award.mParams[0].ToString();
                break;
            case GameGoalAwardType.GGAT_Vitality:
                text += "[e5f3f2]体力[-][ffd130]" + award.mParams[0].ToString();
                break;
            default:
                break;
        }

        return text;
    }

    public void OnPageChanged(GameObject obj)
    {
    }

    /// <summary>
    /// Dispatches on the clicked object's name and ignores null; names that match no branch do
    /// nothing.
    /// </summary>
    public void OnGetChildrenMessage(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        if (obj.name == "closeBtn")
        {
            UIManager.Instance.CloseUi(this.name);
        }
        else if (obj.name == "getBtn")
        {
            // The button sits three levels below its row, and that row's name is the goal index
            // assigned in DisplayInfo; the index selects the goal ID sent in the claim request.
            int index = int.Parse(obj.transform.parent.transform.parent.transform.parent.name);
            GameClient.Instance.getGameGoalAward(mGoalInfo.mGoals[index].mID);
        }
        else if (obj.name == "pic")
        {
            // The parent's name is parsed as an index and the third ancestor's as a page, giving
            // the key (page-1)*3+index; page 2, index 1 reads key 4.
            int index = int.Parse(obj.transform.parent.name);

            int page = int.Parse(obj.transform.parent.transform.parent.transform.parent.name);

            string tip = mClickShowDict[((page-1)*3+index)];

            // The tooltip window is fetched and given its text and type before OpenUi, so it opens
            // already showing this entry.
            UiBase ui = UIManager.Instance.getwindowui("MobTipsUI");
            MobTipsUI tips = ui as MobTipsUI;
            tips.TipId = tip;
            tips.TipType = MobTipsUI.enToolTipType.enTT_CommonDesc;
            UIManager.Instance.OpenUi("MobTipsUI", true);
        }
    }
}
