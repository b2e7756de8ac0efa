/*
 * Shows a skill-upgrade panel with one fixed role-skill row and a grid of passive-skill rows
 * cloned from a template. OpenWindow sends three requests, and the panel waits for both the
 * passive-skill list (DisplaySkillInfo) and the role skill (OnRoleSkillInfo) before UpdateArrange
 * rebuilds the rows. mTechs maps each row object to its skill ID, and the click handler uses it to
 * choose between a role or passive upgrade and a tooltip. A click that sends an upgrade records
 * the row in mUpdateIconNumber, and the next rebuild plays the success effect on that row.
 */
using UnityEngine;
using System.Collections.Generic;
using ObneTra;

public class MobKejiUI : UiBase
{
    public UILabel mLabelYueLi;
    public UILabel mLabelCd;
    public UILabel mLabelCdGold;
    public UIGrid mGridObject;
    public UILabel mDesc;
    public GameObject mElementTemplate;
    public MobUITauch mTauchPanel;
    public GameObject mRoleSkill;
    public GameObject mEffectPrefab;

    /// <summary>
    /// Filled by OnRoleSkillInfo and drawn into the mRoleSkill row, which is reused across
    /// rebuilds.
    /// </summary>
    RoleSkillInfo m_RoleSkill;

    /// <summary>
    /// Both readiness flags are reset in OpenWindow, and UpdateArrange does nothing until both are
    /// true again.
    /// </summary>
    bool m_PassiveSkillInfoReady = false;
    bool m_RoleSkillInfoReady = false;
    /// <summary>
    /// -1 means no effect is pending, 10000 means the role-skill row, and any other value is the
    /// index of a passive row, taken from the row's name.
    /// </summary>
    int mUpdateIconNumber;
    /// <summary>
    /// Only the most recent upgrade effect is tracked, and it is the one CloseWindow destroys.
    /// </summary>
    GameObject mEffectObj = null;
    /// <summary>
    /// Maps a row index to its cloned row and is refilled on every rebuild, so an index parsed from
    /// a row name finds the current object.
    /// </summary>
    Dictionary<int, GameObject> mEffectForObjDict;
    /// <summary>
    /// Set to true at the start of each rebuild and cleared when any skill's sophistication limit
    /// is met, so it stays true only when the account falls short of every skill.
    /// </summary>
    bool mNeedNotice = false;

    /// <summary>
    /// Holds the role row plus every passive clone; the keys are the objects the click handler
    /// reaches from a button or an icon.
    /// </summary>
    Dictionary<GameObject, int> mTechs = new Dictionary<GameObject, int>();
    /// <summary>
    /// Keyed by skill ID; the rows are built in the enumeration order of Values.
    /// </summary>
    public Dictionary<int, PassiveSkillInfo> mPassiveSkillInfo = new Dictionary<int,PassiveSkillInfo>();

