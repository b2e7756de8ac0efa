/*
 * Lists the daily features in one hub window, each with a button label, text labels and level
 * gating. DisplayWindow resets every button to its enabled look, then replaces the text of each
 * entry the player's level has not reached with its unlock level, and finally fills the
 * descriptions. Clicks come through OnGetChildrenMessage, which applies the same level thresholds,
 * closes the hub and opens the chosen feature's window, so thresholds in both places must match.
 */
using System;
using ObneTra;
using UnityEngine;


public class MobDailyUI : UiBase
{
    public UILabel mTargetSystemBtnLabel;
    public UILabel mTargetSystemNameLabel;
    public UILabel mTargetSystemDescLabel;
    public UILabel mTargetSystemRemainLabel;

    public UILabel mLoginGiftBtnLabel;
    public UILabel mLoginGiftNameLabel;
    public UILabel mLoginGiftDescLabel;
    public UILabel mLoginGiftRemainLabel;

    public UILabel mActiveGiftBtnLabel;
    public UILabel mActiveGiftNameLabel;
    public UILabel mActiveGiftDescLabel;
    public UILabel mActiveGiftRemainLabel;
    
    public UILabel mArenaBtnLabel;
    public UILabel mArenaNameLabel;
    public UILabel mArenaDescLabel;
    public UILabel mArenaRemainLabel;
    
    public UILabel mHeroDungeonBtnLabel;
    public UILabel mHeroDungeonNameLabel;
    public UILabel mHeroDungeonDescLabel;
    public UILabel mHeroDungeonRemainLabel;

    public UILabel mDefendBossBtnLabel;
    public UILabel mDefendBossNameLabel;
    public UILabel mDefendBossDescLabel;
    public UILabel mDefendBossRemainLabel;
    
    public UILabel mExtra0BtnLabel;
    public UILabel mExtra0NameLabel;
    public UILabel mExtra0DescLabel;
    public UILabel mExtra0RemainLabel;

    public UILabel mExtra1BtnLabel;
    public UILabel mExtra1NameLabel;
    public UILabel mExtra1DescLabel;
    public UILabel mExtra1RemainLabel;
    
    /// <summary>
    /// Opaque outline colour given to the enabled button labels in ResetBtns.
    /// </summary>
    private Color32 mOutLineColor = new Color32((byte)1, (byte)74, (byte)125, (byte) 255);

