/*
 * Each label names the action its button will take, which is the opposite of the current state.
 * Each toggle flips its setting and then redraws both labels from the stored values.
 */
using ObneTra;
using UnityEngine;

/// <summary>
/// Settings opened from the HUD: show or hide other players (saved in the config), show or hide
/// role names, and the bug report window.
/// </summary>
public class MobSettingsUI : UiBase
{
    public UILabel mShowPlayerLabel;
    public UILabel mShowNameLabel;

    void Awake()
    {
        mFont = UIManager.Instance.MyFont;
        UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel label in labels)
        {
            label.font = mFont;
        }
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        DisplaySettings();
    }

    void DisplaySettings()
    {
        // Reads the config after SwitchHideAllPlayer, so the label follows whatever state the
        // switch stored.
        mShowPlayerLabel.text = ConfigManager.Instance.IsShowPlayer ? "隐藏其他玩家" : "显示其他玩家";
        mShowNameLabel.text = UIManager.Instance.mIsShowRoleName ? "隐藏角色名字" : "显示角色名字";
    }

    void OnGetChildrenMessage(GameObject obj)
    {
        switch (obj.name)
        {
            case "closeBtn":
                UIManager.Instance.CloseUi(this.name);
                break;
            case "showPlayerBtn":
                GameClient.Instance.mActorManager.SwitchHideAllPlayer();
                DisplaySettings();
                break;
            case "showNameBtn":
                // The flag is flipped only on UIManager; nothing else is told of the change here.
                UIManager.Instance.mIsShowRoleName = !UIManager.Instance.mIsShowRoleName;
                DisplaySettings();
                break;
            case "feedbackBtn":
                // Settings closes before the bug report window opens, so only one of the two is
                // shown.
                UIManager.Instance.CloseUi(this.name);
                UIManager.Instance.OpenUi("MobFeedbackBugUI", true);
                break;
        }
    }
}