    /// <summary>
    /// Applies the shared UI font to every child label before anything is drawn.
    /// </summary>
    void Awake()
    {
        mFont = UIManager.Instance.MyFont;
        UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel lbl in labels)
        {
            lbl.font = mFont;
        }
        mEffectForObjDict = new Dictionary<int, GameObject>();
    }
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
    public override void OpenWindow()
    {
        base.OpenWindow();
        // Hides the template so that only its clones show in the grid.
        mElementTemplate.SetActiveRecursively(false);
        // Clears any pending effect and both flags, so the panel is not drawn again until fresh
        // data has arrived.
        mUpdateIconNumber = -1;
        m_PassiveSkillInfoReady = false;
        m_RoleSkillInfoReady = false;
        GameClient.Instance.getPassiveSkillInfo();
        GameClient.Instance.getSkillInfo();
        GameClient.Instance.getUpgradeSkillColddown();
    }
    public override void CloseWindow()
    {
        if (mEffectObj != null)
        {
            Object.Destroy(mEffectObj);
        }
        base.CloseWindow();
    }
    /// <summary>
    /// Clears mCanUpgrade when the account's sophistication is below the limit or the level has
    /// reached the limit (for example limit 10 and level 10), but never sets it to true.
    /// </summary>
    void UpdateRoleSkill()
    {
        GameObject icon = mRoleSkill.transform.FindChild("icon").gameObject;
        int lvl = SkillEffectTable.Instance.GetSkillLvl(m_RoleSkill.mSkillID);
        if (GameClient.Instance.MyAccount.mSophisticate < m_RoleSkill.mSophisticateLimitation ||
            m_RoleSkill.mLevelLimitation <= lvl)
        {
            m_RoleSkill.mCanUpgrade = false;
        }
        if (GameClient.Instance.MyAccount.mSophisticate >= m_RoleSkill.mSophisticateLimitation)
        {
            mNeedNotice = false;
        }
        mRoleSkill.transform.FindChild("lvlup").gameObject.GetComponentInChildren<MobUIClickButton>().clickEnabled = m_RoleSkill.mCanUpgrade;
        mRoleSkill.transform.FindChild("name").gameObject.GetComponent<UILabel>().text = SkillEffectTable.Instance.GetSkillName(m_RoleSkill.mSkillID);
        // The text uses NGUI colour markup, so a level of 3 shows as "3级" in colour ffd130.
        mRoleSkill.transform.FindChild("lvl").gameObject.GetComponent<UILabel>().text = "[ffd130]" + lvl.ToString() + "级[-]";
        mDesc.text = SkillEffectTable.Instance.GetSkillDes(m_RoleSkill.mSkillID);

        DungeonIcon di = icon.AddComponent("DungeonIcon") as DungeonIcon;
        di.DungeonID = m_RoleSkill.mSkillID;
        di.TableType = DungeonIcon.enTableType.ett_tec;
        // Registers the role row so that clicks on it resolve to the role skill; passive rows are
        // registered in UpdateArrange.
        mTechs[mRoleSkill] = m_RoleSkill.mSkillID;      
       
    }
    void UpdateArrange()
    {
        if (!m_PassiveSkillInfoReady || !m_RoleSkillInfoReady) return;

        //更新页数
        int curpage=mTauchPanel.CurPage;

        // Gives the page size; with 4 per line and 2 per column it is 8, so 17 skills give 2 full
        // pages plus a remainder, making 3 pages. A product of 0 falls back to the per-line count.
        int count = mGridObject.maxPerLine*mGridObject.maxPerColumn;
        if(count==0)
        {
            count = mGridObject.maxPerLine;
        }
        int havePage = 0;
        if (mPassiveSkillInfo.Count % count != 0)
        {
            havePage = 1;
        }
        mTauchPanel.PageCount = mPassiveSkillInfo.Count/count + havePage;

        if (curpage < mTauchPanel.PageCount)
        {
            mTauchPanel.CurPage = curpage;
        }

        // Destroys every row except the reused role row; DestroyImmediate removes them before the
        // grid is cleared and filled again.
        foreach (GameObject obj in mTechs.Keys)
        {
            if (obj == mRoleSkill)
                continue;
            Object.DestroyImmediate(obj);
        }
        mTechs.Clear();
        mGridObject.ClearActivedChild();
        mNeedNotice = true;
        UpdateRoleSkill();
        mEffectForObjDict.Clear();
        int num = 0;
        // Each clone is named by its index so that the click handler can parse the index back and
        // look the row up in mEffectForObjDict.
        foreach (PassiveSkillInfo info in mPassiveSkillInfo.Values)
        {
            GameObject obj = Instantiate(mElementTemplate) as GameObject;
            obj.name = num.ToString();
            mEffectForObjDict[num] = obj;
            num++;
            obj.SetActiveRecursively(true);         
            mTechs[obj] = info.mSkillID;
            UIManager.SetParentNoPositionScale(obj.transform, mGridObject.transform);
            GameObject icon = obj.transform.FindChild("icon").gameObject;

            DungeonIcon di = icon.AddComponent("DungeonIcon") as DungeonIcon;
            di.DungeonID = info.mSkillID;
            di.TableType = DungeonIcon.enTableType.ett_tec;

            int lvl = PassiveSkillTable.Instance.mPassiveSkills[info.mSkillID].mLevel;
            // Applies the same rule as the role skill: too little sophistication or the level cap
            // turns the upgrade button off.
            if (GameClient.Instance.MyAccount.mSophisticate < info.mSophisticateLimitation ||
                lvl >= info.mLevelLimitation)
            {
                info.mCanUpgrade = false;
            }
            obj.transform.FindChild("lvlup").gameObject.GetComponentInChildren<MobUIClickButton>().clickEnabled = info.mCanUpgrade;
            if (GameClient.Instance.MyAccount.mSophisticate >= info.mSophisticateLimitation)
            {
                mNeedNotice = false;
            }
            obj.transform.FindChild("name").gameObject.GetComponent<UILabel>().text = PassiveSkillTable.Instance.mPassiveSkills[info.mSkillID].mName;
            obj.transform.FindChild("lvl").gameObject.GetComponent<UILabel>().text = "[ffd130]" + lvl.ToString() + "级[-]";
        }
        mGridObject.Reposition();
        GuidProcesser.instance.PostEvent(GuidProcesser.GuidEventType.ui_openfinish, (name), gameObject);
        
        // A pending upgrade effect is played only after the rows have been rebuilt, so it is
        // attached to the new row object.
        if (mUpdateIconNumber != -1)
        {
            UpgradeSucessEffect();
        }
        if (mNeedNotice)
        {
            // At level 19 or above a confirm box offers a dungeon sweep; below that, a
            // sophistication event is posted instead.
            if (GameClient.Instance.MyAccount.mLevel >= 19)
            {
                sMessageBoxInfo info = new sMessageBoxInfo();
                info.text = "阅历不足可通过扫荡副本获得更多的阅历，点击确定前往。";
                info.type = MessageBoxType.MB_BothWithoutSel;
                info.callback = ProcessBoxCallBack;
                MessageBoxManager.Instance.MessageBox(info);
            }
            else
            {
                GameClientAssist.Instance().PostEvent(GameClientAssist.BtnFlag.enu_sophisticate, 0);
            }
        }
    }
    /// <summary>
    /// On OK, marks the dungeon-list request as coming from this notice, requests the list for the
    /// current map and closes this window; Cancel does nothing.
    /// </summary>
    private void ProcessBoxCallBack(bool IsClickOk, bool isSelect)
    {
        if (IsClickOk)
        {
            UIManager.Instance.mIsGetDungeonListFromNotice = true;
            GameClient.Instance.getDungeonList(GameClient.Instance.MyAccount.mMapID);
            UIManager.Instance.CloseUi(gameObject.name);
        }
    }
    public void UpdateYueliLabel()
    {
        mLabelYueLi.text = "[e5f3f2]阅历[-] [ffd130]" + GameClient.Instance.MyAccount.mSophisticate.ToString() + "[-]";
    }
    public void DisplaySkillInfo(List<PassiveSkillInfo> skills)
    {
        UpdateYueliLabel();
        // A single-skill reply after the list has loaded is treated as the result of one upgrade:
        // the entry whose next ID equals the new skill is replaced by it. Any other reply replaces
        // the whole list.
        if (skills.Count == 1 && m_PassiveSkillInfoReady)
        {
            // Removing an entry during enumeration is followed at once by break, so the enumerator
            // is never advanced after the change.
            foreach(int key in mPassiveSkillInfo.Keys)
            {
                if (mPassiveSkillInfo[key].mNextSkillID == skills[0].mSkillID)
                {
                    mPassiveSkillInfo.Remove(key);
                    mPassiveSkillInfo[skills[0].mSkillID] = skills[0];
                    break;
                }
            }
            // The single skill is stored here only if the map was empty; if the map is not empty
            // and no entry matches, the reply is dropped.
            if (mPassiveSkillInfo.Count == 0)
                mPassiveSkillInfo[skills[0].mSkillID] = skills[0];
        }
        else
        {
            mPassiveSkillInfo.Clear();
            for (int i = 0; i < skills.Count; i++)
            {
                mPassiveSkillInfo[skills[i].mSkillID] = skills[i];
            }

        }
        
        m_PassiveSkillInfoReady = true;
        UpdateArrange();
    }
    /// <summary>
    /// Updates the sophistication label after the rebuild, which is skipped if the passive list has
    /// not arrived yet.
    /// </summary>
    public void OnRoleSkillInfo(RoleSkillInfo skill)
    {
        m_RoleSkill = skill;
        m_RoleSkillInfoReady = true;
        UpdateArrange();
        UpdateYueliLabel();
    }
    public void OnSkillCdInfo(UpgradeSkillColddown info)
    {
        mLabelCd.text = UIManager.Instance.GetCountDownTime(info.mColddown, !info.mCanStrengthen);
    }
    /// <summary>
    /// Parents a new effect to the role row (10000) or to the passive row with that index, plays
    /// its animation and particles, then resets the marker so the effect plays once.
    /// </summary>
    public void UpgradeSucessEffect()
    {
        if (mUpdateIconNumber != -1)
        {
            GameObject skillObj = Instantiate(mEffectPrefab) as GameObject;
            skillObj.name = "upgradeeffect";
            skillObj.layer = 8;

            if (mUpdateIconNumber == 10000)
            {
                skillObj.transform.parent = mRoleSkill.transform;               
            }
            else
            {
                skillObj.transform.parent = mEffectForObjDict[mUpdateIconNumber].transform;
            }
            skillObj.transform.localScale = new Vector3(1, 1, 1);
            skillObj.transform.localPosition = new Vector3(275, -124, -10); 

            Animation anim = skillObj.GetComponentInChildren<Animation>();
            if(anim!=null)
            anim.Play();
            ParticleSystem[] particle = skillObj.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem ps in particle)
            {
                ps.Play();
            }
            mEffectObj = skillObj;
            mUpdateIconNumber = -1;
        }
    }
    void OnGetChildrenMessage(GameObject obj)
    {
        if (obj == null) return;
        switch (obj.name)
        {
            case "close":
                UIManager.Instance.CloseUi(name);
                break;
            case "btnlvlup":
                // The button sits two levels below its row, so the grandparent object is the key
                // into mTechs.
                if (mTechs.ContainsKey(obj.transform.parent.transform.parent.gameObject))
                {
                    if (mTechs[obj.transform.parent.transform.parent.gameObject] == m_RoleSkill.mSkillID)
                    {
                        // mCanUpgradeKeji is cleared after a request is sent, so later clicks are
                        // ignored until it is set again.
                        if (UIManager.Instance.mCanUpgradeKeji)
                        {
                            GameClient.Instance.upgradeSkill();
                            mUpdateIconNumber = 10000;
                            UIManager.Instance.mCanUpgradeKeji = false;
                        }
                    }
                    else
                    {
                        if (UIManager.Instance.mCanUpgradeKeji)
                        {
                            GameClient.Instance.upgradePassiveSkill(mTechs[obj.transform.parent.transform.parent.gameObject]);
                            // Parses the row's name back to the index that UpdateArrange gave it.
                            mUpdateIconNumber = int.Parse(obj.transform.parent.transform.parent.name);
                            UIManager.Instance.mCanUpgradeKeji = false;
                        }
                    }

                }
                break;
            case "icon":
                if (mTechs.ContainsKey(obj.transform.parent.gameObject))
                {
                    int iid = mTechs[obj.transform.parent.gameObject];
                    UIManager.Instance.m_bSceneWhirl = false;
                    UiBase tobj = UIManager.Instance.getwindowui("MobTipsUI");
                    if (iid == m_RoleSkill.mSkillID)
                    {
                        if (tobj != null)
                        {
                            MobTipsUI tip = tobj as MobTipsUI;
                            tip.TipId = null;
                            tip.TipType = MobTipsUI.enToolTipType.enTT_ROLE_SKILL;
                            tip.TipId = iid.ToString();
                        }
                    }
                    else
                    {
                        if (tobj != null)
                        {
                            MobTipsUI tip = tobj as MobTipsUI;
                            tip.TipId = null;
                            tip.TipType = MobTipsUI.enToolTipType.enTT_PASSIVE_SKILL;
                            // The passive tooltip ID joins the skill ID and its sophistication
                            // limit, for example skill 205 with limit 30 gives "205_30".
                            tip.TipId = iid.ToString() + "_" + mPassiveSkillInfo[iid].mSophisticateLimitation.ToString();
                        }
                    }
                    UIManager.Instance.OpenUi("MobTipsUI", true);

                }
                break;
            case "clearcd":
                break;
            default:
                break;
        }
    }
}