    /// <summary>
    /// Applies the shared UI font to every label under this window.
    /// </summary>
    void Awake()
    {
        mFont = ObneTra.UIManager.Instance.MyFont;
        UILabel[] array = gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel each in array)
            each.font = mFont;
    }
    /// <summary>
    /// Each opening recomputes the labels from the current level.
    /// </summary>
    public override void OpenWindow()
    {
        base.OpenWindow();
        DisplayWindow();
    }

    public void ResetBtns()
    {
        // Every entry starts as an outlined enter button except Extra0, which is always a red
        // coming-soon label without outline.
        mTargetSystemBtnLabel.effectStyle = UILabel.Effect.Outline;
        mTargetSystemBtnLabel.effectColor = mOutLineColor;
        mTargetSystemBtnLabel.text = "[ffd130]进入";
        mLoginGiftBtnLabel.effectStyle = UILabel.Effect.Outline;
        mLoginGiftBtnLabel.effectColor = mOutLineColor;
        mLoginGiftBtnLabel.text = "[ffd130]进入";
        mActiveGiftBtnLabel.effectStyle = UILabel.Effect.Outline;
        mActiveGiftBtnLabel.effectColor = mOutLineColor;
        mActiveGiftBtnLabel.text = "[ffd130]进入";
        mArenaBtnLabel.effectStyle = UILabel.Effect.Outline;
        mArenaBtnLabel.effectColor = mOutLineColor;
        mArenaBtnLabel.text = "[ffd130]进入";
        mHeroDungeonBtnLabel.effectStyle = UILabel.Effect.Outline;
        mHeroDungeonBtnLabel.effectColor = mOutLineColor;
        mHeroDungeonBtnLabel.text = "[ffd130]进入";
        mDefendBossBtnLabel.effectStyle = UILabel.Effect.Outline;
        mDefendBossBtnLabel.effectColor = mOutLineColor;
        mDefendBossBtnLabel.text = "[ffd130]进入";
        mExtra0BtnLabel.effectStyle = UILabel.Effect.None;
        mExtra0BtnLabel.text = "[f3390d]敬请期待";
        mExtra1BtnLabel.effectStyle = UILabel.Effect.Outline;
        mExtra1BtnLabel.text = "[ffd130]进入";
    }

    /// <summary>
    /// Marks a locked entry with no outline and red text, such as the unlock level.
    /// </summary>
    public void SetLabelNoEffect(UILabel label, string name)
    {
        label.effectStyle = UILabel.Effect.None;
        label.text = "[f3390d]" + name;
    }

    public void DisplayDesc()
    {
        // Descriptions are written into the Name labels.
        mTargetSystemNameLabel.text = "一本神奇的古书,引导主角一步一步走向命运的轮回。";
        mLoginGiftNameLabel.text = "每日登陆送好礼,累积登陆天数越多奖励越丰厚。";
        mActiveGiftNameLabel.text ="每天上线完成规定的事件可以增加活跃度,领取奖励。";
        mArenaNameLabel.text = "十殿除魔，问鼎九霄之巅！仙石护体，成就不败神话！";
        mHeroDungeonNameLabel.text = "挑战强大的精英怪,获得装备合成配方以及喜好品。";
        mDefendBossNameLabel.text = "九九劫难，步步登天每周81重考验，你敢挑战吗？";
        mExtra0NameLabel.text =
                       "精彩活动准备中，敬请期待！";
        mExtra1NameLabel.text = "奇珍异宝,应有尽有每天0,4,8,12,16,20点刷新";
    }
    public void UpdateHitBossLabel()
    {
        // Clears the defend-boss text that DisplayDesc sets.
        mDefendBossNameLabel.text = String.Empty;
    }

    public void DisplayWindow()
    {
        // Reset must run first because each check below overwrites only the locked entries; e.g.
        // level 20 leaves target, login and active enabled and locks hero dungeon, defend boss,
        // Extra1 and arena.
        ResetBtns();
        int myLevel = ObneTra.GameClient.Instance.MyAccount.mLevel;
        if (myLevel < 5)
        {
            SetLabelNoEffect(mTargetSystemBtnLabel, "5级开启");
        }
        if (myLevel < 10)
        {
            SetLabelNoEffect(mLoginGiftBtnLabel, "10级开启");
        }
        if (myLevel < 15)
        {
            SetLabelNoEffect(mActiveGiftBtnLabel, "15级开启");
        }
        if (myLevel < 32)
        {
            SetLabelNoEffect(mDefendBossBtnLabel, "32级开启");
        }
        if (myLevel < 22)
        {
            SetLabelNoEffect(mHeroDungeonBtnLabel, "22级开启");
        }
        if (myLevel < 35)
        {
            SetLabelNoEffect(mExtra1BtnLabel, "35级开启");
        }
        if (myLevel < 50)
        {
            SetLabelNoEffect(mArenaBtnLabel, "50级开启");
        }
        DisplayDesc();
    }

    /// <summary>
    /// Ignores a null sender; otherwise dispatches on the clicked child's name, and unknown names
    /// do nothing.
    /// </summary>
    public void OnGetChildrenMessage(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        // A click below an entry's level returns early and leaves the hub open with no message;
        // thresholds match DisplayWindow (5, 10, 15, 22, 32, 35, 50).
        switch (obj.name)
        {
            case "closeBtn":
                {
                    ObneTra.UIManager.Instance.CloseUi(this.name);
                }
                break;
            case "arenaBtn":
                {
                    if (ObneTra.GameClient.Instance.MyAccount.mLevel < 50)
                    {
                        return;
                    }
                    // Each unlocked entry closes the hub and opens its target window by name.
                    ObneTra.UIManager.Instance.CloseUi(this.name);
                    ObneTra.UIManager.Instance.OpenUi("MobSkyTempleUI", true);
                }
                break;
            case "herodungeonBtn":
                {
                    if (ObneTra.GameClient.Instance.MyAccount.mLevel < 22)
                    {
                        return;
                    }
                    ObneTra.UIManager.Instance.CloseUi(this.name);
                    ObneTra.UIManager.Instance.OpenUi("MobYXFBUI", true);
                }
                break;
            case "targetsystemBtn":
                {
                    if (ObneTra.GameClient.Instance.MyAccount.mLevel < 5)
                    {
                        return;
                    }
                    ObneTra.UIManager.Instance.CloseUi(this.name);
                    ObneTra.UIManager.Instance.OpenUi("MobTargetSystemUI", true);
                }
                break;
            case "logingiftBtn":
                {
                    if (ObneTra.GameClient.Instance.MyAccount.mLevel < 10)
                    {
                        return;
                    }
                    ObneTra.UIManager.Instance.CloseUi(this.name);
                    ObneTra.UIManager.Instance.OpenUi("MobGiftUI", true);
                }
                break;
            case "activegiftBtn":
                {
                    if (ObneTra.GameClient.Instance.MyAccount.mLevel < 15)
                    {
                        return;
                    }
                    ObneTra.UIManager.Instance.CloseUi(this.name);
                    ObneTra.UIManager.Instance.OpenUi("MobDailyHelpUI", true);
                }
                break;
            case "defendbossBtn":
                {
                    if (ObneTra.GameClient.Instance.MyAccount.mLevel < 32)
                    {
                        return;
                    }
                    // Unlike the other entries, this one opens the new window before closing the
                    // hub.
                    ObneTra.UIManager.Instance.OpenUi("MobNineTaskUI", true);
                    ObneTra.UIManager.Instance.CloseUi(this.name);
                }
                break;
            case "extra1Btn":
                {
                    // CanOpen is asked before the level check; 1 opens the shop window directly,
                    // -1 calls OpenMagicShop and sets msOpenOnProtocol, and any other status just
                    // closes the hub.
                    int status = MobMagicShopUI.CanOpen();
                    if (ObneTra.GameClient.Instance.MyAccount.mLevel < 35)
                    {
                        return;
                    }
                    if (status == 1)
                    {
                        ObneTra.UIManager.Instance.OpenUi("MobMagicShopUI", true);
                    }
                    else if (status == -1)
                    {
                        MobMagicShopUI.OpenMagicShop();
                        MobMagicShopUI.msOpenOnProtocol = true;
                    }
                    ObneTra.UIManager.Instance.CloseUi(this.name);
                }
                break;
        }

    }
}
